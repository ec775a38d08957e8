/*
 * Two AppKit controllers manage a user's photo-service accounts, and a third only loads a plain
 * window. NS_SourceAccountsController enables each service checkbox only when a default token
 * exists for that service. It ticks the checkbox when a matching lPathPhoto row exists. Save runs
 * a background worker that adds or deletes those rows on the main thread, reloads the main
 * window's migrate tab, logs an activity and closes. NSucAccountController drives one account row:
 * a worker validates its token and pushes status text and icons to the main thread. Expired
 * account types collect in a shared list, and a shared completion counter decides when one alert
 * lists them all.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CoreGraphics;
using AppKit;

namespace DravoTia
{
	[Register("NS_SourceAccountsController")]
	public class NS_SourceAccountsController : NSWindowController
	{
		/// <summary>
		/// Set only by the constructor that takes the main window controller; the worker uses it
		/// after saving to reload the migrate tab.
		/// </summary>
		MainWindowController frmDravotia;
		/// <summary>
		/// Created and wired only in the main-window constructor, so instances built from a handle
		/// or coder have no worker.
		/// </summary>
		System.ComponentModel.BackgroundWorker bgwAssociateAccount;
		/// <summary>
		/// Starts true and is cleared only by Close, so callers can tell whether this window is
		/// still open.
		/// </summary>
		bool running = true;

		#region constructors

		// Called when created from unmanaged code
		public NS_SourceAccountsController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public NS_SourceAccountsController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public NS_SourceAccountsController(MainWindowController frmDravotiaL) : base("NS_SourceAccounts")
		{
			Initialize();
			frmDravotia = frmDravotiaL;
			bgwAssociateAccount = new System.ComponentModel.BackgroundWorker();
			bgwAssociateAccount.DoWork += bgwAssociateAccount_DoWork;
		}
		
		// Shared initialization code
		void Initialize()
		{
			
		}

		#endregion

		//strongly typed window accessor
		public new NS_SourceAccounts Window
		{
			get { return (NS_SourceAccounts)base.Window; }
		}

		public bool Running
		{
			get{ return running; }
			private set{ running = value; }
		}

		/// <summary>
		/// Closes the controller and its window, then clears Running; the window's close button
		/// also routes here.
		/// </summary>
		public override void Close ()
		{
			base.Close ();
			this.Window.Close ();
			Running = false;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			NS_SourceAccounts lwindow = this.Window;
			// Sends the close button through Close so Running is cleared, then returns true so the
			// window still closes.
			lwindow.WindowShouldClose += delegate(NSObject sender) {
				this.Close();
				return true;
			};

			// Each service key is paired with one checkbox, and the checkbox title later serves as
			// the lPathPhoto fullPath; for example the Picasa checkbox is checked against the
			// "GOOGLEPHOTOS" token.
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("FLICKR"), nschkbxFlickr);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS"), nschkbxPicasa);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("SMUGMUG"), nschkbxSmugmug);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("FACEBOOK"), nschkbxFacebook);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("FOURSQUARE"), nschkbxFoursquare);
            setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("INSTAGRAM"), nschkbxInstagram);
            setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("PHOTOBUCKET"), nschkbxPhotobucket);
            setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("DROPBOX"), nschkbxDropbox);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("SKYDRIVE"), nschkbxSkydrive);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("PCLOUD"), nschkbxPcloud);

		}

		/// <summary>
		/// Doubles single quotes so the value fits inside a quoted SQL literal, e.g. O'Neil becomes
		/// O''Neil; Convert.ToString turns null into an empty string.
		/// </summary>
		static string sqlEscape(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// With no token the checkbox is disabled and its state left as it was. Otherwise it is
		/// enabled and ticked only if lPathPhoto has a row for this title, the logged-in user and
		/// photoOrVideo '1'. A count of 0 gives Off and any other count gives On. On an exception
		/// the checkbox stays enabled with its earlier state.
		/// </summary>
		void setCheckboxEnabledDisabled(TokenCl LiTc, NSButton chkbx)
		{
			try{
				if(LiTc == null)
				{
					chkbx.Enabled = false;
					return;
				}
				chkbx.Enabled = true;
				if(Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(lPathPhotoId) from lPathPhoto where fullPath = " + "'" + sqlEscape(chkbx.Title) + "'" + " AND pbmUserId = " + "'" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'" + " AND photoOrVideo = " + "'" + "1" + "'")) == 0)
				{
					chkbx.State = NSCellStateValue.Off;
					return;
				}
				chkbx.State = NSCellStateValue.On;
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Disabled checkboxes are skipped. A ticked checkbox adds an "ACCOUNT" path whose path and
		/// name are both the checkbox title, with per-service flags, and then adds a migrate entry
		/// for it. An unticked one deletes rows by the same user, fullPath and photoOrVideo key
		/// that setCheckboxEnabledDisabled counts. The try block surrounds only the
		/// InvokeOnMainThread call.
		/// </summary>
		void AddDeleteSourceAct(NSButton chkbx)
		{
			try{
				// Checkbox state and title are read inside this delegate, so every read of these
				// AppKit controls happens on the main thread.
				InvokeOnMainThread(delegate {
				if(chkbx.Enabled)
				{
					if(chkbx.State == NSCellStateValue.On)
					{
						utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, chkbx.Title, chkbx.Title, false, "ACCOUNT", false, utilityFn.getDefaultActLoggedOrNot("FLICKR", chkbx), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS", chkbx), utilityFn.getDefaultActLoggedOrNot("SMUGMUG", chkbx), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE", chkbx), utilityFn.getDefaultActLoggedOrNot("DROPBOX", chkbx), utilityFn.getDefaultActLoggedOrNot("BOX", chkbx), utilityFn.getDefaultActLoggedOrNot("FACEBOOK", chkbx), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE", chkbx),true, true, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET", chkbx), utilityFn.getDefaultActLoggedOrNot("YOUTUBE", chkbx), utilityFn.getDefaultActLoggedOrNot("AMAZON", chkbx), utilityFn.getDefaultActLoggedOrNot("PCLOUD", chkbx));
						staticGlobalConst1.pbmUserObj.insertIntoPbmMigrate(chkbx.Title, false, utilityFn.getDefaultUserName(chkbx.Title), utilityFn.getDefaultUserId(chkbx.Title));
					}
					else
						pbmSqliteHelper.insertDeleteUpdateQuery("delete FROM lPathPhoto WHERE pbmUserId = " + "'" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'" + " AND fullPath = " + "'" + sqlEscape(chkbx.Title) + "'" + " AND photoOrVideo = " + "'" + "1" + "'");
				}
				});
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Runs on the worker thread and processes the checkboxes in this fixed order. If any step
		/// throws, the rest, including Close, is skipped and nothing is logged.
		/// </summary>
		private void bgwAssociateAccount_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try{
				AddDeleteSourceAct(nschkbxFlickr);
				AddDeleteSourceAct(nschkbxPicasa);
				AddDeleteSourceAct(nschkbxSmugmug);
				AddDeleteSourceAct(nschkbxFacebook);
				AddDeleteSourceAct(nschkbxPhotobucket);
				AddDeleteSourceAct(nschkbxFoursquare);
				AddDeleteSourceAct(nschkbxInstagram);
				AddDeleteSourceAct(nschkbxPcloud);
				AddDeleteSourceAct(nschkbxSkydrive);
				AddDeleteSourceAct(nschkbxDropbox);
				// Runs right after the calls above have only queued their work. So the
				// migrate tab can reload before every add or delete has been applied.
				frmDravotia.loadMigrateTab(true);
				belsaRen.pbmActivity.insertActivity("source account added");
				// Close touches the window, so it is sent to the main thread from the worker.
				InvokeOnMainThread(delegate
				                   {
				 	Close();
				});
			}catch(Exception)
			{
			}
		}

		[Outlet]
		NSButton nschkbxDropbox { get; set; }

		[Outlet]
		NSButton nschkbxFacebook { get; set; }

		[Outlet]
		NSButton nschkbxFlickr { get; set; }

		[Outlet]
		NSButton nschkbxFoursquare { get; set; }

		[Outlet]
		NSButton nschkbxInstagram { get; set; }

		[Outlet]
		NSButton nschkbxPcloud { get; set; }

		[Outlet]
		NSButton nschkbxPhotobucket { get; set; }

		[Outlet]
		NSButton nschkbxPicasa { get; set; }

		[Outlet]
		NSButton nschkbxSkydrive { get; set; }

		[Outlet]
		NSButton nschkbxSmugmug { get; set; }

		[Outlet]
		NSButton nspbInvite { get; set; }

		/// <summary>
		/// Starts the save worker; a second click while it is still busy makes RunWorkerAsync throw
		/// InvalidOperationException, which is logged.
		/// </summary>
		[Action("nsbtnSave_Click:")]
		void nsbtnSave_Click(NSObject sender)
		{
			try{
				bgwAssociateAccount.RunWorkerAsync();
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Disposes each outlet and sets it to null, so a repeated call disposes nothing twice.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (nschkbxDropbox != null) {
				nschkbxDropbox.Dispose ();
				nschkbxDropbox = null;
			}

			if (nschkbxFacebook != null) {
				nschkbxFacebook.Dispose ();
				nschkbxFacebook = null;
			}

			if (nschkbxFlickr != null) {
				nschkbxFlickr.Dispose ();
				nschkbxFlickr = null;
			}

			if (nschkbxFoursquare != null) {
				nschkbxFoursquare.Dispose ();
				nschkbxFoursquare = null;
			}

			if (nschkbxInstagram != null) {
				nschkbxInstagram.Dispose ();
				nschkbxInstagram = null;
			}

			if (nschkbxPhotobucket != null) {
				nschkbxPhotobucket.Dispose ();
				nschkbxPhotobucket = null;
			}

			if (nschkbxPicasa != null) {
				nschkbxPicasa.Dispose ();
				nschkbxPicasa = null;
			}

			if (nschkbxSkydrive != null) {
				nschkbxSkydrive.Dispose ();
				nschkbxSkydrive = null;
			}

			if (nschkbxSmugmug != null) {
				nschkbxSmugmug.Dispose ();
				nschkbxSmugmug = null;
			}

			if (nspbInvite != null) {
				nspbInvite.Dispose ();
				nspbInvite = null;
			}

			if (nschkbxPcloud != null) {
				nschkbxPcloud.Dispose ();
				nschkbxPcloud = null;
			}
		}

	}

	[Register("NSucAccountController")]
	public class NSucAccountController : NSViewController
	{
		/// <summary>
		/// Public alias of the status label, assigned in AwakeFromNib; it is null until the nib has
		/// loaded.
		/// </summary>
		public NSTextField nslblStatusG;
		MainWindowController pbmMain;
		/// <summary>
		/// Shown in the account label and compared with "Skydrive" and "OneDrive" to pick the
		/// OneDrive tooltips.
		/// </summary>
		public string accountName = "";
		/// <summary>
		/// Chooses the icons, the tooltip wording, the add-account window and the entry recorded
		/// when a token expires.
		/// </summary>
		public string accountType = ""; /*should be not null at any given point*/
		/// <summary>
		/// A null token means the row shows the not-connected state; setTokenCl replaces it.
		/// </summary>
		TokenCl tc;
		/// <summary>
		/// Made in AwakeFromNib with both handlers. validateAct builds one with only DoWork if none
		/// exists, and such a worker never increments the shared completion counter.
		/// </summary>
		System.ComponentModel.BackgroundWorker bgwInit;
		#region constructors
		
		// Called when created from unmanaged code
		public NSucAccountController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public NSucAccountController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the NSucAccount nib from the main bundle and keeps the values that AwakeFromNib
		/// and the worker read later.
		/// </summary>
		public NSucAccountController (string accountNameL, string accountTypeL, MainWindowController pbmMainL, TokenCl tcL) : base ("NSucAccount", NSBundle.MainBundle) {
			Initialize ();
			try{
				accountName = accountNameL;
				accountType = accountTypeL;
				pbmMain = pbmMainL;
				tc = tcL;
				}catch(Exception){
				}
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		new public NSucAccount View {
			get {
				return (NSucAccount)base.View;
			}}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			View.myMethod(pbmMain, accountType);
			nslblAccount.StringValue = accountName;
			bgwInit = new System.ComponentModel.BackgroundWorker ();
			bgwInit.DoWork += bgwInit_DoWork;
			bgwInit.RunWorkerCompleted += bgwInit_RunWorkerCompleted;
			nslblStatusG = nslblStatus;
			try{
				// Instagram and Foursquare tooltips leave out backup and bulk upload. OneDrive is
				// detected by accountName, while the other services use accountType. nspbStatus
				// gets a tooltip only in the inner branches.
				if (accountType == "INSTAGRAM" || accountType == "FOURSQUARE")
                {
                    nspbAddNewAct.ToolTip = "Click this to connect your " + accountType + " account so that you can migrate / download photos and videos.";
                    nspbStatusOrig.ToolTip = "Click this to connect your " + accountType + " account so that you can migrate / download photos and videos.";
                }
                else
                {
                    nspbAddNewAct.ToolTip = "Click this to connect your " + accountType + " account so that you can backup / bulk upload / migrate / download photos and videos.";
                    nspbStatusOrig.ToolTip = "Click this to connect your " + accountType + " account so that you can backup / bulk upload / migrate / download photos and videos.";

                    if (accountName == "Skydrive" || accountName == "OneDrive")
                    {
                        nspbAddNewAct.ToolTip = "Click this to connect your ONEDRIVE account so that you can backup / bulk upload / migrate / download photos and videos.";
                        nspbStatusOrig.ToolTip = "Click this to connect your ONEDRIVE account so that you can backup / bulk upload / migrate / download photos and videos.";
                        nspbStatus.ToolTip = "Click here for ONEDRIVE storage stats.";
                    }
                    else
                    {
                        nspbAddNewAct.ToolTip = "Click this to connect your " + accountType + " account so that you can backup / bulk upload / migrate / download photos and videos.";
                        nspbStatusOrig.ToolTip = "Click this to connect your " + accountType + " account so that you can backup / bulk upload / migrate / download photos and videos.";
                        nspbStatus.ToolTip = "Click here for " + accountType + " storage stats.";

                    }
                }

				// Shows a busy placeholder until validateAct runs the worker and replaces it.
				InvokeOnMainThread(delegate {
					nspbLogo.Image = utilityFn.getAccountIcon(accountType);
					nslblStatus.StringValue = "Retreiving";
					nslblUsername.StringValue = "";
					Tempbstatus.Image = NSImage.ImageNamed("busySmall.gif");
				});
			}catch(Exception ex){
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Replaces the token and, for a default account, records a migrate entry for it; any
		/// exception is swallowed.
		/// </summary>
		public void setTokenCl(TokenCl tcL)
		{
			try{
				tc = tcL;
				if(tcL.defaultAccount)
				{
					staticGlobalConst1.pbmUserObj.insertIntoPbmMigrate(tc, false, true);
				}
				}catch(Exception){
				}
		}

		/// <summary>
		/// Each call validates once on a worker thread; calling while a run is in progress throws,
		/// and the exception is logged.
		/// </summary>
		public void validateAct()
		{
			try{
				if(bgwInit == null) {
					bgwInit = new System.ComponentModel.BackgroundWorker ();
					bgwInit.DoWork += bgwInit_DoWork;
				}
				bgwInit.RunWorkerAsync ();
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Runs off the main thread, so every label and image change is marshalled with
		/// InvokeOnMainThread. There are three outcomes: no token, expired token and connected.
		/// </summary>
		void bgwInit_DoWork (object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try{
			// No token: the row asks the user to connect and the stats button is greyed and
			// disabled.
			if(tc == null)
			{
				InvokeOnMainThread(delegate
				                   {
					nslblStatus.StringValue = "Click To Connect";
					nslblUsername.StringValue = "";
					Tempbstatus.Image = NSImage.ImageNamed ("notConnected.png");
					pbStat.Image = utilityFn.getAccountStatIconGrey(accountType);
					pbStat.Enabled = false;
				});
				return;
			}
			try{
				InvokeOnMainThread(delegate
				                   {
					nslblStatus.StringValue = "Connecting";
					nslblUsername.StringValue = "";
					Tempbstatus.Image = NSImage.ImageNamed ("pbm_loader1.gif");
				});
				// Checks the token, after which tc.tokenExpired is read to choose between the
				// lost-connection and connected states.
				belsaRen.pbmServiceTokenRelated.validateAccount(tc);	
				if(tc.tokenExpired)
				{
					// The expired branch leaves pbStat as it was; only the connected branch
					// enables it.
					InvokeOnMainThread(delegate
					                   {
						nslblStatus.StringValue = "Connection lost.Connect again.";
						nslblUsername.StringValue = tc.userName;
						Tempbstatus.Image = NSImage.ImageNamed ("error.png");
					});
					// Added from the worker thread to a list shared by all account rows; the
					// completion handler reads it.
					staticGlobalConst1.TokenExpiredAccounts.Add(tc.accountType);
				}
				else
				{
					InvokeOnMainThread(delegate
					                   {
						nslblStatus.StringValue = "Connected";
						nslblUsername.StringValue = tc.userName;
						Tempbstatus.Image = NSImage.ImageNamed ("connected.png");
						pbStat.Image = utilityFn.getAccountStatIcon(accountType);
						pbStat.Enabled = true;
					});
				}
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
			}catch(Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Every row's completion adds 1 to a shared counter, and only the completion that makes it
		/// exactly 11 can show the alert. For example, with 11 rows the last one to finish shows
		/// one alert listing all expired types. A 12th completion raises the counter past 11 and
		/// shows nothing.
		/// </summary>
		private void bgwInit_RunWorkerCompleted (object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			staticGlobalConst1.bgwCompleteCount = staticGlobalConst1.bgwCompleteCount+1;
			if (staticGlobalConst1.bgwCompleteCount == 11) {
				if (staticGlobalConst1.TokenExpiredAccounts.Count > 0) {
					List<string> list = new List<string> ();
					string errorAlert = "";
					foreach (string name in staticGlobalConst1.TokenExpiredAccounts) {
						string msg = name + " Connection lost, Disconnect and connect again." + Environment.NewLine;
						list.Add (msg);
					}
					// Each message ends with a newline and is preceded by another, so entries are
					// separated by blank lines. For example, ["FLICKR"] gives a newline, "FLICKR
					// Connection lost, Disconnect and connect again." and a newline.
					for (int i = 0; i < list.Count; i++) {
						errorAlert = errorAlert + Environment.NewLine + list [i];
					}
					NSAlert a = NSAlert.WithMessage ("The connection to your online accounts below has expired. Please connect them again before to start any upload." + Environment.NewLine +  errorAlert, "OK", "", "", String.Empty);
					a.RunModal ();
				}
			}
		}

		[Outlet]
		NSButton lblConnect { get; set; }

		[Outlet]
		NSTextField nslblAccount { get; set; }

		[Outlet]
		NSTextField nslblStatus { get; set; }

		[Outlet]
		NSTextField nslblUsername { get; set; }

		[Outlet]
		NSButton nspbAddNewAct { get; set; }

		[Outlet]
		NSImageView nspbLogo { get; set; }

		[Outlet]
		NSButton nspbStatus { get; set; }

		[Outlet]
		NSImageView nspbStatusOrig { get; set; }

		[Outlet]
		NSButton pbStat { get; set; }

		[Outlet]
		NSImageView Tempbstatus { get; set; }

		/// <summary>
		/// Opens a new add-account window for this row's account type on every click.
		/// </summary>
		[Action("nspbAddNewAct_Click_1:")]
		void nspbAddNewAct_Click_1(NSObject sender)
		{
			NSWAddNewActFlickrController addNewuploadAcctFormNsw = new NSWAddNewActFlickrController(pbmMain, accountType);
            addNewuploadAcctFormNsw.ShowWindow(sender);
		}


		/// <summary>
		/// The comparison is case-insensitive through ToUpper. GOOGLEPHOTOS and PCLOUD open no
		/// stats page, and other types open one anchored at the clicked view.
		/// </summary>
		[Action("nspbStat_Click:")]
		void nspbStat_Click(NSObject sender) {
			if (tc.accountType.ToUpper () == "GOOGLEPHOTOS")
				return;
			
			if(tc.accountType.ToUpper() == "PCLOUD")
				return;

			utilityFn.openStatsPageMac (tc,sender as NSView);
		}

		/// <summary>
		/// Disposes each designer outlet and sets it to null, so a repeated call disposes nothing
		/// twice.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (lblConnect != null) {
				lblConnect.Dispose ();
				lblConnect = null;
			}

			if (nslblAccount != null) {
				nslblAccount.Dispose ();
				nslblAccount = null;
			}

			if (nslblStatus != null) {
				nslblStatus.Dispose ();
				nslblStatus = null;
			}

			if (nslblUsername != null) {
				nslblUsername.Dispose ();
				nslblUsername = null;
			}

			if (nspbLogo != null) {
				nspbLogo.Dispose ();
				nspbLogo = null;
			}

			if (pbStat != null) {
				pbStat.Dispose ();
				pbStat = null;
			}

			if (Tempbstatus != null) {
				Tempbstatus.Dispose ();
				Tempbstatus = null;
			}

			if (nspbAddNewAct != null) {
				nspbAddNewAct.Dispose ();
				nspbAddNewAct = null;
			}

			if (nspbStatus != null) {
				nspbStatus.Dispose ();
				nspbStatus = null;
			}

			if (nspbStatusOrig != null) {
				nspbStatusOrig.Dispose ();
				nspbStatusOrig = null;
			}
		}

	}


	/// <summary>
	/// Loads the NormalWindow nib and exposes its window as a NormalWindow through a cast.
	/// </summary>
	[Register("NormalWindowController")]
	public class NormalWindowController : NSWindowController
	{
		#region constructors

		// Called when created from unmanaged code
		public NormalWindowController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public NormalWindowController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public NormalWindowController() : base("NormalWindow")
		{
			Initialize();
		}
		
		// Shared initialization code
		void Initialize()
		{
		}
		#endregion

		//strongly typed window accessor
		public new NormalWindow Window
		{
			get { return (NormalWindow)base.Window; }
		}
	}
}
