/*
 * Loads the Box account's storage figures on a background worker and shows them in labels. The
 * token constructor stores the token and wires the worker. AwakeFromNib then hides the busy
 * indicator and all figures when no token is present, or starts the worker. The worker posts every
 * outlet change back to the main thread.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;
using BoxApi.V2;


namespace DravoTia
{
	public partial class cswStatsBoxController : AppKit.NSViewController
	{
		/// <summary>
		/// Set only by the token constructor. Its auth_Token authenticates the Box calls, and a
		/// null value makes AwakeFromNib hide the figures instead of loading them.
		/// </summary>
		private TokenCl tc;
		private System.ComponentModel.BackgroundWorker bgwRetrieveStats;
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsBoxController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsBoxController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatsBoxController (TokenCl tcL) : base ("cswStatsBox", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
			// Created only here, so the handle and coder constructors leave it null. AwakeFromNib
			// touches it only when tc is set, which only this constructor does.
			bgwRetrieveStats = new System.ComponentModel.BackgroundWorker();
			bgwRetrieveStats.DoWork +=new DoWorkEventHandler(bgwRetrieveStats_DoWork);
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		//strongly typed view accessor
		public new cswStatsBox View {
			get {
				return (cswStatsBox)base.View;
			}
		}

		void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
		{
			try{
			BoxApi.V2.BoxManager man = new BoxApi.V2.BoxManager(tc.auth_Token);
			
				var lclresult1 = man.Me();

					// Outlets are touched only on the main thread, so all label text and
					// visibility changes are queued there after the blocking Me call returns.
					this.InvokeOnMainThread (delegate {
						// Free space is derived: SpaceAmount 10737418240 and SpaceUsed 2147483648
						// give 8589934592 bytes before formatting.
						tmpnslblAvailable.StringValue = utilityFn.formatByteSize(lclresult1.SpaceAmount - lclresult1.SpaceUsed);
						tmpnslblTotal.StringValue = utilityFn.formatByteSize(lclresult1.SpaceAmount);
						tmpnslblUsed.StringValue = utilityFn.formatByteSize(lclresult1.SpaceUsed);
						tmpnslblMaxUpload.StringValue = utilityFn.formatByteSize(lclresult1.MaxUploadSize);
						this.tmpnspbBusy.Hidden = true;
						this.tmpnslblTotal.Hidden = false;
						this.tmpnslblUsed.Hidden = false;
						this.tmpnslblMaxUpload.Hidden = false;
						this.tmpnslblAvailable.Hidden = false;
					});


			}catch(Exception r1){
				// On any failure the error is logged and only the busy indicator is hidden; the
				// labels are not revealed.
				utilityFn.errorLogging(r1);
				this.InvokeOnMainThread (delegate { this.tmpnspbBusy.Hidden = true; });
			}
		}//bgwRetrieveStats_DoWork

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			if (tc == null) {
				this.tmpnspbBusy.Hidden = true;

				this.tmpnslblTotal.Hidden = true;
				this.tmpnslblUsed.Hidden = true;
				this.tmpnslblMaxUpload.Hidden = true;
				this.tmpnslblAvailable.Hidden = true;
			} else {
				// The IsBusy check keeps a repeated AwakeFromNib from calling RunWorkerAsync while
				// a run is still in progress, which BackgroundWorker rejects.
				if (!bgwRetrieveStats.IsBusy) {
					bgwRetrieveStats.RunWorkerAsync();
				}
			}
		}
	}
}
