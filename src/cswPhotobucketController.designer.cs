namespace DravoTia
{
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswPhotobucketController")]
	partial class cswPhotobucketController
	{
		[Outlet]
		WebView wbphotobucket { get; set; }
		

		void ReleaseDesignerOutlets ()
		{
			if (wbphotobucket != null) {
				wbphotobucket.Dispose ();
				wbphotobucket = null;
			}
		}
	}
}
