using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsFacebook : AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsFacebook (nint handle) : base (handle)
		{
			// View for the Facebook panel; it has no outlets, the controller holds the two labels.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsFacebook (NSCoder coder) : base (coder)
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
