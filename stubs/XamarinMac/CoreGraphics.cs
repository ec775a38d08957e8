// Stand-in for Xamarin.Mac (System.nfloat, CoreGraphics): geometry values kept as doubles.
using System.Collections.Generic;

namespace System
{
	public struct nfloat
	{
		readonly double v;
		public nfloat(double value) { v = value; }
		public static implicit operator nfloat(int v) => new nfloat(v);
		public static implicit operator nfloat(long v) => new nfloat(v);
		public static implicit operator nfloat(float v) => new nfloat(v);
		public static explicit operator nfloat(double v) => new nfloat(v);
		public static implicit operator double(nfloat v) => v.v;
		public static nfloat operator +(nfloat a, nfloat b) => new nfloat(a.v + b.v);
		public static nfloat operator -(nfloat a, nfloat b) => new nfloat(a.v - b.v);
		public static nfloat operator *(nfloat a, nfloat b) => new nfloat(a.v * b.v);
		public static nfloat operator /(nfloat a, nfloat b) => new nfloat(a.v / b.v);
		public override bool Equals(object o) => o is nfloat f && f.v == v;
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString();
	}
}

namespace CoreGraphics
{
	using System;

	public struct CGPoint
	{
		public nfloat X, Y;
		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public override string ToString() => "{" + X + ", " + Y + "}";
	}

	public struct CGSize
	{
		public nfloat Width, Height;
		public static readonly CGSize Empty;
		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(float width, float height) : this((nfloat)width, (nfloat)height) { }
		public override string ToString() => "{" + Width + ", " + Height + "}";
	}

	public struct CGRect
	{
		public CGPoint Location;
		public CGSize Size;
		public static readonly CGRect Empty;
		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }
		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size.Width = value; }
		public nfloat Height { get => Size.Height; set => Size.Height = value; }
		/// <summary>
		/// Returns X as stored. CoreGraphics standardizes the rectangle first, so for X 5 and width
		/// -10 it gives -5 there.
		/// </summary>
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
