// Stand-in for Xamarin.Mac (Foundation): NSObject and the registration attributes used by the designer files.
using System;
using System.Collections.Generic;
using System.Threading;
using AppKit;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class OutletAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : Attribute
	{
		public ActionAttribute(string selector) { Selector = selector; }
		public string Selector { get; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class NSObject : ObjCRuntime.INativeObject, IDisposable
	{
		static long lastHandle;
		List<KeyValuePair<string, Action<NSObservedChange>>> observers;

		public NSObject() : this(IntPtr.Zero) { }
		/// <summary>
		/// A zero handle takes the next value of a process-wide counter, so each object gets a
		/// distinct nonzero handle that names no native object, unlike Xamarin.Mac, where the
		/// handle is the native object's address.
		/// </summary>
		public NSObject(IntPtr handle) { Handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref lastHandle)); }
		public NSObject(NSCoder coder) : this(IntPtr.Zero) { }

		public IntPtr Handle { get; private set; }

		public virtual string Description => "<" + GetType().Name + ": 0x" + Handle.ToString("x") + ">";
		public override string ToString() => Description;

		public virtual void AwakeFromNib() { }

		public void InvokeOnMainThread(Action action) => MainLoop.Invoke(action);

		public static NSObject FromObject(object obj)
		{
			if (obj == null || obj is NSObject)
				return (NSObject)obj;
			if (obj is string s)
				return new NSString(s);
			throw new ArgumentException("cannot convert " + obj.GetType() + " to NSObject");
		}

		public IDisposable AddObserver(string key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer)
		{
			var entry = new KeyValuePair<string, Action<NSObservedChange>>(key, observer);
			lock (this)
				(observers ?? (observers = new List<KeyValuePair<string, Action<NSObservedChange>>>())).Add(entry);
			return new Observation(() => { lock (this) observers.Remove(entry); });
		}

		/// <summary>
		/// Looks up a public .NET property by that name, ignoring case, and gives null for an
		/// unknown key, whereas Cocoa's key-value coding raises NSUndefinedKeyException.
		/// </summary>
		public virtual NSObject ValueForKey(NSString key)
		{
			var p = GetType().GetProperty(key.ToString(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
			return p == null ? null : FromObject(p.GetValue(this));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) { }

		sealed class Observation : IDisposable
		{
			Action remove;
			public Observation(Action remove) { this.remove = remove; }
			public void Dispose() { remove?.Invoke(); remove = null; }
		}
	}
}
