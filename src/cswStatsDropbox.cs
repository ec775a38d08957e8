using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsDropbox : AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsDropbox (nint handle) : base (handle)
		{
			// View for the Dropbox usage panel; it has no outlets, the controller holds them all.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsDropbox (NSCoder coder) : base (coder)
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
