// Stand-in for the cloud services' REST hosts the program calls directly. This file: Graph /me and /me/drives, pCloud
// userinfo, Instagram media, Foursquare check-ins, the Picasa user feed, Drive v2 about, Flickr's legacy auth.getToken,
// the Google Photos Library API, Amazon S3, and the file hosts that serve back the download URLs handed out by the
// stand-ins (server and libraries). Drives.cs: OneDrive, pCloud, Box upload; SmugMug.cs: SmugMug. Each call names its
// account by the token it carries (issued by SignIn); data lives in $DRAVOTIA_CLOUD/<service>/<account>/<album>/<file>.
// A file <service>/<account>/.refuse listing extensions (e.g. "mov .gif") makes uploads of those fail as the service would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using StubCloud;

namespace StubServer
{
	static class Rest
	{
		internal static Response Json (JToken j, int status = 200) => Response.Of (j.ToString (), "application/json", status);
		static Response Denied () => Response.Of ("{\"error\":{\"code\":401,\"message\":\"invalid access token\"}}", "application/json", 401);
		internal static string Id (string s) => Convert.ToBase64String (Encoding.UTF8.GetBytes (s)).TrimEnd ('=').Replace ('+', '-').Replace ('/', '_');
		internal static string FromId (string id)
		{
			try {
				string b = id.Replace ('-', '+').Replace ('_', '/');
				return Encoding.UTF8.GetString (Convert.FromBase64String (b.PadRight (b.Length + (4 - b.Length % 4) % 4, '=')));
			} catch (FormatException) {
				return null;
			}
		}
		internal static long Used (string dir) => Directory.GetFiles (dir, "*", SearchOption.AllDirectories).Sum (f => new FileInfo (f).Length);
		internal static string Rel (string root, string full) => full.Length <= root.Length ? "" : full.Substring (root.Length + 1).Replace ('\\', '/');
		// The path of rel below root, or null when rel would leave it.
		internal static string Under (string root, string rel) => rel == null || rel.Split ('/').Any (s => s == ".." || s == ".") ? null : rel == "" ? root : Path.Combine (root, rel);
		internal static IEnumerable<string> Dirs (string d) => Directory.GetDirectories (d).Where (x => !Path.GetFileName (x).StartsWith (".")).OrderBy (x => x, StringComparer.Ordinal);
		internal static IEnumerable<string> Files (string d) => Directory.GetFiles (d).Where (x => !Path.GetFileName (x).StartsWith (".")).OrderBy (x => x, StringComparer.Ordinal);
		internal static string Mime (string file) => MimeMapping.GetMimeMapping (file);
		internal static string Iso (DateTime t) => t.ToUniversalTime ().ToString ("yyyy-MM-dd'T'HH:mm:ss'Z'");
		internal static long Unix (DateTime t) => (long)(t.ToUniversalTime () - new DateTime (1970, 1, 1)).TotalSeconds;
		internal static string Unique (string dir, string name)
		{
			string target = Path.Combine (dir, CloudFolder.Safe (name));
			for (int n = 1; File.Exists (target); n++)
				target = Path.Combine (dir, Path.GetFileNameWithoutExtension (name) + " (" + n + ")" + Path.GetExtension (name));
			return target;
		}
		internal static bool Refused (string accountDir, string name)
		{
			string list = Path.Combine (accountDir, ".refuse");
			return File.Exists (list) && File.ReadAllText (list).Split ((char[])null, StringSplitOptions.RemoveEmptyEntries)
				.Any (e => string.Equals ("." + e.TrimStart ('.'), Path.GetExtension (name ?? ""), StringComparison.OrdinalIgnoreCase));
		}
		// The token of a call: SignIn.Bearer, else oauth_token of an OAuth 1.0 Authorization header.
		internal static string Token (Request r)
		{
			string t = SignIn.Bearer (r), h = r.Header ("Authorization") ?? "";
			// Only oauth_token is taken from an OAuth 1.0 header here. The signature, nonce and
			// timestamp are not checked, whereas the services that take such headers reject a
			// request whose signature does not verify.
			if (string.IsNullOrEmpty (t) && h.StartsWith ("OAuth "))
				t = h.Substring (6).Split (',').Select (x => x.Trim ().Split (new[] { '=' }, 2)).Where (x => x.Length == 2 && x [0] == "oauth_token")
					.Select (x => Uri.UnescapeDataString (x [1].Trim ('"'))).FirstOrDefault ();
			return t;
		}
		// Download URLs: https://<host><prefix><account>/<path below the account>, served by ServeFile.
		static readonly string[][] fileHosts = { new[] { "api.onedrive.com/dl/", "onedrive" }, new[] { "c1.pcloud.com/dl/", "pcloud" },
			new[] { "photos.smugmug.com/", "smugmug" }, new[] { "scontent.cdninstagram.com/", "instagram" }, new[] { "fastly.4sqi.net/img/general/original/", "foursquare" },
			new[] { "graph.facebook.com/files/", "facebook" }, new[] { "api.box.com/shared/static/", "box" }, new[] { "i.photobucket.com/albums/", "photobucket" } };
		internal static string FileUrl (string hostPrefix, string account, string rel) =>
			"https://" + hostPrefix + Uri.EscapeDataString (account) + "/" + string.Join ("/", rel.Split ('/').Select (Uri.EscapeDataString));

