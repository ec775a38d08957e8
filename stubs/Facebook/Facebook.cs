// Stand-in for the Facebook C# SDK (customized: Post with a progress callback). Albums are folders under
// facebook/<account>/ in the cloud folder; album and photo ids are the hex of the UTF-8 path below the account.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using StubCloud;

namespace Facebook
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString ()
		{
			return JsonConvert.SerializeObject (this);
		}
	}

	public class FacebookOAuthResult
	{
		public bool IsSuccess { get; internal set; }
		public string AccessToken { get; internal set; }
		public string ErrorDescription { get; internal set; }
	}

	public class FacebookApiEventArgs : AsyncCompletedEventArgs
	{
		public FacebookApiEventArgs (Exception error, bool cancelled, object userState) : base (error, cancelled, userState)
		{
		}
	}

	public class FacebookMediaObject
	{
		internal byte[] value;
		public string FileName { get; set; }
		public string ContentType { get; set; }

		public FacebookMediaObject SetValue (byte[] value)
		{
			this.value = value;
			return this;
		}
	}

	public class FacebookClient
	{
		const string videosAlbum = "Videos";
		readonly string accessToken;

		public event EventHandler<FacebookApiEventArgs> DeleteCompleted;

		public FacebookClient ()
		{
		}

		public FacebookClient (string accessToken)
		{
			this.accessToken = accessToken;
		}

		public Uri GetLoginUrl (object parameters)
		{
			var query = ((IDictionary<string, object>)parameters).Select (p => Uri.EscapeDataString (p.Key) + "=" + Uri.EscapeDataString (Convert.ToString (p.Value)));
			return new Uri ("https://www.facebook.com/dialog/oauth?" + string.Join ("&", query));
		}

		public bool TryParseOAuthCallbackUrl (Uri url, out FacebookOAuthResult result)
		{
			var p = Params (url.Query.TrimStart ('?') + "&" + url.Fragment.TrimStart ('#'));
			result = null;
			// Only access_token and error are recognized, so a callback that carries only a code
			// gives false here, while the SDK's parser also accepts the code parameter.
			if (p.ContainsKey ("access_token"))
				result = new FacebookOAuthResult { IsSuccess = true, AccessToken = p ["access_token"] };
			else if (p.ContainsKey ("error"))
				result = new FacebookOAuthResult { ErrorDescription = p.ContainsKey ("error_description") ? p ["error_description"] : p ["error"] };
			return result != null;
		}

		public object Get (string path)
		{
			string account;
			string[] parts = Parse (path, out account);
			string dir = CloudFolder.AccountDir ("facebook", account);
			if (parts.Length == 1 && IsUser (parts [0], account))
				return new JsonObject { { "id", account }, { "name", account } };
			var data = new List<object> ();
			if (parts.Length == 2 && parts [1] == "albums" && IsUser (parts [0], account)) {
				foreach (var d in new DirectoryInfo (dir).GetDirectories ().Where (d => d.Name != videosAlbum).OrderBy (d => d.Name))
					data.Add (new JsonObject { { "id", Id (d.Name) }, { "name", d.Name }, { "count", Files (d).Count () }, { "created_time", Time (d.CreationTimeUtc) } });
			} else if (parts.Length == 2 && (parts [1] == "photos" && !IsUser (parts [0], account) || parts [1] == "videos" && IsUser (parts [0], account))) {
				string album = parts [1] == "videos" ? videosAlbum : FromId (parts [0]);
				var d = new DirectoryInfo (Path.Combine (dir, album));
				if (!d.Exists && parts [1] == "photos")
					throw new Exception ("(GraphMethodException - #100) Unsupported get request: " + parts [0]);
				foreach (var f in d.Exists ? Files (d) : new FileInfo [0]) {
					string source = "https://graph.facebook.com/files/" + Uri.EscapeDataString (account) + "/" + Uri.EscapeDataString (album) + "/" + Uri.EscapeDataString (f.Name);
					data.Add (new JsonObject { { "id", Id (album + "/" + f.Name) }, { "source", source }, { "created_time", Time (f.LastWriteTimeUtc) },
						{ "images", new List<object> { new JsonObject { { "source", source } } } } });
				}
			} else if (!(parts.Length == 2 && parts [1] == "photos")) // a user's tagged photos: the cloud folder holds no tags
				throw new Exception ("(GraphMethodException - #100) Unsupported get request: " + path);
			return new JsonObject { { "data", data } };
		}

		public object Post (string path, IDictionary<string, object> parameters, Action<long, long, DateTime, bool> progress)
		{
			string account;
			string[] parts = Parse (path, out account);
			string dir = CloudFolder.AccountDir ("facebook", account);
			if (parts.Length == 2 && parts [1] == "albums" && IsUser (parts [0], account)) {
				string name = CloudFolder.Safe (Convert.ToString (parameters ["name"]));
				Directory.CreateDirectory (Path.Combine (dir, name));
				return new JsonObject { { "id", Id (name) } };
			}
			string album;
			if (parts.Length == 2 && parts [1] == "videos" && IsUser (parts [0], account))
				album = videosAlbum;
			else if (parts.Length == 2 && parts [1] == "photos" && !IsUser (parts [0], account) && Directory.Exists (Path.Combine (dir, FromId (parts [0]))))
				album = FromId (parts [0]);
			else
				throw new Exception ("(OAuthException - #2500) Unknown path components: " + path);
			var media = parameters.Values.OfType<FacebookMediaObject> ().FirstOrDefault ();
			if (media == null || media.value == null)
				throw new Exception ("(OAuthException - #324) Requires upload file");
			Directory.CreateDirectory (Path.Combine (dir, album));
			string name1 = Path.GetFileName (media.FileName ?? "upload");
			string target = Path.Combine (dir, album, name1);
			for (int n = 1; File.Exists (target); n++)
				target = Path.Combine (dir, album, Path.GetFileNameWithoutExtension (name1) + "_" + n + Path.GetExtension (name1));
			DateTime start = DateTime.Now;
			using (var fs = File.Create (target)) {
				for (int sent = 0; sent < media.value.Length;) {
					int len = Math.Min (65536, media.value.Length - sent);
					fs.Write (media.value, sent, len);
					sent += len;
					progress?.Invoke (media.value.Length, sent, start, true);
				}
			}
			string id = Id (album + "/" + Path.GetFileName (target));
			return new JsonObject { { "id", id }, { "post_id", account + "_" + id } };
		}

		public void DeleteAsync (string path)
		{
			ThreadPool.QueueUserWorkItem (delegate {
				Exception error = null;
				try {
					string account;
					string[] parts = Parse (path, out account);
					string file = parts.Length == 1 ? Path.Combine (CloudFolder.AccountDir ("facebook", account), FromId (parts [0])) : null;
					if (file == null || !File.Exists (file))
						throw new Exception ("(GraphMethodException - #100) Unsupported delete request: " + path);
					File.Delete (file);
				} catch (Exception ex) {
					error = ex;
				}
				DeleteCompleted?.Invoke (this, new FacebookApiEventArgs (error, false, null));
			});
		}

		// Splits a Graph path or URL into its segments and finds the account of the token it is sent with.
		string[] Parse (string path, out string account)
		{
			int q = path.IndexOf ('?');
			var p = Params (q < 0 ? "" : path.Substring (q + 1));
			if (q >= 0)
				path = path.Substring (0, q);
			if (path.StartsWith ("https://graph.facebook.com", StringComparison.OrdinalIgnoreCase))
				path = path.Substring ("https://graph.facebook.com".Length);
			account = CloudFolder.AccountOfToken ("facebook", p.ContainsKey ("access_token") ? p ["access_token"] : accessToken);
			// Failures surface as plain Exception objects carrying the Graph error text, whereas
			// the SDK throws FacebookOAuthException or FacebookApiException.
			if (account == null)
				throw new Exception ("(OAuthException - #190) Invalid OAuth access token.");
			return path.Trim ('/').Split ('/').Select (Uri.UnescapeDataString).ToArray ();
		}

		static bool IsUser (string segment, string account)
		{
			return segment == "me" || segment == account;
		}

		static IEnumerable<FileInfo> Files (DirectoryInfo d)
		{
			return d.GetFiles ().Where (f => !f.Name.StartsWith (".")).OrderBy (f => f.Name);
		}

		static Dictionary<string, string> Params (string query)
		{
			var p = new Dictionary<string, string> ();
			foreach (string pair in query.Split (new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf ('=');
				p [Uri.UnescapeDataString (eq < 0 ? pair : pair.Substring (0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString (pair.Substring (eq + 1).Replace ('+', ' '));
			}
			return p;
		}

		static string Time (DateTime utc)
		{
			return utc.ToString ("yyyy-MM-dd'T'HH:mm:ss'+0000'");
		}

		static string Id (string relativePath)
		{
			return string.Concat (Encoding.UTF8.GetBytes (relativePath).Select (b => b.ToString ("x2")));
		}

		static string FromId (string id)
		{
			if (id.Length % 2 != 0 || !id.All (Uri.IsHexDigit))
				throw new Exception ("(GraphMethodException - #100) Unknown object id: " + id);
			string rel = Encoding.UTF8.GetString (Enumerable.Range (0, id.Length / 2).Select (i => Convert.ToByte (id.Substring (i * 2, 2), 16)).ToArray ());
			if (rel.Split ('/').Any (s => s == ".." || s == ""))
				throw new Exception ("(GraphMethodException - #100) Unknown object id: " + id);
			return rel;
		}
	}
}
