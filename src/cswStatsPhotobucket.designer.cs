using Foundation;

namespace DravoTia
{
	[Register ("cswStatsPhotobucket")]
	partial class cswStatsPhotobucket
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
