// Stand-in for Google.Apis.Drive.v2 (the 2012-13 beta client: Fetch, Oauth_token, Upload with a progress callback):
// works on the account's folder in the cloud folder (stubs/Cloud/CloudFolder.cs, service "googledrive").
// A file or folder id is its path relative to the account folder ("Trips/Rome"); the account folder itself is "root".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StubCloud;

namespace Google
{
	public class GoogleApiException : Exception
	{
		public GoogleApiException (string message) : base (message) { }
	}
}

namespace Google.Apis.Drive.v2.Data
{
	public class File
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public string MimeType { get; set; }
		public string Description { get; set; }
		public IList<ParentReference> Parents { get; set; }
	}

	public class FileList
	{
		public IList<File> Items { get; internal set; }
		public string NextPageToken { get; internal set; }
	}

	public class ParentReference
	{
		public string Id { get; set; }
		public bool? IsRoot { get; set; }
	}

	public class ChildList
	{
		public IList<ChildReference> Items { get; internal set; }
		public string NextPageToken { get; internal set; }
	}

	public class ChildReference
	{
		public string Id { get; internal set; }
	}
}

namespace Google.Apis.Drive.v2
{
	using Google.Apis.Drive.v2.Data;

	public class DriveService
	{
		internal const string folderType = "application/vnd.google-apps.folder";
		// The beta client signed a request without its own token with the service's; here that is the last token used.
		internal string token;

		public FilesResource Files { get; }
		public ChildrenResource Children { get; }

		public DriveService ()
		{
			Files = new FilesResource (this);
			Children = new ChildrenResource (this);
		}

		internal string Root (string requestToken)
		{
			token = requestToken ?? token;
			string account = CloudFolder.AccountOfToken ("googledrive", token);
			if (account == null)
				throw new GoogleApiException ("Invalid Credentials [401]");
			return CloudFolder.AccountDir ("googledrive", account);
		}

		internal static string Local (string root, string id)
		{
			string local = string.IsNullOrEmpty (id) || id == "root" ? root : Path.Combine (root, id);
			if (!Directory.Exists (local) && !System.IO.File.Exists (local))
				throw new GoogleApiException ("File not found: " + id + " [404]");
			return local;
		}

		internal static File Describe (string root, string local)
		{
			string id = local.Substring (root.Length).TrimStart ('/'), parent = Path.GetDirectoryName (id);
			return new File {
				Id = id,
				Title = Path.GetFileName (local),
				MimeType = Directory.Exists (local) ? folderType : System.Web.MimeMapping.GetMimeMapping (local),
				Parents = new List<ParentReference> { new ParentReference { Id = parent == "" ? "root" : parent, IsRoot = parent == "" } }
			};
		}

		internal static string Place (string root, File body)
		{
			string parent = body.Parents?.FirstOrDefault ()?.Id;
			return Path.Combine (Local (root, parent), CloudFolder.Safe (body.Title));
		}
	}

	public class FilesResource
	{
		readonly DriveService service;

		internal FilesResource (DriveService service) { this.service = service; }

		public ListRequest List () => new ListRequest (service);
		public GetRequest Get (string fileId) => new GetRequest (service, fileId);
		public InsertRequest Insert (File body) => new InsertRequest (service, body);
		/// <summary>
		/// contentType is ignored. The MIME type that Describe reports comes from the file's
		/// extension.
		/// </summary>
		public InsertMediaUpload Insert (File body, Stream stream, string contentType) => new InsertMediaUpload (service, body, stream);

		public class ListRequest
		{
			readonly DriveService service;

			internal ListRequest (DriveService service) { this.service = service; }

			public string Oauth_token { get; set; }
			public int MaxResults { get; set; } = 100;
			public string Q { get; set; }
			public string PageToken { get; set; }

