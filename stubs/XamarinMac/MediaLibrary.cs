// Stand-in for Xamarin.Mac (MediaLibrary): no media sources exist on this host.
using Foundation;

namespace MediaLibrary
{
	public class MLMediaObject : NSObject { }

	public class MLMediaGroup : NSObject
	{
		public MLMediaObject[] MediaObjects { get; }
	}

	public class MLMediaSource : NSObject
	{
		public static NSString MediaSourcePhotosIdentifier { get; } = new NSString("com.apple.Photos");
		/// <summary>
		/// Neither this nor MediaObjects is ever set, so both stay null in this stub, unlike
		/// Xamarin.Mac, where they come from the native media library.
		/// </summary>
		public MLMediaGroup RootMediaGroup { get; }
	}

	public class MLMediaLibrary : NSObject
	{
		public NSDictionary<NSString, MLMediaSource> MediaSources { get; } = new NSDictionary<NSString, MLMediaSource>();
	}
}
