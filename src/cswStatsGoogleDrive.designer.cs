using Foundation;

namespace DravoTia
{
	[Register ("cswStatsGoogleDrive")]
	partial class cswStatsGoogleDrive
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
