using Foundation;

namespace DravoTia
{
	[Register ("cswStatSmugmug")]
	partial class cswStatSmugmug
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
