// Stand-in support, not part of any real library: the cloud folder that the library stand-ins in stubs/
// and the stand-in server (stubs/Server) share in place of the cloud services' own storage.
// Compiled into each stand-in that needs it (linked source), so every one reads the same layout:
//   $DRAVOTIA_CLOUD (default $HOME/.dravotia-cloud)
//     tokens/<token>                  two lines: service, account; written by the sign-in stand-in when it issues a code or token
//     <service>/<account>/            one folder per account of a service (flickr, picasa, googledrive, dropbox, smugmug, box,
//                                     onedrive, facebook, photobucket, pcloud, s3, instagram, foursquare, youtube)
//     <service>/<account>/<album>/    an album or folder, holding the uploaded files
using System;
using System.IO;

namespace StubCloud
{
	internal static class CloudFolder
	{
		public static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable ("DRAVOTIA_CLOUD");
				if (string.IsNullOrEmpty (root))
					root = Path.Combine (Environment.GetEnvironmentVariable ("HOME") ?? ".", ".dravotia-cloud");
				Directory.CreateDirectory (root);
				return root;
			}
		}

		public static string AccountDir (string service, string account)
		{
			string dir = Path.Combine (Root, service, Safe (account));
			Directory.CreateDirectory (dir);
			return dir;
		}

		// The account a token was issued for, or null when the sign-in stand-in never issued it for this service.
		public static string AccountOfToken (string service, string token)
		{
			if (string.IsNullOrEmpty (token))
				return null;
			string file = Path.Combine (Root, "tokens", Safe (token));
			if (!File.Exists (file))
				return null;
			string[] lines = File.ReadAllLines (file);
			return lines.Length >= 2 && lines [0] == service ? lines [1] : null;
		}

		// A new token, or the given one (a request token the sign-in approves).
		public static string IssueToken (string service, string account, string token = null)
		{
			token = token ?? Guid.NewGuid ().ToString ("N");
			Directory.CreateDirectory (Path.Combine (Root, "tokens"));
			File.WriteAllLines (Path.Combine (Root, "tokens", Safe (token)), new[] { service, account });
			return token;
		}

		public static string Safe (string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars ())
				name = name.Replace (c, '_');
			return name;
		}
	}
}
