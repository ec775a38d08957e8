/*
 * Fetches the Google Drive quota from the Drive v2 about endpoint on a background worker and shows
 * used, total and free bytes. The token constructor stores the token and wires the worker.
 * AwakeFromNib either hides the panel and busy indicator when no token exists, or starts the
 * worker. The worker reads the JSON reply and posts the label updates and visibility changes to
 * the main thread.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsGoogleDriveController : AppKit.NSViewController
	{
		private TokenCl tc;
		/// <summary>
		/// Created only by the token constructor; AwakeFromNib reaches it only when tc is set.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bgwRetrieveStats;
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsGoogleDriveController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsGoogleDriveController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatsGoogleDriveController (TokenCl tcL) : base ("cswStatsGoogleDrive", NSBundle.MainBundle)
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
		public new cswStatsGoogleDrive View {
			get {
				return (cswStatsGoogleDrive)base.View;
			}
		}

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

		void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
		{
			try{
				// The token is appended as the access_token query value of a plain GET request.
				string request = "https://www.googleapis.com/drive/v2/about?access_token=" + tc.auth_Token;
				var wrGETURL = WebRequest.Create(new Uri(request));

				// GetResponse throws on a failing status; the catch logs it and hides the busy
				// indicator.
				StreamReader objReader = new StreamReader(wrGETURL.GetResponse().GetResponseStream());
				// The whole response body is read into one string and the reader closed before
				// Json.NET parses it.
				string sLine = objReader.ReadToEnd();
				objReader.Close();
				JObject joResponse = JObject.Parse(sLine);
				this.InvokeOnMainThread (delegate {
					// Each quota field is read as a string and converted to double before
					// formatting.
					this.tmpnslblNormalUse.StringValue = utilityFn.formatByteSize(Convert.ToDouble(joResponse["quotaBytesUsed"].ToString()));
					this.tmpnslblQuota.StringValue = utilityFn.formatByteSize(Convert.ToDouble(joResponse["quotaBytesTotal"].ToString()));
					// Free space is total minus used: quotaBytesTotal 16106127360 and
					// quotaBytesUsed 6442450944 give 9663676416 bytes.
					this.tmpnslblAvailable.StringValue = utilityFn.formatByteSize(Convert.ToDouble(joResponse["quotaBytesTotal"].ToString()) - Convert.ToDouble(joResponse["quotaBytesUsed"].ToString()));
					this.tmpnspbBusy.Hidden = true;
					this.tmpnsflowLayoutPanel1.Hidden = false;
				});


			}catch(Exception r1){
				// Failures are logged and the busy indicator hidden, while the panel is never made
				// visible on this path.
				utilityFn.errorLogging(r1);
				this.InvokeOnMainThread (delegate { this.tmpnspbBusy.Hidden = true; });
			}
		}//bgwRetrieveStats_DoWork
	}
}
