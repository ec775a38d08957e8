/*
 * Account-adding view that stores the main window controller and account type through myMethod.
 * When linkClicked runs, it opens a new NSWAddNewActFlickrController window with those two values.
 */
namespace DravoTia
{
	using System;
	using AppKit;
	using Foundation;
	using ObjCRuntime;

	public partial class NSucAccount : NSView
	{
		private MainWindowController pbmMainWC;
		private string accountType;

		public NSucAccount (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NSucAccount (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		public void myMethod(MainWindowController pbmMainL, string accountTypeL)
		{
			pbmMainWC = pbmMainL;
			accountType = accountTypeL;
		}

		public void linkClicked(NSObject sender)
		{
			// The new controller is not kept in a field, and sender is handed on to ShowWindow.
			new NSWAddNewActFlickrController (pbmMainWC, accountType).ShowWindow (sender);
		}
	}
}
