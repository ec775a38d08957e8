/*
 * Shows a sign-in page from a caller-supplied URL in an embedded web view and checks every
 * finished page load for the redirect result. A URL whose fragment carries an access token sets
 * authenticated, keeps the whole URL in urlToPass for the caller to parse, and closes the window.
 * An error redirect to the callback host closes it without success. Cookies are cleared and the
 * page is loaded in AwakeFromNib.
 */
using System;
using Foundation;

namespace DravoTia
{
	using System;
	using AppKit;
	using WebKit;

	public partial class cswInstagramController : NSWindowController
	{
		public bool authenticated = false;
		public string urlToPass = "";
		string navigateUrl = "";
		public cswInstagramController (string navigateUrlL) : base("cswInstagram")
		{
			navigateUrl = navigateUrlL;
			Initialize ();
		}

		// Called when created from unmanaged code
		public cswInstagramController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public cswInstagramController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}


		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// Set false only by Close, so Running tells a caller whether the sign-in window is still
		/// open.
		/// </summary>
		bool running = true;

		public new cswInstagram Window {
			get {
				return (cswInstagram)base.Window;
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
			var w = this.Window;
			//this is a strongly typed variable, we don't have to cast with an "as"
			w.WindowShouldClose += delegate(NSObject sender) {
				this.Close ();
				return true;
			};

			// Cookies are removed before the first navigation, and the handler is attached before
			// MainFrameUrl is set, so the very first load is checked.
			clearCookie ();
			wbInsta.FinishedLoad += HandleFinishedLoad;


			wbInsta.MainFrameUrl = navigateUrl;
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
			try {
				// Upper-casing both sides makes the match case-insensitive; the token sits in the
				// URL fragment, and the caller receives the full URL rather than the extracted
				// token.
				if (wbInsta.MainFrameUrl.ToString ().ToUpper ().Contains (("#access_token=").ToUpper ())) {
					authenticated = true;
					urlToPass = wbInsta.MainFrameUrl.ToString ();
					Close ();
				} else {
					// Pages that match neither test, such as the login form itself, leave the
					// window open.
					if (wbInsta.MainFrameUrl.ToString ().ToUpper ().Contains (("https://www.dravotia.com/dummy?error_").ToUpper ())) {
						Close ();
					}
				}
			} catch (System.Exception) {
				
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