		static Response ServeFile (string service, string path)
		{
			string[] seg = path.Split ('/').Select (Uri.UnescapeDataString).ToArray ();
			string file = seg.Length < 2 || seg [0].Trim ('.') == "" ? null : Under (Path.Combine (CloudFolder.Root, service, CloudFolder.Safe (seg [0])), string.Join ("/", seg.Skip (1)));
			return file != null && File.Exists (file) ? new Response { ContentType = Mime (file), Body = File.ReadAllBytes (file) } : Response.NotFound ();
		}

		public static Response Route (Request r)
		{
			string p = r.Path.TrimEnd ('/'), a;
			foreach (string[] h in fileHosts)
				if ((r.Method == "GET" || r.Method == "HEAD") && (r.Host + r.Path).StartsWith (h [0]))
					return ServeFile (h [1], (r.Host + r.Path).Substring (h [0].Length));
			switch (r.Host) {
			case "graph.microsoft.com":
				if ((a = SignIn.AccountOf (r, "onedrive")) != null && p == "/v1.0/me")
					return Json (new JObject { ["id"] = a, ["displayName"] = a.Split ('@') [0], ["userPrincipalName"] = a, ["mail"] = a });
				if (a != null && p == "/v1.0/me/drives") {
					// The total is a fixed 5 GiB for every account, whereas Microsoft Graph
					// reports each drive's own quota. Used is the summed size of the account
					// folder.
					long used = Used (CloudFolder.AccountDir ("onedrive", a)), total = 5L << 30;
					return Json (new JObject { ["value"] = new JArray (new JObject { ["id"] = Id (a), ["driveType"] = "personal",
						["quota"] = new JObject { ["total"] = total, ["used"] = used, ["remaining"] = total - used } }) });
				}
				return Drives.OneDrive (r, p, a);
			case "apis.live.net":
			case "api.onedrive.com":
				return Drives.OneDrive (r, p, SignIn.AccountOf (r, "onedrive"));
			case "api.pcloud.com":
				if ((a = SignIn.AccountOf (r, "pcloud")) != null && p == "/userinfo")
					return Json (new JObject { ["result"] = 0, ["email"] = a, ["userid"] = a, ["quota"] = 10L << 30, ["usedquota"] = Used (CloudFolder.AccountDir ("pcloud", a)) });
				return Drives.PCloud (r, p, a);
			case "upload.box.com":
				return Drives.BoxUpload (r, p);
			case "www.smugmug.com":
			case "api.smugmug.com":
			case "secure.smugmug.com":
			case "upload.smugmug.com":
				return SmugMug.Route (r, p);
			case "api.instagram.com":
				if (p != "/v1/users/self" && p != "/v1/users/self/media/recent")
					return null;
				if ((a = SignIn.AccountOf (r, "instagram")) == null)
					return Response.Of ("{\"meta\":{\"code\":400,\"error_type\":\"OAuthAccessTokenException\",\"error_message\":\"The access_token provided is invalid.\"}}", "application/json", 400);
				if (p == "/v1/users/self")
					return Json (new JObject { ["data"] = new JObject { ["id"] = a, ["username"] = a.Split ('@') [0], ["full_name"] = a }, ["meta"] = new JObject { ["code"] = 200 } });
				return Instagram (r, a);
			case "api.foursquare.com":
				if (p != "/v2/users/self" && p != "/v2/users/self/checkins")
					return null;
				if ((a = SignIn.AccountOf (r, "foursquare")) == null)
					return Response.Of ("{\"meta\":{\"code\":401,\"errorType\":\"invalid_auth\",\"errorDetail\":\"OAuth token invalid or revoked.\"}}", "application/json", 401);
				if (p == "/v2/users/self")
					return Json (new JObject { ["meta"] = new JObject { ["code"] = 200 }, ["response"] = new JObject { ["user"] = new JObject {
						["id"] = a, ["firstName"] = a.Split ('@') [0], ["lastName"] = "" } } });
				return Foursquare (r, a);
			case "picasaweb.google.com":
				if (r.Method != "GET" || p != "/data/feed/api/user/default")
					return null;
				return (a = SignIn.AccountOf (r, "picasa")) == null ? Response.Of ("Token invalid - Invalid token: Cannot parse referred token string", "text/html", 403) : Picasa (a);
			case "www.googleapis.com":
				if (p != "/drive/v2/about")
					return null;
				if ((a = SignIn.AccountOf (r, "googledrive")) == null)
					return Response.Of ("{\"error\":{\"errors\":[{\"domain\":\"global\",\"reason\":\"authError\",\"message\":\"Invalid Credentials\",\"locationType\":\"header\",\"location\":\"Authorization\"}],\"code\":401,\"message\":\"Invalid Credentials\"}}", "application/json", 401);
				// The total is a fixed 15 GiB for every account, whereas Drive reports the
				// account's own storage limit.
				long usedD = Used (CloudFolder.AccountDir ("googledrive", a)), totalD = 15L << 30;
				return Json (new JObject { ["kind"] = "drive#about", ["name"] = a, ["rootFolderId"] = "root", ["quotaBytesTotal"] = totalD.ToString (),
					["quotaBytesUsed"] = usedD.ToString (), ["quotaBytesUsedAggregate"] = usedD.ToString (), ["user"] = new JObject { ["displayName"] = a, ["emailAddress"] = a } });
			case "api.flickr.com":
				return p == "/services/rest" ? FlickrRest (r) : null;
			case "photoslibrary.googleapis.com":
				return (a = SignIn.AccountOf (r, "picasa")) == null ? Denied () : GooglePhotos (r, p, a);
			case "lh3.googleusercontent.com":
				string[] part = p.Split (new[] { '/' }, 3);
				string file = part.Length == 3 ? MediaFile (part [1], part [2].Split ('=') [0]) : null;
				return file != null && File.Exists (file) ? new Response { ContentType = Mime (file), Body = File.ReadAllBytes (file) } : Response.NotFound ();
			}
			if (r.Host == "s3.amazonaws.com" || r.Host.EndsWith (".s3.amazonaws.com") || r.Host.EndsWith ("s3.us-east-1.amazonaws.com"))
				return S3 (r);
			return null;
		}

