namespace DravoTia
{
	using System;
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	[Register("cswGoogleDriveController")]
	partial class cswGoogleDriveController
	{
		[Outlet]
		NSButton completeauthenticateGoogledrive { get; set; }

		[Outlet]
		NSTextField googledrivecode { get; set; }

		[Outlet]
		NSButton signinwithgoolgedrive { get; set; }

		[Outlet]
		WebView wbGoogleDrive { get; set; }
		
		[Action("AuthenticateGoogleDrive:")]
		partial void AuthenticateGoogleDrive(Foundation.NSObject sender);
		
		[Action("CompleteGoogleDriveAuth:")]
		partial void CompleteGoogleDriveAuth(Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (wbGoogleDrive != null) {
				wbGoogleDrive.Dispose ();
				wbGoogleDrive = null;
			}

			if (signinwithgoolgedrive != null) {
				signinwithgoolgedrive.Dispose ();
				signinwithgoolgedrive = null;
			}

			if (completeauthenticateGoogledrive != null) {
				completeauthenticateGoogledrive.Dispose ();
				completeauthenticateGoogledrive = null;
			}

			if (googledrivecode != null) {
				googledrivecode.Dispose ();
				googledrivecode = null;
			}
		}
	}
}
