using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatSmugmug : AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public cswStatSmugmug (nint handle) : base (handle)
		{
			// View for the Smugmug panel; it has no outlets, the controller holds the label.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatSmugmug (NSCoder coder) : base (coder)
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
