namespace DravoTia
{
	using System;
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswPhotobucket")]
	public class cswPhotobucket : NSWindow
	{
		public cswPhotobucket (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public cswPhotobucket (NSCoder coder) : base (coder)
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
