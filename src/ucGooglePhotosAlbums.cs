using System;
using Foundation;
using AppKit;

namespace DravoTia
{
    /// <summary>
    /// View for one album tile. Both construction paths run the same Initialize.
    /// </summary>
    [Register("ucGooglePhotosAlbums")]
	public class ucGooglePhotosAlbums : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ucGooglePhotosAlbums (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ucGooglePhotosAlbums (NSCoder coder)
			: base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
	}
}
