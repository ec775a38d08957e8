/*
 * Drives the approval step of SmugMug's OAuth 1.0a sign-in in an embedded web view. On wake it
 * asks the given Manager for a request token and loads SmugMug's authorize page for that token.
 * Each finished page load is checked for the callback address carrying an oauth_verifier, which is
 * stored in staticGlobalConst1.RespSecret before the window closes. Callers read authenticated and
 * Running for the outcome. They must hand the verifier to the same Manager, since it holds the
 * request token secret.
 */
using System;
using AppKit;
using Foundation;
using WebKit;

namespace DravoTia
{
	[Register ("NSWSmugmugOauthLoginTemp")]
	public class NSWSmugmugOauthLoginTemp : NSWindow
	{
		public NSWSmugmugOauthLoginTemp (IntPtr handle) : base (handle)
		{
		}
	}

	/// <summary>
	/// SmugMug sign-in window: takes a request token through the shared manager and succeeds when
	/// SmugMug returns to the callback; the verifier it carries is kept in RespSecret for
	/// AcquireAccessToken.
	/// </summary>
	[Register ("NSWSmugmugOauthLoginTempController")]
	public class NSWSmugmugOauthLoginTempController : NSWindowController
	{
		public bool authenticated = false;
		private DravoTia.belsaRen.Manager manager;
		bool running = true;

		[Outlet]
		WebView webSmugmug { get; set; }

		public NSWSmugmugOauthLoginTempController (DravoTia.belsaRen.Manager managerL) : base ("NSWSmugmugOauthLoginTemp")
		{
			manager = managerL;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += sender => {
				Close ();
				return true;
			};
			try {
				var response = manager.AcquireRequestToken ("https://api.smugmug.com/services/oauth/1.0a/getRequestToken", "GET");
				webSmugmug.FinishedLoad += HandleFinishedLoad;
				webSmugmug.MainFrameUrl = "https://api.smugmug.com/services/oauth/1.0a/authorize?oauth_token=" + response ["oauth_token"] + "&Access=Full&Permissions=Modify&oauth_callback=https://www.photobackup.example";
			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
				Close ();
			}
		}

		private void HandleFinishedLoad (object sender, WebFrameEventArgs e)
		{
			string currentURL = webSmugmug.MainFrameUrl;
			if (currentURL.StartsWith ("https://www.photobackup.example") && currentURL.Contains ("oauth_verifier=")) {
				authenticated = true;
				// Skips the 15 characters of "oauth_verifier=" and stops at the next '&'. For a
				// callback ending "?oauth_token=a&oauth_verifier=123&x=y", this gives "123".
				staticGlobalConst1.RespSecret = currentURL.Substring (currentURL.IndexOf ("oauth_verifier=") + 15).Split ('&') [0];
				Close ();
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
