// Stand-in for Xamarin.Mac (Foundation): value classes, defaults, calendar, cookies and run loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using ObjCRuntime;

namespace Foundation
{
	public class NSString : NSObject
	{
		readonly string value;
		public NSString(string str) { value = str ?? ""; }
		public static implicit operator string(NSString s) => s?.value;
		public override string ToString() => value;
		public override bool Equals(object o) => o is NSString s && s.value == value;
		public override int GetHashCode() => value.GetHashCode();
	}

	public class NSCoder : NSObject { }
	public class NSObservedChange { }

	public class NSNotification : NSObject
	{
		public NSNotification(NSObject obj = null) { Object = obj; }
		public NSObject Object { get; }
	}

	public class NSAutoreleasePool : NSObject { }

	public class NSValue : NSObject { }

	public class NSNumber : NSValue
	{
		internal readonly decimal Value;
		public NSNumber(int value) { Value = value; }
		protected NSNumber() { }
		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
	}

	public class NSDecimalNumber : NSNumber { }

	public struct NSRange
	{
		public nint Location, Length;
		public NSRange(nint start, nint len) { Location = start; Length = len; }
	}

	public class NSAttributedString : NSObject
	{
		public string Value { get; }
		public NSAttributedString(string str) { Value = str ?? ""; }
		public nint Length => Value.Length;
		public override string ToString() => Value;
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public readonly List<(NSString name, NSObject value, NSRange range)> Attributes = new List<(NSString, NSObject, NSRange)>();
		public NSMutableAttributedString(string str) : base(str) { }
		public void AddAttribute(NSString attributeName, NSObject value, NSRange range) => Attributes.Add((attributeName, value, range));
		public void BeginEditing() { }
		public void EndEditing() { }
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle();
		/// <summary>
		/// This is the directory the program runs from, without a trailing slash, rather than the
		/// Resources folder inside an app bundle.
		/// </summary>
		public string ResourcePath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
	}

	public class NSDate : NSObject
	{
		internal readonly DateTime Value;
		public NSDate() : this(DateTime.Now) { }
		internal NSDate(DateTime v) { Value = v; }
		public static NSDate DistantFuture { get; } = new NSDate(new DateTime(4001, 1, 1));
		public override string ToString() => Value.ToString("yyyy-MM-dd HH:mm:ss zzz");
	}

	[Flags]
	public enum NSCalendarUnit : ulong { Hour = 32, Minute = 64 }

	public class NSDateComponents : NSObject
	{
		public nint Hour { get; set; }
		public nint Minute { get; set; }
	}

	public class NSCalendar : NSObject
	{
		public static NSCalendar CurrentCalendar { get; } = new NSCalendar();
		public NSDateComponents Components(NSCalendarUnit unitFlags, NSDate fromDate)
		{
			var c = new NSDateComponents();
			if (unitFlags.HasFlag(NSCalendarUnit.Hour))
				c.Hour = fromDate.Value.Hour;
			if (unitFlags.HasFlag(NSCalendarUnit.Minute))
				c.Minute = fromDate.Value.Minute;
			return c;
		}
		/// <summary>
		/// Puts the hour and minute on today's date; Cocoa's calendar does not take a missing year,
		/// month and day from today.
		/// </summary>
		public NSDate DateFromComponents(NSDateComponents comps) => new NSDate(DateTime.Today.AddHours(comps.Hour).AddMinutes(comps.Minute));
	}

	public class NSFormatter : NSObject { }

	public class NSDateFormatter : NSFormatter
	{
		public string DateFormat { get; set; }
	}

	public enum NSNumberFormatterBehavior : ulong { Default = 0, Version_10_4 = 1040 }
	public enum NSNumberFormatterStyle : ulong { None, Decimal, Currency }

	public class NSLocale : NSObject
	{
		public string LocaleIdentifier { get; }
	}

