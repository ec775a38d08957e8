using Foundation;

namespace DravoTia
{
	[Register("PbmScheduleBackupWindow")]
	partial class PbmScheduleBackupWindow
	{
		void ReleaseDesignerOutlets()
		{
		}
	}
}
