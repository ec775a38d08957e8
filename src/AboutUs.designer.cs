using Foundation;

namespace DravoTia
{
	[Register ("AboutUs")]
	partial class AboutUs
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
