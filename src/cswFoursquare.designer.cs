namespace DravoTia
{
	using System;
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswFoursquare")]
	public class cswFoursquare : NSWindow
	{
		public cswFoursquare (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public cswFoursquare (NSCoder coder) : base (coder)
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
