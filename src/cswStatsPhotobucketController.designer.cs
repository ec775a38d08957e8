using Foundation;

namespace DravoTia
{
	[Register ("cswStatsPhotobucketController")]
	partial class cswStatsPhotobucketController
	{
		[Outlet]
		AppKit.NSView tmpnsflowLayoutPanel1 { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblAvailable { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblNormalUse { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblQuota { get; set; }

		[Outlet]
		AppKit.NSView tmpnspbBusy { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tmpnsflowLayoutPanel1 != null) {
				tmpnsflowLayoutPanel1.Dispose ();
				tmpnsflowLayoutPanel1 = null;
			}

			if (tmpnslblAvailable != null) {
				tmpnslblAvailable.Dispose ();
				tmpnslblAvailable = null;
			}

			if (tmpnslblNormalUse != null) {
				tmpnslblNormalUse.Dispose ();
				tmpnslblNormalUse = null;
			}

			if (tmpnslblQuota != null) {
				tmpnslblQuota.Dispose ();
				tmpnslblQuota = null;
			}

			if (tmpnspbBusy != null) {
				tmpnspbBusy.Dispose ();
				tmpnspbBusy = null;
			}
		}
	}
}
