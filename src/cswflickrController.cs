/*
 * Handles an out-of-band Flickr OAuth login. btnConnectFlickr creates the shared Flickr client,
 * gets a request token with the "oob" callback and opens the authorization page in the default
 * browser. The user pastes the verifier shown there into txbCode, and btnCompleteAuth exchanges
 * the request token and that code for an access token, sets authenticated and closes. Connect must
 * therefore run before Complete, because it sets both requestToken and
 * staticGlobalConst1.myFlickr. Callers read authenticated, accessToken and tempFlickrOb after
 * Running turns false.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization.Json;
using AppKit;
using Foundation;
using WebKit;
using FlickrNet;
using System.Diagnostics;

namespace DravoTia
{
	#region "WindowController"

		[Register ("cswflickrController")]
    public class cswflickrController : NSWindowController
	{
		#region variables used
		/// <summary>
		/// Set by btnCompleteAuth or by HandleFinishedLoad, and read by the caller after the window
		/// closes.
		/// </summary>
		public bool authenticated = false;
		/// <summary>
		/// Set by btnConnectFlickr and needed by btnCompleteAuth for the exchange.
		/// </summary>
		public OAuthRequestToken requestToken;
		public OAuthAccessToken accessToken;
		string url = "";

		/// <summary>
		/// Holds the raw verifier code the user typed.
		/// </summary>
		public string tempFlickrOb = "";

		bool running = true;
		#endregion


		#region Constructors

		// Called when created from unmanaged code
		public cswflickrController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswflickrController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public cswflickrController () : base ("cswflickr")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		//strongly typed window accessor
		public new cswflickr Window
		{
			get
			{
				return (cswflickr)base.Window;
			}
		}

		public bool Running {
			get { return running; }
            private set
            {
				running = value;
			}
		}
		

		public override void Close() {
			base.Close();
			this.Window.Close();
			this.Running = false;
		}
		
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Only hooks the close button; no page is loaded into wbfl here.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			
			this.Window.WindowShouldClose += delegate(NSObject sender) {
				Close ();
				return true;
			};
            
		}

		public void clearCookie()
        {
            NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
            foreach (NSHttpCookie cookie in storage.Cookies)
            {
                storage.DeleteCookie(cookie);
            }
        }

        private void HandleFinishedLoad(object sender, WebFrameEventArgs e)
        {
            try
            {
                string mainFrame = ((WebView)sender).MainFrameUrl;

                if (mainFrame.ToUpper().Equals("http://www.flickr.com/".ToUpper()))
                {
                    Close();
                }
                else if (mainFrame.ToUpper().Equals("https://www.flickr.com/services/auth/".ToUpper()) || 
                    mainFrame.ToUpper().Equals("http://www.flickr.com/services/auth/".ToUpper())||
                    mainFrame.ToUpper().Equals("http://www.appvendor.example".ToUpper()))
                {
                    authenticated = true;
                    InvokeOnMainThread(delegate {
                        Close();
                    });
                }
            }
            catch (Exception)
            {
            }
        }
		#endregion

		#region Outlets

		[Outlet]
        WebKit.WebView wbfl { get; set; }

        [Outlet]
        AppKit.NSTextField txbCode { get; set; }
		#endregion

		#region Actions
        [Action("btnCompleteAuth:")]
        void btnCompleteAuth(NSObject sender)
        {
            try
            {
                // An empty box shows a sheet on the window and keeps the window open.
                if (txbCode.StringValue != string.Empty)
                {
                    // Uses the shared client from btnConnectFlickr. A failed exchange is swallowed
                    // below, leaving authenticated false and the window open.
                    accessToken = staticGlobalConst1.myFlickr.OAuthGetAccessToken(requestToken, txbCode.StringValue);
                    tempFlickrOb = txbCode.StringValue;
                    authenticated = true;
                    InvokeOnMainThread(delegate {
                        Close();
                    });
                }
                else
                {
                    NSAlert.WithMessage("Please enter verification code and complete authorization.", "OK", "", null, string.Empty).RunSheetModal(this.Window);
                }
            }
            catch (Exception)
            {
            }
        }

        [Action("btnConnectFlickr:")]
        void btnConnectFlickr(NSObject sender)
        {
            try
            {
                // Each click replaces any earlier staticGlobalConst1.myFlickr with a new client.
                staticGlobalConst1.myFlickr = new Flickr(staticGlobalConst1.flickr_ApiKey, staticGlobalConst1.flickr_SharedSecret);
                // With the "oob" callback, Flickr shows the verifier to the user instead of
                // redirecting, which is why the code box exists.
                requestToken = staticGlobalConst1.myFlickr.OAuthGetRequestToken("oob");

                // The URL requests delete permission and is rewritten to https before
                // Process.Start opens it in the default browser.
                Process.Start(staticGlobalConst1.myFlickr.OAuthCalculateAuthorizationUrl(requestToken.Token, AuthLevel.Delete).Replace("http://", "https://"));
            }
            catch (Exception)
            {
            }
        }
		#endregion
		void ReleaseDesignerOutlets ()
		{
			if (wbfl != null) {
				wbfl.Dispose ();
				wbfl = null;
			}
			if (txbCode != null) {
				txbCode.Dispose ();
				txbCode = null;
			}
		}

		/// <summary>
		/// Closes through Close, so Running goes false as well.
		/// </summary>
		void btnCloseFlickr ()
		{
			Close ();
		}

	}
	#endregion
}