			// Q is honoured only as the folder filter the code uses; the page token is the offset of the next page.
			public FileList Fetch ()
			{
				string root = service.Root (Oauth_token);
				bool folders = Q != null && Q.Contains (DriveService.folderType);
				var all = (folders ? Directory.EnumerateDirectories (root, "*", SearchOption.AllDirectories) : Directory.EnumerateFileSystemEntries (root, "*", SearchOption.AllDirectories)).OrderBy (p => p, StringComparer.Ordinal).ToList ();
				int offset = string.IsNullOrEmpty (PageToken) ? 0 : int.Parse (PageToken), next = Math.Min (offset + MaxResults, all.Count);
				return new FileList {
					Items = all.Skip (offset).Take (next - offset).Select (p => DriveService.Describe (root, p)).ToList (),
					NextPageToken = next < all.Count ? next.ToString () : null
				};
			}
		}

		public class GetRequest
		{
			readonly DriveService service;
			readonly string fileId;

			internal GetRequest (DriveService service, string fileId)
			{
				this.service = service;
				this.fileId = fileId;
			}

			public File Fetch ()
			{
				string root = service.Root (null);
				return DriveService.Describe (root, DriveService.Local (root, fileId));
			}
		}

		public class InsertRequest
		{
			readonly DriveService service;
			readonly File body;

			internal InsertRequest (DriveService service, File body)
			{
				this.service = service;
				this.body = body;
			}

			public string Oauth_token { get; set; }

			public File Fetch ()
			{
				if (body.MimeType != DriveService.folderType)
					throw new GoogleApiException ("Media upload required [400]");
				// The body's Description is not stored, so later Describe results have a null
				// Description, unlike Drive, which keeps it.
				string root = service.Root (Oauth_token), local = DriveService.Place (root, body);
				// An existing folder with this title is reused, whereas Drive would create a
				// second folder with its own id.
				Directory.CreateDirectory (local);
				return DriveService.Describe (root, local);
			}
		}

		public class InsertMediaUpload
		{
			readonly DriveService service;
			readonly File body;
			readonly Stream stream;

			internal InsertMediaUpload (DriveService service, File body, Stream stream)
			{
				this.service = service;
				this.body = body;
				this.stream = stream;
			}

			public string Oauth_token { get; set; }
			public File ResponseBody { get; private set; }

			public void Upload (Action<long, long, DateTime, bool> progress)
			{
				DateTime start = DateTime.Now;
				// A file with the same title in the same folder is overwritten, while Drive keeps
				// both as separate files with distinct ids.
				string root = service.Root (Oauth_token), local = DriveService.Place (root, body);
				long total = stream.Length, sent = 0;
				var buffer = new byte [1 << 16];
				using (var file = System.IO.File.Create (local)) {
					for (int n; (n = stream.Read (buffer, 0, buffer.Length)) > 0; ) {
						file.Write (buffer, 0, n);
						sent += n;
						progress?.Invoke (total, sent, start, true);
					}
				}
				ResponseBody = DriveService.Describe (root, local);
			}
		}
	}

	public class ChildrenResource
	{
		readonly DriveService service;

		internal ChildrenResource (DriveService service) { this.service = service; }

		public ListRequest List (string folderId) => new ListRequest (service, folderId);

		public class ListRequest
		{
			readonly DriveService service;
			readonly string folderId;

			internal ListRequest (DriveService service, string folderId)
			{
				this.service = service;
				this.folderId = folderId;
			}

			public string Oauth_token { get; set; }
			public string PageToken { get; set; }

			// Pages of 100 children; the page token is the offset of the next page, as in the files list.
			public ChildList Fetch ()
			{
				string root = service.Root (Oauth_token);
				var all = Directory.EnumerateFileSystemEntries (DriveService.Local (root, folderId)).OrderBy (p => p, StringComparer.Ordinal).ToList ();
				int offset = string.IsNullOrEmpty (PageToken) ? 0 : int.Parse (PageToken), next = Math.Min (offset + 100, all.Count);
				return new ChildList {
					Items = all.Skip (offset).Take (next - offset).Select (p => new ChildReference { Id = DriveService.Describe (root, p).Id }).ToList (),
					NextPageToken = next < all.Count ? next.ToString () : null
				};
			}
		}
	}
}
