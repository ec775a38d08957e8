using System;
using Foundation;
using AppKit;

namespace DravoTia
{
	[Register ("ucGooglePhotosAlbumsController")]
	public class ucGooglePhotosAlbumsController : NSViewController
	{
        private MainWindowController pbmMain;
        private pbmPath pathT;
        #region Constructors

		// Called when created from unmanaged code

		public ucGooglePhotosAlbumsController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ucGooglePhotosAlbumsController (NSCoder coder)
			: base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public ucGooglePhotosAlbumsController (pbmPath pathL, MainWindowController pbmMainL) : base ("ucGooglePhotosAlbums", NSBundle.MainBundle)
		{
			// Initialize runs before pbmMain and pathT are assigned, so it must not use them. The
			// nib is loaded from the main bundle.
			Initialize ();
            pbmMain = pbmMainL;
            pathT = pathL;
		}
		
		// Shared initialization code
		void Initialize ()
		{

           
        }
		#endregion

		//strongly typed view accessor
		public new ucGooglePhotosAlbums View {
			get {
				// The nib's view must be of class ucGooglePhotosAlbums, or this cast throws.
				return (ucGooglePhotosAlbums)base.View;
			}
		}
	}
}
