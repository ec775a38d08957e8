using Foundation;

namespace DravoTia
{
	[Register ("migrateManCheckoutController")]
	partial class migrateManCheckoutController
	{
		[Outlet]
		WebKit.WebView webControl1 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webControl1 != null) {
				webControl1.Dispose ();
				webControl1 = null;
			}
		}
	}
}
