using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization.Json;
using AppKit;
using Foundation;
using System.CodeDom.Compiler;

namespace DravoTia
{
	#region "WindowController"

	/// <summary>
	/// Window class for the Flickr sign-in nib; it has no behaviour of its own.
	/// </summary>
	[Register ("cswflickr")]
    public class cswflickr : NSWindow
	{

		#region Constructors

		// Called when created from unmanaged code
		public cswflickr (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswflickr (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}

		#endregion
	}
	
	#endregion
}
