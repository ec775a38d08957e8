// Stand-in for the OneDrive (Graph drive items, Live SDK v5.0 listing, upload sessions), pCloud and Box upload REST calls.
// Folders and files are those of $DRAVOTIA_CLOUD/<service>/<account>/. OneDrive and pCloud ids are the base64url of the
// path below the account folder ("root" / 0 for the folder itself); Box ids are its hex, "0" the root, as in stubs/BoxApi.V2.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using StubCloud;
using static StubServer.Rest;

namespace StubServer
{
	static class Drives
	{
		static readonly Dictionary<string, string[]> sessions = new Dictionary<string, string[]> ();

		static Response GraphError (int status, string code, string message) =>
			Json (new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } }, status);

		static string Item (string root, string id) => id == "root" || id == "me/skydrive" ? root : Under (root, FromId (id));
		static string ItemId (string root, string full) => full == root ? "root" : Id (Rel (root, full));

		static JObject DriveItem (string account, string root, string full)
		{
			bool dir = Directory.Exists (full);
			var o = new JObject { ["id"] = ItemId (root, full), ["name"] = full == root ? "root" : Path.GetFileName (full),
				["createdDateTime"] = Iso (dir ? Directory.GetCreationTime (full) : File.GetCreationTime (full)),
				["lastModifiedDateTime"] = Iso (dir ? Directory.GetLastWriteTime (full) : File.GetLastWriteTime (full)), ["size"] = dir ? Used (full) : new FileInfo (full).Length };
			if (full != root) {
				string parent = Path.GetDirectoryName (full), rel = Rel (root, parent);
				o ["parentReference"] = new JObject { ["driveId"] = Id (account), ["id"] = ItemId (root, parent),
					["path"] = "/drive/root:" + (rel == "" ? "" : "/" + string.Join ("/", rel.Split ('/').Select (Uri.EscapeDataString))) };
			}
			if (dir)
				o ["folder"] = new JObject { ["childCount"] = Dirs (full).Count () + Files (full).Count () };
			else {
				o ["file"] = new JObject { ["mimeType"] = Mime (full) };
				o ["@microsoft.graph.downloadUrl"] = FileUrl ("api.onedrive.com/dl/", account, Rel (root, full));
			}
			return o;
		}

		static JObject LiveItem (string account, string root, string full)
		{
			bool dir = Directory.Exists (full);
			string id = ItemId (root, full), mime = dir ? "" : Mime (full);
			var o = new JObject { ["id"] = id, ["name"] = Path.GetFileName (full), ["parent_id"] = ItemId (root, Path.GetDirectoryName (full)),
				["type"] = dir ? "folder" : mime.StartsWith ("image/") ? "photo" : mime.StartsWith ("video/") ? "video" : "file",
				["upload_location"] = "https://apis.live.net/v5.0/" + id + "/" + (dir ? "files/" : "content/"),
				["created_time"] = (dir ? Directory.GetCreationTimeUtc (full) : File.GetCreationTimeUtc (full)).ToString ("yyyy-MM-dd'T'HH:mm:ss'+0000'") };
			if (dir)
				o ["count"] = Dirs (full).Count () + Files (full).Count ();
			else {
				o ["size"] = new FileInfo (full).Length;
				o ["source"] = FileUrl ("api.onedrive.com/dl/", account, Rel (root, full));
			}
			return o;
		}

		// graph.microsoft.com drive items, apis.live.net/v5.0/<id>/files, and the upload URLs on api.onedrive.com.
		public static Response OneDrive (Request r, string p, string a)
		{
			if (r.Host == "api.onedrive.com") {
				string[] s;
				lock (sessions)
					if (r.Method != "PUT" || !p.StartsWith ("/up/") || !sessions.TryGetValue (p.Substring (4), out s))
						return GraphError (404, "itemNotFound", "The upload session was not found.");
				// The whole file arrives in this one PUT and any Content-Range header is ignored,
				// unlike OneDrive, where an upload session takes the file in byte-range fragments
				// and answers 202 until the last fragment.
				string target = s [3] == "rename" ? Unique (s [1], s [2]) : Path.Combine (s [1], CloudFolder.Safe (s [2]));
				File.WriteAllBytes (target, r.Body);
				lock (sessions)
					sessions.Remove (p.Substring (4));
				return Json (DriveItem (s [0], CloudFolder.AccountDir ("onedrive", s [0]), target), 201);
			}
			if (a == null)
				return r.Host == "apis.live.net" ? Json (new JObject { ["error"] = new JObject { ["code"] = "request_token_invalid", ["message"] = "The access token isn't valid." } }, 401)
					: GraphError (401, "InvalidAuthenticationToken", "Access token validation failure.");
			string root = CloudFolder.AccountDir ("onedrive", a), dir;
			if (r.Host == "apis.live.net") {
				dir = p.StartsWith ("/v5.0/") && p.EndsWith ("/files") && r.Method == "GET" ? Item (root, p.Substring (6, p.Length - 12)) : null;
				if (dir == null || !Directory.Exists (dir))
					return Json (new JObject { ["error"] = new JObject { ["code"] = "resource_not_found", ["message"] = "The resource could not be found." } }, 404);
				return Json (new JObject { ["data"] = new JArray (Dirs (dir).Concat (Files (dir)).Select (f => LiveItem (a, root, f))) });
			}
			if (p == "/v1.0/me/drive/root" || p.StartsWith ("/v1.0/me/drive/root/"))
				p = "/v1.0/me/drive/items/root" + p.Substring ("/v1.0/me/drive/root".Length);
			var m = Regex.Match (p, @"^/v1\.0/me/drive/items/([^/:]+)(?::/([^:]+):)?/(children|createUploadSession)$");
			if (!m.Success)
				return null;
			dir = Item (root, m.Groups [1].Value);
			if (dir == null || !Directory.Exists (dir))
				return GraphError (404, "itemNotFound", "Item does not exist");
			switch (r.Method + " " + m.Groups [3].Value + (m.Groups [2].Success ? ":" : "")) {
			case "GET children":
				string filter = r.QueryArgs ["filter"] ?? r.QueryArgs ["$filter"];
				var all = Dirs (dir).Concat (Files (dir)).Where (f => filter == "folder ne null" ? Directory.Exists (f) : filter == "file ne null" ? File.Exists (f) : true).ToList ();
				// $skiptoken is read here as a plain item offset and each page holds 200 items,
				// unlike Graph, whose skip tokens are opaque strings; a client that follows
				// @odata.nextLink as given works with both.
				int skip = int.TryParse (r.QueryArgs ["$skiptoken"], out int n) ? n : 0;
				var page = new JObject { ["value"] = new JArray (all.Skip (skip).Take (200).Select (f => DriveItem (a, root, f))) };
				if (skip + 200 < all.Count)
					page ["@odata.nextLink"] = "https://graph.microsoft.com" + r.Path + "?" + (filter == null ? "" : "filter=" + Uri.EscapeDataString (filter) + "&") + "$skiptoken=" + (skip + 200);
				return Json (page);
			case "POST children":
				string name;
				try {
					name = (string)JObject.Parse (r.Text) ["name"];
				} catch (Exception) {
					name = null;
				}
				if (string.IsNullOrEmpty (name))
					return GraphError (400, "invalidRequest", "Invalid request body.");
				string created = Path.Combine (dir, CloudFolder.Safe (name));
				if (Directory.Exists (created) || File.Exists (created))
					return GraphError (409, "nameAlreadyExists", "An item with the same name already exists under the parent");
				Directory.CreateDirectory (created);
				return Json (DriveItem (a, root, created), 201);
			case "POST createUploadSession:":
				string file = Uri.UnescapeDataString (m.Groups [2].Value);
				if (Refused (root, file))
					return GraphError (403, "accessDenied", "Files of this type are not allowed here.");
				string behavior = "fail", session = Guid.NewGuid ().ToString ("N");
				try {
					behavior = (string)JObject.Parse (r.Text) ["item"]? ["@microsoft.graph.conflictBehavior"] ?? "replace";
				} catch (Exception) {
				}
				if (behavior == "fail" && File.Exists (Path.Combine (dir, CloudFolder.Safe (file))))
					return GraphError (409, "nameAlreadyExists", "An item with the same name already exists under the parent");
				lock (sessions)
					sessions [session] = new[] { a, dir, file, behavior };
				return Json (new JObject { ["uploadUrl"] = "https://api.onedrive.com/up/" + session, ["expirationDateTime"] = Iso (DateTime.Now.AddDays (1)), ["nextExpectedRanges"] = new JArray ("0-") });
			}
			return null;
		}

		static JObject PMeta (string root, string full, bool contents)
		{
			bool dir = Directory.Exists (full);
			string rel = Rel (root, full), id = rel == "" ? "0" : Id (rel), parent = Path.GetDirectoryName (full);
			DateTime t = dir ? Directory.GetLastWriteTimeUtc (full) : File.GetLastWriteTimeUtc (full);
			var o = new JObject { ["name"] = rel == "" ? "/" : Path.GetFileName (full), ["path"] = "/" + rel, ["isfolder"] = dir, ["id"] = (dir ? "d" : "f") + id,
				["created"] = t.ToString ("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture), ["modified"] = t.ToString ("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture) };
			if (rel != "")
				o ["parentfolderid"] = parent == root ? "0" : Id (Rel (root, parent));
			if (dir) {
				o ["folderid"] = id;
				o ["icon"] = "folder";
				if (contents)
					o ["contents"] = new JArray (Dirs (full).Concat (Files (full)).Select (f => PMeta (root, f, false)));
			} else {
				string mime = Mime (full);
				o ["fileid"] = id;
				o ["size"] = new FileInfo (full).Length;
				o ["contenttype"] = mime;
				o ["icon"] = mime.StartsWith ("image/") ? "image" : mime.StartsWith ("video/") ? "video" : "file";
			}
			return o;
		}

		static Response PError (int code, string error) => Json (new JObject { ["result"] = code, ["error"] = error });

		// api.pcloud.com methods; parameters come in the query or a form body, paths are "/a/b" from the account folder.
		public static Response PCloud (Request r, string p, string a)
		{
			string Arg (string n) => r.QueryArgs [n] ?? ((r.Header ("Content-Type") ?? "").Contains ("form") ? r.Form [n] : null);
			if (p == "/getpublinkdownload") {
				string[] link = (FromId (Arg ("code") ?? "") ?? "").Split ('\n');
				string f = link.Length == 2 && link [0].Trim ('.') != "" ? Under (Path.Combine (CloudFolder.Root, "pcloud", CloudFolder.Safe (link [0])), link [1]) : null;
				if (f == null || !File.Exists (f))
					return PError (7001, "Invalid link 'code'.");
				// The expires time is reported but never enforced: a code keeps working for as
				// long as the file exists, unlike pCloud, whose download links expire.
				return Json (new JObject { ["result"] = 0, ["path"] = FileUrl ("", link [0], link [1]).Substring ("https:/".Length).Insert (0, "/dl"),
					["hosts"] = new JArray ("c1.pcloud.com"), ["expires"] = DateTime.UtcNow.AddHours (4).ToString ("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture) });
			}
			if (a == null)
				return PError (2000, "Log in failed.");
			string root = CloudFolder.AccountDir ("pcloud", a);
			string Folder () => Arg ("folderid") is string id ? (id == "0" ? root : Under (root, FromId (id))) : Under (root, (Arg ("path") ?? "/").Trim ('/'));
			string dir;
			switch (p) {
			case "/listfolder":
				dir = Folder ();
				return dir == null || !Directory.Exists (dir) ? PError (2005, "Directory does not exist.") : Json (new JObject { ["result"] = 0, ["metadata"] = PMeta (root, dir, true) });
			case "/createfolder":
				dir = Folder ();
				if (dir == null || dir == root || !Directory.Exists (Path.GetDirectoryName (dir)))
					return PError (2002, "A component of parent directory does not exist.");
				if (Directory.Exists (dir) || File.Exists (dir))
					return PError (2004, "File or folder alredy exists.");
				Directory.CreateDirectory (dir);
				return Json (new JObject { ["result"] = 0, ["metadata"] = PMeta (root, dir, false) });
			case "/getfilepublink":
				string rel = Arg ("fileid") is string fid ? FromId (fid) : (Arg ("path") ?? "").Trim ('/'), file = Under (root, rel);
				if (file == null || !File.Exists (file))
					return PError (2009, "File not found.");
				string code = Id (a + "\n" + rel);
				return Json (new JObject { ["result"] = 0, ["code"] = code, ["link"] = "https://u.pcloud.link/publink/show?code=" + code, ["metadata"] = PMeta (root, file, false) });
			case "/uploadfile":
				dir = Folder ();
				string nameU = Arg ("filename");
				if (dir == null || !Directory.Exists (dir))
					return PError (2005, "Directory does not exist.");
				if (string.IsNullOrEmpty (nameU) || Refused (root, nameU))
					return PError (2001, "Invalid file/folder name.");
				string target = Path.Combine (dir, CloudFolder.Safe (nameU));
				// The raw request body is stored as the file's bytes whatever its content type, so
				// a multipart/form-data upload would be saved with its part headers and
				// boundaries, unlike pCloud, which takes the file from the multipart part.
				File.WriteAllBytes (target, r.Body);
				var meta = PMeta (root, target, false);
				return Json (new JObject { ["result"] = 0, ["metadata"] = new JArray (meta), ["fileids"] = new JArray (meta ["fileid"]) });
			}
			return null;
		}

		static int IndexOf (byte[] data, byte[] what, int from)
		{
			for (int i = from; i <= data.Length - what.Length; i++) {
				int j = 0;
				while (j < what.Length && data [i + j] == what [j])
					j++;
				if (j == what.Length)
					return i;
			}
			return -1;
		}

		// upload.box.com/api/2.0/files/content: multipart with parent_id and the file part, as RestSharp sends them.
		public static Response BoxUpload (Request r, string p)
		{
			if (r.Method != "POST" || p != "/api/2.0/files/content")
				return null;
			string a = CloudFolder.AccountOfToken ("box", SignIn.Bearer (r));
			if (a == null) {
				var denied = Response.Of ("", "text/plain", 401);
				denied.Headers ["WWW-Authenticate"] = "Bearer realm=\"Service\", error=\"invalid_token\", error_description=\"The access token provided is invalid.\"";
				return denied;
			}
			// The parent folder comes from a parent_id query argument or form field, and the name
			// from the file part's filename; an attributes JSON part, where Box reads the name and
			// parent.id, is not looked at.
			string parentId = r.QueryArgs ["parent_id"], fileName = null, ct = r.Header ("Content-Type") ?? "";
			byte[] data = null, sep = Encoding.ASCII.GetBytes ("\r\n--" + ct.Substring (ct.IndexOf ("boundary=") + 9).Split (';') [0].Trim ('"'));
			byte[] body = new byte[r.Body.Length + 2];
			body [0] = 13;
			body [1] = 10;
			Buffer.BlockCopy (r.Body, 0, body, 2, r.Body.Length);
			for (int i = IndexOf (body, sep, 0), next; i >= 0 && (next = IndexOf (body, sep, i + sep.Length)) > 0; i = next) {
				int start = i + sep.Length + 2, headEnd = IndexOf (body, new byte[] { 13, 10, 13, 10 }, start);
				string head = Encoding.UTF8.GetString (body, start, headEnd - start);
				string field = Regex.Match (head, "name=\"([^\"]*)\"").Groups [1].Value, fname = Regex.Match (head, "filename=\"([^\"]*)\"").Groups [1].Value;
				byte[] value = new byte[next - headEnd - 4];
				Buffer.BlockCopy (body, headEnd + 4, value, 0, value.Length);
				if (fname != "") {
					fileName = fname;
					data = value;
				} else if (field == "parent_id")
					parentId = Encoding.UTF8.GetString (value);
			}
			string root = CloudFolder.AccountDir ("box", a), rel = parentId == "0" ? "" : parentId != null && parentId.Length % 2 == 0 && parentId.All (Uri.IsHexDigit)
				? Encoding.UTF8.GetString (Enumerable.Range (0, parentId.Length / 2).Select (k => Convert.ToByte (parentId.Substring (k * 2, 2), 16)).ToArray ()) : null;
			string dir = Under (root, rel);
			JObject Error (int status, string code, string message) => new JObject { ["type"] = "error", ["status"] = status, ["code"] = code, ["message"] = message };
			if (dir == null || !Directory.Exists (dir))
				return Json (Error (404, "not_found", "Not Found"), 404);
			if (data == null || string.IsNullOrEmpty (fileName))
				return Json (Error (400, "bad_request", "Bad Request"), 400);
			if (Refused (root, fileName))
				return Json (Error (403, "access_denied_insufficient_permissions", "Access denied - insufficient permission"), 403);
			string target = Path.Combine (dir, CloudFolder.Safe (fileName));
			if (File.Exists (target))
				return Json (Error (409, "item_name_in_use", "Item with the same name already exists"), 409);
			File.WriteAllBytes (target, data);
			string Hex (string s) => string.Concat (Encoding.UTF8.GetBytes (s).Select (b => b.ToString ("x2")));
			return Json (new JObject { ["total_count"] = 1, ["entries"] = new JArray (new JObject { ["type"] = "file", ["id"] = Hex (Rel (root, target)), ["name"] = Path.GetFileName (target),
				["size"] = data.Length, ["created_at"] = Iso (DateTime.Now), ["parent"] = new JObject { ["type"] = "folder", ["id"] = parentId, ["name"] = dir == root ? "All Files" : Path.GetFileName (dir) } }) }, 201);
		}
	}
}
