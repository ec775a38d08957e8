namespace DravoTia
{
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswInstagramController")]
	partial class cswInstagramController
	{
		[Outlet]
		WebView wbInsta { get; set; }


		void ReleaseDesignerOutlets ()
		{
			if (wbInsta != null) {
				wbInsta.Dispose ();
				wbInsta = null;
			}
		}
	}
}