		// Every file of the account folder (any depth) is a media item, newest first; 20 a page, max_id = last id seen.
		static Response Instagram (Request r, string a)
		{
			string root = CloudFolder.AccountDir ("instagram", a);
			var all = Directory.GetFiles (root, "*", SearchOption.AllDirectories).Where (f => !Rel (root, f).Split ('/').Any (s => s.StartsWith (".")))
				.OrderByDescending (File.GetLastWriteTimeUtc).ThenBy (f => f, StringComparer.Ordinal).ToList ();
			int start = r.QueryArgs ["max_id"] == null ? 0 : all.FindIndex (f => Id (Rel (root, f)) == r.QueryArgs ["max_id"]) + 1;
			int count = int.TryParse (r.QueryArgs ["count"], out int c) && c > 0 ? c : 20;
			var page = all.Skip (start).Take (count).ToList ();
			var data = new JArray (page.Select (f => {
				string url = FileUrl ("scontent.cdninstagram.com/", a, Rel (root, f));
				var media = new JObject { ["standard_resolution"] = new JObject { ["url"] = url, ["width"] = 640, ["height"] = 640 } };
				bool video = Mime (f).StartsWith ("video/");
				var o = new JObject { ["id"] = Id (Rel (root, f)), ["type"] = video ? "video" : "image", ["created_time"] = Unix (File.GetLastWriteTimeUtc (f)).ToString (),
					["link"] = "https://www.instagram.com/p/" + Id (Rel (root, f)) + "/", ["images"] = media, ["user"] = new JObject { ["id"] = a, ["username"] = a.Split ('@') [0] } };
				if (video)
					o ["videos"] = media.DeepClone ();
				return o;
			}));
			var pagination = new JObject ();
			if (start + count < all.Count) {
				pagination ["next_max_id"] = Id (Rel (root, page.Last ()));
				pagination ["next_url"] = "https://api.instagram.com/v1/users/self/media/recent?access_token=" + Uri.EscapeDataString (SignIn.Bearer (r)) + "&max_id=" + pagination ["next_max_id"];
			}
			return Json (new JObject { ["pagination"] = pagination, ["meta"] = new JObject { ["code"] = 200 }, ["data"] = data });
		}

