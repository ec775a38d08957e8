using System;
using System.Collections.Generic;
using System.ComponentModel;
using Foundation;
using AppKit;

namespace DravoTia
{
	/// <summary>
	/// Accounts window of one service: bgW lists the linked accounts of accountType, one
	/// NSUcFlickrMultiTemp1 row each; nspbAddNewAct_Click signs in one more. A row runs bgW again
	/// after it changes its account.
	/// </summary>
	[Register ("NSWAddNewActFlickrController")]
	public class NSWAddNewActFlickrController : NSWindowController
	{
		public BackgroundWorker bgW = new BackgroundWorker ();
		private MainWindowController pbmMain;
		private string accountType;

		[Outlet]
		NSView nsflpAccounts { get; set; }

		public NSWAddNewActFlickrController (MainWindowController pbmMainL, string accountTypeL) : base ("NSWAddNewActFlickr")
		{
			pbmMain = pbmMainL;
			accountType = accountTypeL;
			bgW.DoWork += new DoWorkEventHandler (bgW_DoWork);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			bgW.RunWorkerAsync ();
		}

		[Action ("nspbAddNewAct_Click:")]
		void nspbAddNewAct_Click (NSObject sender)
		{
			try {
				new TempOneNSfolderUcController (null, pbmMain).addAccount (accountType);
				bgW.RunWorkerAsync ();
			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
			}
		}

		private void bgW_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				List<TokenCl> tc = utilityFn.liTokenSearch (accountType);
				InvokeOnMainThread (() => {
					foreach (NSView v in nsflpAccounts.Subviews) {
						v.RemoveFromSuperview ();
					}
					foreach (TokenCl fc in tc) {
						nsflpAccounts.AddSubview (new NSUcFlickrMultiTemp1Controller (pbmMain, fc, this).View);
					}
				});
			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
			}
		}
	}
}
