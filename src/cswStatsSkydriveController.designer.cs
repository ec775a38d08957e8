using Foundation;

namespace DravoTia
{
	[Register ("cswStatsSkydriveController")]
	partial class cswStatsSkydriveController
	{
		[Outlet]
		AppKit.NSView tmpnsflowLayoutPanel1 { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblAvailable { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblQuota { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblUsed { get; set; }

		[Outlet]
		AppKit.NSView tmpnspbBusy { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tmpnsflowLayoutPanel1 != null) {
				tmpnsflowLayoutPanel1.Dispose ();
				tmpnsflowLayoutPanel1 = null;
			}

			if (tmpnspbBusy != null) {
				tmpnspbBusy.Dispose ();
				tmpnspbBusy = null;
			}

			if (tmpnslblAvailable != null) {
				tmpnslblAvailable.Dispose ();
				tmpnslblAvailable = null;
			}

			if (tmpnslblUsed != null) {
				tmpnslblUsed.Dispose ();
				tmpnslblUsed = null;
			}

			if (tmpnslblQuota != null) {
				tmpnslblQuota.Dispose ();
				tmpnslblQuota = null;
			}
		}
	}
}