		// A check-in per venue folder of the account, its files the check-in's photos; limit (20) and offset as the API has them.
		static Response Foursquare (Request r, string a)
		{
			string root = CloudFolder.AccountDir ("foursquare", a);
			var venues = Dirs (root).ToList ();
			int limit = int.TryParse (r.QueryArgs ["limit"], out int l) && l > 0 ? Math.Min (l, 250) : 20, offset = int.TryParse (r.QueryArgs ["offset"], out int o) ? o : 0;
			var items = new JArray (venues.Skip (offset).Take (limit).Select (d => {
				var photos = Files (d).ToList ();
				// Photo width and height are always 0 here, whereas Foursquare reports each
				// photo's pixel size.
				return new JObject { ["id"] = Id (Rel (root, d)), ["type"] = "checkin", ["createdAt"] = Unix (Directory.GetCreationTimeUtc (d)),
					["venue"] = new JObject { ["id"] = Id (Rel (root, d)), ["name"] = Path.GetFileName (d) },
					["photos"] = new JObject { ["count"] = photos.Count, ["items"] = new JArray (photos.Select (f => new JObject { ["id"] = Id (Rel (root, f)),
						["createdAt"] = Unix (File.GetLastWriteTimeUtc (f)), ["prefix"] = "https://fastly.4sqi.net/img/general/",
						["suffix"] = FileUrl ("", a, Rel (root, f)).Substring ("https:/".Length), ["width"] = 0, ["height"] = 0 })) } };
			}));
			return Json (new JObject { ["meta"] = new JObject { ["code"] = 200 }, ["response"] = new JObject { ["checkins"] = new JObject { ["count"] = venues.Count, ["items"] = items } } });
		}

		// The GData v2 user feed: quota and one entry per album folder (gphoto:id = folder name, as the Google.GData stand-in has it).
		static Response Picasa (string a)
		{
			string root = CloudFolder.AccountDir ("picasa", a);
			XNamespace atom = "http://www.w3.org/2005/Atom", g = "http://schemas.google.com/photos/2007";
			// The quota limit is a fixed 1 GiB for every account, whereas the real feed reports
			// the account's own limit.
			var feed = new XElement (atom + "feed", new XAttribute (XNamespace.Xmlns + "gphoto", g), new XElement (atom + "id", "https://picasaweb.google.com/data/feed/user/" + a),
				new XElement (atom + "title", a), new XElement (g + "user", a), new XElement (g + "nickname", a.Split ('@') [0]),
				new XElement (g + "quotalimit", 1L << 30), new XElement (g + "quotacurrent", Used (root)), new XElement (g + "maxPhotosPerAlbum", 2000),
				Dirs (root).Select (d => new XElement (atom + "entry", new XElement (atom + "title", Path.GetFileName (d)), new XElement (g + "id", Path.GetFileName (d)),
					new XElement (g + "name", Path.GetFileName (d)), new XElement (g + "numphotos", Files (d).Count ()))));
			return Response.Of ("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + feed.ToString (SaveOptions.DisableFormatting), "application/atom+xml");
		}

		static Response FlickrFail (int code, string msg) => Response.Of ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<rsp stat=\"fail\">\n\t<err code=\"" + code + "\" msg=\"" + HttpUtility.HtmlAttributeEncode (msg) + "\" />\n</rsp>", "text/xml");

