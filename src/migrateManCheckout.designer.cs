using Foundation;

namespace DravoTia
{
	partial class migrateManCheckout
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
