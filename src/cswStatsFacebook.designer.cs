using Foundation;

namespace DravoTia
{
	[Register ("cswStatsFacebook")]
	partial class cswStatsFacebook
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