		// Legacy frob -> token: a frob is a code that the sign-in stand-in issued for flickr.
		static Response FlickrRest (Request r)
		{
			if (r.QueryArgs ["method"] != "flickr.auth.getToken")
				return FlickrFail (112, "Method \"" + r.QueryArgs ["method"] + "\" not found");
			// Only the frob is checked. The api_key and api_sig that Flickr requires and verifies
			// are ignored, and perms is always delete, whatever was asked for.
			string a = CloudFolder.AccountOfToken ("flickr", r.QueryArgs ["frob"]);
			if (a == null)
				return FlickrFail (108, "Invalid frob");
			string e (string s) => HttpUtility.HtmlAttributeEncode (s);
			return Response.Of ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<rsp stat=\"ok\">\n<auth>\n\t<token>" + CloudFolder.IssueToken ("flickr", a) + "</token>\n\t<perms>delete</perms>\n\t<user nsid=\""
				+ e (a) + "\" username=\"" + e (a.Split ('@') [0]) + "\" fullname=\"" + e (a) + "\" />\n</auth>\n</rsp>", "text/xml");
		}

		static Response S3Error (int status, string code, string message = null) => Response.Of ("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>" + code + "</Code><Message>" + (message ?? code) + "</Message></Error>", "application/xml", status);

		// Amazon S3 as AWSSDK.S3 calls it: the access key id of the Authorization header names the account, which a test
		// creates as the folder $DRAVOTIA_CLOUD/s3/<access key id>/ (the signature is not checked); buckets are its folders.
		static Response S3 (Request r)
		{
			string auth = r.Header ("Authorization") ?? "", akid = auth.Contains ("Credential=") ? auth.Split (new[] { "Credential=" }, 2, 0) [1].Split ('/') [0] : "";
			string root = Path.Combine (CloudFolder.Root, "s3", CloudFolder.Safe (akid));
			if (akid == "" || !Directory.Exists (root))
				return S3Error (403, "InvalidAccessKeyId", "The AWS Access Key Id you provided does not exist in our records.");
			int dot = r.Host.IndexOf (".s3.");
			string path = Uri.UnescapeDataString (r.Path.TrimStart ('/')), bucket, key;
			if (dot > 0) {
				bucket = r.Host.Substring (0, dot);
				key = path;
			} else {
				bucket = path.Split ('/') [0];
				key = path.Contains ("/") ? path.Substring (bucket.Length + 1) : "";
			}
			string dir = Path.Combine (root, CloudFolder.Safe (bucket));
			if (bucket == "" && r.Method == "GET") {
				var x = new StringBuilder ("<?xml version=\"1.0\" encoding=\"UTF-8\"?><ListAllMyBucketsResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Owner><ID>"
					+ HttpUtility.HtmlEncode (akid) + "</ID><DisplayName>" + HttpUtility.HtmlEncode (akid) + "</DisplayName></Owner><Buckets>");
				foreach (var d in Directory.GetDirectories (root).OrderBy (d => d))
					x.Append ("<Bucket><Name>" + HttpUtility.HtmlEncode (Path.GetFileName (d)) + "</Name><CreationDate>"
						+ Directory.GetCreationTimeUtc (d).ToString ("yyyy-MM-ddTHH:mm:ss.fffZ") + "</CreationDate></Bucket>");
				return Response.Of (x + "</Buckets></ListAllMyBucketsResult>", "application/xml");
			}
			if (r.Method == "PUT" && key == "") {
				Directory.CreateDirectory (dir);
				var ok = Response.Of ("", "application/xml");
				ok.Headers ["Location"] = "/" + bucket;
				return ok;
			}
			if (!Directory.Exists (dir))
				return S3Error (404, "NoSuchBucket");
			if (r.Method == "PUT" && key != "" && !key.Contains ("..")) {
				if (Refused (root, key))
					return S3Error (403, "AccessDenied");
				byte[] data = (r.Header ("x-amz-content-sha256") ?? "").StartsWith ("STREAMING-") ? AwsChunks (r.Body) : r.Body;
				string file = Path.Combine (dir, key);
				Directory.CreateDirectory (Path.GetDirectoryName (file));
				File.WriteAllBytes (file, data);
				var ok = Response.Of ("", "application/xml");
				ok.Headers ["ETag"] = "\"" + string.Concat (System.Security.Cryptography.MD5.Create ().ComputeHash (data).Select (b => b.ToString ("x2"))) + "\"";
				return ok;
			}
			// Only listing buckets, creating a bucket and putting an object are handled. GET, HEAD
			// and DELETE on objects get null from this method, whereas S3 serves them.
			return null;
		}

