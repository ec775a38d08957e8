using Foundation;

namespace DravoTia
{
	[Register ("cswStatSmugmugController")]
	partial class cswStatSmugmugController
	{
		[Outlet]
		AppKit.NSTextField tempnslabel4 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tempnslabel4 != null) {
				tempnslabel4.Dispose ();
				tempnslabel4 = null;
			}
		}
	}
}
