/*
 * Shows a WebView login page at a caller-given URL and watches every finished load for a redirect
 * to the app's dummy page. An error redirect closes the window with authenticated left false. A
 * redirect whose fragment carries an access token sets authenticated, stores the whole URL in
 * urlToPass and closes the window. Callers read authenticated and urlToPass once Running turns
 * false, and cookies are cleared in AwakeFromNib before the first navigation.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization.Json;
using AppKit;
using Foundation;
using WebKit;
using Facebook;

namespace DravoTia
{
	#region "WindowController"


    [Register("cswFoursquareController")]
    public class cswFoursquareController : NSWindowController
    {
        #region Fields
		/// <summary>
		/// Read by the caller; urlToPass holds the full redirect URL with the token in its
		/// fragment, not the token alone.
		/// </summary>
		public bool authenticated = false;
        string navigateUrl = "";
		public string urlToPass = "";
        bool running = true;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public cswFoursquareController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public cswFoursquareController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Where Xcode generated controllers call
        public cswFoursquareController(string navigateUrlL) : base("cswFoursquare")
        {
            Initialize();
            // Only stored here; navigation starts in AwakeFromNib.
            navigateUrl = navigateUrlL;
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion


        //strongly typed window accessor
        public new cswFoursquare Window
        {
            get
            {
                return (cswFoursquare)base.Window;
            }
        }

        public bool Running
        {
            get { return running; }
            private set
            {

                running = value;
            }
        }


        /// <summary>
        /// Same close order as the other login controllers: controller, then window, then Running
        /// set to false.
        /// </summary>
        public override void Close()
        {
            base.Close();
            this.Window.Close();
            this.Running = false;
        }

        #region Public Methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.Window.WindowShouldClose += delegate(NSObject sender)
            {
                Close();
                return true;
            };
            // Deletes every cookie in the shared store before the first load, so the provider asks
            // for a login again.
            clearCookie();
            wbfoursquare.FinishedLoad += HandleFinishedLoad;
			wbfoursquare.MainFrameUrl = navigateUrl;
        }


        public void clearCookie()
        {
            NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
            foreach (NSHttpCookie cookie in storage.Cookies)
            {
                storage.DeleteCookie(cookie);
            }
        }

        #endregion


        #region Event Handlers
		void HandleFinishedLoad(object sender, WebFrameEventArgs e)
		{
            // Any exception while the URL is checked is swallowed, and the window stays open.
            try
            {

                string url = ((WebView)sender).MainFrameUrl;
				// The error case is tested first. For example, ".../dummy#error=access_denied"
				// closes without auth, while ".../dummy#access_token=abc" matches the next branch.
				// The address match is case-sensitive, but the token marker is compared
				// upper-cased, so its case does not matter.
				if (url.ToString().Contains("https://www.appvendor.example/dummy#error"))
				{
					Close ();

                } else if (url.ToString().Contains("https://www.appvendor.example/dummy")  &&  url.ToString().ToUpper().Contains("#access_token=".ToUpper()))
				{
					authenticated = true;
					urlToPass = url.ToString();
					Close ();
                }
            }
            catch (Exception)
            {
            }
		}
		
        #endregion

        #region Outlets

        [Outlet]
        WebKit.WebView wbfoursquare { get; set; }

        #endregion

        #region Actions

        void ReleaseDesignerOutlets()
        {
            if (wbfoursquare != null)
            {
                wbfoursquare.Dispose();
                wbfoursquare = null;
            }
        }

        #endregion
    }
    #endregion
}
