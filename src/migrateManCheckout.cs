using System;

using Foundation;
using AppKit;

namespace DravoTia
{
	[Register ("migrateManCheckout")]
	public partial class migrateManCheckout : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public migrateManCheckout (IntPtr handle) : base (handle)
		{
			// Both construction paths run Initialize, so setup placed there applies whether the
			// window comes from a handle or from the XIB.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public migrateManCheckout (NSCoder coder) : base (coder)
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