		// aws-chunked body: "<hex size>[;chunk-signature=...]\r\n<data>\r\n" ... "0...\r\n" then optional trailers.
		static byte[] AwsChunks (byte[] body)
		{
			var ms = new MemoryStream ();
			int i = 0;
			while (i < body.Length) {
				int eol = Array.IndexOf (body, (byte)'\n', i);
				int size = Convert.ToInt32 (Encoding.ASCII.GetString (body, i, eol - i).Split (';') [0].Trim (), 16);
				if (size == 0)
					break;
				ms.Write (body, eol + 1, size);
				i = eol + 1 + size + 2;
			}
			return ms.ToArray ();
		}

		// Albums are the folders of the account; an album id encodes its folder name, a media item id "album/file".
		static Response GooglePhotos (Request r, string p, string account)
		{
			string root = CloudFolder.AccountDir ("picasa", account);
			JObject body = p == "/v1/uploads" || r.Body.Length == 0 ? new JObject () : JObject.Parse (r.Text);
			switch (r.Method + " " + p) {
			case "GET /v1/albums":
				// All albums come in one response with an empty nextPageToken, whereas Google
				// Photos pages albums by pageSize.
				return Json (new JObject { ["albums"] = new JArray (Directory.GetDirectories (root).Where (d => !Path.GetFileName (d).StartsWith (".")).OrderBy (d => d)
					.Select (d => Album (account, d))), ["nextPageToken"] = "" });
			case "POST /v1/albums":
				string title = (string)body ["album"]? ["title"];
				if (string.IsNullOrEmpty (title))
					return Response.Of ("{\"error\":{\"code\":400,\"message\":\"album title is required\"}}", "application/json", 400);
				return Json (Album (account, Directory.CreateDirectory (Path.Combine (root, CloudFolder.Safe (title))).FullName));
			case "POST /v1/uploads":
				if (Refused (root, r.Header ("X-Goog-Upload-File-Name")))
					return Response.Of ("{\"error\":{\"code\":400,\"message\":\"Request contains an invalid media item.\",\"status\":\"INVALID_ARGUMENT\"}}", "application/json", 400);
				string upload = Guid.NewGuid ().ToString ("N");
				string dir = Directory.CreateDirectory (Path.Combine (root, ".uploads")).FullName;
				File.WriteAllBytes (Path.Combine (dir, upload), r.Body);
				File.WriteAllText (Path.Combine (dir, upload + ".name"), r.Header ("X-Goog-Upload-File-Name") ?? upload);
				return Response.Of (upload, "text/plain");
			case "POST /v1/mediaItems:batchCreate":
				string albumDir = Path.Combine (root, FromId ((string)body ["albumId"] ?? ""));
				if (body ["albumId"] == null || !Directory.Exists (albumDir))
					return Response.Of ("{\"error\":{\"code\":400,\"message\":\"invalid album id\"}}", "application/json", 400);
				var results = new JArray ();
				foreach (var item in body ["newMediaItems"] ?? new JArray ()) {
					string tok = CloudFolder.Safe ((string)item ["simpleMediaItem"]? ["uploadToken"] ?? "x"), up = Path.Combine (root, ".uploads", tok);
					if (!File.Exists (up)) {
						results.Add (new JObject { ["uploadToken"] = tok, ["status"] = new JObject { ["code"] = 3, ["message"] = "invalid upload token" } });
						continue;
					}
					string name = CloudFolder.Safe (File.ReadAllText (up + ".name")), target = Path.Combine (albumDir, name);
					for (int n = 1; File.Exists (target); n++)
						target = Path.Combine (albumDir, Path.GetFileNameWithoutExtension (name) + " (" + n + ")" + Path.GetExtension (name));
					File.Move (up, target);
					File.Delete (up + ".name");
					results.Add (new JObject { ["uploadToken"] = tok, ["status"] = new JObject { ["message"] = "Success" }, ["mediaItem"] = Item (account, root, target) });
				}
				return Json (new JObject { ["newMediaItemResults"] = results });
			case "POST /v1/mediaItems:search":
				string ad = Path.Combine (root, FromId ((string)body ["albumId"] ?? ""));
				var files = body ["albumId"] != null && Directory.Exists (ad) ? Directory.GetFiles (ad).OrderBy (f => f).ToList ()
					: Directory.GetDirectories (root).Where (d => !Path.GetFileName (d).StartsWith (".")).SelectMany (Directory.GetFiles).ToList ();
				// pageSize has no upper bound here, whereas Google Photos caps a search page at
				// 100 items.
				int size = int.TryParse ((string)body ["pageSize"], out int s) ? s : 25, start = int.TryParse ((string)body ["pageToken"], out int t) ? t : 0;
				return Json (new JObject { ["mediaItems"] = new JArray (files.Skip (start).Take (size).Select (f => Item (account, root, f))),
					["nextPageToken"] = start + size < files.Count ? (start + size).ToString () : "" });
			}
			if (r.Method == "GET" && p.StartsWith ("/v1/mediaItems/")) {
				string file = MediaFile (account, p.Substring ("/v1/mediaItems/".Length));
				return file != null && File.Exists (file) ? Json (Item (account, root, file)) : Response.Of ("{\"error\":{\"code\":404,\"message\":\"not found\"}}", "application/json", 404);
			}
			return null;
		}

