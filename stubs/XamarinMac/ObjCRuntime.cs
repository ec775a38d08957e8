// Stand-in for Xamarin.Mac (ObjCRuntime): native handles; GetNSObject turns the C string handed out by
// native/foundation.c (NSHomeDirectory) into an NSString.
using System;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}

	public static class Runtime
	{
		public static NSObject GetNSObject(IntPtr ptr) => ptr == IntPtr.Zero ? null : new NSString(Marshal.PtrToStringAnsi(ptr));
	}
}
