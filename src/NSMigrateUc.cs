/*
 * Plain NSView subclass whose handle and coder constructors both call an empty Initialize, so it
 * adds nothing to NSView.
 */
namespace DravoTia
{
	using System;
	using System.CodeDom.Compiler;
	using AppKit;
	using Foundation;
	using ObjCRuntime;

	public partial class NSMigrateUc : NSView
	{
		public NSMigrateUc (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NSMigrateUc (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}

}
