namespace DravoTia
{
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswPicassaController")]
	partial class cswPicassaController
	{
		[Outlet]
		NSButton CompleteAuthnentication { get; set; }

		[Outlet]
		NSButton signinwithgoogle { get; set; }

		[Outlet]
		NSTextField textBoxCode { get; set; }

		[Outlet]
		WebView wbPicassa { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (wbPicassa != null) {
				wbPicassa.Dispose ();
				wbPicassa = null;
			}

			if (signinwithgoogle != null) {
				signinwithgoogle.Dispose ();
				signinwithgoogle = null;
			}

			if (CompleteAuthnentication != null) {
				CompleteAuthnentication.Dispose ();
				CompleteAuthnentication = null;
			}

			if (textBoxCode != null) {
				textBoxCode.Dispose ();
				textBoxCode = null;
			}
		}
	}
}
