// Stand-in for the company service (api.mediavault.example: /v2/app/..., json_api.php, reset password), its error log
// (apilog.mediavault.example) and the update files (www.photo-backup.example/setupfiles/). State in $DRAVOTIA_CLOUD/company/:
//   users/<email>.json          a user: profile, password hash, quota, linked cloud accounts
//   paid/<email>.json           written only by a test: the user is paid ({"subscriber_type","subscription_type"}, optional)
//   legacy-users/<email>.json   written only by a test: an old-site user {"loginId","password"}
//   setupfiles/...              update files served as they are; autoupdate/mac_new_pbm_version.txt starts as this build's version
// Billing answers unpaid: a new user is on the free plan; the program's own trial request is recorded, not granted.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StubCloud;

namespace StubServer
{
	static class Company
	{
		static readonly object gate = new object ();
		static readonly string[] accountFields = { "email", "account_type", "user_id", "user_name", "auth_token", "auth_secret_ticket_refresh",
			"auth_authorization_code", "auth_subdomain", "auth_user_home_url", "default_act_new", "device_type" };

		static JObject FreeQuota () => new JObject {
			["photo_max"] = 500, ["video_max"] = 50, ["photo_max_monthly"] = 500, ["video_max_monthly"] = 50,
			["migrate_max"] = 500, ["migrate_max_monthly"] = 500, ["dedupe_max"] = 500, ["dedupe_max_monthly"] = 500,
			["multi_act_max"] = 2, ["photo_used"] = 0, ["video_used"] = 0, ["migrate_used"] = 0, ["dedupe_used"] = 0
		};

		static string Dir (string sub) => Directory.CreateDirectory (Path.Combine (CloudFolder.Root, "company", sub)).FullName;
		static string FileOf (string sub, string email) => Path.Combine (Dir (sub), CloudFolder.Safe ((email ?? "").Trim ().ToLowerInvariant ()) + ".json");
		static string Now => DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
		static string Hash (string pwd) => string.Concat (SHA256.Create ().ComputeHash (Encoding.UTF8.GetBytes (pwd ?? "")).Select (b => b.ToString ("x2")));

		static JObject Load (string email)
		{
			string f = FileOf ("users", email);
			return File.Exists (f) ? JObject.Parse (File.ReadAllText (f)) : null;
		}

		static void Save (JObject u) => File.WriteAllText (FileOf ("users", (string)u ["email"]), u.ToString ());

		static JObject ByHash (string hash) => string.IsNullOrEmpty (hash) ? null : Directory.GetFiles (Dir ("users"), "*.json")
			.Select (f => JObject.Parse (File.ReadAllText (f))).FirstOrDefault (u => (string)u ["user_hash"] == hash);

		static Response Ok (JToken data) => Response.Of (new JObject { ["status"] = "success", ["data"] = data }.ToString (Formatting.None));
		static Response Fail (string message, int status = 200) =>
			Response.Of (new JObject { ["status"] = "error", ["message"] = message, ["data"] = new JArray () }.ToString (Formatting.None), "application/json", status);

		public static Response Route (Request r)
		{
			switch (r.Host) {
			case "api.mediavault.example":
				lock (gate)
					return Api (r);
			case "apilog.mediavault.example":
				if (r.Path != "/addlog/" || r.Method != "POST")
					return null;
				lock (gate)
					File.AppendAllText (Path.Combine (Dir (""), "errorlog.jsonl"), new JObject { ["time"] = Now, ["entry"] = JObject.Parse (r.Text) }.ToString (Formatting.None) + "\n");
				return Ok (new JObject ());
			case "www.photo-backup.example":
				if (!r.Path.StartsWith ("/setupfiles/") || r.Path.Contains (".."))
					return null;
				string file = Path.Combine (Dir ("setupfiles"), r.Path.Substring ("/setupfiles/".Length));
				string latest = Path.Combine (Dir ("setupfiles/autoupdate"), "mac_new_pbm_version.txt");
				lock (gate)
					if (!File.Exists (latest))
						File.WriteAllText (latest, "1.0.0.0.112");
				return File.Exists (file) ? new Response { ContentType = file.EndsWith (".txt") ? "text/plain" : "application/octet-stream", Body = File.ReadAllBytes (file) } : Response.NotFound ();
			}
			return null;
		}

