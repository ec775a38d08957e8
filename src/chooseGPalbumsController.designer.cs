using Foundation;

namespace DravoTia
{
	[Register ("chooseGPalbumsController")]
	partial class chooseGPalbumsController
	{
		[Outlet]
		AppKit.NSTextField linkRefresh { get; set; }

		[Outlet]
		AppKit.NSView nsflpContainer_photo { get; set; }

		[Outlet]
		AppKit.NSScrollView photoscroll { get; set; }

		[Action ("doneClick:")]
		partial void doneClick (Foundation.NSObject sender);

		[Action ("refreshImageClick:")]
		partial void refreshImageClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (linkRefresh != null) {
				linkRefresh.Dispose ();
				linkRefresh = null;
			}

			if (nsflpContainer_photo != null) {
				nsflpContainer_photo.Dispose ();
				nsflpContainer_photo = null;
			}

			if (photoscroll != null) {
				photoscroll.Dispose ();
				photoscroll = null;
			}
		}
	}
}
