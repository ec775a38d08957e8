// Stand-in for PhotobucketNet (customized upload with progress). Albums are folders under photobucket/<account>/
// in the cloud folder; an album's Path is "<account>/<album>/<sub album>", its id the path below the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StubCloud;

namespace PhotobucketNet
{
	public class UserToken
	{
		public UserToken (string token, string tokenSecret, string username, string subdomain, string userHomeUrl)
		{
			Token = token;
			TokenSecret = tokenSecret;
			Username = username;
			Subdomain = subdomain;
			UserHomeUrl = userHomeUrl;
		}

		public string Token { get; set; }
		public string TokenSecret { get; set; }
		public string Username { get; set; }
		public string Subdomain { get; set; }
		public string UserHomeUrl { get; set; }
	}

	public class AlbumList : List<Album>
	{
	}

	public class Album
	{
		internal string Dir;
		public string Name { get; internal set; }
		public string Path { get; internal set; }
		public int PhotoCount { get; internal set; }
		public int VideoCount { get; internal set; }
		public AlbumList SubAlbums { get; internal set; }
	}

	public class MediaItem
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public string Url { get; internal set; }
		public string BrowserUrl { get; internal set; }
		public DateTime UploadDate { get; internal set; }
		public Stream MediaStream { get; internal set; }
	}

	public class MediaItemList : List<MediaItem>
	{
	}

	public class UploadMediaProgressEventArgs : EventArgs
	{
		public long DataSent { get; internal set; }
		public long DataToSend { get; internal set; }
	}

	public class User
	{
		public double MegabytesUsed { get; internal set; }
		public double MegabytesAllowed { get; internal set; }
	}

	public class Photobucket
	{
		public delegate void UploadMediaProgressHandler (object sender, UploadMediaProgressEventArgs e, bool photoOrVideo, DateTime dtStart, Action<long, long, DateTime, bool> del);

		static readonly string[] videoExtensions = { ".mp4", ".mov", ".m4v", ".avi", ".wmv", ".mpg", ".mpeg", ".3gp", ".flv", ".mkv" };
		// The request token of the last login URL; both holders of the program share it.
		static string requestToken;

		public event UploadMediaProgressHandler OnUploadMediaProgress;

		public UserToken UserToken { get; set; }

		public string GenerateUserLoginUrl ()
		{
			requestToken = Guid.NewGuid ().ToString ("N");
			return "https://photobucket.com/apilogin/login?oauth_token=" + requestToken;
		}

		public void RequestUserToken ()
		{
			string account = CloudFolder.AccountOfToken ("photobucket", requestToken);
			if (account == null)
				throw new InvalidOperationException ("Photobucket: the request token was not authorized");
			File.Delete (System.IO.Path.Combine (CloudFolder.Root, "tokens", CloudFolder.Safe (requestToken)));
			requestToken = null;
			UserToken = new UserToken (CloudFolder.IssueToken ("photobucket", account), Guid.NewGuid ().ToString ("N"), account, "", "");
			ValidateCurrentUserToken ();
		}

		public void ValidateUserToken (UserToken token)
		{
			if (CloudFolder.AccountOfToken ("photobucket", token == null ? null : token.Token) == null)
				throw new InvalidOperationException ("Photobucket: invalid user token");
		}

		public bool ValidateCurrentUserToken ()
		{
			string account = CloudFolder.AccountOfToken ("photobucket", UserToken == null ? null : UserToken.Token);
			if (account == null)
				return false;
			UserToken.Username = account;
			UserToken.Subdomain = "api.photobucket.com";
			UserToken.UserHomeUrl = "https://photobucket.com/user/" + Uri.EscapeDataString (account) + "/library";
			return true;
		}

		public User GetCurrentUser ()
		{
			long used = new DirectoryInfo (Root ()).GetFiles ("*", SearchOption.AllDirectories).Where (f => !f.Name.StartsWith (".")).Sum (f => f.Length);
			// MegabytesAllowed is a fixed 2048 here, while the library reports the allowance the
			// Photobucket service returns for the account.
			return new User { MegabytesUsed = used / 1048576.0, MegabytesAllowed = 2048 };
		}

		public Album GetCurrentUsersBaseAlbum ()
		{
			return Load (Root ());
		}

		// Takes an album path below the account (or with the account in front); a bare name finds the first album of that name.
		public Album GetCurrentUsersAlbum (string idOrPath)
		{
			string root = Root (), account = Account ();
			string rel = (idOrPath ?? "").Trim ('/');
			if (rel.StartsWith (account + "/"))
				rel = rel.Substring (account.Length + 1);
			if (rel == "" || rel == account)
				return Load (root);
			if (rel.Split ('/').Any (s => s == "." || s == ".."))
				throw new InvalidOperationException ("Photobucket: album not found: " + idOrPath);
			string dir = System.IO.Path.Combine (root, rel);
			if (!Directory.Exists (dir))
				dir = Directory.GetDirectories (root, "*", SearchOption.AllDirectories).OrderBy (d => d.Length).FirstOrDefault (d => System.IO.Path.GetFileName (d) == rel);
			if (dir == null)
				throw new InvalidOperationException ("Photobucket: album not found: " + idOrPath);
			return Load (dir);
		}

		public void CreateNewAlbumAtBase (string name)
		{
			Create (Root (), name);
		}

		public void CreateNewAlbumInAlbum (string name, Album parent)
		{
			Create (parent.Dir, name);
		}

		public void MakeAlbumPrivate (Album album, string password)
		{
			// Privacy is only a marker file in the album folder here, while the library sets it
			// through a request to the Photobucket API.
			File.WriteAllText (System.IO.Path.Combine (album.Dir, ".privacy"), "private\n" + password + "\n");
		}

		public MediaItemList GetAllCurrentUsersMedia ()
		{
			var list = new MediaItemList ();
			foreach (var f in new DirectoryInfo (Root ()).GetFiles ("*", SearchOption.AllDirectories).Where (f => !f.Name.StartsWith (".")).OrderBy (f => f.FullName))
				list.Add (Item (f.FullName));
			return list;
		}

		public MediaItem CreateCurrentUsersImageMediaItemFromFile (string path)
		{
			return new MediaItem { Title = System.IO.Path.GetFileName (path), MediaStream = File.OpenRead (path) };
		}

		public MediaItem CreateCurrentUsersVideoMediaItemFromFile (string path)
		{
			return CreateCurrentUsersImageMediaItemFromFile (path);
		}

		public MediaItem UploadMediaItemToAlbum (MediaItem item, Album album, bool photoOrVideo, DateTime start, Action<long, long, DateTime, bool> del)
		{
			Account ();
			string name = CloudFolder.Safe (string.IsNullOrEmpty (item.Title) ? "upload" : item.Title);
			string target = System.IO.Path.Combine (album.Dir, name);
			for (int n = 1; File.Exists (target); n++)
				target = System.IO.Path.Combine (album.Dir, System.IO.Path.GetFileNameWithoutExtension (name) + "_" + n + System.IO.Path.GetExtension (name));
			long total = item.MediaStream.CanSeek ? item.MediaStream.Length - item.MediaStream.Position : 0, sent = 0;
			var buffer = new byte[65536];
			using (var fs = File.Create (target)) {
				for (int len; (len = item.MediaStream.Read (buffer, 0, buffer.Length)) > 0;) {
					fs.Write (buffer, 0, len);
					sent += len;
					OnUploadMediaProgress?.Invoke (this, new UploadMediaProgressEventArgs { DataSent = sent, DataToSend = Math.Max (total, sent) }, photoOrVideo, start, del);
				}
			}
			var uploaded = Item (target);
			uploaded.Description = item.Description;
			return uploaded;
		}

		MediaItem Item (string file)
		{
			string account = Account ();
			string rel = string.Join ("/", new[] { account }.Concat (file.Substring (Root ().Length + 1).Split ('/')).Select (Uri.EscapeDataString));
			return new MediaItem { Title = System.IO.Path.GetFileName (file), UploadDate = File.GetLastWriteTime (file),
				Url = "https://i.photobucket.com/albums/" + rel, BrowserUrl = "https://photobucket.com/user/" + rel + ".html" };
		}

		Album Load (string dir)
		{
			string root = Root ();
			var files = new DirectoryInfo (dir).GetFiles ().Where (f => !f.Name.StartsWith (".")).ToList ();
			int videos = files.Count (f => videoExtensions.Contains (f.Extension.ToLowerInvariant ()));
			var album = new Album { Dir = dir, Name = dir == root ? Account () : System.IO.Path.GetFileName (dir), PhotoCount = files.Count - videos, VideoCount = videos,
				Path = Account () + (dir == root ? "" : "/" + dir.Substring (root.Length + 1)), SubAlbums = new AlbumList () };
			// The albums below, depth first, each with its own sub albums.
			foreach (string d in Directory.GetDirectories (dir).OrderBy (d => d)) {
				var sub = Load (d);
				album.SubAlbums.Add (sub);
				album.SubAlbums.AddRange (sub.SubAlbums);
			}
			return album;
		}

		static void Create (string parentDir, string name)
		{
			if (string.IsNullOrEmpty (name) || name.Contains ("/") || name == "." || name == "..")
				throw new ArgumentException ("Photobucket: invalid album name: " + name);
			string dir = System.IO.Path.Combine (parentDir, name);
			if (Directory.Exists (dir))
				throw new InvalidOperationException ("Photobucket: album already exists: " + name);
			Directory.CreateDirectory (dir);
		}

		string Account ()
		{
			string account = CloudFolder.AccountOfToken ("photobucket", UserToken == null ? null : UserToken.Token);
			if (account == null)
				throw new InvalidOperationException ("Photobucket: invalid user token");
			return account;
		}

		string Root ()
		{
			return System.IO.Path.GetFullPath (CloudFolder.AccountDir ("photobucket", Account ()));
		}
	}
}
