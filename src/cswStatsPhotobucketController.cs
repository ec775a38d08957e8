/*
 * Shows Photobucket storage use on a background worker, converting megabyte counts to bytes for
 * display. The token constructor stores the token and wires the worker. AwakeFromNib hides the
 * panel and busy indicator when no token exists, or starts the worker. The worker posts its
 * results to the main thread.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsPhotobucketController : AppKit.NSViewController
	{
		/// <summary>
		/// Only tested for null in AwakeFromNib; the worker itself never reads it.
		/// </summary>
		private TokenCl tc;
		private System.ComponentModel.BackgroundWorker bgwRetrieveStats;
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsPhotobucketController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsPhotobucketController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatsPhotobucketController (TokenCl tcL) : base ("cswStatsPhotobucket", NSBundle.MainBundle)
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
		public new cswStatsPhotobucket View {
			get {
				return (cswStatsPhotobucket)base.View;
			}
		}

		void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
		{
			try{
				// Queries the shared staticGlobalConst1._photobucket client, so tc only decides
				// whether the worker starts.
				PhotobucketNet.User usr = staticGlobalConst1._photobucket.GetCurrentUser();
				this.InvokeOnMainThread (delegate {
					// Megabytes become bytes by multiplying by 1024 twice, so 500 MB used becomes
					// 524288000 bytes.
					this.tmpnslblNormalUse.StringValue =  utilityFn.formatByteSize(usr.MegabytesUsed * 1024 * 1024);
					this.tmpnslblQuota.StringValue = utilityFn.formatByteSize(usr.MegabytesAllowed * 1024 * 1024);
					// Free space is allowed minus used, so 2048 allowed and 500 used megabytes
					// give 1623195648 bytes.
					this.tmpnslblAvailable.StringValue = utilityFn.formatByteSize((usr.MegabytesAllowed * 1024 * 1024 ) - (usr.MegabytesUsed * 1024 * 1024));
					this.tmpnspbBusy.Hidden = true;
					this.tmpnsflowLayoutPanel1.Hidden = false;
				});


			}catch(Exception r1){
				// The error is logged and only the busy indicator hidden, so the panel stays
				// hidden.
				utilityFn.errorLogging(r1);
				this.InvokeOnMainThread (delegate { this.tmpnspbBusy.Hidden = true; });
			}
		}//bgwRetrieveStats_DoWork

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			if (tc == null) {
				this.tmpnsflowLayoutPanel1.Hidden = true;
				this.tmpnspbBusy.Hidden = true;
			} else {
				if (!bgwRetrieveStats.IsBusy) {
					bgwRetrieveStats.RunWorkerAsync();
				}
			}
		}
	}
}
