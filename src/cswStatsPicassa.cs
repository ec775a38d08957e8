using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsPicassa : AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsPicassa (nint handle) : base (handle)
		{
			// View for the Picasa panel; it has no outlets.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsPicassa (NSCoder coder) : base (coder)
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
