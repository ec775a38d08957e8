/*
 * Starts the Cocoa application after first calling
 * ConfigurationManager.GetSection("configuration") through reflection. It also exposes the app's
 * home directory as a managed string.
 */
namespace DravoTia
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using Foundation;
	using AppKit;

	class MainClass
	{
		[DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint="NSHomeDirectory")]
		public static extern IntPtr NSHomeDirectory();

		public static string ContainerDirectory
		{
			// Wraps the native NSString pointer from NSHomeDirectory in a managed object, then
			// converts it to a string.
			get{ return ((NSString)ObjCRuntime.Runtime.GetNSObject(NSHomeDirectory())).ToString(); }
		}

		static void Main (string[] args)
		{
			try {
				Assembly assembly = Assembly.Load ("System.Configuration");
				// A null from any reflection lookup returns from Main before NSApplication.Init,
				// so no UI appears.
				if (assembly == null) {
					return;
				}

				Type type = assembly.GetType ("System.Configuration.ConfigurationManager");
				if (type == null) {
					return;
				}

				var method = type.GetMethod("GetSection", BindingFlags.Public | BindingFlags.Static);
				if (method == null) {
					return;
				}

				object[] mParam = { "configuration" };
				method.Invoke (null, mParam);

				NSApplication.Init ();
				NSApplication.Main (args);

			} catch (Exception) {
			}
		}
	}
}
