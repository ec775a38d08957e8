namespace DravoTia
{
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cwcSkydriveController")]
	partial class cwcSkydriveController
	{
		[Outlet]
		NSView cvView { get; set; }

		[Outlet]
		WebView webcsky { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webcsky != null) {
				webcsky.Dispose ();
				webcsky = null;
			}

			if (cvView != null) {
				cvView.Dispose ();
				cvView = null;
			}
		}
	}
}
