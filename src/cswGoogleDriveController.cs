/*
 * Runs a Google OAuth 2.0 sign-in in a window. The sign-in button opens the system browser at an
 * authorization URL built from a shared parameters object, and the user pastes the code Google
 * shows into a text field. The complete button posts that code with the client credentials to
 * Google's token endpoint and stores the access and refresh tokens in public fields. Callers read
 * these, along with authenticated, once Running turns false. A page-load handler performs the same
 * exchange using the approval page's title, and shared cookies are cleared when the window loads.
 */
using System;
using Foundation;
using WebKit;
using AppKit;
using System.Net;

namespace DravoTia
{
	using System;
	using System.Data;
	using System.Text;
	using System.Linq;
	using System.IO;
	using Google.GData.Client;
	using Google.GData.Photos;
	using System.Diagnostics;
	using CoreGraphics;
	using Google.Apis.Drive.v2;
	public partial class cswGoogleDriveController : NSWindowController
	{

		#region Variables
		public string urlToPass = "";
		public bool authenticated = false;
		public string authCode = "";
		public string accessToken = "";
		public string refreshToken = "";
		string authorizationUrl = "";
		/// <summary>
		/// Starts true and is set false only in Close, so a caller can poll Running to learn when
		/// the dialog has finished.
		/// </summary>
		bool running = true;
		#endregion

		private MainWindowController frmParentDravotia;
		private NSWAddNewActFlickrController frmParentAddNewFlickr;
		private TempOneNSfolderUcController frmParentTempNSfolderUc;


		public Uri signInUrl;

		#region Widget handlers

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public cswGoogleDriveController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public cswGoogleDriveController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}


		public cswGoogleDriveController (
			NSWAddNewActFlickrController frmParentAddNewFlickrL, 
			MainWindowController frmparentDravotiaL, string url) : base("cswGoogleDrive")
		{
			Initialize ();
		}
		public cswGoogleDriveController (
			TempOneNSfolderUcController frmParentTempNSfolderUcL, 
			MainWindowController frmparentDravotiaL, string url) : base("cswGoogleDrive")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		/// <summary>
		/// Closes the controller and its window, then clears Running; because WindowShouldClose
		/// also routes here, a dialog dismissed from the title bar ends with Running false and
		/// authenticated unchanged.
		/// </summary>
		public override void Close ()
		{
			base.Close ();


			this.Window.Close ();
			this.Running = false;
		}

		//strongly typed window accessor
		public new cswGoogleDrive Window {
			get {
				return (cswGoogleDrive)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();


			// The delegate returns true, so the window still closes after Close has marked the
			// dialog finished.
			var w = this.Window;
			//this is a strongly typed variable, we don't have to cast with an "as"
			w.WindowShouldClose += delegate(NSObject sender) {
				this.Close ();

				return true;
			};


			// The shared cookie storage serves the whole process, so this removes stored cookies
			// for every web view and request that uses it, not just this window.
			clearCookie ();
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
				// Upper-casing both the URL and the approval prefix makes the test ignore case;
				// any other page leaves the handler without effect.
				if (((WebView)sender).MainFrameUrl.ToString ().ToUpper ().Contains (("https://accounts.google.com/o/oauth2/approval?").ToUpper ())) {
					authenticated = true;
					// The code is the title text after its first '='; a title without '=' throws,
					// and the empty catch ends the handler with the window still open.
					authCode = wbGoogleDrive.MainFrameDocument.Title.Split('=') [1];
					String strPost = "code=" + authCode + "&client_id=" + staticGlobalConst1.GoolgeDrive_CLIENT_ID + "&client_secret=" + staticGlobalConst1.GoolgeDrive_CLIENT_SECRET + "&redirect_uri=urn:ietf:wg:oauth:2.0:oob&grant_type=authorization_code";
					String rep = SendPost("https://www.googleapis.com/oauth2/v3/token", strPost);

					// SendPost returns "" on any failure, which leaves the token fields as they
					// were; the window closes either way.
					if (rep != "") {
						dynamic data = Newtonsoft.Json.Linq.JObject.Parse (rep);
						accessToken = data.access_token;
						refreshToken = data.refresh_token;
					}

					this.Close ();
				}
			} catch (System.Exception) {
			}
		}


