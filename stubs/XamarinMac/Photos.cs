// Stand-in for Xamarin.Mac (Photos): there is no Photos library on this host, so fetches come back empty.
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;

namespace Photos
{
	public enum PHAssetMediaType : long { Image = 1 }
	public enum PHAssetCollectionType : long { Album = 1 }
	public enum PHAssetCollectionSubtype : long { AlbumRegular = 2 }
	public enum PHAuthorizationStatus : long { NotDetermined, Restricted, Denied, Authorized, Limited }

	public class PHFetchOptions : NSObject { }
	public class PHObject : NSObject { }
	public class PHCollection : PHObject { }

	public class PHFetchResult : NSObject
	{
		readonly List<NSObject> items = new List<NSObject>();
		public nint Count => items.Count;
		public NSObject ObjectAt(nint index) => items[(int)index];
	}

	public class PHAsset : PHObject
	{
		public static PHFetchResult FetchAssets(PHAssetMediaType mediaType, PHFetchOptions options) => new PHFetchResult();
		public static PHFetchResult FetchAssets(PHAssetCollection assetCollection, PHFetchOptions options) => new PHFetchResult();
	}

	public class PHAssetCollection : PHCollection
	{
		public static PHFetchResult FetchAssetCollections(PHAssetCollectionType type, PHAssetCollectionSubtype subtype, PHFetchOptions options) => new PHFetchResult();
	}

	public class PHPhotoLibrary : NSObject
	{
		/// <summary>
		/// This is always Denied, and the request returns it at once without asking the user,
		/// unlike the Photos framework.
		/// </summary>
		public static PHAuthorizationStatus AuthorizationStatus => PHAuthorizationStatus.Denied;
		public static Task<PHAuthorizationStatus> RequestAuthorizationAsync() => Task.FromResult(AuthorizationStatus);
	}
}
