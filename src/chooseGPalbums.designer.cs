using Foundation;

namespace DravoTia
{
	partial class chooseGPalbums
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
