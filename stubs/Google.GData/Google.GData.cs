// Stand-in for Google.GData.Client and Google.GData.Photos (Picasa Web Albums): a photo feed lists the files of an
// album folder of the account in the cloud folder (stubs/Cloud/CloudFolder.cs, service "picasa"); album id = folder
// name, photo id = file name; an entry's Delete deletes the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StubCloud;

namespace Google.GData.Client
{
	public class GDataRequestException : Exception
	{
		public GDataRequestException (string message) : base (message) { }
	}

	public sealed class HttpUtility
	{
		public static string UrlEncode (string s) => System.Web.HttpUtility.UrlEncode (s);
		public static string UrlDecode (string s) => System.Web.HttpUtility.UrlDecode (s);
	}

	public class OAuth2Parameters
	{
		public string ClientId { get; set; }
		public string ClientSecret { get; set; }
		public string Scope { get; set; }
		public string RedirectUri { get; set; }
	}

	public class OAuthUtil
	{
		public static string CreateOAuth2AuthorizationUrl (OAuth2Parameters parameters)
		{
			return "https://accounts.google.com/o/oauth2/auth?access_type=offline&response_type=code&client_id=" + Uri.EscapeDataString (parameters.ClientId ?? "")
				+ "&redirect_uri=" + Uri.EscapeDataString (parameters.RedirectUri ?? "") + "&scope=" + Uri.EscapeDataString (parameters.Scope ?? "");
		}
	}

	public class OAuthParameters
	{
		public string ConsumerKey { get; set; }
		public string ConsumerSecret { get; set; }
		public string Token { get; set; }
		public string TokenSecret { get; set; }
	}

	public class GOAuthRequestFactory
	{
		internal OAuthParameters Parameters { get; }
		public string ApplicationName { get; }
		public int Timeout { get; set; }
		public bool KeepAlive { get; set; }

		public GOAuthRequestFactory (string service, string applicationName, OAuthParameters parameters)
		{
			ApplicationName = applicationName;
			Parameters = parameters;
		}
	}

	public class AtomId
	{
		public string AbsoluteUri { get; internal set; }
	}

	public class AtomTextConstruct
	{
		public string Text { get; internal set; }
	}

	public class AtomEntry
	{
		public AtomId Id { get; internal set; }
		public AtomTextConstruct Title { get; internal set; }
	}

	public class AtomFeed
	{
		public List<AtomEntry> Entries { get; } = new List<AtomEntry> ();
	}
}

namespace Google.GData.Photos
{
	using Google.GData.Client;

	public class PicasaQuery
	{
		public static string CreatePicasaUri (string userId, string albumId)
		{
			return "https://picasaweb.google.com/data/feed/api/user/" + Uri.EscapeDataString (userId) + "/albumid/" + Uri.EscapeDataString (albumId);
		}
	}

	public class PhotoQuery
	{
		internal string Uri { get; }

		public PhotoQuery (string uri) { Uri = uri; }
	}

	public class PicasaEntry : AtomEntry
	{
		internal PicasaService Service;
		internal string File;

		/// <summary>
		/// Deletes the local file behind the entry, while the library's Delete sends an HTTP DELETE
		/// for the entry to the Picasa service.
		/// </summary>
		public void Delete ()
		{
			Service.AccountDir ();
			if (!System.IO.File.Exists (File))
				throw new GDataRequestException ("Execution of request failed: 404 Not Found");
			System.IO.File.Delete (File);
		}
	}

	public class PicasaService
	{
		public GOAuthRequestFactory RequestFactory { get; set; }

		/// <summary>
		/// The application name is dropped here, while the library's service keeps it for its
		/// requests.
		/// </summary>
		public PicasaService (string applicationName) { }

		internal string AccountDir ()
		{
			string account = CloudFolder.AccountOfToken ("picasa", RequestFactory?.Parameters?.Token);
			if (account == null)
				throw new GDataRequestException ("Execution of request failed: 401 Token invalid");
			return CloudFolder.AccountDir ("picasa", account);
		}

		// Reads ".../user/<userId>/albumid/<albumId>" and lists that album folder.
		public AtomFeed Query (PhotoQuery query)
		{
			string[] parts = new Uri (query.Uri).AbsolutePath.Split ('/').Select (Uri.UnescapeDataString).ToArray ();
			int at = Array.IndexOf (parts, "albumid");
			string user = parts [Array.IndexOf (parts, "user") + 1], album = at > 0 && at + 1 < parts.Length ? parts [at + 1] : null;
			string dir = Path.Combine (AccountDir (), album ?? "");
			if (album == null || !Directory.Exists (dir))
				throw new GDataRequestException ("Execution of request failed: 404 Not Found");
			var feed = new AtomFeed ();
			foreach (string file in Directory.GetFiles (dir).OrderBy (f => f, StringComparer.Ordinal)) {
				string name = Path.GetFileName (file);
				feed.Entries.Add (new PicasaEntry {
					Id = new AtomId { AbsoluteUri = "https://picasaweb.google.com/data/entry/user/" + user + "/albumid/" + album + "/photoid/" + name },
					Title = new AtomTextConstruct { Text = name },
					Service = this,
					File = file
				});
			}
			return feed;
		}
	}
}
