using Foundation;

namespace DravoTia
{
	[Register ("cswStatsSkydrive")]
	partial class cswStatsSkydrive
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