		static Response Api (Request r)
		{
			if (r.Path == "/" && r.QueryArgs ["fn"] == "ResetPassword")
				return ResetPassword (r);
			if (r.Path == "/json_api.php" && r.Method == "POST")
				return JsonApi (r.Form);
			if (!r.Path.StartsWith ("/v2/app/"))
				return null;
			if (r.Header ("X-Auth-User") != "YOUR_AUTH_USER" || r.Header ("X-Auth-Token") != "YOUR_AUTH_TOKEN")
				return Fail ("unauthorized", 401);
			string ep = r.Method + " " + r.Path.Substring ("/v2/app/".Length);
			JObject body = r.Body.Length > 0 ? JObject.Parse (r.Text) : new JObject ();
			if (ep == "POST register/")
				return Register (body);
			if (ep == "POST authorize/")
				return Authorize (body);
			JObject u = ByHash (r.Header ("X-User-Hash"));
			if (u == null)
				return Fail ("unknown user", 401);
			var accounts = (JArray)u ["accounts"];
			switch (ep) {
			case "GET ":
				return Ok (Profile (u));
			case "PUT update-user/":
				foreach (var f in new[] { "pbm_source", "pbm_platform" })
					if (body [f] != null)
						u [f] = body [f];
				if (body ["installed_pbm_version"] != null)
					u ["installed_version"] = body ["installed_pbm_version"];
				u ["updated_at"] = Now;
				Save (u);
				return Ok (Profile (u));
			case "GET user-quota/":
				var q = (JObject)u ["quota"].DeepClone ();
				q ["multi_act_used"] = accounts.Count;
				return Ok (q);
			case "PUT user-quota/":
				foreach (var f in new[] { "photo_used", "video_used", "migrate_used", "dedupe_used" })
					if (body [f] != null)
						u ["quota"] [f] = Math.Max ((int)u ["quota"] [f], int.Parse (body [f].ToString ()));
				Save (u);
				return Ok (u ["quota"]);
			case "GET payment-info/":
				return Ok (Payment (u));
			case "POST payment-info/":
				File.WriteAllText (FileOf ("trial-requests", (string)u ["email"]), body.ToString ());
				return Fail ("payments are not taken here; the request is recorded");
			case "GET multi-account/":
				return Ok (accounts);
			case "POST multi-account/":
				var a = new JObject ();
				foreach (var f in accountFields)
					a [f] = body [f]?.ToString () ?? "";
				a ["email"] = u ["email"];
				string key = a ["user_id"].ToString () != "" ? "user_id" : "auth_token";
				accounts.Where (x => (string)x ["account_type"] == (string)a ["account_type"] && (string)x [key] == (string)a [key]).ToList ().ForEach (x => x.Remove ());
				accounts.Add (a);
				Save (u);
				return Ok (a);
			case "PUT multi-account-conditional/":
			case "DELETE multi-account-conditional/":
				return Conditional (u, r.Method, (string)body ["jsonformation"]);
			case "GET migrateman/":
				return Ok (MigrateMan ());
			case "GET migrateman-payment/":
				return Ok (new JObject { ["migrate_man_payment_url_abs"] = MigrateMan () ["migrate_man_payment_url_abs"] });
			case "POST migrateman-task/":
				body ["email"] = u ["email"];
				body ["status"] = "awaiting payment";
				body ["created_at"] = Now;
				File.WriteAllText (FileOf ("migrateman-tasks", (string)body ["job_unique_code"] ?? Guid.NewGuid ().ToString ()), body.ToString ());
				return Ok (body);
			}
			return null;
		}

