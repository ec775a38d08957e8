using Foundation;

namespace DravoTia
{
	[Register ("AboutUsController")]
	partial class AboutUsController
	{
		[Outlet]
		AppKit.NSTextField macVersion { get; set; }

		[Outlet]
		AppKit.NSTextField teampbm { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (teampbm != null) {
				teampbm.Dispose ();
				teampbm = null;
			}

			if (macVersion != null) {
				macVersion.Dispose ();
				macVersion = null;
			}
		}
	}
}