		/// <summary>
		/// Send POST Type Request HTTP Forms
		/// </summary>
		/// <param name="url">Target URL.</param>
		/// <param name="postData">Post data parameters.</param>
		public static String SendPost (string url, string postData)
		{
			// Every exception, including the WebException that GetResponse raises for a
			// non-success status, is swallowed, so callers detect failure by comparing with ""
			// rather than by catching.
			string content = string.Empty;
			try {
				byte[] buf = System.Text.Encoding.UTF8.GetBytes (postData);

				HttpWebRequest reqP;
				reqP = (HttpWebRequest)WebRequest.Create (url);

				reqP.Method = "POST";
				reqP.ContentType = "application/x-www-form-urlencoded";
				// The length is the UTF-8 byte count, not the character count; for example "é" is
				// one character but two bytes.
				reqP.ContentLength = buf.Length;

				// The body must be written and the stream closed before GetResponse sends the
				// request and waits for the reply.
				using (Stream stream = reqP.GetRequestStream ()) {
					stream.Write (buf, 0, buf.Length);
				}

				using (HttpWebResponse resp = (HttpWebResponse)reqP.GetResponse ()) {
					using (StreamReader reader = new StreamReader (resp.GetResponseStream ())) {
						content = reader.ReadToEnd ();
					}
				}
			} catch (Exception) {
			}
			return content;
		}

		partial void AuthenticateGoogleDrive (NSObject sender)
		{
			// Register Application with Google - for OAuth Credentials.  Obtain these at:
			// http://code.google.com/apis/accounts/docs/RegistrationForWebAppsAuto.html
			staticGlobalConst1.parameters = new OAuth2Parameters ();
			// The parameters object lives in a shared static field, so each sign-in replaces
			// whatever an earlier dialog stored there.
			staticGlobalConst1.parameters.ClientId = staticGlobalConst1.GoolgeDrive_CLIENT_ID;
			staticGlobalConst1.parameters.ClientSecret = staticGlobalConst1.GoolgeDrive_CLIENT_SECRET;
			staticGlobalConst1.parameters.Scope = staticGlobalConst1.GoolgeDrive_SCOPE;
			staticGlobalConst1.parameters.RedirectUri = staticGlobalConst1.GoolgeDrive_REDIRECT_URI;

			// Generate URL to start Google Authentication
			authorizationUrl = OAuthUtil.CreateOAuth2AuthorizationUrl (staticGlobalConst1.parameters);

			// Starting a URL opens it in the default browser; the code Google displays there is
			// what the user types into googledrivecode.
			Process.Start (authorizationUrl);
		}

		partial void CompleteGoogleDriveAuth (NSObject sender)
		{
			try {
				// An empty field shows a sheet alert and keeps the window open; any non-empty text
				// is sent as the code.
				if (googledrivecode.StringValue != "") {
					authenticated = true;
					authCode = googledrivecode.StringValue;
					String strPost = "code=" + authCode + "&client_id=" + staticGlobalConst1.GoolgeDrive_CLIENT_ID + "&client_secret=" + staticGlobalConst1.GoolgeDrive_CLIENT_SECRET + "&redirect_uri=urn:ietf:wg:oauth:2.0:oob&grant_type=authorization_code";
					String rep = SendPost ("https://www.googleapis.com/oauth2/v3/token", strPost);


					if (rep != "") {
						Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse (rep);
						// The JObject indexer yields null for a missing key, so a reply without
						// refresh_token throws on the next line after accessToken is already set,
						// and the catch closes the window.
						accessToken = data ["access_token"].ToString ();
						refreshToken = data ["refresh_token"].ToString ();
					}

					this.Close ();
				} else {
					var alert = NSAlert.WithMessage ("Please enter verification code and complete authorization.", "OK", "", null, string.Empty);
					alert.RunSheetModal (Window);
				}
			} catch (Exception epx) {
				// The failure path marshals Close onto the main thread before closing the window.
				InvokeOnMainThread (() => {
					Close ();
				});
			}
		}
	}
}