		static JObject Album (string account, string dir) => new JObject { ["id"] = Id (Path.GetFileName (dir)), ["title"] = Path.GetFileName (dir),
			["isWriteable"] = true, ["mediaItemsCount"] = Directory.GetFiles (dir).Length.ToString (),
			["productUrl"] = "https://photos.google.com/lr/album/" + Id (Path.GetFileName (dir)) };

		static JObject Item (string account, string root, string file)
		{
			string id = Id (Path.GetFileName (Path.GetDirectoryName (file)) + "/" + Path.GetFileName (file));
			// Width and height are always "0", whereas Google Photos reports each item's pixel
			// size.
			return new JObject { ["id"] = id, ["filename"] = Path.GetFileName (file), ["description"] = "", ["mimeType"] = Mime (file),
				["baseUrl"] = "https://lh3.googleusercontent.com/" + HttpUtility.UrlEncode (account) + "/" + id,
				["mediaMetadata"] = new JObject { ["creationTime"] = File.GetLastWriteTimeUtc (file).ToString ("yyyy-MM-ddTHH:mm:ssZ"), ["width"] = "0", ["height"] = "0" } };
		}

		static string MediaFile (string account, string id)
		{
			try {
				string rel = FromId (id);
				return rel.Contains ("..") ? null : Path.Combine (CloudFolder.AccountDir ("picasa", HttpUtility.UrlDecode (account)), rel);
			} catch (FormatException) {
				return null;
			}
		}

	}
}
