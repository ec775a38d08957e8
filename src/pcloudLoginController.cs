/*
 * Runs a pCloud OAuth sign-in inside a web view. The default constructor builds the authorize
 * address, and AwakeFromNib clears stored cookies and loads that address. Each finished page load
 * checks whether the browser has reached the redirect address. When it has, the controller records
 * success and the full redirected URL, then closes itself, and callers read authenticated and
 * urlToPass afterwards.
 */
using System;
using AppKit;
using Foundation;
using WebKit;
using CoreGraphics;

namespace DravoTia
{
    public partial class pcloudLoginController : NSWindowController
    {
        
        /// <summary>
        /// Set true only when a loaded page's URL contains the redirect address.
        /// </summary>
        public bool authenticated = false;
		public Uri signInUrl;

        private MainWindowController frmParentDravotia;
        private NSWAddNewActFlickrController frmParentAddNewFlickr;
		private TempOneNSfolderUcController frmParentTempNSfolderUc;

		/// <summary>
		/// Holds the complete redirected URL. With response_type=token the access token travels
		/// inside this URL, so the caller must parse it out.
		/// </summary>
		public String urlToPass = "";

        public string authCode = "";
        public string accessToken = "";
        public string refreshToken = "";

        private string authorizationUrl = "";

        bool running = true;

        #region Constructors

        // Called when created from unmanaged code
        public pcloudLoginController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public pcloudLoginController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public pcloudLoginController() : base("pcloudLogin")
        {
          
            // Only this constructor sets signInUrl, which AwakeFromNib needs.
            signInUrl = new Uri("https://my.pcloud.com/oauth2/authorize?client_id=YOUR_PCLOUD_CLIENT_ID&response_type=token&redirect_uri=https://www.photobackup.example");
        }

        #endregion
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var w = Window;
            w.WindowShouldClose += sender =>
            {
                Close();
                return true;
            };

            // Clearing cookies first keeps an earlier pCloud session from being reused without the
            // login page.
            clearCookie();
            // The handler is attached before the URL is set so that the first load's completion is
            // not missed.
            webView2.FinishedLoad += HandleFinishedLoad;

            webView2.MainFrameUrl = signInUrl.ToString();
        }
        private void HandleFinishedLoad(object sender, WebFrameEventArgs e)
        {
            try
            {
                

                String currentURL = webView2.MainFrameUrl;

                // Matches any URL that contains the redirect address, wherever it appears in the
                // URL.
                if (currentURL.ToString().Contains("https://www.photobackup.example/"))
                {
                    authenticated = true;
                    urlToPass = currentURL;

                    // Closing here ends the sign-in, and Close also clears Running.
                    this.Close();
                }
                
            }
            catch (Exception)
            {


            }
        }
        public void clearCookie()
        {
           
                var cookieJar = NSHttpCookieStorage.SharedStorage;

                // Iterates the whole shared store, so cookies for every site the app has visited
                // are deleted, not only pCloud's.
                foreach (var cookie in cookieJar.Cookies)
                {
                    cookieJar.DeleteCookie(cookie);
                }
            
		}

        public new pcloudLogin Window => (pcloudLogin)base.Window;

        private void Initialize()
        {
        }

        public bool Running
        {
            get { return running; }
            private set { running = value; }

        }
        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }
    }
}
