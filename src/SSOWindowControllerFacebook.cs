/*
 * Runs an in-app Facebook login: cswFacebookController loads a login URL built by FacebookClient
 * into a WebView and checks every finished page load for the OAuth callback. The three-argument
 * constructor stores the client and builds the URL; AwakeFromNib later clears the shared cookies
 * and starts navigation. A parsed callback is kept in FacebookOAuthResult, and the controller
 * closes, which sets Running to false. cswFacebook is the window type the controller casts its
 * Window to.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization.Json;
using AppKit;
using Foundation;
using WebKit;
using Facebook;
using CoreGraphics;

namespace DravoTia
{
	#region "WindowController"

	[Register ("cswFacebook")]
    public class cswFacebook : NSWindow
	{

		#region Constructors

		// Called when created from unmanaged code
		public cswFacebook (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswFacebook (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}

		#endregion
	}
	
	#endregion

	#region "WindowController"

	[Register ("cswFacebookController")]
    public class cswFacebookController : NSWindowController
	{
		#region Fields

		/// <summary>
		/// Built once in the constructor from the app id and the requested scope; AwakeFromNib
		/// navigates to it.
		/// </summary>
		readonly Uri _loginUrl;
		protected FacebookClient _fb;
		bool running = true;

		[Outlet]
		WebKit.WebView wbfacebook { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (wbfacebook != null) {
				wbfacebook.Dispose ();
				wbfacebook = null;
			}
		}

		#endregion


		#region Constructors

		// Called when created from unmanaged code
		public cswFacebookController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswFacebookController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Where Xcode generated controllers call
		public cswFacebookController (FacebookClient fb, string appId, string extendedPermissions) 
			: base ("cswFacebook")
		{
			Initialize ();
			// Checked before GenerateLoginUrl, which calls _fb.GetLoginUrl.
			if (fb == null)
				throw new ArgumentNullException ("fb");
			
			_fb = fb;
			
			_loginUrl = GenerateLoginUrl (appId, extendedPermissions);
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion


		//strongly typed window accessor
		public new cswFacebook Window {
			get
			{
				return (cswFacebook)base.Window;
			}
		}

		/// <summary>
		/// True from construction until Close, so callers can poll it to learn that the login
		/// window is gone.
		/// </summary>
		public bool Running {
			get { return running; }
            private set
            {
				
				running = value;
			}
		}
		

		/// <summary>
		/// Closes the controller, then its window, then marks it as not running.
		/// </summary>
		public override void Close() {
			base.Close();
			this.Window.Close();
			this.Running = false;
		}
		
		#region Public Methods

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			
			// Routes the window's own close button through Close, so Running also drops to false.
			this.Window.WindowShouldClose += delegate(NSObject sender) {
				Close ();
				return true;
			};

			wbfacebook.FinishedLoad += HandleFinishedLoad;
            // Cookies are cleared before navigation so a stored session is not reused; this
            // deletes every cookie in the app's shared store, not only Facebook's.
            clearCookie();
            wbfacebook.MainFrameUrl = _loginUrl.AbsoluteUri;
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
		

        #region Properties

        public FacebookOAuthResult FacebookOAuthResult { get; private set; }
		
		#endregion

		#region Event Handlers

        Uri GenerateLoginUrl(string appId, string extendedPermissions)
        {
            var parameters = new Dictionary<string, object>();
            parameters["client_id"] = appId;
            // response_type token asks for the access token in the redirect instead of a code, and
            // popup display requests the compact login page.
            parameters["redirect_uri"] = "https://www.appvendor.example";
            parameters["response_type"] = "token";
            parameters["type"] = "user_agent";
            parameters["display"] = "popup";
            parameters["scope"] = extendedPermissions;

            return _fb.GetLoginUrl(parameters);
        }

		void HandleFinishedLoad(object sender, WebFrameEventArgs e)
		{
			string url=((WebView)sender).MainFrameUrl;

			FacebookOAuthResult oauthResult;
            // Pages that are not the callback return false and reset the result to null, so the
            // property is non-null only after a successful parse, and the window closes on that
            // load.
            if (_fb.TryParseOAuthCallbackUrl(new Uri(url), out oauthResult))
            {
                FacebookOAuthResult = oauthResult;
                Close();
            }
            else
            {
                FacebookOAuthResult = null;
            }
		}
		
		#endregion
	}
	#endregion
}
