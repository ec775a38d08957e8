/*
 * Drives a window that estimates the cost of moving a user's photo library between two connected
 * services, and then starts payment for it. Pressing the estimate button disables the inputs and
 * runs a BackgroundWorker. Its DoWork reads both service choices on the main thread and checks for
 * a stored token for the source account. It then runs the token and photo loading calls, totals
 * photos and albums into shared static counters, and prices them in calculateCost.
 * RunWorkerCompleted uses the retunedInBetween flag to show or hide the quote box, logs the
 * outcome and re-enables the inputs. The payment action reuses those counters and labels to post a
 * job record and open a modal checkout window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using Foundation;
using AppKit;
using WebKit;
using Newtonsoft.Json;

namespace DravoTia
{
	[Register ("MigrateManFrmController")]
	public class MigrateManFrmController : NSWindowController
	{
		/// <summary>
		/// Photo and video split of the total count, set by calculateCost from the configured video
		/// percentage.
		/// </summary>
		private int phCount;
		private int vidCount;
		/// <summary>
		/// Tier values that calculateCost picks by total item count; the payment action sends both
		/// in its JSON record.
		/// </summary>
		private float discount;
		private float setupCharge;

		/// <summary>
		/// Migration cost in whole units, rounded up by calculateCost and shown in lblMigCost.
		/// </summary>
		int gPrice;

		/// <summary>
		/// DoWork sets this when it stops early or fails. RunWorkerCompleted then hides the quote
		/// box and logs the request as unsupported instead of logging a cost.
		/// </summary>
		bool retunedInBetween;

		MainWindowController pbmMain;

		/// <summary>
		/// Upper-cased source and target values of the combo boxes. DoWork captures them on the
		/// main thread, and they are reused for logging and the payment record.
		/// </summary>
		private string fromServ = "";

		private string to = "";

		public DataTable tablelog = new DataTable();

		/// <summary>
		/// Initialize replaces this instance with one that has the DoWork and RunWorkerCompleted
		/// handlers attached.
		/// </summary>
		private BackgroundWorker backgroundWorker1 = new BackgroundWorker();

		bool running = true;

		#region Constructors

		// Called when created from unmanaged code
		public MigrateManFrmController (nint handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MigrateManFrmController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public MigrateManFrmController(MainWindowController pbmMainL) : base ("MigrateManFrm")
		{
			Initialize ();
			pbmMain = pbmMainL;

		}

		// Shared initialization code
		void Initialize ()
		{
			// Each constructor calls this once, so the worker gets its handlers however the
			// controller is created.
			backgroundWorker1 = new BackgroundWorker ();
			// hook up the DoWork event
			backgroundWorker1.DoWork += 
				new DoWorkEventHandler (backgroundWorker1_DoWork);

			// hook up the RunWorkerCompleted event
			backgroundWorker1.RunWorkerCompleted +=
				new RunWorkerCompletedEventHandler (backgroundWorker1_RunWorkerCompleted);
		}

		/// <summary>
		/// Close clears this, so code that polls it can stop waiting for this window. The payment
		/// action polls the checkout controller's Running in the same way.
		/// </summary>
		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			Window.Close ();
			this.Running = false;
		}

		#endregion

		//strongly typed window accessor
		public new MigrateManFrm Window {
			get {
				return (MigrateManFrm)base.Window;
			}
		}

		#region outlets

		[Outlet]
		private NSBox boxQuote { get; set; }

		[Outlet]
		private NSComboBox cmbxFrom { get; set; }

		[Outlet]
		private NSComboBox cmbxTo { get; set; }

		[Outlet]
		private NSTableView dataGridView1 { get; set; }

		[Outlet]
		private NSTextField lblGrossTot { get; set; }

		[Outlet]
		private NSTextField lblMigCost { get; set; }

		[Outlet]
		private NSTextField lblSetupCharges { get; set; }

		[Outlet]
		private NSTextField lblTotAlbum { get; set; }

		[Outlet]
		private NSTextField lblTotPhoto { get; set; }

		[Outlet]
		private NSImageView pbBusy { get; set; }

		[Outlet]
		private NSButton pictureBox2 { get; set; }

		[Outlet]
		private WebView webBrowser1 { get; set; }

		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			this.ShouldCascadeWindows = false;

			// Routes the title-bar close through Close so Running is cleared, and returns true to
			// let the window close.
			Window.WindowShouldClose += delegate(NSObject sender) {
				this.Close();
				return true;
			};

			// Starts both choices at their first item; DoWork treats an upper-cased value of
			// SELECT as no choice made.
			this.cmbxFrom.SelectItem ((nint)0);
			this.cmbxTo.SelectItem ((nint)0);

			this.cmbxFrom.Editable = false;
			this.cmbxTo.Editable = false;
			// The busy image and the quote stay hidden until a request runs and succeeds.
			this.pbBusy.Hidden = true;

			this.boxQuote.Hidden = true;

		}

		#region general methods

		void backgroundWorker1_DoWork (object sender, DoWorkEventArgs e)
		{

			try {
				// DoWork runs off the main thread, so every control access is wrapped in
				// InvokeOnMainThread. That call waits for the block to finish before continuing.
				this.InvokeOnMainThread (delegate {
				
					this.pbBusy.Hidden = false;
					dataGridView1.DataSource = null;
 
				});

				// Shared counters and the list are reset so a second estimate does not add onto
				// the first.
				staticGlobalConst1.migrateManPhotoCount = 0;
				staticGlobalConst1.migrateManAlbumCount = 0;
				staticGlobalConst1.liMigrateMan = new List<migrateManList> ();

				// The values are read before the check below; because the invoke is synchronous,
				// fromServ and to are already set when the check runs.
				this.InvokeOnMainThread (delegate {
					fromServ = cmbxFrom.SelectedValue.ToString ().ToUpper ();
					to = cmbxTo.SelectedValue.ToString ().ToUpper ();				
				});

				// If either choice is left at SELECT, the request ends with an alert and the flag
				// set, so completion keeps the quote hidden.
				if (fromServ == "SELECT" || to == "SELECT") {
					this.InvokeOnMainThread (delegate {
						NSAlert alert = NSAlert.WithMessage("Kindly select both MIGRATE FROM and MIGRATE TO and then press SUBMIT. Thanks.",
							"OK", "", "", string.Empty);
						alert.RunModal ();
						this.retunedInBetween = true;
						return;
					});
				} else {
					
					TokenCl tkIL = null;

					// The lookup runs a second time only when the first call returns non-null;
					// otherwise tkIL stays null, which leads to the alert below.
					if (utilityFn.liDefaultTokenSearch (fromServ, staticGlobalConst1.pbmUserObj.liTokens) != null)
						tkIL = utilityFn.liDefaultTokenSearch (fromServ, staticGlobalConst1.pbmUserObj.liTokens);

					if (tkIL == null) {
						this.InvokeOnMainThread (delegate {
							NSAlert alert = NSAlert.WithMessage ("You haven't connected your " + fromServ + " account. Kindly go to ACCOUNT tab and connect it from there.",
								"OK", "", "", string.Empty);
							alert.RunModal ();
							this.retunedInBetween = true;
							return;
						});	
					} else {

						// Listed account types fall through to loading; any other type alerts and
						// leaves DoWork. The return inside the delegate ends only that delegate,
						// and the one after it ends DoWork.
						switch (tkIL.accountType) {
						case "FLICKR":
							break;
						case "GOOGLEPHOTOS":
							break;
						case "SMUGMUG":
							break;
						case "FOURSQUARE":
							break;
						case "FACEBOOK":
							break;
						case "PCLOUD":
							break;
						case "DROPBOX":
							break;
						case "SKYDRIVE":
							break;
						default:
							this.InvokeOnMainThread (delegate {
								NSAlert alert = NSAlert.WithMessage ("Currently we're taking migration request for Flickr, Google Photos, SmugMug, Foursqure, Instagram & pCloud only from the application. You can reach out to us if you have any different migration request at team@support.example. Thanks.",
									"OK", "", "", string.Empty);
								alert.RunModal ();
								this.retunedInBetween = true;
								return;
							});
							return;
						}

						// Token setup, validation and photo URL loading run in this order on the
						// worker thread, tagged with migrateman. The list cleared above is read
						// after they return.
						belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc (tkIL);
						belsaRen.pbmServiceTokenRelated.validateAccount (tkIL);
						belsaRen.pbmServiceTokenRelated.loadPhotoHttpUrls (tkIL, "migrateman");

						this.InvokeOnMainThread (delegate {
							this.dataGridView1.DataSource = new pbmTableViewMigrateManDs (this);
							// Each list entry counts as one album and adds its albumCount to the
							// photo total; for example, entries with 30 and 12 give 42 photos in 2
							// albums. calculateCost runs after this loop because it prices these
							// totals.
							foreach (migrateManList tc in staticGlobalConst1.liMigrateMan) {
								staticGlobalConst1.migrateManPhotoCount += tc.albumCount;
								staticGlobalConst1.migrateManAlbumCount += 1;
							}

							calculateCost ();
							return;
						});

						this.InvokeOnMainThread (delegate {

							return;
						});
					
						// Cleared after a completed pass so completion shows the quote.
						retunedInBetween = false;
					}
				}
			} catch (Exception ex) {
				// Any failure is shown as an alert; retunedInBetween is set so completion hides the
				// quote and logs no cost.
				this.retunedInBetween = true;
				this.InvokeOnMainThread (delegate {
					NSAlert alert = NSAlert.WithMessage (ex.Message,
						"OK", "", "", string.Empty);
					alert.RunModal ();
				});
			}

		}

		void backgroundWorker1_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			// The flag picks between the unsupported log line and one with counts and costs read
			// back from the labels that calculateCost filled.
			if (this.retunedInBetween == true) {
				this.boxQuote.Hidden = true;	
				belsaRen.pbmActivity.insertActivity ("MIGRATEMAN Mac REQUESTED event complete FROM :" + fromServ + " > TO:" + to + ". . Not supported in application.");
			}
			else {
				this.boxQuote.Hidden = false;	
				belsaRen.pbmActivity.insertActivity ("MIGRATEMAN Mac REQUESTED event complete FROM :" + fromServ + " > TO:" + to + ". " + staticGlobalConst1.migrateManPhotoCount.ToString () + " photos in " + staticGlobalConst1.migrateManAlbumCount.ToString () + " albums. Migration cost is :" + this.lblMigCost.StringValue.ToString () + "." + setupCharge + ". Total cost is $" + this.lblGrossTot.StringValue.ToString ());
			}
			// Undoes the disabling done in pictureBox2_click on every outcome.
			this.pbBusy.Hidden = true;
			this.cmbxFrom.Enabled = true;
			this.cmbxTo.Enabled = true;
			this.pictureBox2.Enabled = true;
		}

		/// <summary>
		/// Splits the total by the configured video percentage and converts each part to gigabytes
		/// using its average size in MB divided by 1024. It then prices the sum per GB and rounds
		/// up. For example, 1000 items at 10% give 100 videos and 900 photos. At 4 MB per photo, 50
		/// MB per video and 2 per GB, that is (3.515625 + 4.8828125) × 2 = 16.796875, shown as 17.
		/// </summary>
		private void calculateCost ()
		{
			// The cast truncates, so 15 items at 10% give 1 video, not 1.5.
			vidCount = (int)(staticGlobalConst1.migrateManPhotoCount * (staticGlobalConst1.migrameManCLObj.videoPercentage / 100.0));
			phCount = staticGlobalConst1.migrateManPhotoCount - vidCount;

			gPrice = Convert.ToInt32 (Math.Ceiling (Convert.ToDouble ((((phCount * staticGlobalConst1.migrameManCLObj.photoSizeInMB / 1024.00f) + (vidCount * staticGlobalConst1.migrameManCLObj.videoSizeInMB / 1024.00f)) * staticGlobalConst1.migrameManCLObj.perGbPrice))));
			this.lblMigCost.StringValue = gPrice.ToString ();
		
			// Totals under 5000 items use the small-job setup fee and discount, larger ones the
			// 5k-plus values; the 1000 items in the example above take the first branch.
			if (phCount + vidCount < 5000) {
				setupCharge = staticGlobalConst1.migrameManCLObj.setupFeesUpto5K;
				discount = staticGlobalConst1.migrameManCLObj.discUpto5k;
				this.lblSetupCharges.StringValue = staticGlobalConst1.migrameManCLObj.setupFeesUpto5K.ToString ();
			} else {
				setupCharge = staticGlobalConst1.migrameManCLObj.setupFees5kPlus;
				discount = staticGlobalConst1.migrameManCLObj.disc5kPlus;
				this.lblSetupCharges.StringValue = staticGlobalConst1.migrameManCLObj.setupFees5kPlus.ToString ();
			}

			// The gross total is cost plus setup fee minus discount, and it later becomes the
			// payment amount.
			this.lblGrossTot.StringValue = (gPrice + setupCharge - discount).ToString ();
			this.lblTotAlbum.StringValue = staticGlobalConst1.migrateManAlbumCount.ToString ();
			this.lblTotPhoto.StringValue = staticGlobalConst1.migrateManPhotoCount.ToString ();

		}
		#endregion

		#region events controls

		[Action ("pictureBox2_click:")]
		private void pictureBox2_click (NSButton sender)
		{
			belsaRen.pbmActivity.insertActivity ("MIGRATEMAN Mac ESTIMATE BUTTON CLICKED");
			// Controls stay disabled until completion, because calling RunWorkerAsync on a busy
			// BackgroundWorker throws. The flag is reset so an earlier early stop does not carry
			// over.
			this.pictureBox2.Enabled = false;
			this.retunedInBetween = false;
			this.cmbxFrom.Enabled = false;
			this.cmbxTo.Enabled = false;
			this.boxQuote.Hidden = true;
			this.backgroundWorker1.RunWorkerAsync ();
		}
		#endregion

		#region paypal
		/// <summary>
		/// Posts the estimate as a JSON job record, then opens a checkout page in a modal window.
		/// One new GUID serves as both the invoice value in the URL and job_unique_code in the
		/// record, which ties the payment to the job.
		/// </summary>
		[Action ("pictureBox3Click:")]
		private void pictureBox3Click (NSObject sender)
		{
			belsaRen.pbmActivity.insertActivity ("MIGRATEMAN Mac pay via paypal clicked");
			string url = "https://www.paypal.com/us/cgi-bin/webscr";
			string invoiceValue = Guid.NewGuid().ToString();

			StringBuilder sb = new StringBuilder();
            sb.Append(url);
            sb.AppendFormat("?cmd=_xclick&business={0}", System.Web.HttpUtility.UrlEncode("billing@payments.example"));
            sb.Append("&lc=US&no_note=0&currency_code=USD");
            sb.AppendFormat("&item_name={0}", System.Web.HttpUtility.UrlEncode("MigrateMan charges"));
			sb.AppendFormat("&invoice={0}", invoiceValue);
            // The amount is the gross-total label text as shown after the last estimate.
            sb.AppendFormat("&amount={0}", this.lblGrossTot.StringValue);
			// The return and cancel pages share the configured payment base URL. Both are
			// URL-encoded because they are nested inside the query string.
			sb.AppendFormat ("&return={0}", System.Web.HttpUtility.UrlEncode (staticGlobalConst1.migrameManCLObj.migrateManPaymentUrlAbs + "PaypalSuccess.aspx"));
			sb.AppendFormat ("&cancel_return={0}", System.Web.HttpUtility.UrlEncode (staticGlobalConst1.migrameManCLObj.migrateManPaymentUrlAbs + "PaypalFailCancel.aspx"));

			Dictionary<string, string> di_json = new Dictionary<string, string> ();
			di_json.Add ("email", staticGlobalConst1.pbmUserObj.pbmLoginEmail);
			di_json.Add ("service_from", fromServ);
			di_json.Add ("service_to", to);
			di_json.Add ("album_count", staticGlobalConst1.migrateManAlbumCount.ToString ());
			di_json.Add ("photo_count", staticGlobalConst1.migrateManPhotoCount.ToString ());
			di_json.Add ("mig_cost", this.lblMigCost.StringValue);
			di_json.Add ("setup_fee", setupCharge.ToString ());
			di_json.Add ("discount", discount.ToString ());
			di_json.Add ("total", this.lblGrossTot.StringValue);
			di_json.Add ("job_unique_code", invoiceValue);
			di_json.Add ("payment_source", "PAYPAL");

			var json = JsonConvert.SerializeObject (di_json, Formatting.Indented);  //must covert JSON to json string

			// The record is posted before the checkout window opens, and outside the try below.
			pbmWebServiceNew.UpdateDatabaseNewAPI (pbmWebServiceNew.MigrateManTaskPost, "POST", json);

			try
			{
				

				migrateManCheckoutController mcoc = new migrateManCheckoutController(sb.ToString());

				// The loop runs the modal session until the checkout controller clears Running or
				// the session reports something other than Continues.
				nint session = NSApplication.SharedApplication.BeginModalSession(mcoc.Window);

				NSRunResponse runResponse = NSRunResponse.Continues;

				while (mcoc.Running && runResponse == NSRunResponse.Continues)
				{
					runResponse = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(session);
					NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
				}

				NSApplication.SharedApplication.EndModalSession(session);
			}
			catch (Exception exc)
			{
				// Failures while opening or running the checkout are only written to the console.
				Console.WriteLine(exc.ToString());
			}
		}
		#endregion

		/// <summary>
		/// free up the memory
		/// </summary>
		private void ReleaseDesignerOutlets () {
			// Each outlet that is still set is disposed and cleared; the null checks let a second
			// call skip outlets already released.
			if (cmbxFrom != null) {
				cmbxFrom.Dispose ();
				cmbxFrom = null;
			}
			if (cmbxTo != null) {
				cmbxTo.Dispose ();
				cmbxTo = null;
			}
			if (dataGridView1 != null) {
				dataGridView1.Dispose ();
				dataGridView1 = null;
			}
			if (lblGrossTot != null) {
				lblGrossTot.Dispose ();
				lblGrossTot = null;
			}
			if (lblMigCost != null) {
				lblMigCost.Dispose ();
				lblMigCost = null;
			}
			if (lblSetupCharges != null) {
				lblSetupCharges.Dispose ();
				lblSetupCharges = null;
			}
			if (lblTotAlbum != null) {
				lblTotAlbum.Dispose ();
				lblTotAlbum = null;
			}
			if (lblTotPhoto != null) {
				lblTotPhoto.Dispose ();
				lblTotPhoto = null;
			}
			if (pbBusy != null) {
				pbBusy.Dispose ();
				pbBusy = null;
			}
			if (pictureBox2 != null) {
				pictureBox2.Dispose ();
				pictureBox2 = null;
			}
			if (webBrowser1 != null) {
				webBrowser1.Dispose ();
				webBrowser1 = null;
			}
			if (boxQuote != null) {
				boxQuote.Dispose ();
				boxQuote = null;
			}
		}
	}
}
