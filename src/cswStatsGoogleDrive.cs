using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsGoogleDrive : AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsGoogleDrive (nint handle) : base (handle)
		{
			// View for the Google Drive usage panel; it has no outlets, the controller holds them.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsGoogleDrive (NSCoder coder) : base (coder)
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
