/*
 * Sets up the main window controller's start-up state. Each constructor calls Initialize, which
 * runs macInitialize to create the background workers and attach their work and completion
 * handlers. Only the constructor taking a menu and status item then opens the three shared
 * connections on staticGlobalConst1 and stores both references. createUi builds the content area:
 * it adds and hides the panels, restyles checkbox titles and link labels, creates eleven account
 * rows and stacks them with layout, makes sure the local save folder exists, fills the upload
 * interval and maximum count tables, and reads two flags from the pbmSetting table into
 * staticGlobalConst1. layout and layoutDedupe place a panel's subviews top to bottom through
 * animateView and return the y a further row would get.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Facebook;
using System.IO;

using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using Dropbox.Api;

using NLog;
using Newtonsoft.Json;
using System.Diagnostics;

namespace DravoTia
{
	[Register ("MainWindowController")]
	public partial class MainWindowController : NSWindowController
	{
		public ArrayList arlistFoldersPhoto = new ArrayList();
		public ArrayList arlistFoldersVideo = new ArrayList();
		public ArrayList arlistFoldersDedupe = new ArrayList();
		public ArrayList arlistMigrate = new ArrayList();
		/// <summary>
		/// createUi fills this with the eleven account controllers in the same order their views go
		/// into nsflowLayoutPanel5, so an index into this list matches the stacking order that
		/// layout produces.
		/// </summary>
		List<NSucAccountController> accusrcnt = new List<NSucAccountController>();
		List<NSUcPbmDedupeController> accusrcnt1 = new List<NSUcPbmDedupeController>();
		public string pbmHandle = "";
		BackgroundWorker bgwUpload1 = new BackgroundWorker();
		BackgroundWorker bgwUpload2 = new BackgroundWorker();
		BackgroundWorker bgwUpload3 = new BackgroundWorker();
		BackgroundWorker bgwUpload4 = new BackgroundWorker();
		BackgroundWorker bgwUpload5 = new BackgroundWorker();
		BackgroundWorker bgwUpload6 = new BackgroundWorker();
		BackgroundWorker bgwUpload7 = new BackgroundWorker();
		BackgroundWorker bgwUpload8 = new BackgroundWorker();
		BackgroundWorker bgwUpload9 = new BackgroundWorker();
		BackgroundWorker bgwUpload10 = new BackgroundWorker();

		#region Constructors
		// Called when created from unmanaged code
		public MainWindowController (IntPtr handle) : base (handle)
		{
			// An instance made by the runtime gets only the worker setup; the database connections
			// and menu references are set by the menu and status item constructor alone.
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "MainWindow" nib by name. This is the only constructor that opens the shared
		/// connections and keeps the menu and status item.
		/// </summary>
		public MainWindowController (NSMenu menu, NSStatusItem statusItm) : base ("MainWindow")
		{
			Initialize ();
			// The connections open after Initialize, so the worker setup does not depend on them.
			// If an Open call throws, the exception leaves the constructor and nsMenuTemp and
			// statusItmTemp stay unset.
			staticGlobalConst1.conForInsertUpdateDeleteNew.Open();
			staticGlobalConst1.conForScalar.Open();
			staticGlobalConst1.conForDataset.Open();

			nsMenuTemp = menu;
			statusItmTemp = statusItm;
		}

		/// <summary>
		/// Writes only a timestamped trace line and does no completion work.
		/// </summary>
		void HandleRunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			Console.WriteLine (DateTime.Now.ToString () + " > HandleRunWorkerCompleted");
		}

		void HandleDoWork (object sender, DoWorkEventArgs e)
		{            
			Console.WriteLine (DateTime.Now.ToString () + " > HandleDoWork");
		}

		#endregion

		/// <summary>
		/// All three constructors pass through here, so the worker wiring happens once per instance
		/// whichever constructor runs.
		/// </summary>
		void Initialize ()
		{
			macInitialize ();
		}
			
		//strongly typed window accessor
		public new MainWindow Window {
			// The cast throws InvalidCastException if the base window is not a MainWindow, and
			// yields null when no window is loaded.
			get { 
				return (MainWindow)base.Window; 
			}
		}

		public void macInitialize ()
		{
			// Each call creates new worker objects and assigns them to the fields, so the handlers
			// below are attached to fresh instances every time.
			bgwMigrate = new System.ComponentModel.BackgroundWorker ();
			// Progress and cancellation are turned on only for the migrate, photo upload, video
			// upload, dedupe and HTTP URL workers. BackgroundWorker throws
			// InvalidOperationException when ReportProgress or CancelAsync is used without the
			// matching flag, so those calls belong only on these five.
			bgwMigrate.WorkerReportsProgress = true;
			bgwMigrate.WorkerSupportsCancellation = true;
			bgwMigrate.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwMigrate_DoWork);
			bgwMigrate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwMigrate_RunWorkerCompleted);

			bgwCheckUpdate = new System.ComponentModel.BackgroundWorker ();
			// Check-update, reset-password and the tab loaders get only a DoWork handler, so
			// nothing here runs on completion when they finish.
			bgwCheckUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwCheckUpdate_DoWork);

			bgwUploadVideo = new System.ComponentModel.BackgroundWorker ();
			bgwUploadPhoto = new System.ComponentModel.BackgroundWorker ();
			bgwDedupe = new System.ComponentModel.BackgroundWorker ();

			bgwUploadVideo.WorkerReportsProgress = true;
			bgwUploadVideo.WorkerSupportsCancellation = true;
			bgwUploadVideo.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwUploadVideo_DoWork);
			bgwUploadVideo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwUploadVideo_RunWorkerCompleted);

			bgwUploadPhoto.WorkerReportsProgress = true;
			bgwUploadPhoto.WorkerSupportsCancellation = true;
			bgwUploadPhoto.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwUploadPhoto_DoWork);
			bgwUploadPhoto.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwUploadPhoto_RunWorkerCompleted);

			bgwDedupe.WorkerReportsProgress = true;
			bgwDedupe.WorkerSupportsCancellation = true;
			bgwDedupe.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwDedupe_DoWork);
			bgwDedupe.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwDedupe_RunWorkerCompleted);
            
			bgwPbmStart = new System.ComponentModel.BackgroundWorker ();
			bgwPbmStart.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwPbmStart_DoWork);
			bgwPbmStart.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwPbmStart_RunWorkerCompleted);

			bgwLogin = new System.ComponentModel.BackgroundWorker ();
			bgwLogin.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLogin_DoWork);
			bgwLogin.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler (this.bgwLogin_RunWorkerCompleted);

			bgwResetPwd = new System.ComponentModel.BackgroundWorker ();
			bgwResetPwd.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwResetPwd_DoWork);

			bgwLoadPhotoTab = new System.ComponentModel.BackgroundWorker ();
			bgwLoadPhotoTab.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadPhotoTab_DoWork);

			bgwLoadMigrateTab = new System.ComponentModel.BackgroundWorker ();
			bgwLoadMigrateTab.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadMigrateTab_DoWork);

			bgwLoadVideoTab = new System.ComponentModel.BackgroundWorker ();
			bgwLoadVideoTab.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadVideoTab_DoWork);
            

			bgwLoadFlickr = new System.ComponentModel.BackgroundWorker ();
			bgwLoadPicasa = new System.ComponentModel.BackgroundWorker ();
			bgwLoadSmugmug = new System.ComponentModel.BackgroundWorker ();
			bgwLoadSkydrive = new System.ComponentModel.BackgroundWorker ();
			bgwLoadDropbox = new System.ComponentModel.BackgroundWorker ();
			bgwLoadBox = new System.ComponentModel.BackgroundWorker ();
			bgwLoadGoogleDrive = new System.ComponentModel.BackgroundWorker ();
			bgwLoadFacebook = new System.ComponentModel.BackgroundWorker ();
			bgwLoadFoursquare = new System.ComponentModel.BackgroundWorker ();
			bgwLoadInstagram = new System.ComponentModel.BackgroundWorker ();

			// All ten service workers subscribe bgwLoadFlickr_DoWork, so the same handler runs
			// whichever of them is started; giving one service its own behaviour means changing
			// that handler or subscribing a different one here.
			bgwLoadFlickr.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadPicasa.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadSmugmug.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadSkydrive.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadDropbox.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadBox.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadGoogleDrive.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadFacebook.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadFoursquare.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);
			bgwLoadInstagram.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadFlickr_DoWork);

			bgwLoadDedupeTab = new System.ComponentModel.BackgroundWorker ();
			bgwLoadDedupeTab.DoWork += new System.ComponentModel.DoWorkEventHandler (bgwLoadDedupeTab_DoWork);

			bgwShowFolderTree = new System.ComponentModel.BackgroundWorker ();
			bgwShowFolderTree.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwShowFolderTree_DoWork);

			bgwLoadHttpUrls = new System.ComponentModel.BackgroundWorker ();
			bgwLoadHttpUrls.WorkerReportsProgress = true;
			bgwLoadHttpUrls.WorkerSupportsCancellation = true;
			bgwLoadHttpUrls.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadHttpUrls_DoWork);

			bgwLoadAccountTab = new System.ComponentModel.BackgroundWorker ();
			bgwLoadAccountTab.DoWork += new System.ComponentModel.DoWorkEventHandler (this.bgwLoadAccountTab_DoWork);

            bgwActivityMail = new System.ComponentModel.BackgroundWorker();

            // Both loggers come from GetCurrentClassLogger, so both carry this class's name and
            // their output cannot be told apart by logger name.
            Registerlogger = LogManager.GetCurrentClassLogger();
			SignInlogger = LogManager.GetCurrentClassLogger();
		}

		public void AddIconToTextView (NSTextField tx)
		{
			// Swaps the field's cell for an ImageAndTextCell carrying the login icon, so settings
			// made on the old cell are lost and only those below apply. The text is cleared and
			// the placeholder reads Email Address. Any exception is swallowed, so a failure
			// partway leaves the field partly styled with no log entry.
			try {
				ImageAndTextCell myIconTextCell = new ImageAndTextCell ();
				myIconTextCell.Editable = true;
				myIconTextCell.Alignment = NSTextAlignment.Left;

				myIconTextCell.MyImage = NSImage.ImageNamed ("login_icon.png");
				tx.Cell = myIconTextCell;
				tx.Cell.StringValue = "";
				tx.BackgroundColor = NSColor.White;
				tx.Cell.BezelStyle = NSTextFieldBezelStyle.Square;
				tx.Cell.CellType = NSCellType.TextCell;
				tx.Cell.PlaceholderString = "Email Address";
				tx.Cell.Font = NSFont.SystemFontOfSize (13);
				tx.DrawsBackground = true;
			} catch (Exception) {
			}
		}

		public void AddIconToTextViewPassword (NSSecureTextField tx)
		{
			// Same steps as AddIconToTextView but with the password image and an empty
			// placeholder. Failures are likewise swallowed without logging.
			try {
				ImageAndTextCell myIconTextCell = new ImageAndTextCell ();
				myIconTextCell.Editable = true;
				myIconTextCell.Alignment = NSTextAlignment.Left;

				myIconTextCell.MyImage = NSImage.ImageNamed ("passwordimg2_16X16.png");
				tx.Cell = myIconTextCell;
				tx.Cell.StringValue = "";
				tx.BackgroundColor = NSColor.White;
				tx.Cell.BezelStyle = NSTextFieldBezelStyle.Square;
				tx.Cell.CellType = NSCellType.TextCell;
				tx.Cell.PlaceholderString = "";
				tx.Cell.Font = NSFont.SystemFontOfSize (13);
				tx.DrawsBackground = true;
			} catch (Exception) {
			}
		}

		private void createUi ()
		{
			// Everything runs inside one try, so the first exception skips every later step. For
			// example, a failure while building the link labels means no account rows, no save
			// folder check and no settings flags.
			try {
				#region Created UI 

				// The content panel and tab box start hidden. Each of the eight panels is added to
				// nsvPnlContent and then hidden, so none shows until other code unhides one.
				nsvPnlContent.Hidden = true;
				tabBox.Hidden = true;

				nsvPnlContent.AddSubview (nsflpPhotoOuter);
				nsvPnlContent.AddSubview (nspnlAccount);
				nsvPnlContent.AddSubview (nsflpSettings);
				nsvPnlContent.AddSubview (nspnlInviteEarn);
				nsvPnlContent.AddSubview (cswVideopanel);
				nsvPnlContent.AddSubview (pnlDedupeView);
				nsvPnlContent.AddSubview (flpMigrate);
				nsvPnlContent.AddSubview (nsflpWhiteSettings);

				nsflpPhotoOuter.Hidden = true;
				nspnlAccount.Hidden = true;
				nsflpSettings.Hidden = true;
				nspnlInviteEarn.Hidden = true;
				nsflpWhiteSettings.Hidden = true;
				cswVideopanel.Hidden = true;
				pnlDedupeView.Hidden = true;
				flpMigrate.Hidden = true;

				//Allow Duplicates
				NSMutableAttributedString Title = new NSMutableAttributedString ("Allow duplicates");
				// Rebuilding the title as an attributed string keeps the checkbox's own font but
				// forces black text. The same pattern repeats for the next five checkboxes.
				NSRange TitleRange = new NSRange (0, Title.Length);
				NSFont font = nschkbxAllowDupulicate.Font;
				Title.BeginEditing ();
				Title.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange);
				Title.AddAttribute (NSStringAttributeKey.Font, font, new NSRange (0, Title.Length));
				Title.EndEditing ();
				nschkbxAllowDupulicate.AttributedTitle = Title;
				//Allow Duplicates


				//Upload When Idle
				NSMutableAttributedString Title1 = new NSMutableAttributedString ("Upload when idle");
				NSRange TitleRange1 = new NSRange (0, Title1.Length);
				NSFont font1 = nschkbxUploadWhenIdle.Font;
				Title1.BeginEditing ();
				Title1.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange1);
				Title1.AddAttribute (NSStringAttributeKey.Font, font1, new NSRange (0, Title1.Length));
				Title1.EndEditing ();
				nschkbxUploadWhenIdle.AttributedTitle = Title1;
				//Upload When Idle


				//Retry Failed Uploads
				NSMutableAttributedString Title2 = new NSMutableAttributedString ("Retry Failed Uploads");
				NSRange TitleRange2 = new NSRange (0, Title2.Length);
				NSFont font2 = nschkbxRetryFailedUpload.Font;
				Title2.BeginEditing ();
				Title2.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange2);
				Title2.AddAttribute (NSStringAttributeKey.Font, font2, new NSRange (0, Title2.Length));
				Title2.EndEditing ();
				nschkbxRetryFailedUpload.AttributedTitle = Title2;
				//Retry Failed Uploads


				//Enable Actual Structure
				NSMutableAttributedString Title3 = new NSMutableAttributedString ("Enable Actual Structure");
				NSRange TitleRange3 = new NSRange (0, Title3.Length);
				NSFont font3 = nschkboxactualupload.Font;
				Title3.BeginEditing ();
				Title3.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange3);
				Title3.AddAttribute (NSStringAttributeKey.Font, font3, new NSRange (0, Title3.Length));
				Title3.EndEditing ();
				nschkboxactualupload.AttributedTitle = Title3;
				//Enable Actual Structure


				//Enable Superfast Upload
				NSMutableAttributedString Title4 = new NSMutableAttributedString ("Enable Superfast Upload");
				NSRange TitleRange4 = new NSRange (0, Title4.Length);
				NSFont font4 = nschkboxsuperfastupload.Font;
				Title4.BeginEditing ();
				Title4.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange4);
				Title4.AddAttribute (NSStringAttributeKey.Font, font4, new NSRange (0, Title4.Length));
				Title4.EndEditing ();
				nschkboxsuperfastupload.AttributedTitle = Title4;
				//Enable Superfast Upload


				//Re-upload again when file is edited or changes
				NSMutableAttributedString Title5 = new NSMutableAttributedString ("Re-upload again when file is edited or changes");
				NSRange TitleRange5 = new NSRange (0, Title5.Length);
				NSFont font5 = nschkboxreupload.Font;
				Title5.BeginEditing ();
				Title5.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Black, TitleRange5);
				Title5.AddAttribute (NSStringAttributeKey.Font, font5, new NSRange (0, Title5.Length));
				Title5.EndEditing ();
				nschkboxreupload.AttributedTitle = Title5;
				//Re-upload again when file is edited or changes


				FlickrNet.Cache.CacheDisabled = true;
				// FlickrNet caching is switched off through both the Cache and the Flickr class.
				FlickrNet.Flickr.CacheDisabled = true;
				nsflpSettings.DrawRect (new CGRect ());

				NSMutableAttributedString MAS = new NSMutableAttributedString ("team@support.example");
				NSRange RL = new NSRange (0, MAS.Length);
				NSUrl UL = new NSUrl ("mailto:team@support.example");
				NSFont fontmail = lnkteam.Font;
				// The paragraph style copies the label's line break mode and alignment so the
				// label keeps them once the attributed value replaces its plain text.
				NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle ();
				paragraphStyle.LineBreakMode = lnkteam.Cell.LineBreakMode;
				paragraphStyle.Alignment = lnkteam.Alignment;
				MAS.BeginEditing ();
				MAS.AddAttribute (NSStringAttributeKey.Link, UL, RL);
				MAS.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Blue, RL);
				MAS.AddAttribute (NSStringAttributeKey.UnderlineStyle, new NSNumber (1), RL);
				MAS.AddAttribute (NSStringAttributeKey.Font, fontmail, new NSRange (0, MAS.Length));
				MAS.AddAttribute (NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange (0, MAS.Length));
				MAS.EndEditing ();

				lnkteam.AttributedStringValue = MAS;
				// A text field treats the Link attribute as clickable only when it is selectable
				// and allows editing text attributes, so both flags are set.
				lnkteam.Selectable = true;
				lnkteam.AllowsEditingTextAttributes = true;



				// Same link styling as above, applied to lnkdravotia with a web link instead of a
				// mail link.
				NSMutableAttributedString MAS1 = new NSMutableAttributedString ("https://booking.example");
				NSRange RL1 = new NSRange (0, MAS1.Length);
				NSUrl UL1 = new NSUrl ("https://booking.example");
				NSFont fontmail1 = lnkdravotia.Font;
				NSMutableParagraphStyle paragraphStyle1 = new NSMutableParagraphStyle ();
				paragraphStyle1.LineBreakMode = lnkdravotia.Cell.LineBreakMode;
				paragraphStyle1.Alignment = lnkdravotia.Alignment;
				MAS1.BeginEditing ();
				MAS1.AddAttribute (NSStringAttributeKey.Link, UL1, RL1);
				MAS1.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Blue, RL1);
				MAS1.AddAttribute (NSStringAttributeKey.UnderlineStyle, new NSNumber (1), RL1);
				MAS1.AddAttribute (NSStringAttributeKey.Font, fontmail1, new NSRange (0, MAS1.Length));
				MAS1.AddAttribute (NSStringAttributeKey.ParagraphStyle, paragraphStyle1, new NSRange (0, MAS1.Length));
				MAS1.EndEditing ();

				lnkdravotia.AttributedStringValue = MAS1;
				lnkdravotia.Selectable = true;
				lnkdravotia.AllowsEditingTextAttributes = true;

				// Each row gets a display title and an upper-case service key. The order of these
				// lines fixes both the on-screen order and the order in accusrcnt.
				flickrTemp = new NSucAccountController ("Flickr", "FLICKR", this, null);
				SmugmugTemp = new NSucAccountController ("SmugMug", "SMUGMUG", this, null);
				DropboxTemp = new NSucAccountController ("Dropbox", "DROPBOX", this, null);
				SkydriveTemp = new NSucAccountController ("OneDrive", "SKYDRIVE", this, null);
				GoogleDriveTemp = new NSucAccountController ("Google Drive", "GOOGLEDRIVE", this, null);
				BoxTemp = new NSucAccountController ("Box", "BOX", this, null);
				picasaTemp = new NSucAccountController ("Google Photos", "GOOGLEPHOTOS", this, null);
				AmazonTemp = new NSucAccountController ("Amazon S3", "AMAZON", this, null);
				FoursquareTemp = new NSucAccountController ("Foursquare", "FOURSQUARE", this, null);
				InstagramTemp = new NSucAccountController ("Instagram", "INSTAGRAM", this, null);
				pCloudTemp = new NSucAccountController ("pCloud", "PCLOUD", this, null);


				nsflowLayoutPanel5.AddSubview (flickrTemp.View);
				nsflowLayoutPanel5.AddSubview (SmugmugTemp.View);
				nsflowLayoutPanel5.AddSubview (DropboxTemp.View);
				nsflowLayoutPanel5.AddSubview (SkydriveTemp.View);
				nsflowLayoutPanel5.AddSubview (GoogleDriveTemp.View);
				nsflowLayoutPanel5.AddSubview (BoxTemp.View);
				nsflowLayoutPanel5.AddSubview (picasaTemp.View);
				nsflowLayoutPanel5.AddSubview (AmazonTemp.View);
				nsflowLayoutPanel5.AddSubview (FoursquareTemp.View);
				nsflowLayoutPanel5.AddSubview (InstagramTemp.View);
				nsflowLayoutPanel5.AddSubview (pCloudTemp.View);

				accusrcnt.Add (flickrTemp);
				accusrcnt.Add (SmugmugTemp);
				accusrcnt.Add (DropboxTemp);
				accusrcnt.Add (SkydriveTemp);
				accusrcnt.Add (GoogleDriveTemp);
				accusrcnt.Add (BoxTemp);
				accusrcnt.Add (picasaTemp);
				accusrcnt.Add (AmazonTemp);
				accusrcnt.Add (FoursquareTemp);
				accusrcnt.Add (InstagramTemp);
				accusrcnt.Add (pCloudTemp);
				                       
				// layout must run after the rows are added, because it reads the first subview's
				// height to find the top position and would throw on an empty panel.
				layout ();

				#endregion

				#region Upload advanced Setting

				// An empty save path falls back to a "DravoTia" folder on the user's Desktop.
				if (staticGlobalConst1.myComputerSavePath == "") {
					staticGlobalConst1.myComputerSavePath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Desktop), "DravoTia");
				}

				// CreateDirectory also creates missing parent folders. A null path passes the
				// empty check above unchanged, Directory.Exists returns false for it, and
				// CreateDirectory then throws ArgumentNullException, which ends createUi in the
				// catch below.
				if (!Directory.Exists (staticGlobalConst1.myComputerSavePath)) {
					Directory.CreateDirectory (staticGlobalConst1.myComputerSavePath);
				}


				// Keys are intervals in milliseconds and values are their labels. For example,
				// 60000 ms is 60 s, shown as 1min, and 10800000 ms is 3 × 3600 × 1000, shown as
				// 3hours. A new dictionary is made on each call, so running this again cannot hit
				// a duplicate-key ArgumentException.
				diUploadInterval = new Dictionary<long, string> ();
				diUploadInterval.Add (60000L, "1min");
				diUploadInterval.Add (120000L, "2min");
				diUploadInterval.Add (300000L, "5min");
				diUploadInterval.Add (900000L, "15min");
				diUploadInterval.Add (1800000L, "30min");
				diUploadInterval.Add (3600000L, "1hour");
				diUploadInterval.Add (10800000L, "3hours");
				diUploadInterval.Add (21600000L, "6hours");
				diUploadInterval.Add (43200000L, "12hours");
				diUploadInterval.Add (86400000L, "24hours");

				c = new CountryDataSource ();
				// With UsesDataSource set, the combo box asks its data source for items instead of
				// using its internal list. Completes lets typed text auto-complete from those
				// items.
				nscmbxUploadInterval.UsesDataSource = true;
				nscmbxUploadInterval.Completes = true;
				nscmbxUploadInterval.DataSource = c;

				// Each key and label is written to the console, and the label is then appended to
				// v in the dictionary's enumeration order.
				foreach (long key in diUploadInterval.Keys) {
					Console.WriteLine (key);
					Console.WriteLine (diUploadInterval [key]);
					v.Add (diUploadInterval [key]);
				}

				diMaxUploadCount = new Dictionary<long, string> ();
				// The key -1 stands for no limit and is labelled All; every other key equals its
				// label.
				diMaxUploadCount.Add (-1L, "All");
				diMaxUploadCount.Add (500L, "500");
				diMaxUploadCount.Add (1000L, "1000");
				diMaxUploadCount.Add (5000L, "5000");
				diMaxUploadCount.Add (10000L, "10000");
				diMaxUploadCount.Add (25000L, "25000");
				diMaxUploadCount.Add (50000L, "50000");

				c1 = new CountryDataSource1 ();
				nscmbxMaxCount.UsesDataSource = true;
				nscmbxMaxCount.Completes = true;
				nscmbxMaxCount.DataSource = c1;

				foreach (long key in diMaxUploadCount.Keys) {
					Console.WriteLine (key);
					Console.WriteLine (diMaxUploadCount [key]);
					v1.Add (diMaxUploadCount [key]);
				}

				nsvPnlContent.AddSubview (nspnlAccount);

				nsflpPhotoOuter.Hidden = true;
				nspnlAccount.Hidden = true;

				//Quick start help v4.9.3
				addColumnNameIfNotExist ("pbmSetting", "BOOL DEFAULT 1", "showChatHelpOnStart");
				object va1 = pbmSqliteHelper.scalarQuery ("select showChatHelpOnStart from pbmSetting");
				// A null result keeps the current static value. A non-null value must read as True
				// or False, because Convert.ToBoolean on a string throws FormatException for
				// anything else, and the catch then ends createUi.
				if (va1 != null) {
					staticGlobalConst1.showChatHelpOnStart = Convert.ToBoolean (va1.ToString ());
				}
			

				//Exit Survey v4.9.3
				addColumnNameIfNotExist ("pbmSetting", "BOOL DEFAULT 0", "dravotiaExitSurveyDone");
				object va2 = pbmSqliteHelper.scalarQuery ("select dravotiaExitSurveyDone from pbmSetting");
				// A null result leaves the current value of dravotiaExitSurveyDone unchanged.
				if (va2 != null) {
					staticGlobalConst1.dravotiaExitSurveyDone = Convert.ToBoolean (va2.ToString ());
				}

                #endregion

            }
            catch (Exception ex) {
				// The report joins the message, the full exception text and the stack trace with "
				// > ". After logging, createUi returns normally, so the caller is not told that
				// setup stopped early.
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString ());
				utilityFn.errorLogging (ex);
			}
		}

		public void MakeFontBlue ()
		{
			// Replaces the label with the fixed text Settings in blue, keeping the label's current
			// font. Any other wording on the label is overwritten.
			NSMutableAttributedString MAS = new NSMutableAttributedString ("Settings");
			NSRange RL = new NSRange (0, MAS.Length);
			NSFont font = settingsFont.Font;
			MAS.BeginEditing ();
			MAS.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Blue, RL);
			MAS.AddAttribute (NSStringAttributeKey.Font, font, new NSRange (0, MAS.Length));
			MAS.EndEditing ();
			settingsFont.AttributedStringValue = MAS;
		}

		public float layout ()
		{
			var subviews = nsflowLayoutPanel5.Subviews;
			// Subviews are stacked top down in subview order. The start y is the panel height
			// minus the first view's height, and after each view y drops by that view's height.
			// Example: a 600-high panel with eleven 50-high rows places them at 550, 500, … 50 and
			// returns 0. With no subviews, subviews[0] throws IndexOutOfRangeException.
			var point = new CGPoint (0, nsflowLayoutPanel5.Bounds.Size.Height - subviews [0].Frame.Height);
			foreach (var view in subviews) {
				var rect = new CGRect (point.X, point.Y, view.Frame.Width, view.Frame.Height);
				// Each target frame goes to animateView rather than being set directly.
				animateView (view, rect);
				point.Y -= view.Frame.Height + 0;
			}
			return (float)(float)point.Y;
		}

		public float layoutDedupe ()
		{
			var subviews = dedupecstm.Subviews;
			// The scroller is shown only from eight subviews up: 7 rows means no scroller, 8 or
			// more shows it. The change is queued to the main thread, while the frames below are
			// computed on the calling thread right away.
			int count = dedupecstm.Subviews.Length;

			if (count < 8) {
				InvokeOnMainThread (delegate {
					dedupescroll.HasVerticalScroller = false;
				});


			}else if(count >= 8){
				InvokeOnMainThread (delegate {
					dedupescroll.HasVerticalScroller = true;
				});
			}

			// Same stacking as layout, applied to dedupecstm. An empty dedupecstm first hides the
			// scroller and then throws here on subviews[0].
			var point = new CGPoint (0, dedupecstm.Bounds.Size.Height - subviews [0].Frame.Height);
			foreach (var view in subviews) {
				var rect = new CGRect (point.X, point.Y, view.Frame.Width, view.Frame.Height);
				animateView (view, rect);
				point.Y -= view.Frame.Height + 0;
			}
			return (float)(float)point.Y;
		}

	}
}
