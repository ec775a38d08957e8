/*
 * Runs a web sign-in in an embedded view, loading a login URL produced by a shared service object,
 * and extracts an access token from the callback URL. Every finished load is checked for the
 * callback host. If the host matches, the window closes, and a token is stored only when the query
 * has a value and no error parameter. Callers read authenticated and accessToken once Running
 * turns false. Two constructors record which parent windows opened the dialog.
 */
using System;
using Foundation;

namespace DravoTia
{
	using System;
	using System.Linq;

	using AppKit;
	using WebKit;
	using CoreGraphics;
	using System.Web;
	using Newtonsoft.Json;


	public partial class cswPhotobucketController : NSWindowController
	{

		#region Variables
		private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;



		private MainWindowController frmParentDravotia;
		private NSWAddNewActFlickrController frmParentAddNewFlickr;
		private TempOneNSfolderUcController frmParentTempNSfolderUc;
		public Uri signInUrl;
		public bool authenticated = false;
		public string accessToken = "";
		/// <summary>
		/// Cleared only in Close, so Running reports whether the sign-in window is still showing.
		/// </summary>
		bool running = true;
		#endregion

		#region Constructors

		public cswPhotobucketController (NSWAddNewActFlickrController frmParentAddNewFlickrL, MainWindowController frmparentDravotiaL) : base("cswPhotobucket")
		{
			try {
				frmParentAddNewFlickr = frmParentAddNewFlickrL;
				frmParentDravotia = frmparentDravotiaL;
				Initialize ();
			} catch (Exception) {
			}
		}

		public cswPhotobucketController (TempOneNSfolderUcController frmParentTempNSfolderUcL, MainWindowController frmparentDravotiaL) : base("cswPhotobucket")
		{
			try {
				frmParentTempNSfolderUc = frmParentTempNSfolderUcL;
				frmParentDravotia = frmparentDravotiaL;
				Initialize ();
			} catch (Exception) {
			}
		}

		// Called when created from unmanaged code
		public cswPhotobucketController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public cswPhotobucketController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}


		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		//strongly typed window accessor
		public new cswPhotobucket Window {
			get {
				return (cswPhotobucket)base.Window;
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

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();


			var w = this.Window;
			//this is a strongly typed variable, we don't have to cast with an "as"
			w.WindowShouldClose += delegate(NSObject sender) {
				this.Close ();

				return true;
			};


			// Cookies are cleared and the load handler attached before navigation starts, so the
			// login page opens without a stored session and its first load is seen.
			clearCookie ();

			wbphotobucket.FinishedLoad += HandleFinishedLoad;
			string test = staticGlobalConst1._photobucket.GenerateUserLoginUrl ();
			wbphotobucket.MainFrameUrl = test;
		}

		public void clearCookie ()
		{
			NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
			foreach (NSHttpCookie cookie in storage.Cookies) {
				storage.DeleteCookie (cookie);
			}
		}

		private void HandleFinishedLoad (object sender, WebFrameEventArgs e)
		{
			String strWebBrowserPageURL = ((WebView)sender).MainFrameUrl;
			try {
				// A page under the callback host closes the window; it counts as success only when
				// it carries a token and no error query.
				if (strWebBrowserPageURL.ToUpper ().Contains (("http://www.dravotia.com/").ToUpper ())) {
					// The query is everything after the first '?', or "" when there is none; for
					// example ".../cb?oauth_token=abc" gives "oauth_token=abc".
					string query = strWebBrowserPageURL.Contains ("?") ? strWebBrowserPageURL.Split ('?') [1] : "";
					// Prefixing "&" catches error as the first parameter too: "error=denied"
					// becomes "&error=denied". The token is the text after the first '=' up to any
					// second '=', so "oauth_token=abc" yields "abc".
					if (query.Contains ("=") && !("&" + query).Contains ("&error=")) {
						accessToken = query.Split ('=') [1];
						authenticated = true;
					}
					// Every page under the callback host closes the window, whether or not a token
					// was stored.
					InvokeOnMainThread (() => {
						Close ();
					});
				}
			} catch (Exception) {
			}
		}

		#region Widget handlers
		#endregion

		#region Constructors
		#endregion

		#region Frontend Triggers
		#endregion
		#region Frontend Overrides
		#endregion
	}
}
