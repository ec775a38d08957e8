/*
 * Account row view that asks for confirmation when its link is clicked. It then moves the account
 * to default on a background worker and refreshes the main window's account tab and status
 * messages. myMethod must run first to set the token and main window controller, because
 * linkClicked and the worker both read these fields.
 */
namespace DravoTia
{
	using System;
	using System.ComponentModel;
	using AppKit;
	using CoreGraphics;
	using Foundation;
	using ObjCRuntime;

	public partial class NSUcFlickrMultiTemp1 : NSView
	{
		private TokenCl tcWC;
		private MainWindowController pbmMainWC;

		public NSUcFlickrMultiTemp1 (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public NSUcFlickrMultiTemp1 (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		public void myMethod(TokenCl tcL, MainWindowController pbmMainL)
		{
			tcWC = tcL;
			pbmMainWC = pbmMainL;
		}

		public void linkClicked()
		{
			Boolean confirmed =false;
			try{
				// Clicking the row of the account that is already default does nothing.
				if (tcWC.defaultAccount == true) {
					return;
				}
				// Account changes are refused while either upload worker is busy.
				if ((pbmMainWC.bgwUploadPhoto.IsBusy == true) || (pbmMainWC.bgwUploadVideo.IsBusy == true)) {
					NSAlert.WithMessage ("Photo or Video Upload is under progress. You can't Activate or Delete any account while upload is in Progress.", "OK", "", "", string.Empty).RunModal ();
					return;
				}
				NSAlert alert = new NSAlert();
				alert.AddButton ("OK");
				alert.AddButton ("Cancel");
				alert.MessageText = "Do you want to Pause Photo Upload ?";
				// RunModal returns 1000 for the first added button, so OK maps to 0 and Cancel to
				// 1. For example, Cancel gives 1001 - 1000 = 1.
				var result = alert.RunModal() - 1000;
				if (result == 0) {
					Console.WriteLine ("YES");
					confirmed = true;
				} else if (result == 1) {
					Console.WriteLine ("No");
					confirmed = false;
				} 
				if (confirmed == true) {
					// The account move and the refresh calls run on a worker thread rather than
					// the UI thread.
					BackgroundWorker bgwMakeDefaultWork = new BackgroundWorker();
					bgwMakeDefaultWork.DoWork += new DoWorkEventHandler(bgwMakeDefault_DoWork);
					bgwMakeDefaultWork.RunWorkerAsync();
				}
			}
			catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
				return;
			}
		}

		void bgwMakeDefault_DoWork(object sender, DoWorkEventArgs e)
		{
			try{
				// tcWC is passed by ref, so moveActToDefault may replace the field's token. The
				// next line reads accountType from whatever token it leaves there.
				staticGlobalConst1.pbmUserObj.moveActToDefault(ref tcWC);
				pbmMainWC.bgwLoadAccountTab.RunWorkerAsync(tcWC.accountType);
				pbmMainWC.getPhotoStatusMessage(true, true);
				pbmMainWC.getPhotoStatusMessage(true, false);
				pbmMainWC.getMigrateStatusMessage(true);
				pbmMainWC.getDedupeStatusMessage(true);
			}
			catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
				return;
			}
		}
	}
}
