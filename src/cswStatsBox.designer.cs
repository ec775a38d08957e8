namespace DravoTia
{
	using System;
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswStatsBox")]
	public class cswStatsBox : NSView
	{
		public cswStatsBox (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public cswStatsBox (NSCoder coder) : base (coder)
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
