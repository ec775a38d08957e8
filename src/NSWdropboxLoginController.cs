/*
 * Runs Dropbox's OAuth 2 code flow with no redirect. The web view loads the authorize page for the
 * app key with response_type=code, Dropbox shows the code on its page, and the user copies it into
 * txtCode. btnDone_Click takes any non-empty text as the code, stores it in verificationCode, sets
 * authenticated and closes. Empty text only shows an alert sheet. A window closed by hand leaves
 * authenticated false, and Running turns false on either close.
 */
using System;
using AppKit;
using Foundation;
using WebKit;

namespace DravoTia
{
	[Register ("NSWdropboxLogin")]
	public class NSWdropboxLogin : NSWindow
	{
		public NSWdropboxLogin (IntPtr handle) : base (handle)
		{
		}
	}

	/// <summary>
	/// Dropbox sign-in window: Dropbox shows the authorization code on its page, and the user enters
	/// it in txtCode and completes with btnDone_Click.
	/// </summary>
	[Register ("NSWdropboxLoginController")]
	public class NSWdropboxLoginController : NSWindowController
	{
		public bool authenticated = false;
		public string verificationCode = "";
		bool running = true;

		[Outlet]
		WebView webDropbox { get; set; }

		[Outlet]
		NSTextField txtCode { get; set; }

		public NSWdropboxLoginController () : base ("NSWdropboxLogin")
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += sender => {
				Close ();
				return true;
			};
			webDropbox.MainFrameUrl = "https://www.dropbox.com/oauth2/authorize?client_id=" + staticGlobalConst1.dropbox_appkey + "&response_type=code";
		}

		[Action ("btnDone_Click:")]
		private void btnDone_Click (NSObject sender)
		{
			if (txtCode.StringValue != "") {
				authenticated = true;
				verificationCode = txtCode.StringValue;
				Close ();
			} else {
				NSAlert.WithMessage ("Please enter verification code and complete authorization.", "OK", "", null, string.Empty).RunSheetModal (Window);
			}
		}

		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			Window.Close ();
			Running = false;
		}
	}
}
