using System;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
namespace DravoTia
{
	/// <summary>
	/// Plain view backing the dedupe source row loaded from the NSUcPbmDedupe XIB; its controller
	/// holds the outlets and all the logic.
	/// </summary>
	[Register("NSUcPbmDedupe")]
	public class NSUcPbmDedupe : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public NSUcPbmDedupe (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public NSUcPbmDedupe (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
