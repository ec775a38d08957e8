// Stand-in for FlickrNet (3.x): works on the account's folder in the cloud folder (stubs/Cloud/CloudFolder.cs,
// service "flickr"). A photo is a file whose name (unique in the account) is its id; an uploaded photo lies in
// the account folder until it is put in a set; a set is a subfolder named after its title ('%' and '/' escaped).
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using StubCloud;

namespace FlickrNet
{
	public class FlickrApiException : Exception
	{
		public FlickrApiException (string message) : base (message) { }
	}

	public enum AuthLevel { Delete }
	public enum PermissionComment { Nobody }
	public enum PermissionAddMeta { Owner }
	public enum MediaType { Photos, Videos }

	public static class Cache
	{
		public static bool CacheDisabled { get; set; }
	}

	public class OAuthRequestToken
	{
		public string Token { get; internal set; }
	}

	public class OAuthAccessToken
	{
		public string Token { get; internal set; }
	}

	public class Photoset
	{
		public string PhotosetId { get; internal set; }
		public string Title { get; internal set; }
		public int NumberOfPhotos { get; internal set; }
		public int NumberOfVideos { get; internal set; }
	}

	public class PhotosetCollection : Collection<Photoset>
	{
		public int Page { get; internal set; } = 1;
	}

	public class Photo
	{
		public string PhotoId { get; internal set; }
		public string Title { get; set; }
		public DateTime DateTaken { get; internal set; }
		public string OriginalUrl { get; internal set; }
		public string LargeUrl { get; internal set; }
		public string MediumUrl { get; internal set; }
	}

	public class PhotosetPhotoCollection : Collection<Photo> { }

	public class PhotoInfoTag
	{
		public string Raw { get; internal set; }
	}

	public class PhotoInfo
	{
		public string Title { get; internal set; }
		public string Description { get; internal set; }
		public Collection<PhotoInfoTag> Tags { get; internal set; } = new Collection<PhotoInfoTag> ();
		public MediaType Media { get; internal set; }
		public string OriginalFormat { get; internal set; }
		public string OriginalUrl { get; internal set; }
	}

	public class Size
	{
		public int Width { get; internal set; }
		public string Source { get; internal set; }
		public MediaType MediaType { get; internal set; }
	}

	public class SizeCollection : Collection<Size> { }

	public class Flickr
	{
		static readonly string[] videoExtensions = { ".mp4", ".mov", ".m4v", ".avi", ".3gp", ".mpg", ".mpeg", ".wmv", ".mkv", ".mts", ".flv" };
		string token;

		/// <summary>
		/// The API key and shared secret are ignored here, while FlickrNet sends them with every
		/// call.
		/// </summary>
		public Flickr (string apiKey, string sharedSecret) { }

		public static bool CacheDisabled { get; set; }
		public bool InstanceCacheDisabled { get; set; }
		public string AuthToken { set { token = value; } }
		public string OAuthAccessToken { set { token = value; } }
		public string OAuthAccessTokenSecret { get; set; }

		// The request token is kept in the cloud folder as service "flickr-request" with the callback as its second line.
		public OAuthRequestToken OAuthGetRequestToken (string callback)
		{
			return new OAuthRequestToken { Token = CloudFolder.IssueToken ("flickr-request", callback) };
		}

		public string OAuthCalculateAuthorizationUrl (string requestToken, AuthLevel perms)
		{
			return "https://www.flickr.com/services/oauth/authorize?oauth_token=" + Uri.EscapeDataString (requestToken) + "&perms=" + perms.ToString ().ToLower ();
		}

		public OAuthAccessToken OAuthGetAccessToken (OAuthRequestToken requestToken, string verifier)
		{
			string account = CloudFolder.AccountOfToken ("flickr", verifier?.Trim ());
			if (CloudFolder.AccountOfToken ("flickr-request", requestToken?.Token) == null || account == null)
				throw new FlickrApiException ("Invalid OAuth verifier or request token");
			token = CloudFolder.IssueToken ("flickr", account);
			return new OAuthAccessToken { Token = token };
		}

		string Root
		{
			get
			{
				string account = CloudFolder.AccountOfToken ("flickr", token);
				if (account == null)
					throw new FlickrApiException ("Invalid auth token (98)");
				return CloudFolder.AccountDir ("flickr", account);
			}
		}

		static string SetFolder (string title) => title.Replace ("%", "%25").Replace ("/", "%2F");
		static string SetTitle (string folder) => folder.Replace ("%2F", "/").Replace ("%25", "%");
		static bool IsVideo (string file) => videoExtensions.Contains (Path.GetExtension (file).ToLowerInvariant ());

		static string FindPhoto (string root, string photoId)
		{
			string file = Directory.EnumerateFiles (root, "*", SearchOption.AllDirectories).FirstOrDefault (f => Path.GetFileName (f) == photoId);
			return file ?? throw new FlickrApiException ("Photo not found (1)");
		}

