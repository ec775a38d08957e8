/*
 * Runs an OAuth sign-in for a YouTube account in an embedded web view and trades the returned code
 * for tokens. Each parent-taking constructor builds the sign-in URL from the shared consumer key
 * and callback URL. AwakeFromNib hooks window closing and page loads, clears every shared cookie
 * and loads that URL. When a loaded page's title carries a success code, the code is posted to the
 * token endpoint over a raw TLS socket. The access and refresh tokens are then read from the
 * response, authenticated is set, and the window closes on the main thread.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using Foundation;
using AppKit;
using WebKit;


using Facebook;


namespace DravoTia
{
    public partial class youtubeLoginController : NSWindowController
    {
        /// <summary>
        /// Main window handed in by either parent-taking constructor.
        /// </summary>
        private MainWindowController frmParentDravotia;

        /// <summary>
        /// Only one of these two parents is set, depending on which constructor was used; the other
        /// stays null.
        /// </summary>
        private NSWAddNewActFlickrController frmParentAddNewFlickr;
        private TempOneNSfolderUcController frmParentTempNSfolderUc;
        /// <summary>
        /// AwakeFromNib calls ToString on this, so it must be set before the nib wakes; only the
        /// two parent-taking constructors set it.
        /// </summary>
        public Uri signInUrl;
        /// <summary>
        /// Results the caller reads once the window closes; HandleFinishedLoad fills them after a
        /// token response has been read.
        /// </summary>
        public bool authenticated = false;
        public string accessToken = "";
        public string refreshToken = "";
        /// <summary>
        /// Starts true and turns false only in Close, so Running tells whether Close has run yet.
        /// </summary>
        bool running = true;

        #region Constructors

        // Called when created from unmanaged code
        public youtubeLoginController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public youtubeLoginController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public youtubeLoginController(NSWAddNewActFlickrController frmParentAddNewFlickrL, MainWindowController frmparentDravotiaL)
            : base("youtubeLogin")
        {
            Initialize();

            try
            {
                frmParentAddNewFlickr = frmParentAddNewFlickrL;
                frmParentDravotia = frmparentDravotiaL;
                // Each AppendFormat adds one query pair with its trailing ampersand, so for key K
                // and callback R the URL reads
                // auth?client_id=K&redirect_uri=R&response_type=code&scope= followed by the two
                // scope URLs separated by a space.
                StringBuilder url = new StringBuilder("https://accounts.google.com/o/oauth2/auth");
                url.AppendFormat("?client_id={0}&", staticGlobalConst1.Youtube_CONSUMER_KEY);
                url.AppendFormat("redirect_uri={0}&", staticGlobalConst1.Youtube_CALLBACK_URL);
                url.AppendFormat("response_type={0}&", "code");
                url.AppendFormat("scope={0}", "https://www.googleapis.com/auth/youtube https://www.googleapis.com/auth/userinfo.email");
                Console.WriteLine(url.ToString());
                Uri tempUrl = new Uri(url.ToString());
                signInUrl = tempUrl;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds the same URL as the other parent-taking constructor; only the stored parent
        /// differs.
        /// </summary>
        public youtubeLoginController(TempOneNSfolderUcController frmParentTempNSfolderUcL, MainWindowController frmparentDravotiaL)
            : base("youtubeLogin")
        {
            Initialize();
            try
            {
                frmParentTempNSfolderUc = frmParentTempNSfolderUcL;
                frmParentDravotia = frmparentDravotiaL;
                StringBuilder url = new StringBuilder("https://accounts.google.com/o/oauth2/auth");
                url.AppendFormat("?client_id={0}&", staticGlobalConst1.Youtube_CONSUMER_KEY);
                url.AppendFormat("redirect_uri={0}&", staticGlobalConst1.Youtube_CALLBACK_URL);
                url.AppendFormat("response_type={0}&", "code");
                url.AppendFormat("scope={0}", "https://www.googleapis.com/auth/youtube https://www.googleapis.com/auth/userinfo.email");
                Console.WriteLine(url.ToString());
                Uri tempUrl = new Uri(url.ToString());
                signInUrl = tempUrl;
            }
            catch (Exception ex)
            {

            }
        }
      
        // Shared initialization code
        void Initialize()
        {
        }

        /// <summary>
        /// The setter is private, so only Close changes the value.
        /// </summary>
        public bool Running
        {
            get
            {
                return running;
            }
            private set
            {
                running = value;
            }
        }

        /// <summary>
        /// Reached from the window's WindowShouldClose handler and, after a successful token
        /// exchange, from HandleFinishedLoad on the main thread.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }

        /// <summary>
        /// Deletes every cookie in the app-wide shared storage, not only those of the sign-in site.
        /// </summary>
        public void clearCookie()
        {
            NSHttpCookieStorage cookies = NSHttpCookieStorage.SharedStorage;
            foreach (var cookie in cookies.Cookies)
            {
                cookies.DeleteCookie(cookie);
            }
        }
        #endregion

        //strongly typed window accessor
        public new youtubeLogin Window
        {
            get
            {
                return (youtubeLogin)base.Window;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Returning true lets the window close once Close has marked Running false.
            Window.WindowShouldClose += delegate (NSObject sender)
            {
                Close();
                return true;
            };

            // Hooked before the URL is assigned, so the first page load is also seen.
            youTubeWeb.FinishedLoad += HandleFinishedLoad;

            // Cookies are cleared before loading, so a stored session cannot skip the account
            // prompt.
            clearCookie();

            youTubeWeb.MainFrameUrl = signInUrl.ToString();
        }

        private void HandleFinishedLoad(object sender, WebFrameEventArgs e)
        {
            try
            {
                WebView senderView = (WebView)sender;
                // The lowercased page title is the signal: a title containing "success code="
                // marks the end of the consent step.
                var url = senderView.MainFrameDocument.Title.ToLower();

                string refreshTokenTemp = "";
                string auth_TokenTemp = "";

                // For a title such as Success code=4/xyz, the match is made on the lowercased
                // copy, and code becomes 4/xyz once the prefix is removed from the original title.
                if (url.IndexOf("success code=") > -1)
                {
                    //we've gotten the pin
                    string code = youTubeWeb.MainFrameDocument.Title.Replace("Success code=", "");

                    // The client id, secret and code are URL-encoded for the form body;
                    // redirect_uri goes in as stored.
                    string client_id = System.Web.HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_KEY);
                    string client_secret = System.Web.HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_SECRET);
                    string redirect_uri = staticGlobalConst1.Youtube_CALLBACK_URL;
                    string urlEncodedCode = System.Web.HttpUtility.UrlEncode(code);

                    // Form body such as
                    // code=C&client_id=I&client_secret=S&redirect_uri=R&grant_type=authorization_code.
                    var content = "code=" + urlEncodedCode + "&client_id=" + client_id + "&client_secret=" + client_secret + "&redirect_uri=" + redirect_uri + "&grant_type=authorization_code";

                    // A plain TCP connection to port 443 wrapped in SslStream;
                    // AuthenticateAsClient performs the TLS handshake for that host name before
                    // anything is written.
                    SslStream ssl = new SslStream(new TcpClient("accounts.google.com", 443).GetStream());
                    ssl.AuthenticateAsClient("accounts.google.com");

                    StringBuilder sb = new StringBuilder();
                    var data = Encoding.ASCII.GetBytes(content.ToString());
                    // Hand-built HTTP/1.1 request; Content-Length is the byte count of the ASCII
                    // body written just after the headers, and the empty line ends the header
                    // block.
                    sb.AppendLine("POST /o/oauth2/token HTTP/1.1");
                    sb.AppendLine("Host: accounts.google.com");
                    sb.AppendLine("Content-Type: application/x-www-form-urlencoded");
                    // Connection: close makes the server end the stream after its response, so
                    // ReadLine eventually returns null.
                    sb.AppendLine("Connection: close");
                    sb.AppendLine("Content-Length: " + data.Length);
                    sb.AppendLine("");
                    var headerbytes = Encoding.ASCII.GetBytes(sb.ToString());
                    ssl.Write(headerbytes);
                    ssl.Write(data);

                    var sslReader = new StreamReader(ssl);
                    string line;

                    // Reads the response line by line, headers included. The loop ends at end of
                    // stream, at a line that is exactly 0 (the final chunk marker of a chunked
                    // body), or right after the refresh token is found. An access_token line is
                    // therefore captured only if it comes before the refresh_token line.
                    do
                    {
                        line = sslReader.ReadLine();
                        if (line == null) break;

                        if (line.Contains("refresh_token"))
                        {
                            //refresh token
                            refreshTokenTemp = Regex.Match(line, "\"refresh_token\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
                            // For a line like   "refresh_token" : "1/abc",  or "refresh_token":"1/abc"
                            // the value 1/abc is taken, with or without spaces around the colon.
                            refreshTokenTemp = refreshTokenTemp.Replace("\"", "");
                            refreshTokenTemp = refreshTokenTemp.Replace(",", "");
                            break;
                        }

                        if (line.Contains("access_token"))
                        {
                            //access token
                            auth_TokenTemp = Regex.Match(line, "\"access_token\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
                            auth_TokenTemp = auth_TokenTemp.Replace("\"", "");
                            auth_TokenTemp = auth_TokenTemp.Replace(",", "");
                        }
                    }
                    while (line != "0");

                    // Set once the read loop ends, whether or not either token was found; both
                    // token strings are trimmed and may be empty.
                    authenticated = true;
                    accessToken = auth_TokenTemp.Trim();
                    refreshToken = refreshTokenTemp.Trim();

                    // Close works on the window, so it is run on the main thread.
                    InvokeOnMainThread(delegate ()
                   {
                       Close();
                   });
                }

            }
            catch (Exception ex)
            {
                // Any failure while reading the title, in the socket exchange or in parsing is
                // shown in a modal alert with the exception message, and the window stays open.
                NSAlert nsa = NSAlert.WithMessage(ex.Message, "OK", "", "", string.Empty);
                nsa.RunModal();
            }
        }
    }
}
