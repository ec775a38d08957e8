// Stand-in for the Box .NET SDK (BoxApi.V2, old 0.x layout). Files and folders live under box/<account>/ in the
// cloud folder; "0" is the account's root folder, any other id is the hex of the UTF-8 path below the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BoxApi.V2.Model;
using File = BoxApi.V2.Model.File;
using StubCloud;

namespace BoxApi.V2.Model
{
	public enum ResourceType
	{
		File,
		Folder
	}

	public class Item
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public ResourceType Type { get; set; }
	}

	public class File : Item
	{
	}

	public class ItemCollection
	{
		public int TotalCount { get; set; }
		public List<Item> Entries { get; set; }
	}

	public class Folder : Item
	{
		public ItemCollection ItemCollection { get; set; }
	}

	public class Permissions
	{
		public bool CanDownload { get; set; }
		public bool CanPreview { get; set; }
	}

	public class SharedLink
	{
		public Permissions Permissions { get; set; }
		public string DownloadUrl { get; set; }
	}

	public class User
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public long SpaceAmount { get; set; }
		public long SpaceUsed { get; set; }
		public long MaxUploadSize { get; set; }
	}
}

namespace BoxApi.V2
{
	public class BoxManager
	{
		readonly string accessToken;

		public BoxManager (string accessToken)
		{
			this.accessToken = accessToken;
		}

		public Folder GetFolder (string id)
		{
			string dir = Resolve (id, true);
			var entries = new List<Item> ();
			foreach (var d in new DirectoryInfo (dir).GetDirectories ().OrderBy (d => d.Name))
				entries.Add (new Item { Id = Id (d.FullName), Name = d.Name, Type = ResourceType.Folder });
			foreach (var f in new DirectoryInfo (dir).GetFiles ().Where (f => !f.Name.StartsWith (".")).OrderBy (f => f.Name))
				entries.Add (new Item { Id = Id (f.FullName), Name = f.Name, Type = ResourceType.File });
			return new Folder { Id = id, Name = id == "0" ? "All Files" : Path.GetFileName (dir), Type = ResourceType.Folder,
				ItemCollection = new ItemCollection { TotalCount = entries.Count, Entries = entries } };
		}

		public File GetFile (string id)
		{
			string path = Resolve (id, false);
			return new File { Id = id, Name = Path.GetFileName (path), Type = ResourceType.File };
		}

		public Folder CreateFolder (string parentId, string name)
		{
			string dir = Path.Combine (Resolve (parentId, true), CloudFolder.Safe (name));
			if (Directory.Exists (dir) || System.IO.File.Exists (dir))
				throw new InvalidOperationException ("409 Conflict: Item with the same name already exists");
			Directory.CreateDirectory (dir);
			return GetFolder (Id (dir));
		}

		/// <summary>
		/// This stub only writes link.DownloadUrl and ignores link.Permissions. The real SDK sends
		/// a request asking Box to create the shared link.
		/// </summary>
		public void ShareLink (File file, SharedLink link)
		{
			string path = Resolve (file.Id, false);
			string rel = path.Substring (Root ().Length + 1);
			link.DownloadUrl = "https://api.box.com/shared/static/" + Uri.EscapeDataString (Account ()) + "/" + string.Join ("/", rel.Split ('/').Select (Uri.EscapeDataString));
		}

		public User Me ()
		{
			string account = Account ();
			long used = new DirectoryInfo (Root ()).GetFiles ("*", SearchOption.AllDirectories).Sum (f => f.Length);
			// SpaceAmount and MaxUploadSize are fixed here at 10 GiB and 250 MiB. The real service
			// reports the account's own quota and limit.
			return new User { Id = account, Name = account, SpaceAmount = 10L << 30, SpaceUsed = used, MaxUploadSize = 250L << 20 };
		}

		string Account ()
		{
			string account = CloudFolder.AccountOfToken ("box", accessToken);
			if (account == null)
				throw new UnauthorizedAccessException ("401 Unauthorized: invalid_token");
			return account;
		}

		string Root ()
		{
			return Path.GetFullPath (CloudFolder.AccountDir ("box", Account ()));
		}

		// The full path of the item with this id; throws 404 when there is none of the wanted kind.
		string Resolve (string id, bool folder)
		{
			string root = Root ();
			string path = root;
			if (id != "0") {
				if (string.IsNullOrEmpty (id) || id.Length % 2 != 0 || !id.All (Uri.IsHexDigit))
					throw new InvalidOperationException ("404 Not Found: " + id);
				string rel = Encoding.UTF8.GetString (Enumerable.Range (0, id.Length / 2).Select (i => Convert.ToByte (id.Substring (i * 2, 2), 16)).ToArray ());
				if (rel.Split ('/').Any (s => s == "" || s == "." || s == ".."))
					throw new InvalidOperationException ("404 Not Found: " + id);
				path = Path.Combine (root, rel);
			}
			if (folder ? !Directory.Exists (path) : !System.IO.File.Exists (path))
				throw new InvalidOperationException ("404 Not Found: " + id);
			return path;
		}

		string Id (string fullPath)
		{
			return string.Concat (Encoding.UTF8.GetBytes (fullPath.Substring (Root ().Length + 1)).Select (b => b.ToString ("x2")));
		}
	}
}

namespace BoxApi.V2.Authentication.OAuth2
{
	public class OAuthToken
	{
		public string AccessToken { get; set; }
		public string RefreshToken { get; set; }
	}

	public class TokenProvider
	{
		readonly string clientId;

		/// <summary>
		/// clientSecret is ignored in this stub. The real provider sends it to Box with each code
		/// or refresh-token exchange.
		/// </summary>
		public TokenProvider (string clientId, string clientSecret)
		{
			this.clientId = clientId;
		}

		public string GetAuthorizationUrl (string redirectUri)
		{
			return "https://account.box.com/api/oauth2/authorize?response_type=code&client_id=" + Uri.EscapeDataString (clientId ?? "")
				+ "&state=authenticated&redirect_uri=" + Uri.EscapeDataString (redirectUri ?? "");
		}

		public OAuthToken GetAccessToken (string code, string redirectUri)
		{
			return Exchange (code, "invalid_grant: the authorization code is invalid");
		}

		public OAuthToken RefreshAccessToken (string refreshToken)
		{
			return Exchange (refreshToken, "invalid_grant: the refresh token is invalid");
		}

		// A code or refresh token is used once: it is spent and a new access/refresh pair is issued for its account.
		static OAuthToken Exchange (string grant, string error)
		{
			string account = CloudFolder.AccountOfToken ("box", grant);
			if (account == null)
				throw new InvalidOperationException ("400 Bad Request: " + error);
			System.IO.File.Delete (Path.Combine (CloudFolder.Root, "tokens", CloudFolder.Safe (grant)));
			return new OAuthToken { AccessToken = CloudFolder.IssueToken ("box", account), RefreshToken = CloudFolder.IssueToken ("box", account) };
		}
	}
}
