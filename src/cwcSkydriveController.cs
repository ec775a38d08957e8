/*
 * Runs a Microsoft identity platform sign-in in an embedded web view and hands the redirect URL
 * holding the authorization code back to the caller through urlToPass. The parameterless
 * constructor builds the sign-in URL, and AwakeFromNib clears shared cookies, attaches handlers
 * and loads that URL. The same test runs on finished page loads and on cancelled client redirects.
 * An access-denied URL closes the window without setting authenticated, and a URL containing a
 * code sets it and closes the window.
 */
using System;
using Foundation;

namespace DravoTia
{
	using System;
	using AppKit;
	using WebKit;

	public partial class cwcSkydriveController : NSWindowController
	{
		public bool authenticated = false;
		public Uri signInUrl;
		public string urlToPass = "";
		/// <summary>
		/// Cleared only in Close, so Running tells a caller when urlToPass and authenticated are
		/// final.
		/// </summary>
		bool running = true;

		#region Constructors

		// Called when created from unmanaged code
		public cwcSkydriveController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public cwcSkydriveController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public cwcSkydriveController () : base("cwcSkydrive")
		{
			Initialize ();
			// Requests an authorization code with the desktop redirect page as the return address,
			// filling in the client id and scope from shared settings.
			signInUrl = new Uri (string.Format ("https://login.microsoftonline.com/common/oauth2/v2.0/authorize?client_id={0}&scope={1}&response_type=code&redirect_uri=https://login.live.com/oauth20_desktop.srf", staticGlobalConst1.skydrive_client_id, staticGlobalConst1.scope));
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		//strongly typed window accessor
		public new cwcSkydrive Window {
			get {
				return (cwcSkydrive)base.Window;
			}
		}

		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			this.Window.Close ();
			this.Running = false;
		}

		private void HandleFinishedLoad (object sender, WebFrameEventArgs e)
		{
			try {
				string pageUrl = ((WebView)sender).MainFrameUrl;
				// The access-denied URL is checked first; any other URL containing "code=" counts
				// as success, and the whole URL is passed on for the caller to parse.
				if (pageUrl.Contains ("https://oauth.live.com/desktop?error=access_denied")) {
					Close ();
				} else if (pageUrl.Contains ("code=")) {
					authenticated = true;
					urlToPass = pageUrl;
					InvokeOnMainThread (() => {
						Close ();
					});
				}
			} catch (Exception) {
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			var w = this.Window;
			//this is a strongly typed variable, we don't have to cast with an "as"
			w.WindowShouldClose += delegate(NSObject sender) {
				this.Close ();
				return true;
			};

			clearCookie ();

			webcsky.FinishedLoad += HandleFinishedLoad;
			webcsky.CanceledClientRedirect += (redirectSender, redirectArgs) => {
				string redirectUrl = ((WebView)redirectSender).MainFrameUrl;
				Console.WriteLine (DateTime.Now.ToString () + " > " + redirectUrl.Split ('?') [0]);
				if (redirectUrl.Contains ("https://oauth.live.com/desktop?error=access_denied")) {
					Close ();
					return;
				}
				if (redirectUrl.Contains ("code=")) {
					authenticated = true;
					urlToPass = redirectUrl;
					InvokeOnMainThread (() => {
						Close ();
					});
				}
			};

			// Navigation starts last, after both handlers are attached, so no early redirect is
			// missed.
			webcsky.MainFrameUrl = signInUrl.ToString ();
		}

		public void clearCookie ()
		{
			NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
			foreach (NSHttpCookie cookie in storage.Cookies) {
				storage.DeleteCookie (cookie);
			}
		}
	}
}
