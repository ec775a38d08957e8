// Stand-in for Dropbox.Api (v2 SDK): the client works on the account's folder in the cloud folder
// (stubs/Cloud/CloudFolder.cs, service "dropbox"). Paths are "/a/b.jpg" under the account folder; ids are "id:a/b.jpg".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dropbox.Api.Files;
using Dropbox.Api.Stone;
using Dropbox.Api.Users;
using StubCloud;

namespace Dropbox.Api
{
	public class DropboxException : Exception
	{
		public DropboxException (string message) : base (message) { }
	}

	public class AuthException : DropboxException
	{
		public AuthException () : base ("invalid_access_token/") { }
	}

	public class DropboxClient : IDisposable
	{
		public UsersUserRoutes Users { get; }
		public FilesUserRoutes Files { get; }

		public DropboxClient (string accessToken)
		{
			Users = new UsersUserRoutes (accessToken);
			Files = new FilesUserRoutes (accessToken);
		}

		/// <summary>
		/// Does nothing in this stub, while the SDK's client releases its HTTP resources when
		/// disposed.
		/// </summary>
		public void Dispose () { }

		internal static string Account (string token)
		{
			return CloudFolder.AccountOfToken ("dropbox", token) ?? throw new AuthException ();
		}
	}
}

namespace Dropbox.Api.Stone
{
	public interface IDownloadResponse<T> : IDisposable
	{
		Task<byte[]> GetContentAsByteArrayAsync ();
	}
}

namespace Dropbox.Api.Users
{
	public class UsersUserRoutes
	{
		readonly string token;

		internal UsersUserRoutes (string token) { this.token = token; }

		public Task<FullAccount> GetCurrentAccountAsync ()
		{
			return Task.Run (() => {
				string account = DropboxClient.Account (token);
				return new FullAccount { AccountId = "dbid:" + account, Name = new Name { DisplayName = account } };
			});
		}

		public Task<SpaceUsage> GetSpaceUsageAsync ()
		{
			return Task.Run (() => {
				string dir = CloudFolder.AccountDir ("dropbox", DropboxClient.Account (token));
				ulong used = (ulong)new DirectoryInfo (dir).EnumerateFiles ("*", SearchOption.AllDirectories).Sum (f => f.Length);
				// The allocation is fixed at 2UL << 30 = 2,147,483,648 bytes, unlike the service,
				// which reports the account's real quota.
				return new SpaceUsage { Used = used, Allocation = new SpaceAllocation { AsIndividual = new SpaceAllocation.Individual { Value = new IndividualSpaceAllocation { Allocated = 2UL << 30 } } } };
			});
		}
	}

	public class FullAccount
	{
		public string AccountId { get; internal set; }
		public Name Name { get; internal set; }
	}

	public class Name
	{
		public string DisplayName { get; internal set; }
	}

	public class SpaceUsage
	{
		public ulong Used { get; internal set; }
		public SpaceAllocation Allocation { get; internal set; }
	}

	public class SpaceAllocation
	{
		public Individual AsIndividual { get; internal set; }
		public Team AsTeam { get; internal set; }
		public bool IsTeam => AsTeam != null;

		public class Individual
		{
			public IndividualSpaceAllocation Value { get; internal set; }
		}

		public class Team
		{
			public IndividualSpaceAllocation Value { get; internal set; }
		}
	}

	public class IndividualSpaceAllocation
	{
		public ulong Allocated { get; internal set; }
	}
}

namespace Dropbox.Api.Files
{
	public class FilesUserRoutes
	{
		const int pageSize = 500;
		readonly string token;

		internal FilesUserRoutes (string token) { this.token = token; }

		string Root => CloudFolder.AccountDir ("dropbox", DropboxClient.Account (token));

