/*
 * View controller for the NSMigrateUc view. Its parameterless constructor names the NSMigrateUc
 * nib in the main bundle.
 */
namespace DravoTia
{
	using System;
	using AppKit;
	using Foundation;

	public partial class NSMigrateUcController : NSViewController
	{
		public NSMigrateUcController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NSMigrateUcController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public NSMigrateUcController () : base ("NSMigrateUc", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		//strongly typed view accessor
		public new NSMigrateUc View {
			get {
				// The cast throws InvalidCastException if the loaded view is not an NSMigrateUc.
				return (NSMigrateUc)base.View;
			}
		}
	}
}
