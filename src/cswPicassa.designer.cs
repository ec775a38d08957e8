namespace DravoTia
{
	using WebKit;
	using AppKit;
	using Foundation;
	using CoreGraphics;

	public partial class cswPicassa
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