		static string SetDir (string root, string photosetId)
		{
			string dir = Path.Combine (root, photosetId);
			return Directory.Exists (dir) ? dir : throw new FlickrApiException ("Photoset not found (1)");
		}

		/// <summary>
		/// Title, description, tags and privacy flags are dropped, so PhotosGetInfo later reports
		/// the file name as the title and an empty description, unlike Flickr, which keeps what was
		/// uploaded.
		/// </summary>
		public string UploadPicture (string fileName, string title, string description, string tags, bool isPublic, bool isFamily, bool isFriend)
		{
			string root = Root, name = Path.GetFileName (fileName);
			for (int n = 2; Directory.EnumerateFiles (root, name, SearchOption.AllDirectories).Any (); n++)
				name = Path.GetFileNameWithoutExtension (fileName) + "_" + n + Path.GetExtension (fileName);
			File.Copy (fileName, Path.Combine (root, name));
			return name;
		}

		/// <summary>
		/// Only checks that the photo exists. Permissions are not stored, while Flickr changes the
		/// photo's visibility.
		/// </summary>
		public void PhotosSetPerms (string photoId, bool isPublic, bool isFriend, bool isFamily, PermissionComment permComment, PermissionAddMeta permAddMeta)
		{
			FindPhoto (Root, photoId);
		}

		public void PhotosSetPerms (string photoId, int isPublic, int isFriend, int isFamily, PermissionComment permComment, PermissionAddMeta permAddMeta)
		{
			FindPhoto (Root, photoId);
		}

		public void PhotosDelete (string photoId)
		{
			File.Delete (FindPhoto (Root, photoId));
		}

		public Photoset PhotosetsCreate (string title, string description, string primaryPhotoId)
		{
			string root = Root, photo = FindPhoto (root, primaryPhotoId), folder = SetFolder (title);
			Directory.CreateDirectory (Path.Combine (root, folder));
			// Because the file is moved, a photo can belong to one set only, whereas on Flickr a
			// photo can be in several sets at once.
			File.Move (photo, Path.Combine (root, folder, primaryPhotoId));
			return Describe (Path.Combine (root, folder));
		}

		public void PhotosetsAddPhoto (string photosetId, string photoId)
		{
			string root = Root, dir = SetDir (root, photosetId), photo = FindPhoto (root, photoId);
			if (Path.GetDirectoryName (photo) == dir)
				throw new FlickrApiException ("Photo already in set (3)");
			File.Move (photo, Path.Combine (dir, photoId));
		}

		static Photoset Describe (string dir)
		{
			string[] files = Directory.GetFiles (dir);
			int videos = files.Count (IsVideo);
			string folder = Path.GetFileName (dir);
			return new Photoset { PhotosetId = folder, Title = SetTitle (folder), NumberOfVideos = videos, NumberOfPhotos = files.Length - videos };
		}

		public PhotosetCollection PhotosetsGetList ()
		{
			var sets = new PhotosetCollection ();
			foreach (string dir in Directory.GetDirectories (Root).OrderBy (d => d, StringComparer.Ordinal))
				sets.Add (Describe (dir));
			return sets;
		}

		public PhotosetPhotoCollection PhotosetsGetPhotos (string photosetId, int page, int perPage)
		{
			var photos = new PhotosetPhotoCollection ();
			foreach (string file in Directory.GetFiles (SetDir (Root, photosetId)).OrderBy (f => f, StringComparer.Ordinal).Skip ((page - 1) * perPage).Take (perPage)) {
				string url = new Uri (file).AbsoluteUri;
				photos.Add (new Photo { PhotoId = Path.GetFileName (file), Title = Path.GetFileNameWithoutExtension (file), DateTaken = File.GetLastWriteTime (file), OriginalUrl = url, LargeUrl = url, MediumUrl = url });
			}
			return photos;
		}

		public PhotoInfo PhotosGetInfo (string photoId)
		{
			string file = FindPhoto (Root, photoId);
			return new PhotoInfo {
				Title = Path.GetFileNameWithoutExtension (file),
				Description = "",
				Media = IsVideo (file) ? MediaType.Videos : MediaType.Photos,
				OriginalFormat = Path.GetExtension (file).TrimStart ('.'),
				OriginalUrl = new Uri (file).AbsoluteUri
			};
		}

		public SizeCollection PhotosGetSizes (string photoId)
		{
			string file = FindPhoto (Root, photoId);
			// A single size with Width left at 0 is returned, while Flickr lists several sizes,
			// each with its width.
			return new SizeCollection { new Size { Source = new Uri (file).AbsoluteUri, MediaType = IsVideo (file) ? MediaType.Videos : MediaType.Photos } };
		}
	}
}
