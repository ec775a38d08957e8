using Foundation;

namespace DravoTia
{
	[Register ("cswStatsFacebookController")]
	partial class cswStatsFacebookController
	{
		[Outlet]
		AppKit.NSTextField tmpnslabel1 { get; set; }

		[Outlet]
		AppKit.NSTextField tmpnslabel4 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tmpnslabel4 != null) {
				tmpnslabel4.Dispose ();
				tmpnslabel4 = null;
			}

			if (tmpnslabel1 != null) {
				tmpnslabel1.Dispose ();
				tmpnslabel1 = null;
			}
		}
	}
}
