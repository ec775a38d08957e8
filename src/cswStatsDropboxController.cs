using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsDropboxController : AppKit.NSViewController
	{
		private TokenCl tc;
		private System.ComponentModel.BackgroundWorker bgwRetrieveStats;
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsDropboxController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsDropboxController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatsDropboxController (TokenCl tcL) : base ("cswStatsDropbox", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
			bgwRetrieveStats = new System.ComponentModel.BackgroundWorker();
			bgwRetrieveStats.DoWork +=new DoWorkEventHandler(bgwRetrieveStats_DoWork);
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		//strongly typed view accessor
		public new cswStatsDropbox View {
			get {
				return (cswStatsDropbox)base.View;
			}
		}

		void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
		{
			try{
				// Index 0 holds the bytes used and index 1 the allocation, as read below.
				Task<double[]> dTask = DropboxV2Calls.GetSpaceUsage(tc.auth_Token);
					// Blocking here is acceptable because this runs on the worker thread; a
					// faulted task throws from Wait and the catch logs it and hides the busy
					// indicator.
					dTask.Wait();
					var spaceUsage = dTask.Result;
					this.InvokeOnMainThread (delegate {
						this.tmpnslblNormalUse.StringValue = utilityFn.formatByteSize(spaceUsage[0]);
						this.tmpnslblQuota.StringValue = utilityFn.formatByteSize(spaceUsage[1]);
						// e.g. an allocation of 2,000 bytes with 500 used shows 1,500.
						this.tmpnslblAvailable.StringValue = utilityFn.formatByteSize(spaceUsage[1] - spaceUsage[0]);
						this.tmpnspbBusy.Hidden = true;
						this.tmpnsflowLayoutPanel1.Hidden = false;
					});


			}catch(Exception r1){
				utilityFn.errorLogging(r1);
				this.InvokeOnMainThread (delegate { this.tmpnspbBusy.Hidden = true; });
			}
		}//bgwRetrieveStats_DoWork

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// Without a token no fetch starts yet the busy indicator is shown, so it stays visible
			// and the figures stay hidden.
			if (tc == null) {
				this.tmpnsflowLayoutPanel1.Hidden = true;
				this.tmpnspbBusy.Hidden = false;
			} else {
				if (!bgwRetrieveStats.IsBusy) {
					bgwRetrieveStats.RunWorkerAsync();
				}
			}
		}
	}
}
