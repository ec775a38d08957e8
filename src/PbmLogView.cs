/*
 * Window class registered under the PbmLogView name and creatable from a native handle or an
 * archive; its initialization and outlet release do nothing.
 */
using System;
using Foundation;
using AppKit;

namespace DravoTia
{
	[Register ("PbmLogView")]
	public class PbmLogView : NSWindow
	{
		#region Constructors

		public PbmLogView (nint handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PbmLogView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
		#endregion

		private void ReleaseDesignerOutlets () {
		}
	}
}
