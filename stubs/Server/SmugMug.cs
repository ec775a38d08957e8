// Stand-in for the SmugMug calls the program makes itself: v2 nodes (www.smugmug.com/api/v2), album images
// (api.smugmug.com), the 1.3.0 JSON/REST methods (secure.smugmug.com) and uploads (upload.smugmug.com). The account
// folder smugmug/<account>/ is the root node; a subfolder is a Folder node when it holds subfolders or a ".folder" file,
// else an Album holding its files. Node, album and image ids/keys are the base64url of the path below the account ("root").
using System;
using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using StubCloud;
using static StubServer.Rest;

namespace StubServer
{
	/// <summary>
	/// Answers come only from the account folder, so they carry far less than SmugMug's. A node has
	/// just its id, name, type, URL name and links. Album images have empty titles, captions and
	/// keywords. The 1.3.0 categories and subcategories are built from the folder path and always
	/// have id 0, where SmugMug returns the data it stores for each image, album and category.
	/// </summary>
	static class SmugMug
	{
		static string NodeId (string root, string dir) => dir == root ? "root" : Id (Rel (root, dir));
		static string Dir (string root, string id) => id == "root" ? root : Under (root, FromId (id) ?? "..");
		static bool IsFolder (string root, string dir) => dir == root || File.Exists (Path.Combine (dir, ".folder")) || Dirs (dir).Any ();

		static JObject Node (string root, string dir)
		{
			string id = NodeId (root, dir);
			bool folder = IsFolder (root, dir);
			var uris = new JObject { ["ChildNodes"] = new JObject { ["Uri"] = "/api/v2/node/" + id + "!children" } };
			if (!folder)
				uris ["Album"] = new JObject { ["Uri"] = "/api/v2/album/" + id };
			return new JObject { ["NodeID"] = id, ["Name"] = dir == root ? "" : Path.GetFileName (dir), ["Type"] = folder ? "Folder" : "Album",
				["UrlName"] = dir == root ? "" : Path.GetFileName (dir).Replace (' ', '-'), ["Uri"] = "/api/v2/node/" + id, ["Uris"] = uris };
		}

		static Response V2 (JObject response, int code = 200, string message = "Ok") =>
			Json (new JObject { ["Response"] = response, ["Code"] = code, ["Message"] = message }, code);

		static Response Fail (bool xml, int code, string message, string method) => xml
			? Response.Of ("<?xml version=\"1.0\" encoding=\"utf-8\"?><rsp stat=\"fail\"><err code=\"" + code + "\" msg=\"" + HttpUtility.HtmlAttributeEncode (message) + "\"/></rsp>", "text/xml")
			: Json (new JObject { ["stat"] = "fail", ["method"] = method, ["code"] = code, ["message"] = message });

		static JObject Album (string root, string dir)
		{
			string[] seg = Rel (root, dir).Split ('/');
			var o = new JObject { ["id"] = NodeId (root, dir), ["Key"] = NodeId (root, dir), ["Title"] = seg.Last (), ["ImageCount"] = Files (dir).Count (),
				["Category"] = new JObject { ["id"] = 0, ["Name"] = seg.Length > 1 ? seg [0] : "" } };
			if (seg.Length > 2)
				o ["SubCategory"] = new JObject { ["id"] = 0, ["Name"] = string.Join (">", seg.Skip (1).Take (seg.Length - 2)) };
			return o;
		}

