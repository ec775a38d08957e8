/*
 * NSWindow subclass registered as NormalWindow. Both native constructors call an empty Initialize,
 * so it behaves as a plain window.
 */
namespace DravoTia
{
	
	using System;
	using AppKit;
	using Foundation;
	using ObjCRuntime;

	[Register("NormalWindow")]
	public partial class NormalWindow : NSWindow
	{
		public NormalWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NormalWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