		static string Local (string root, string path)
		{
			path = path.StartsWith ("id:") ? path.Substring (3) : path;
			return Path.Combine (root, string.Join ("/", path.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		static Metadata Describe (string root, string local)
		{
			string rel = local.Substring (root.Length).Replace ('\\', '/').TrimStart ('/');
			if (Directory.Exists (local))
				return new FolderMetadata { PathDisplay = "/" + rel, Id = "id:" + rel };
			return new FileMetadata { PathDisplay = "/" + rel, Id = "id:" + rel, ClientModified = File.GetLastWriteTimeUtc (local) };
		}

		public Task<IDownloadResponse<FileMetadata>> DownloadAsync (string path)
		{
			return Task.Run (() => {
				string root = Root, local = Local (root, path);
				if (!File.Exists (local))
					throw new DropboxException ("path/not_found/");
				return (IDownloadResponse<FileMetadata>)new Download (File.ReadAllBytes (local));
			});
		}

		class Download : IDownloadResponse<FileMetadata>
		{
			readonly byte[] content;

			public Download (byte[] content) { this.content = content; }
			public Task<byte[]> GetContentAsByteArrayAsync () => Task.FromResult (content);
			public void Dispose () { }
		}

		// The cursor is "<offset>|<recursive>|<path>": the listing is taken again and continued from offset.
		public Task<ListFolderResult> ListFolderAsync (string path, bool recursive, bool includeMediaInfo, bool includeDeleted, bool includeHasExplicitSharedMembers, bool includeMountedFolders)
		{
			return Task.Run (() => List (path, recursive, 0));
		}

		public Task<ListFolderResult> ListFolderContinueAsync (string cursor)
		{
			return Task.Run (() => {
				string[] parts = cursor.Split (new[] { '|' }, 3);
				return List (parts [2], bool.Parse (parts [1]), int.Parse (parts [0]));
			});
		}

		ListFolderResult List (string path, bool recursive, int offset)
		{
			string root = Root, local = Local (root, path);
			if (!Directory.Exists (local))
				throw new DropboxException ("path/not_found/");
			var all = Directory.EnumerateFileSystemEntries (local, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy (p => p, StringComparer.Ordinal).ToList ();
			int next = Math.Min (offset + pageSize, all.Count);
			return new ListFolderResult {
				Entries = all.Skip (offset).Take (next - offset).Select (p => Describe (root, p)).ToList (),
				HasMore = next < all.Count,
				Cursor = next + "|" + recursive + "|" + path
			};
		}

		public Task<CreateFolderResult> CreateFolderV2Async (CreateFolderArg arg)
		{
			return Task.Run (() => {
				string root = Root, local = Local (root, arg.Path);
				if (Directory.Exists (local) || File.Exists (local))
					throw new DropboxException ("path/conflict/folder/");
				Directory.CreateDirectory (local);
				return new CreateFolderResult ();
			});
		}

		/// <summary>
		/// The mode is ignored and an existing file is always replaced, while the real API with add
		/// or update mode reports a conflict or renames instead.
		/// </summary>
		public Task<FileMetadata> UploadAsync (string path, WriteMode mode, Stream body)
		{
			return Task.Run (() => {
				string root = Root, local = Local (root, path);
				if (Directory.Exists (local))
					throw new DropboxException ("path/conflict/folder/");
				Directory.CreateDirectory (Path.GetDirectoryName (local));
				using (var file = File.Create (local))
					body.CopyTo (file);
				return (FileMetadata)Describe (root, local);
			});
		}
	}

	public class CreateFolderArg
	{
		internal string Path { get; }

		/// <summary>
		/// autorename is dropped, so CreateFolderV2Async throws a conflict where the real API with
		/// autorename true would pick a free name.
		/// </summary>
		public CreateFolderArg (string path, bool autorename)
		{
			Path = path;
		}
	}

	public class CreateFolderResult { }

	public class WriteMode
	{
		public sealed class Overwrite : WriteMode
		{
			public static readonly Overwrite Instance = new Overwrite ();
		}
	}

	public class ListFolderResult
	{
		public IList<Metadata> Entries { get; internal set; }
		public bool HasMore { get; internal set; }
		public string Cursor { get; internal set; }
	}

	public abstract class Metadata
	{
		public string PathDisplay { get; internal set; }
		public string Id { get; internal set; }
		public bool IsFile => this is FileMetadata;
		public bool IsFolder => this is FolderMetadata;
		public FileMetadata AsFile => this as FileMetadata;
		public FolderMetadata AsFolder => this as FolderMetadata;
	}

	public class FolderMetadata : Metadata { }

	public class FileMetadata : Metadata
	{
		public DateTime ClientModified { get; internal set; }
	}
}