		public static Response Route (Request r, string p)
		{
			string a = CloudFolder.AccountOfToken ("smugmug", Token (r)), method = r.QueryArgs ["method"];
			bool v2 = p.StartsWith ("/api/v2"), xml = p.Contains ("/rest/");
			if (!v2 && r.Host != "upload.smugmug.com" && method == null)
				return null;
			if (a == null)
				return v2 ? V2 (null, 401, "oauth_problem=token_rejected") : Fail (xml, 98, "invalid/expired token", method ?? "smugmug.images.upload");
			string root = CloudFolder.AccountDir ("smugmug", a), dir, file;
			if (r.Host == "upload.smugmug.com") {
				string albumUri = r.Header ("X-Smug-AlbumUri") ?? "", name = HttpUtility.UrlDecode (r.Header ("X-Smug-FileName") ?? "");
				dir = albumUri.StartsWith ("/api/v2/album/") ? Dir (root, albumUri.Substring (14)) : null;
				if (r.Method != "POST" || dir == null || !Directory.Exists (dir) || IsFolder (root, dir))
					return Fail (false, 4, "invalid album", "smugmug.images.upload");
				if (name == "" || Refused (root, name))
					return Fail (false, 4, "wrong format (" + Path.GetExtension (name) + ")", "smugmug.images.upload");
				file = Unique (dir, name);
				File.WriteAllBytes (file, r.Body);
				string key = Id (Rel (root, file)) + "-0";
				return Json (new JObject { ["stat"] = "ok", ["method"] = "smugmug.images.upload", ["Image"] = new JObject { ["StatusImageReplaceUri"] = "",
					["ImageUri"] = "/api/v2/image/" + key, ["AlbumImageUri"] = albumUri + "/image/" + key, ["URL"] = FileUrl ("photos.smugmug.com/", a, Rel (root, file)) } });
			}
			if (v2) {
				if (p == "/api/v2!authuser")
					return V2 (new JObject { ["Uri"] = p, ["User"] = new JObject { ["Name"] = a, ["NickName"] = a.Split ('@') [0], ["Uri"] = "/api/v2/user/" + Id (a),
						["Uris"] = new JObject { ["Node"] = new JObject { ["Uri"] = "/api/v2/node/root" } } } });
				if (p.StartsWith ("/api/v2/album/") && p.Contains ("/image/")) {
					string[] k = p.Substring (14).Split (new[] { "/image/" }, StringSplitOptions.None);
					file = Dir (root, k [1].EndsWith ("-0") ? k [1].Substring (0, k [1].Length - 2) : k [1]);
					if (file == null || !File.Exists (file) || Path.GetDirectoryName (file) != Dir (root, k [0]))
						return V2 (null, 404, "Not Found");
					return V2 (new JObject { ["Uri"] = p, ["AlbumImage"] = new JObject { ["FileName"] = Path.GetFileName (file), ["ImageKey"] = k [1],
						["Title"] = "", ["Caption"] = "", ["Keywords"] = "", ["ArchivedUri"] = FileUrl ("photos.smugmug.com/", a, Rel (root, file)) } });
				}
				bool children = p.EndsWith ("!children");
				dir = p.StartsWith ("/api/v2/node/") ? Dir (root, p.Substring (13, p.Length - 13 - (children ? 9 : 0))) : null;
				if (dir == null || !Directory.Exists (dir))
					return V2 (null, 404, "Not Found");
				if (!children && r.Method == "GET")
					return V2 (new JObject { ["Uri"] = p, ["Node"] = Node (root, dir) });
				if (children && r.Method == "GET") {
					var all = Dirs (dir).ToList ();
					int start = int.TryParse (r.QueryArgs ["start"], out int s) && s > 0 ? s : 1, count = int.TryParse (r.QueryArgs ["count"], out int c) && c > 0 ? c : 100;
					var pages = new JObject { ["Total"] = all.Count, ["Start"] = start, ["Count"] = Math.Max (0, Math.Min (count, all.Count - start + 1)), ["RequestedCount"] = count };
					if (start + count <= all.Count)
						pages ["NextPage"] = p + "?start=" + (start + count) + "&count=" + count;
					var resp = new JObject { ["Uri"] = p, ["Pages"] = pages };
					if (all.Count >= start)
						resp ["Node"] = new JArray (all.Skip (start - 1).Take (count).Select (d => Node (root, d)));
					return V2 (resp);
				}
				if (children && r.Method == "POST") {
					JObject body;
					try {
						body = JObject.Parse (r.Text);
					} catch (Exception) {
						return V2 (null, 400, "Bad Request");
					}
					string name = (string)body ["Name"], type = (string)body ["Type"];
					if (!IsFolder (root, dir) || string.IsNullOrEmpty (name) || type != "Folder" && type != "Album")
						return V2 (null, 400, "Bad Request");
					string created = Path.Combine (dir, CloudFolder.Safe (name));
					if (Directory.Exists (created))
						return V2 (null, 409, "Conflict");
					Directory.CreateDirectory (created);
					if (type == "Folder")
						File.WriteAllText (Path.Combine (created, ".folder"), "");
					return V2 (new JObject { ["Uri"] = p, ["Node"] = Node (root, created) }, 201, "Created");
				}
				return null;
			}
			switch (method) {
			case "smugmug.auth.checkAccessToken":
				var user = new JObject { ["id"] = a, ["Name"] = a.Split ('@') [0], ["NickName"] = a.Split ('@') [0] };
				return xml ? Response.Of ("<?xml version=\"1.0\" encoding=\"utf-8\"?><rsp stat=\"ok\"><method>" + method + "</method><Auth><User id=\""
					+ HttpUtility.HtmlAttributeEncode (a) + "\" Name=\"" + HttpUtility.HtmlAttributeEncode (a.Split ('@') [0]) + "\"/></Auth></rsp>", "text/xml")
					: Json (new JObject { ["stat"] = "ok", ["method"] = method, ["Auth"] = new JObject { ["Token"] = new JObject { ["id"] = Token (r), ["Access"] = "Full", ["Permissions"] = "Modify" }, ["User"] = user } });
			case "smugmug.albums.get":
				var albums = Directory.GetDirectories (root, "*", SearchOption.AllDirectories).Where (d => !Rel (root, d).Split ('/').Any (x => x.StartsWith (".")) && !IsFolder (root, d))
					.OrderBy (d => d, StringComparer.Ordinal).Select (d => Album (root, d));
				return Json (new JObject { ["stat"] = "ok", ["method"] = method, ["Albums"] = new JArray (albums) });
			case "smugmug.images.get":
				dir = Dir (root, r.QueryArgs ["AlbumID"] ?? "root");
				if (dir == null || !Directory.Exists (dir) || IsFolder (root, dir))
					return Fail (xml, 5, "system error (invalid album id)", method);
				var album = Album (root, dir);
				album ["Images"] = new JArray (Files (dir).Select (f => new JObject { ["id"] = Id (Rel (root, f)), ["Key"] = Id (Rel (root, f)) }));
				return Json (new JObject { ["stat"] = "ok", ["method"] = method, ["Album"] = album });
			case "smugmug.images.getInfo":
			case "smugmug.images.delete":
				file = Dir (root, r.QueryArgs ["ImageID"] ?? "root");
				if (file == null || !File.Exists (file))
					return Fail (xml, 5, "system error (invalid image id)", method);
				if (method == "smugmug.images.delete") {
					File.Delete (file);
					return xml ? Response.Of ("<?xml version=\"1.0\" encoding=\"utf-8\"?><rsp stat=\"ok\"><method>" + method + "</method></rsp>", "text/xml")
						: Json (new JObject { ["stat"] = "ok", ["method"] = method });
				}
				string albumId = NodeId (root, Path.GetDirectoryName (file));
				return Json (new JObject { ["stat"] = "ok", ["method"] = method, ["Image"] = new JObject { ["id"] = Id (Rel (root, file)), ["Key"] = Id (Rel (root, file)),
					["FileName"] = Path.GetFileName (file), ["Format"] = Path.GetExtension (file).TrimStart ('.').ToUpper (), ["Size"] = new FileInfo (file).Length,
					["Date"] = File.GetLastWriteTime (file).ToString ("yyyy-MM-dd HH:mm:ss"), ["OriginalURL"] = FileUrl ("photos.smugmug.com/", a, Rel (root, file)),
					["Album"] = new JObject { ["id"] = albumId, ["Key"] = albumId } } });
			}
			return Fail (xml, 17, "invalid method", method);
		}
	}
}
