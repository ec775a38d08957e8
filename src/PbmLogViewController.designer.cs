using Foundation;
using System.CodeDom.Compiler;

namespace DravoTia
{
	[Register ("PbmLogViewController")]
	partial class PbmLogViewController
	{
		[Outlet]
		AppKit.NSButton button13 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton cmbxMediaType { get; set; }

		[Outlet]
		AppKit.NSPopUpButton cmbxSession { get; set; }

		[Outlet]
		AppKit.NSPopUpButton cmbxStatus { get; set; }

		[Outlet]
		AppKit.NSTextField lblStatus { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressbar1 { get; set; }

		[Outlet]
		AppKit.NSTableView tableuploadlog { get; set; }

		[Action ("btnCopyFailPhotos_Click:")]
		partial void btnCopyFailPhotos_Click (Foundation.NSObject sender);

		[Action ("btnCopyFailVideos_Click:")]
		partial void btnCopyFailVideos_Click (Foundation.NSObject sender);

		[Action ("btnCopySuccPhotos_Click:")]
		partial void btnCopySuccPhotos_Click (Foundation.NSObject sender);

		[Action ("btnCopySuccVideos_Click:")]
		partial void btnCopySuccVideos_Click (Foundation.NSObject sender);

		[Action ("btnShow_Click:")]
		partial void btnShow_Click (Foundation.NSObject sender);

		[Action ("button13_Click:")]
		partial void button13_Click (Foundation.NSObject sender);

		[Action ("cmbxMediaTyoeChanged:")]
		partial void cmbxMediaTyoeChanged (Foundation.NSObject sender);

		[Action ("cmbxSessionStatus_SelectedIndexChanged:")]
		partial void cmbxSessionStatus_SelectedIndexChanged (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (button13 != null) {
				button13.Dispose ();
				button13 = null;
			}

			if (cmbxMediaType != null) {
				cmbxMediaType.Dispose ();
				cmbxMediaType = null;
			}

			if (cmbxSession != null) {
				cmbxSession.Dispose ();
				cmbxSession = null;
			}

			if (cmbxStatus != null) {
				cmbxStatus.Dispose ();
				cmbxStatus = null;
			}

			if (lblStatus != null) {
				lblStatus.Dispose ();
				lblStatus = null;
			}

			if (progressbar1 != null) {
				progressbar1.Dispose ();
				progressbar1 = null;
			}

			if (tableuploadlog != null) {
				tableuploadlog.Dispose ();
				tableuploadlog = null;
			}
		}
	}
}
