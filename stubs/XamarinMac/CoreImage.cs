// Stand-in for Xamarin.Mac (CoreImage, CoreFoundation): src only imports these namespaces; one type each keeps them in existence.
namespace CoreImage
{
	public class CIImage : Foundation.NSObject { }
}

namespace CoreFoundation
{
	public class CFString : Foundation.NSObject { }
}
