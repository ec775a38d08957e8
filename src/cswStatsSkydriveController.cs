/*
 * Shows the total, remaining and used storage of the user's Microsoft Graph drive. The token
 * constructor stores the token and wires a background worker, and AwakeFromNib starts it when a
 * token is present. The worker requests the user's drives and posts the formatted sizes to the
 * labels on the main thread. With no token, both the stats panel and the busy indicator are
 * hidden.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Foundation;
using AppKit;

namespace DravoTia
{
	public partial class cswStatsSkydriveController : NSViewController
	{
		TokenCl tc;
		System.ComponentModel.BackgroundWorker bgwRetrieveStats;

		public cswStatsSkydriveController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public cswStatsSkydriveController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public cswStatsSkydriveController (TokenCl tcL) : base ("cswStatsSkydrive", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
			bgwRetrieveStats = new System.ComponentModel.BackgroundWorker ();
			bgwRetrieveStats.DoWork += new System.ComponentModel.DoWorkEventHandler (bgwRetrieveStats_DoWork);
		}

		void Initialize ()
		{
		}

		//strongly typed view accessor
		public new cswStatsSkydrive View {
			get {
				return (cswStatsSkydrive)base.View;
			}
		}

		private void bgwRetrieveStats_DoWork (object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://graph.microsoft.com/v1.0/me/drives");
				// Graph takes the token in an Authorization Bearer header rather than as a query
				// parameter.
				request.Headers.Add ("Authorization", " Bearer " + tc.auth_Token);
				request.Method = "GET";
				// Restricts connections to TLS 1.2. The setting is process-wide through
				// ServicePointManager, so it also applies to requests the app makes later.
				System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				using (HttpWebResponse response = request.GetResponse () as HttpWebResponse) {
					StreamReader reader = new StreamReader (response.GetResponseStream ());
					string responseString = reader.ReadToEnd ();
					JObject json = JObject.Parse (responseString);
					InvokeOnMainThread (delegate {
						// Only the first drive in the value array is read. Its quota total,
						// remaining and used values are each parsed as a long before formatting.
						tmpnslblQuota.StringValue = utilityFn.formatByteSize (long.Parse (json ["value"] [0] ["quota"] ["total"].ToString ().Trim ('"')));
						tmpnslblAvailable.StringValue = utilityFn.formatByteSize (long.Parse (json ["value"] [0] ["quota"] ["remaining"].ToString ().Trim ('"')));
						tmpnslblUsed.StringValue = utilityFn.formatByteSize (long.Parse (json ["value"] [0] ["quota"] ["used"].ToString ().Trim ('"')));
						tmpnspbBusy.Hidden = true;
						tmpnsflowLayoutPanel1.Hidden = false;
					});
				}
			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
				InvokeOnMainThread (delegate { tmpnspbBusy.Hidden = true; });
			}
		}

		/// <summary>
		/// With no token there is nothing to fetch, so both views are hidden. Otherwise the worker
		/// starts unless an earlier run is still busy.
		/// </summary>
		public override void AwakeFromNib ()
		{

			if (tc == null) {
				tmpnsflowLayoutPanel1.Hidden = true;
				tmpnspbBusy.Hidden = true;
				return;
			}
			if (!bgwRetrieveStats.IsBusy) {
				bgwRetrieveStats.RunWorkerAsync ();
			}
		}
	}
}
