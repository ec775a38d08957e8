// Stand-in for the cloud services' sign-in pages and token endpoints, and for the web pages the program only shows.
// A sign-in page approves at once: the account is the login_hint/email/username parameter, else the first line of
// $DRAVOTIA_CLOUD/signin/<service> (written by a test), else user1@<service>.test; its folder is created and the
// page redirects to redirect_uri with a code or token issued through the cloud folder (CloudFolder.IssueToken).
using System;
using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using StubCloud;

namespace StubServer
{
	static class SignIn
	{
		static readonly string[] google = { "picasa", "googledrive", "youtube" };
		static readonly string[] pages = { "www.photobackup.example", "www.dravotia.com", "www.appvendor.example", "www.google.com", "google.com",
			"oauth.live.com", "www.upgrade-portal.example", "www.upgrade-plans.example", "livesupport.example", "booking.example", "www.vendor.example", "www.paypal.com" };

		public static Response Route (Request r)
		{
			string p = r.Path.TrimEnd ('/');
			switch (r.Host + p) {
			case "accounts.google.com/o/oauth2/auth":
				string scope = r.QueryArgs ["scope"] ?? "";
				return Authorize (r, scope.Contains ("youtube") ? "youtube" : scope.Contains ("drive") ? "googledrive" : "picasa");
			case "accounts.google.com/o/oauth2/approval":
				return Page ("Success " + r.QueryArgs ["response"], "Please copy this code, switch to your application and paste it there: " + r.QueryArgs ["response"]);
			case "accounts.google.com/o/oauth2/token":
			case "www.googleapis.com/oauth2/v3/token":
				return Token (r, google);
			case "www.googleapis.com/oauth2/v1/userinfo":
			case "www.googleapis.com/oauth2/v2/userinfo":
				return Identity (r, google, a => new JObject { ["id"] = a, ["email"] = a, ["verified_email"] = true, ["name"] = a.Split ('@') [0] });
			case "login.microsoftonline.com/common/oauth2/v2.0/authorize":
				return Authorize (r, "onedrive");
			case "login.microsoftonline.com/common/oauth2/v2.0/token":
			case "login.live.com/oauth20_token.srf":
				return Token (r, "onedrive");
			case "www.dropbox.com/oauth2/authorize":
				return Authorize (r, "dropbox");
			case "api.dropboxapi.com/oauth2/token":
				return Token (r, "dropbox");
			case "account.box.com/api/oauth2/authorize":
				return Authorize (r, "box");
			case "my.pcloud.com/oauth2/authorize":
				return Authorize (r, "pcloud");
			case "instagram.com/oauth/authorize":
				return Authorize (r, "instagram");
			case "foursquare.com/oauth2/authenticate":
				return Authorize (r, "foursquare");
			case "api.smugmug.com/services/oauth/1.0a/authorize":
				return Authorize1 (r, "smugmug");
			case "api.smugmug.com/services/oauth/1.0a/getRequestToken":
				// A request token is issued without checking the consumer key or the OAuth
				// signature, which SmugMug verifies.
				return Response.Of ("oauth_token=" + Guid.NewGuid ().ToString ("N") + "&oauth_token_secret=" + Guid.NewGuid ().ToString ("N") + "&oauth_callback_confirmed=true", "text/plain");
			case "api.smugmug.com/services/oauth/1.0a/getAccessToken":
			case "api.smugmug.com/services/oauth/getAccessToken.mg":
				return AccessToken1 (r, "smugmug");
			case "www.flickr.com/services/oauth/authorize":
				return Authorize1 (r, "flickr");
			case "photobucket.com/apilogin/login":
				return Authorize1 (r, "photobucket");
			}
			if (r.Host.StartsWith ("www.facebook.com") && p.EndsWith ("/dialog/oauth"))
				return Authorize (r, "facebook");
			if (pages.Contains (r.Host) || r.Host == "login.live.com" && p == "/oauth20_desktop.srf")
				return Page (r.Host + r.Path, "");
			return null;
		}

		static Response Page (string title, string text) =>
			Response.Of ("<html><head><title>" + HttpUtility.HtmlEncode (title) + "</title></head><body>" + HttpUtility.HtmlEncode (text) + "</body></html>", "text/html");

		static string Account (Request r, string service)
		{
			string a = r.QueryArgs ["login_hint"] ?? r.QueryArgs ["email"] ?? r.QueryArgs ["username"];
			string chosen = Path.Combine (CloudFolder.Root, "signin", service);
			if (string.IsNullOrEmpty (a) && File.Exists (chosen))
				a = File.ReadAllLines (chosen).FirstOrDefault ()?.Trim ();
			if (string.IsNullOrEmpty (a))
				a = "user1@" + service + ".test";
			CloudFolder.AccountDir (service, a);
			return a;
		}

		static string AddParams (string url, string sep, string pars) => url + (sep == "#" ? "#" : url.Contains ("?") ? "&" : "?") + pars;

