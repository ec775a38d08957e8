// Stand-in for Xamarin.Mac (System.nfloat, CoreGraphics): geometry values kept as doubles.
using System.Collections.Generic;

namespace System
{
	[Serializable]
	public struct nfloat : IComparable, IFormattable, IConvertible
	{
		readonly double v;
		public double Value => v;
		public nfloat(double value) { v = value; }
		public static implicit operator nfloat(int v) => new nfloat(v);
		public static implicit operator nfloat(long v) => new nfloat(v);
		public static implicit operator nfloat(float v) => new nfloat(v);
		public static explicit operator nfloat(double v) => new nfloat(v);
		public static explicit operator nfloat(decimal v) => new nfloat((double)v);
		public static implicit operator double(nfloat v) => v.Value;
		public static explicit operator float(nfloat v) => (float)v.Value;
		public static explicit operator int(nfloat v) => (int)v.Value;
		public static explicit operator long(nfloat v) => (long)v.Value;
		public static nfloat operator +(nfloat a, nfloat b) => new nfloat(a.Value + b.Value);
		public static nfloat operator -(nfloat a, nfloat b) => new nfloat(a.Value - b.Value);
		public static nfloat operator *(nfloat a, nfloat b) => new nfloat(a.Value * b.Value);
		public static nfloat operator /(nfloat a, nfloat b) => new nfloat(a.Value / b.Value);
		public static nfloat operator -(nfloat a) => new nfloat(-a.Value);
		public static bool operator ==(nfloat a, nfloat b) => a.Value == b.Value;
		public static bool operator !=(nfloat a, nfloat b) => a.Value != b.Value;
		public static bool operator <(nfloat a, nfloat b) => a.Value < b.Value;
		public static bool operator >(nfloat a, nfloat b) => a.Value > b.Value;
		public static bool operator <=(nfloat a, nfloat b) => a.Value <= b.Value;
		public static bool operator >=(nfloat a, nfloat b) => a.Value >= b.Value;
		public override bool Equals(object o) => o is nfloat f && f.Value == Value;
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
		public string ToString(string format, IFormatProvider p) => Value.ToString(format, p);
		public int CompareTo(object o) => Value.CompareTo(o is nfloat f ? f.Value : Convert.ToDouble(o));
		IConvertible C => Value;
		public TypeCode GetTypeCode() => TypeCode.Double;
		public bool ToBoolean(IFormatProvider p) => C.ToBoolean(p);
		public byte ToByte(IFormatProvider p) => C.ToByte(p);
		public char ToChar(IFormatProvider p) => C.ToChar(p);
		public DateTime ToDateTime(IFormatProvider p) => C.ToDateTime(p);
		public decimal ToDecimal(IFormatProvider p) => C.ToDecimal(p);
		public double ToDouble(IFormatProvider p) => Value;
		public short ToInt16(IFormatProvider p) => C.ToInt16(p);
		public int ToInt32(IFormatProvider p) => C.ToInt32(p);
		public long ToInt64(IFormatProvider p) => C.ToInt64(p);
		public sbyte ToSByte(IFormatProvider p) => C.ToSByte(p);
		public float ToSingle(IFormatProvider p) => C.ToSingle(p);
		public string ToString(IFormatProvider p) => Value.ToString(p);
		public object ToType(Type t, IFormatProvider p) => C.ToType(t, p);
		public ushort ToUInt16(IFormatProvider p) => C.ToUInt16(p);
		public uint ToUInt32(IFormatProvider p) => C.ToUInt32(p);
		public ulong ToUInt64(IFormatProvider p) => C.ToUInt64(p);
	}
}

namespace CoreGraphics
{
	using System;

	public struct CGPoint
	{
		public nfloat X, Y;
		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) : this((nfloat)x, (nfloat)y) { }
		public override string ToString() => "{" + X + ", " + Y + "}";
	}

	public struct CGSize
	{
		public nfloat Width, Height;
		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) : this((nfloat)width, (nfloat)height) { }
		public CGSize(float width, float height) : this((nfloat)width, (nfloat)height) { }
		public override string ToString() => "{" + Width + ", " + Height + "}";
	}

	public struct CGRect
	{
		public CGPoint Location;
		public CGSize Size;
		public static readonly CGRect Empty;
		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }
		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size.Width = value; }
		public nfloat Height { get => Size.Height; set => Size.Height = value; }
		public nfloat GetMinX() => X;
		public nfloat GetMinY() => Y;
		public override string ToString() => "{" + Location + ", " + Size + "}";
	}

	public class CGPath : IDisposable
	{
		internal readonly List<CGPoint> Points = new List<CGPoint>();
		CGPoint start;
		public void MoveToPoint(nfloat x, nfloat y) { start = new CGPoint(x, y); Points.Add(start); }
		public void AddLineToPoint(nfloat x, nfloat y) => Points.Add(new CGPoint(x, y));
		public void CloseSubpath() => Points.Add(start);
		public void Dispose() { }
	}
}
