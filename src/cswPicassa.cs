/*
 * Registers the window type for nib loading; the native-handle and coder constructors both run the
 * empty Initialize hook.
 */
namespace DravoTia
{
	using System;
	using Foundation;
	using AppKit;
	using CoreGraphics;
	using WebKit;

	[Register("cswPicassa")]
	public partial class cswPicassa : NSWindow
	{
		public cswPicassa(IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public cswPicassa(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}
