using Foundation;

namespace DravoTia
{
	[Register ("cswStatsBoxController")]
	partial class cswStatsBoxController
	{
		[Outlet]
		AppKit.NSTextField tmpnslblAvailable { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblMaxUpload { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblTotal { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslblUsed { get; set; }

		[Outlet]
		AppKit.NSView tmpnspbBusy { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tmpnslblAvailable != null) {
				tmpnslblAvailable.Dispose ();
				tmpnslblAvailable = null;
			}

			if (tmpnslblMaxUpload != null) {
				tmpnslblMaxUpload.Dispose ();
				tmpnslblMaxUpload = null;
			}

			if (tmpnslblTotal != null) {
				tmpnslblTotal.Dispose ();
				tmpnslblTotal = null;
			}

			if (tmpnslblUsed != null) {
				tmpnslblUsed.Dispose ();
				tmpnslblUsed = null;
			}

			if (tmpnspbBusy != null) {
				tmpnspbBusy.Dispose ();
				tmpnspbBusy = null;
			}
		}
	}
}
