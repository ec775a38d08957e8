using Foundation;

namespace DravoTia
{
	[Register ("FreeTrailController")]
	partial class FreeTrailController
	{
		[Outlet]
		AppKit.NSTextField lblSuccess { get; set; }

		[Outlet]
		AppKit.NSTextField lblWait { get; set; }

		[Action ("btnTryNow:")]
		partial void btnTryNow (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (lblWait != null) {
				lblWait.Dispose ();
				lblWait = null;
			}

			if (lblSuccess != null) {
				lblSuccess.Dispose ();
				lblSuccess = null;
			}
		}
	}
}
