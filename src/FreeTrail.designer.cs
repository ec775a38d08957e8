using Foundation;

namespace DravoTia
{
	partial class FreeTrail
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
