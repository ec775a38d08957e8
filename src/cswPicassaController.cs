/*
 * Runs a Google OAuth 2.0 sign-in using the Picasa client credentials. The sign-in button opens
 * the system browser at an authorization URL, the user pastes the code shown there, and the
 * complete button exchanges it at Google's token endpoint for access and refresh tokens. The
 * results land in public fields that the caller reads once Running turns false. A page-load
 * handler can perform the same exchange from the approval page's title. Shared cookies are cleared
 * when the window loads, and a failed exchange closes the window on the main thread.
 */
using System;
using Foundation;
using WebKit;
using AppKit;
using System.Net;
using CoreGraphics;
using System.IO;
namespace DravoTia
{
	using System;
	using System.Data;
	using System.Text;
	using System.Linq;
	using System.IO;
	using Google.GData.Client;
	using Google.GData.Photos;
	using AppKit;
	using System.Diagnostics;
	using CoreGraphics;
	public partial class cswPicassaController : NSWindowController
	{
		#region Variables
		public string urlToPass = "";
		public bool authenticated = false;
		public string authCode = "";
		public string accessToken = "";
		public string refreshToken = "";
		#endregion



		public Uri signInUrl;

		/// <summary>
		/// Set false only in Close; callers poll Running to know when to read the token fields.
		/// </summary>
		bool running = true;

		#region Widget handlers

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public cswPicassaController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public cswPicassaController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the window from the nib named cswPicassa.
		/// </summary>
		public cswPicassaController () : base("cswPicassa")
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
		/// Closes the controller and its window, then clears Running; the WindowShouldClose
		/// delegate routes title-bar closing here as well.
		/// </summary>
		public override void Close ()
		{
			base.Close ();


			this.Window.Close ();
			this.Running = false;
		}

		//strongly typed window accessor
		public new cswPicassa Window {
			get {
				return (cswPicassa)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();


			// Returning true from the delegate lets the window close after Close has run.
			var w = this.Window;
			//this is a strongly typed variable, we don't have to cast with an "as"
			w.WindowShouldClose += delegate(NSObject sender) {
				this.Close ();

				return true;
			};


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
				// Upper-casing both sides makes the approval-page test ignore case.
				if (((WebView)sender).MainFrameUrl.ToString ().ToUpper ().Contains (("https://accounts.google.com/o/oauth2/approval?").ToUpper ())) {
					authenticated = true;
					// The code is the page title after its first '='; a title without '=' throws
					// into the catch, which closes the window.
					authCode = wbPicassa.MainFrameDocument.Title.Split('=') [1];
					String strPost = "code=" + authCode + "&client_id=" + staticGlobalConst1.Picasa_CONSUMER_KEY + "&client_secret=" + staticGlobalConst1.Picasa_CONSUMER_SECRET + "&redirect_uri=urn:ietf:wg:oauth:2.0:oob&grant_type=authorization_code";
					String rep = SendPost("https://www.googleapis.com/oauth2/v3/token", strPost);


					if (rep != "") {
						// Dynamic member access returns null for a missing key, so a reply without
						// refresh_token leaves refreshToken null instead of throwing, unlike the
						// indexer path in btnComplete_Click.
						dynamic data = Newtonsoft.Json.Linq.JObject.Parse (rep);
						accessToken = data.access_token;
						refreshToken = data.refresh_token;
					}

					this.Close ();
				}
			} catch (System.Exception eP) {
				InvokeOnMainThread(() =>
				{
					Close();
				});
			}
		}

		/// <summary>
		/// Returns the response body, or "" when any step throws, including a non-success HTTP
		/// status.
		/// </summary>
		public static string SendPost(string url, string postData)
		{
			string content = string.Empty;
			try
			{
				byte[] buf = System.Text.Encoding.UTF8.GetBytes(postData);

				HttpWebRequest reqP;
				reqP = (HttpWebRequest)WebRequest.Create(url);

				reqP.Method = "POST";
				reqP.ContentType = "application/x-www-form-urlencoded";
				// The length is measured in UTF-8 bytes, which differs from the string length for
				// non-ASCII text.
				reqP.ContentLength = buf.Length;

				// The body must be fully written and the stream disposed before GetResponse sends
				// the request.
				using (Stream stream = reqP.GetRequestStream())
				{
					stream.Write(buf, 0, buf.Length);
				}

				using (HttpWebResponse resp = (HttpWebResponse)reqP.GetResponse())
				{
					using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
					{
						content = reader.ReadToEnd();
					}
				}
			}
			catch (Exception)
			{ }
			return content;
		}

		[Action("btnComplete_Click:")]
		private void btnComplete_Click(NSObject sender)
		{
			try
			{
				// An empty field shows a sheet alert and keeps the window open; any other text is
				// exchanged as the code.
				if (textBoxCode.StringValue != "")
				{
					authenticated = true;
					authCode = textBoxCode.StringValue;
					String strPost = "code=" + authCode + "&client_id=" + staticGlobalConst1.Picasa_CONSUMER_KEY + "&client_secret=" + staticGlobalConst1.Picasa_CONSUMER_SECRET + "&redirect_uri=urn:ietf:wg:oauth:2.0:oob&grant_type=authorization_code";
					String rep = SendPost("https://www.googleapis.com/oauth2/v3/token", strPost);


					if (rep != "")
					{
						Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(rep);
						// The indexer gives null for a missing key, so a reply lacking either
						// token throws here and the catch closes the window.
						accessToken = data["access_token"].ToString();
						refreshToken = data["refresh_token"].ToString();
					}

					this.Close();
				}
				else
				{
					var alert = NSAlert.WithMessage("Please enter verification code and complete authorization.", "OK", "", null, string.Empty);
					alert.RunSheetModal(Window);
				}
			}
			catch (Exception epx)
			{
				// Failures close the window on the main thread, leaving authenticated true if it
				// was already set.
				InvokeOnMainThread(() =>
				{
					this.Close();
				});
			}
		}

		[Action("signinwithgoogle_Click:")]
		private void signinwithgoogle_Click(NSObject sender)
		{
			// Register Application with Google - for OAuth Credentials.  Obtain these at:
			// http://code.google.com/apis/accounts/docs/RegistrationForWebAppsAuto.html
			try
			{
				// The parameters live in a shared static field, so this replaces whatever another
				// sign-in dialog put there.
				staticGlobalConst1.parameters = new OAuth2Parameters();
				staticGlobalConst1.parameters.ClientId = staticGlobalConst1.Picasa_CONSUMER_KEY;
				staticGlobalConst1.parameters.ClientSecret = staticGlobalConst1.Picasa_CONSUMER_SECRET;
				staticGlobalConst1.parameters.Scope = staticGlobalConst1.Picasa_SCOPE;
				staticGlobalConst1.parameters.RedirectUri = staticGlobalConst1.Picasa_CALLBACK_URL;

				// Generate URL to start Google Authentication
				string authorizationUrl = OAuthUtil.CreateOAuth2AuthorizationUrl(staticGlobalConst1.parameters);

				// Opens the URL in the default browser; any exception while building or opening it
				// is swallowed, and the window stays open.
				Process.Start(authorizationUrl);
			}
			catch (Exception epP)
			{
			}
		}


		#region Frontend Triggers

		#endregion
		#region Frontend Overrides

		#endregion
	}
}
