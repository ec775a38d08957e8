/*
 * Folder view holding a path and a main window controller in public fields. CheckDisappear passes
 * both to a new TempOneNSfolderUcController and calls its lockControl.
 */
namespace DravoTia
{
	
	using System;
	using AppKit;
	using Foundation;
	using ObjCRuntime;

	[Register("TempOneNSfolderUc")]
	public partial class TempOneNSfolderUc : NSView
	{
		public pbmPath path;
		public MainWindowController pbmMain;

		public TempOneNSfolderUc (IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TempOneNSfolderUc (NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			
		}

		public void CheckDisappear()
		{
			// A fresh controller is built on every call, from whatever path and pbmMain hold at
			// that moment, null included.
			TempOneNSfolderUcController obj = new TempOneNSfolderUcController (path, pbmMain);
			obj.lockControl ();
		}
	}
}