		// OAuth 2: response_type=token answers #access_token=... (nothing else, the program keeps all after it); otherwise ?code=...
		static Response Authorize (Request r, string service)
		{
			// client_id is never checked, whereas the real authorization endpoints refuse an
			// unknown client.
			string account = Account (r, service), token = CloudFolder.IssueToken (service, account);
			string redirect = r.QueryArgs ["redirect_uri"], state = r.QueryArgs ["state"];
			File.AppendAllText (Path.Combine (CloudFolder.Root, "tokens", token), redirect + "\n");
			if (string.IsNullOrEmpty (redirect) || redirect.StartsWith ("urn:ietf:wg:oauth:2.0:oob"))
				return service == "dropbox" ? Page ("Enter this code into the app: " + token, token)
					: Response.Redirect ("https://accounts.google.com/o/oauth2/approval?response=" + HttpUtility.UrlEncode ("code=" + token));
			string url = new Uri (redirect).AbsoluteUri;
			if (r.QueryArgs ["response_type"] == "token")
				return Response.Redirect (AddParams (url, "#", "access_token=" + token));
			return Response.Redirect (AddParams (url, "?", (state != null ? "state=" + HttpUtility.UrlEncode (state) + "&" : "") + "code=" + token));
		}

		// OAuth 1: the request token is approved; the verifier names the account. Photobucket's callback carries one value.
		// Photobucket's verifier is its request token, which the library then exchanges.
		static Response Authorize1 (Request r, string service)
		{
			string account = Account (r, service), verifier = CloudFolder.IssueToken (service, account, service == "photobucket" ? r.QueryArgs ["oauth_token"] : null);
			string callback = r.QueryArgs ["oauth_callback"] ?? r.QueryArgs ["callback"] ?? (service == "photobucket" ? "http://www.dravotia.com/" : null);
			if (string.IsNullOrEmpty (callback) || callback == "oob")
				return Page ("Verification code: " + verifier, verifier);
			return Response.Redirect (AddParams (callback, "?", service == "photobucket" ? "oauth_token=" + verifier
				: "oauth_token=" + HttpUtility.UrlEncode (r.QueryArgs ["oauth_token"] ?? "") + "&oauth_verifier=" + verifier));
		}

		static Response AccessToken1 (Request r, string service)
		{
			string verifier = Param (r, "oauth_verifier");
			string account = CloudFolder.AccountOfToken (service, verifier);
			if (account == null)
				return Response.Of ("oauth_problem=token_rejected", "text/plain", 401);
			// The token secret is just a second issued token, and no OAuth signature on this
			// request is verified, unlike SmugMug.
			return Response.Of ("oauth_token=" + CloudFolder.IssueToken (service, account) + "&oauth_token_secret=" + CloudFolder.IssueToken (service, account), "text/plain");
		}

		// A parameter from the query, the form body or an OAuth Authorization header.
		static string Param (Request r, string name)
		{
			string v = r.QueryArgs [name];
			if (v == null && (r.Header ("Content-Type") ?? "").Contains ("form"))
				v = r.Form [name];
			if (v == null && (r.Header ("Authorization") ?? "").StartsWith ("OAuth "))
				v = r.Header ("Authorization").Substring (6).Split (',').Select (x => x.Trim ().Split (new[] { '=' }, 2))
					.Where (x => x.Length == 2 && x [0] == name).Select (x => Uri.UnescapeDataString (x [1].Trim ('"'))).FirstOrDefault ();
			return v;
		}

		static (string service, string account) Who (string token, params string[] services)
		{
			foreach (string s in services) {
				string a = CloudFolder.AccountOfToken (s, token);
				if (a != null)
					return (s, a);
			}
			return (null, null);
		}

		// The bearer token of a REST call: ?access_token=, ?oauth_token= or the Authorization header.
		public static string Bearer (Request r)
		{
			string t = r.QueryArgs ["access_token"] ?? r.QueryArgs ["oauth_token"];
			string h = r.Header ("Authorization") ?? "";
			if (string.IsNullOrEmpty (t) && h.StartsWith ("Bearer", StringComparison.OrdinalIgnoreCase))
				t = h.Substring (6).Trim ();
			return t;
		}

		public static string AccountOf (Request r, string service) => CloudFolder.AccountOfToken (service, Bearer (r));

		static Response Identity (Request r, string[] services, Func<string, JObject> shape)
		{
			var (service, account) = Who (Bearer (r), services);
			return account == null ? Response.Of ("{\"error\":\"invalid_token\"}", "application/json", 401) : Response.Of (shape (account).ToString ());
		}

		// Code or refresh token -> access token. Written one field a line with " : ", as the program's raw readers expect.
		static Response Token (Request r, params string[] services)
		{
			// Neither client_id nor client_secret is read, so any caller can redeem a code,
			// whereas the real token endpoints reject an unknown or mismatched client.
			bool refresh = Param (r, "grant_type") == "refresh_token";
			string given = Param (r, refresh ? "refresh_token" : "code");
			var (service, account) = Who (given, services);
			string file = Path.Combine (CloudFolder.Root, "tokens", CloudFolder.Safe (given ?? ""));
			// A code answers only to the redirect address it was asked with.
			if (account == null || !refresh && File.ReadAllLines (file).Skip (2).Any (l => l != (Param (r, "redirect_uri") ?? "")))
				return Response.Of ("{\n  \"error\" : \"invalid_grant\"\n}", "application/json", 400);
			if (!refresh)
				File.Delete (file);
			string access = CloudFolder.IssueToken (service, account), renew = refresh ? given : CloudFolder.IssueToken (service, account);
			return Response.Of ("{\n  \"access_token\" : \"" + access + "\",\n  \"token_type\" : \"Bearer\",\n  \"expires_in\" : 3600,\n  \"user_id\" : "
				+ Newtonsoft.Json.JsonConvert.ToString (account) + ",\n  \"refresh_token\" : \"" + renew + "\"\n}");
		}
	}
}
