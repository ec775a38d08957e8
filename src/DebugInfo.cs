using System;
using System.Linq;
using Foundation;
using AppKit;

namespace DravoTia
{
	public partial class DebugInfo : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public DebugInfo (IntPtr handle) : base (handle)
		{
			// Called when the runtime creates the window from a native handle.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DebugInfo (NSCoder coder) : base (coder)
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
