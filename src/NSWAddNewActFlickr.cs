/*
 * Window class registered as NSWAddNewActFlickr. Both native constructors call an empty
 * Initialize, so it adds no behaviour to NSWindow.
 */
namespace DravoTia
{
	using System;
	using AppKit;
	using CoreGraphics;
	using Foundation;
	using ObjCRuntime;

	[Register("NSWAddNewActFlickr")]
	public partial class NSWAddNewActFlickr : NSWindow
	{
		public NSWAddNewActFlickr (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NSWAddNewActFlickr (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
