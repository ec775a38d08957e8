using Foundation;

namespace DravoTia
{
	[Register ("cswStatsPicassa")]
	partial class cswStatsPicassa
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
