using Foundation;

namespace DravoTia
{
	[Register ("cswStatsDropbox")]
	partial class cswStatsDropbox
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