		static Response Register (JObject b)
		{
			string email = ((string)b ["email"] ?? "").Trim ();
			if (!Regex.IsMatch (email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") || string.IsNullOrEmpty ((string)b ["password"]))
				return Fail ("email and password are required");
			if (Load (email) != null)
				return Response.Of ("{\"error\":\"Email already registered\"}");
			string hash = (string)b ["affiliate_code"];
			if (string.IsNullOrEmpty (hash) || ByHash (hash) != null)
				hash = Convert.ToBase64String (Guid.NewGuid ().ToByteArray ()).Replace ("=", "").Replace ("+", "").Replace ("/", "");
			int id = Directory.GetFiles (Dir ("users"), "*.json").Select (f => (int)JObject.Parse (File.ReadAllText (f)) ["id"]).DefaultIfEmpty (0).Max () + 1;
			var u = new JObject {
				["id"] = id, ["email"] = email, ["password_sha256"] = Hash ((string)b ["password"]), ["user_hash"] = hash,
				["pbm_source"] = (string)b ["pbm_source"] ?? "", ["pbm_platform"] = "", ["installed_version"] = "",
				["created_at"] = Now, ["updated_at"] = Now, ["last_login"] = "", ["quota"] = FreeQuota (), ["accounts"] = new JArray ()
			};
			Save (u);
			return Ok (Profile (u));
		}

		static Response Authorize (JObject b)
		{
			JObject u = Load ((string)b ["email"]);
			if (u == null)
				return Fail ("user not found");
			if ((string)u ["password_sha256"] != Hash ((string)b ["password"]))
				return Ok (new JArray ());
			u ["last_login"] = Now;
			Save (u);
			return Ok (Profile (u));
		}

		// The 16 fields the login reads (it accepts exactly 16).
		static JObject Profile (JObject u) => new JObject {
			["id"] = u ["id"], ["email"] = u ["email"], ["user_hash"] = u ["user_hash"],
			["pic_upload_count"] = u ["quota"] ["photo_used"].ToString (), ["vid_upload_count"] = u ["quota"] ["video_used"].ToString (),
			["migrate_count"] = u ["quota"] ["migrate_used"].ToString (), ["dedupe_count"] = u ["quota"] ["dedupe_used"].ToString (),
			["last_login"] = u ["last_login"], ["created_at"] = u ["created_at"], ["updated_at"] = u ["updated_at"],
			["installed_version"] = u ["installed_version"], ["pbm_source"] = u ["pbm_source"], ["pbm_platform"] = u ["pbm_platform"],
			["device_type"] = "mac", ["is_active"] = "1", ["referred_by"] = ""
		};

		// Unpaid (empty data) unless a test wrote paid/<email>.json; a past discontinue_on ends it.
		static JToken Payment (JObject u)
		{
			string f = FileOf ("paid", (string)u ["email"]);
			if (!File.Exists (f))
				return new JArray ();
			string text = File.ReadAllText (f).Trim ();
			JObject p = text == "" ? new JObject () : JObject.Parse (text);
			if (DateTime.TryParse ((string)p ["discontinue_on"], out DateTime end) && end.Date < DateTime.Today)
				return new JArray ();
			p ["subscriber_type"] = p ["subscriber_type"] ?? "ELITE";
			p ["subscription_type"] = p ["subscription_type"] ?? "1";
			return p;
		}

		static JObject MigrateMan ()
		{
			string f = Path.Combine (Dir (""), "migrateman.json");
			if (!File.Exists (f))
				File.WriteAllText (f, new JObject {
					["per_gb_price"] = "2.5", ["setup_fees_5k_plus"] = "49", ["setup_fees_upto_5k"] = "19", ["disc_5k_plus"] = "10",
					["disc_upto_5k"] = "0", ["photo_size_in_mb"] = "3", ["video_size_in_mb"] = "50", ["video_percentage"] = "10",
					["migrate_man_payment_url_abs"] = "https://www.photobackup.example/migrateman/"
				}.ToString ());
			return JObject.Parse (File.ReadAllText (f));
		}

		static Response ResetPassword (Request r)
		{
			if (r.QueryArgs ["key"] != "YOUR_API_KEY")
				return Response.Of ("invalid key", "text/plain", 403);
			JObject u = Load (r.QueryArgs ["loginemail"]);
			if (u == null)
				return Response.Of ("false", "text/plain");
			File.WriteAllText (FileOf ("password-resets", (string)u ["email"]), new JObject { ["token"] = Guid.NewGuid ().ToString ("N"), ["time"] = Now }.ToString ());
			return Response.Of ("true", "text/plain");
		}

		// The old json_api.php operations the login and quota paths use; data/wh are JSON objects with camelCase keys.
		static Response JsonApi (System.Collections.Specialized.NameValueCollection f)
		{
			if (f ["key"] != "YOUR_API_KEY")
				return Fail ("invalid key");
			JObject wh = JObject.Parse (string.IsNullOrEmpty (f ["wh"]) ? "{}" : f ["wh"]), data = JObject.Parse (string.IsNullOrEmpty (f ["data"]) ? "{}" : f ["data"]);
			switch (f ["op"] + " " + f ["tb"]) {
			case "select pic_pbmTUser":
				string lf = FileOf ("legacy-users", (string)wh ["loginEmail"]);
				JObject old = File.Exists (lf) ? JObject.Parse (File.ReadAllText (lf)) : null;
				return Ok (old != null && (string)old ["password"] == (string)wh ["password"] ? new JArray (new JObject { ["loginId"] = old ["loginId"] }) : new JArray ());
			case "select pbmQuotaInfo":
				return (string)wh ["user_type"] == "free" ? Ok (FreeQuota ()) : Ok (new JArray ());
			case "insert pbmQuotaAllotedThisMonth": {
				JObject u = Load ((string)data ["loginEmail"]);
				if (u == null)
					return Fail ("unknown user");
				foreach (var p in data.Properties ().Where (p => p.Name.EndsWith ("Max") && p.Value.ToString () != ""))
					if (u ["quota"] [Snake (p.Name)] != null)
						u ["quota"] [Snake (p.Name)] = int.Parse (p.Value.ToString ());
				Save (u);
				return Ok (u ["quota"]);
			}
			case "select pbmQuotaAllotedThisMonth": {
				JObject u = Load ((string)wh ["loginEmail"]);
				if (u == null)
					return Ok (new JArray ());
				var row = new JObject ();
				foreach (var p in data.Properties ())
					row [p.Name] = u ["quota"] [Snake (p.Name)];
				return Ok (new JArray (row));
			}
			}
			return Fail ("unsupported operation");
		}

		static string Snake (string camel) => Regex.Replace (camel, "[A-Z]", m => "_" + m.Value.ToLower ());

		// jsonformation: "col='v', col='v' WHERE col='v' AND col='v'" (PUT) or only the conditions (DELETE); parsed, never run as SQL.
		static Response Conditional (JObject u, string method, string fragment)
		{
			if (string.IsNullOrEmpty (fragment))
				return Fail ("jsonformation is required", 400);
			string[] parts = method == "PUT" ? Regex.Split (fragment, @"\s+WHERE\s+", RegexOptions.IgnoreCase) : new[] { "", fragment };
			if (parts.Length != 2)
				return Fail ("a WHERE clause is required", 400);
			var set = Pairs (parts [0]);
			var where = Pairs (parts [1]);
			if (set == null || where == null || (method == "PUT" && set.Length == 0) || set.Concat (where).Any (p => !accountFields.Contains (p [0])))
				return Fail ("cannot read jsonformation", 400);
			var accounts = (JArray)u ["accounts"];
			var hit = accounts.Where (a => where.All (c => (string)a [c [0]] == c [1])).ToList ();
			foreach (var a in hit)
				if (method == "PUT")
					foreach (var s in set)
						a [s [0]] = s [1];
				else
					a.Remove ();
			Save (u);
			return Ok (new JObject { ["affected"] = hit.Count });
		}

		// "a='x', b = 'y'" or "a='x' AND b='y'" -> [name, value] pairs; null when malformed.
		static string[][] Pairs (string text)
		{
			var m = Regex.Matches (text, @"\G\s*(?:,\s*|AND\s+)?([A-Za-z_]+)\s*=\s*'((?:[^']|'')*)'\s*", RegexOptions.IgnoreCase);
			if (m.Cast<Match> ().Sum (x => x.Length) != text.Length)
				return null;
			return m.Cast<Match> ().Select (x => new[] { x.Groups [1].Value.ToLower (), x.Groups [2].Value.Replace ("''", "'").Replace ("\\\\", "\\") }).ToArray ();
		}
	}
}