	public class NSNumberFormatter : NSFormatter
	{
		public NSNumberFormatterBehavior FormatterBehavior { get; set; }
		public NSNumberFormatterStyle NumberStyle { get; set; }
		public NSLocale Locale { get; set; }
		public string StringFromNumber(NSNumber number)
		{
			var ci = Locale == null ? CultureInfo.CurrentCulture : new CultureInfo(Locale.LocaleIdentifier.Replace('_', '-'));
			return NumberStyle == NSNumberFormatterStyle.Currency ? number.Value.ToString("C", ci) : number.Value.ToString(ci);
		}
	}

	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject>();
		public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key)
		{
			var d = new NSDictionary();
			d.items[key] = obj;
			return d;
		}
		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class NSDictionary<TKey, TValue> : NSDictionary where TKey : class, INativeObject where TValue : class, INativeObject
	{
		public bool TryGetValue(TKey key, out TValue value)
		{
			value = items.TryGetValue(key as NSObject, out var v) ? v as TValue : null;
			return value != null;
		}
	}

	public class NSUserDefaults : NSObject
	{
		/// <summary>
		/// Values live only in this dictionary for the life of the process, and Synchronize writes
		/// nothing and always reports true, unlike Cocoa's defaults, which persist.
		/// </summary>
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults();
		public void SetBool(bool value, string defaultName) { lock (values) values[defaultName] = value; }
		public bool BoolForKey(string defaultName) { lock (values) return values.TryGetValue(defaultName, out var v) && v is bool b && b; }
		public bool Synchronize() => true;
		/// <summary>
		/// An unknown domain gives an empty dictionary here, whereas Cocoa returns null.
		/// </summary>
		public NSDictionary PersistentDomainForName(string domainName) { lock (values) return values.TryGetValue(domainName, out var v) ? v as NSDictionary : new NSDictionary(); }
	}

	public class NSUrl : NSObject
	{
		public NSUrl(string urlString) { AbsoluteString = urlString; }
		public string AbsoluteString { get; }
		public NSUrl AbsoluteUrl => this;
		public override string ToString() => AbsoluteString;
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrl Url { get; }
	}

	public class NSHttpCookie : NSObject
	{
		internal readonly Cookie Cookie;
		internal NSHttpCookie(Cookie c) { Cookie = c; }
		public override string ToString() => Cookie.ToString();
	}

	public class NSHttpCookieStorage : NSObject
	{
		public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();
		internal CookieContainer Container = new CookieContainer();
		readonly HashSet<Uri> seen = new HashSet<Uri>();
		internal void Saw(Uri u) { lock (seen) seen.Add(new Uri(u.GetLeftPart(UriPartial.Authority))); }
		/// <summary>
		/// Lists only the cookies of hosts passed to Saw, with one authority per host, whereas
		/// Cocoa's storage lists every cookie it holds.
		/// </summary>
		public NSHttpCookie[] Cookies
		{
			get
			{
				lock (seen)
					return seen.SelectMany(u => Container.GetCookies(u).Cast<Cookie>()).Distinct().Select(c => new NSHttpCookie(c)).ToArray();
			}
		}
		public void DeleteCookie(NSHttpCookie cookie)
		{
			lock (seen) {
				var keep = Cookies.Select(c => c.Cookie).Where(c => !c.Equals(cookie.Cookie)).ToList();
				Container = new CookieContainer();
				foreach (var c in keep)
					Container.Add(c);
			}
		}
	}

	public class NSRunLoop : NSObject
	{
		public static NSRunLoop Current { get; } = new NSRunLoop();
		// Serves the main thread's queued work; waiting for input is done by RunModalSession.
		public bool RunUntil(NSRunLoopMode mode, NSDate limitDate)
		{
			AppKit.MainLoop.Drain();
			return true;
		}
	}

	public enum NSRunLoopMode { Default }

	[Flags]
	public enum NSKeyValueObservingOptions : ulong { None = 0, New = 1, Old = 2 }
}
