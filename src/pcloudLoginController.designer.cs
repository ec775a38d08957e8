using Foundation;

namespace DravoTia
{
	[Register ("pcloudLoginController")]
	partial class pcloudLoginController
	{
		[Outlet]
		WebKit.WKWebView webView1 { get; set; }

		[Outlet]
		WebKit.WebView webView2 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView1 != null) {
				webView1.Dispose ();
				webView1 = null;
			}

			if (webView2 != null) {
				webView2.Dispose ();
				webView2 = null;
			}
		}
	}
}
