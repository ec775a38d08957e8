namespace DravoTia
{
	using System;
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswInstagram")]
	public class cswInstagram : NSWindow
	{
		public cswInstagram (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public cswInstagram (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
