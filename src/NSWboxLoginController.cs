/*
 * Loads a Box sign-in address, given by the caller, in an embedded web view. Each finished page
 * load is watched for the redirect back to the app's address carrying a code. On that redirect,
 * authenticated is set, the whole URL is kept in urlToPass for the caller to take the code from,
 * and the window closes. Closing the window by hand leaves authenticated false. Running turns
 * false on either close.
 */
using System;
using AppKit;
using Foundation;
using WebKit;

namespace DravoTia
{
	[Register ("NSWboxLogin")]
	public class NSWboxLogin : NSWindow
	{
		public NSWboxLogin (IntPtr handle) : base (handle)
		{
		}
	}

	/// <summary>
	/// Box sign-in window: succeeds when Box redirects back to the app's address with a code; the
	/// whole redirect URL is handed on in urlToPass.
	/// </summary>
	[Register ("NSWboxLoginController")]
	public class NSWboxLoginController : NSWindowController
	{
		public bool authenticated = false;
		public string urlToPass = "";
		private string signInUrl;
		bool running = true;

		[Outlet]
		WebView webBox { get; set; }

		public NSWboxLoginController (TempOneNSfolderUcController frmParentTempNSfolderUcL, MainWindowController frmparentDravotiaL, string signInUrlL) : base ("NSWboxLogin")
		{
			signInUrl = signInUrlL;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += sender => {
				Close ();
				return true;
			};
			webBox.FinishedLoad += HandleFinishedLoad;
			webBox.MainFrameUrl = signInUrl;
		}

		private void HandleFinishedLoad (object sender, WebFrameEventArgs e)
		{
			// An exception while reading or testing the address is swallowed, so that load simply
			// does not count as the redirect.
			try {
				string currentURL = webBox.MainFrameUrl;
				if (currentURL.StartsWith ("https://www.photobackup.example") && currentURL.Contains ("code=")) {
					authenticated = true;
					urlToPass = currentURL;
					Close ();
				}
			} catch (Exception) {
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
