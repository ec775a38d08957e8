using Foundation;

namespace DravoTia
{
	[Register ("DebugInfo")]
	partial class DebugInfo
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
