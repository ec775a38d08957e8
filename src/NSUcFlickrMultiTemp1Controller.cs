/*
 * Drives one account row: a view controller loaded from the NSUcFlickrMultiTemp1 XIB that shows an
 * account's icon, user and connection status, with buttons to make the account the default or
 * remove it. The three-argument constructor stores the account token (tc), the main window and the
 * accounts window, and wires two background workers. AwakeFromNib then fills the row and starts
 * bgW, which validates the account off the main thread and sends status back through
 * InvokeOnMainThread. Activation and deletion first refuse while the main window's busy workers
 * run, confirm through a modal alert, then change the account list through
 * staticGlobalConst1.pbmUserObj and restart the reload workers of both windows.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace DravoTia
{
	/// <summary>
	/// Registered under this name so the Objective-C runtime and the XIB can create the controller.
	/// </summary>
	[Register("NSUcFlickrMultiTemp1Controller")]
	public class NSUcFlickrMultiTemp1Controller : NSViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public NSUcFlickrMultiTemp1Controller (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public NSUcFlickrMultiTemp1Controller (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public NSUcFlickrMultiTemp1Controller (MainWindowController frmPbmL, TokenCl tcL,NSWAddNewActFlickrController addNewFlickrL) : base ("NSUcFlickrMultiTemp1", NSBundle.MainBundle)
		{
			// Only this constructor sets tc, frmPbm and addNewFlickrA and attaches the DoWork
			// handlers, and AwakeFromNib and every action read these fields.
			Initialize ();
			this.frmPbm = frmPbmL;
			this.tc = tcL;
			this.addNewFlickrA = addNewFlickrL;
            // bgW already exists here because its field initializer creates it, while
            // bgwMakeDefault is created on the next line before its handler is attached.
            bgW.DoWork += new System.ComponentModel.DoWorkEventHandler(bgW_DoWork);
            bgwMakeDefault = new BackgroundWorker();
            bgwMakeDefault.DoWork += new DoWorkEventHandler(bgwMakeDefault_DoWork);
        }
        private TokenCl tc;
        private MainWindowController frmPbm;
         private NSWAddNewActFlickrController addNewFlickrA;
        /// <summary>
        /// Validation worker, started from AwakeFromNib; its handler runs on a pool thread, so it
        /// changes controls only through InvokeOnMainThread.
        /// </summary>
        BackgroundWorker bgW = new System.ComponentModel.BackgroundWorker();
         /// <summary>
         /// Runs the make-default change after the user confirms in activateLblClicked or
         /// lnklblActivate_LinkClicked.
         /// </summary>
         private BackgroundWorker bgwMakeDefault;
         string classType = "";
        void Initialize ()
		{
		}
        //strongly typed view accessor
        public new NSUcFlickrMultiTemp1 View
        {
            // Casts the loaded root view, which must be an NSUcFlickrMultiTemp1 as declared in the
            // XIB.
            get { return (NSUcFlickrMultiTemp1)base.View; }
        }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            try
            {
                // Any exception in these steps, for example from a null tc, skips the rest and is
                // only logged, leaving the row partly filled.
                nspbActIcon.Image = utilityFn.getAccountStatIcon(tc.accountType);
                View.myMethod(tc,frmPbm);
                // Validation starts before the tooltips are set; its results reach the labels
                // later through automateLogin.
                bgW.RunWorkerAsync();
                // SKYDRIVE, in any letter case, is shown as OneDrive; other types use accountType
                // as stored, e.g. Flickr with user1 gives "Click here to remove your Flickr
                // <user1> account".
                if (tc.accountType.ToUpper() == "SKYDRIVE")
                {
                    this.nspbActIcon.ToolTip = "Click here for OneDrive storage stats.";
                    this.nspbDelete.ToolTip = "Click here to remove your OneDrive <" + tc.userName + "> account";
                }
                else
                {
                    this.nspbActIcon.ToolTip = "Click here for " + tc.accountType + " storage stats.";
                    this.nspbDelete.ToolTip = "Click here to remove your " + tc.accountType + " <" + tc.userName + "> account";
                }
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        public override void MouseDown(NSEvent theEvent)
        {
            Console.WriteLine("clicked");
        }
        private void bgW_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs first, so automateLogin reads tc.tokenExpired and tc.defaultAccount only
                // after validation.
                DravoTia.belsaRen.pbmServiceTokenRelated.validateAccount(tc);
                automateLogin(tc);
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        /// <summary>
        /// Called on the bgW thread, so each control change is queued to the main thread, where
        /// AppKit controls must be changed.
        /// </summary>
        private void automateLogin(TokenCl tc)
        {
            try
            {
                // An expired token shows "Token Expired" with error.png; otherwise the row shows
                // "Connected" with connected.png, with the user name in both cases.
                if (tc.tokenExpired)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        utilityFn.setIndividualActToState(nslblActStatus, nslblActUser,nspbActStatus, "Token Expired", tc.userName, NSImage.ImageNamed("error.png"));
                    });
                }
                else
                {
                    this.InvokeOnMainThread(delegate
                    {
                        utilityFn.setIndividualActToState(nslblActStatus,nslblActUser,nspbActStatus, "Connected", tc.userName, NSImage.ImageNamed("connected.png"));
                    });
                }
                // The default account hides the activate button, matching the early return in the
                // activation handlers; any other account shows it.
                if (tc.defaultAccount)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        this.activatebtn.Hidden = true;
                    });
                }
                else
                {
                    this.InvokeOnMainThread(delegate
                    {
                        this.activatebtn.Hidden = false;
                    });
                }
            }
            catch (Exception ex)
            {
				utilityFn.errorLogging(ex);
            }
        }
        /// <summary>
        /// Same flow as activateLblClicked, except that it also hides activatebtn as soon as the
        /// worker starts.
        /// </summary>
        private void lnklblActivate_LinkClicked(Object sender)
        {
            bool blIsYes = false;
            try
            {
                if (tc.defaultAccount)
                {
                    return;
                }
                // Only the photo and video upload workers block activation; deletion also checks
                // migration and dedupe.
                if (frmPbm.bgwUploadPhoto.IsBusy || frmPbm.bgwUploadVideo.IsBusy)
                {
                    NSAlert.WithMessage("Photo or Video Upload is under progress. You can't Activate or Delete any account while upload is in Progress.", "OK", "", "", String.Empty).RunModal();
                    return;
                }
                NSAlert alert = new NSAlert();
                alert.AddButton("OK");
                alert.AddButton("Cancel");
                alert.MessageText = "Do you want to make <" + tc.userName + "> as default account?" + tc.accountType;
                // RunModal returns 1000 for the first added button (OK) and 1001 for the second
                // (Cancel), so the subtraction gives 0 or 1; any other value leaves blIsYes false.
                nint result = alert.RunModal() - 1000;
                if (result == 0)
                {
                    Console.WriteLine("YES");
                    blIsYes = true;
                }
                else if (result == 1)
                {
                    Console.WriteLine("No");
                    blIsYes = false;

                }
                if (blIsYes)
                {
                    // If bgwMakeDefault is still running from an earlier confirmation,
                    // RunWorkerAsync throws InvalidOperationException, which the catch below logs.
                    bgwMakeDefault.RunWorkerAsync();
                    this.activatebtn.Hidden = true;
                }
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        /// <summary>
        /// Action wired from the XIB; it does not hide activatebtn itself.
        /// </summary>
        [Action("activateLblClicked:")]
        private void activateLblClicked(NSObject sender)
        {
            bool blIsYes = false;
            try
            {
                if (tc.defaultAccount)
                {
                    return;
                }
                if (frmPbm.bgwUploadPhoto.IsBusy || frmPbm.bgwUploadVideo.IsBusy)
                {
                    NSAlert.WithMessage("Photo or Video Upload is under progress. You can't Activate or Delete any account while upload is in Progress.", "OK", "", "", String.Empty).RunModal();
                    return;
                }
                NSAlert alert = new NSAlert();
                alert.AddButton("OK");
                alert.AddButton("Cancel");
                alert.MessageText = "Do you want to make <" + tc.userName + "> as default account?" + tc.accountType;
                // OK yields 0 and Cancel 1 after subtracting 1000.
                nint result = alert.RunModal() - 1000;
                if (result == 0)
                {
                    Console.WriteLine("YES");
                    blIsYes = true;
                }
                else if (result == 1)
                {
                    Console.WriteLine("No");
                    blIsYes = false;

                }
                if (blIsYes)
                {
                    bgwMakeDefault.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        /// <summary>
        /// Runs on a pool thread; moveActToDefault receives tc by ref, so tc may refer to another
        /// object afterwards, and the reloads below use its accountType.
        /// </summary>
        private void bgwMakeDefault_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                staticGlobalConst1.pbmUserObj.moveActToDefault(ref tc);
                // The rows of the accounts window are rebuilt, so each holds its new default flag.
                addNewFlickrA.bgW.RunWorkerAsync();
                // Reloads the main window's account tab for this type, then requests the status
                // messages; getPhotoStatusMessage is called with its second argument true and then
                // false.
                frmPbm.bgwLoadAccountTab.RunWorkerAsync(tc.accountType);
                frmPbm.getPhotoStatusMessage(true,true);
                frmPbm.getPhotoStatusMessage(true,false);
                frmPbm.getMigrateStatusMessage(true);
                frmPbm.getDedupeStatusMessage(true);
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
       
        [Action("pbDeleteAct:")]
        private void pbDeleteAct(NSObject sender)
        {
            bool blIsYes=false;
            try
            {
                // Four main-window workers block deletion: photo upload, video upload, migration
                // and dedupe.
                if (frmPbm.bgwUploadPhoto.IsBusy || frmPbm.bgwUploadVideo.IsBusy ||frmPbm.bgwMigrate.IsBusy || frmPbm.bgwDedupe.IsBusy)
                {
                    NSAlert.WithMessage("Either photo upload or video upload or migration or dedupe is running.. You can't Activate or Delete any account while thery are in Progress.", "OK", "", null, String.Empty).RunModal();
                    return;
                }
                // Only the prompt text differs between the branches; SKYDRIVE is named OneDrive as
                // in AwakeFromNib.
                if (tc.accountType.ToUpper() == "SKYDRIVE")
                {
                    NSAlert alert = new NSAlert();
                    alert.AddButton("OK");
                    alert.AddButton("Cancel");
                    alert.MessageText = "Do you want to remove your OneDrive <" + tc.userName + "> ?";
                    // OK yields 0 and Cancel 1 after subtracting 1000.
                    nint result = alert.RunModal() - 1000;
                    if (result == 0)
                    {
                        Console.WriteLine("YES");
                        blIsYes = true;
                    }
                    else if (result == 1)
                    {
                        Console.WriteLine("No");
                        blIsYes = false;

                    }
                }
                else
                {
                    NSAlert alert = new NSAlert();
                    alert.AddButton("OK");
                    alert.AddButton("Cancel");
                    alert.MessageText = "Do you want to remove your " + tc.accountType + " <" + tc.userName + "> ?";
                    nint result = alert.RunModal() - 1000;
                    if (result == 0)
                    {
                        Console.WriteLine("YES");
                        blIsYes = true;
                    }
                    else if (result == 1)
                    {
                        Console.WriteLine("No");
                        blIsYes = false;
                    }
                }
                if (blIsYes)
                {
                    // The checks below read tc.defaultAccount after removeAct; a dedupe flag is
                    // cleared only when it is true and the upper-cased type is FLICKR,
                    // GOOGLEPHOTOS, SMUGMUG or FACEBOOK, and other types clear none.
                    staticGlobalConst1.pbmUserObj.removeAct(tc);
                    if (tc.defaultAccount && tc.accountType.ToUpper() == "FLICKR")
                    {
                        staticGlobalConst1.pbmUserObj.flickrDedupe = false;
                    }
                    if (tc.defaultAccount && tc.accountType.ToUpper() == "GOOGLEPHOTOS")
                    {
                        staticGlobalConst1.pbmUserObj.picasaDedupe = false;
                    }
                    if (tc.defaultAccount && tc.accountType.ToUpper() == "SMUGMUG")
                    {
                        staticGlobalConst1.pbmUserObj.smugmugDedupe = false;
                    }
                    if (tc.defaultAccount && tc.accountType.ToUpper() == "FACEBOOK")
                    {
                        staticGlobalConst1.pbmUserObj.facebookDedupe = false;
                    }
                    // If a reload worker is still busy, RunWorkerAsync throws, and the remaining
                    // reloads and tab loads are skipped and only logged.
                    addNewFlickrA.bgW.RunWorkerAsync();
                    frmPbm.bgwLoadAccountTab.RunWorkerAsync(tc.accountType);
                    frmPbm.loadPhotoTab(true);
                    frmPbm.loadVideoTab(true);
                    frmPbm.loadMigrateTab(true);
                    frmPbm.loadDedupeTab(true);
                }
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        [Action("pbStatIconClicked:")]
        private void pbStatIconClicked(NSObject sender)
        {
            // Google Photos clicks are ignored; other types open the stats page anchored to
            // sender, which must be an NSView for the cast.
            if (tc.accountType.ToUpper() == "GOOGLEPHOTOS")
            {
                return;
            }
            utilityFn.openStatsPageMac(tc, (NSView)sender);

        }
		#endregion
        #region .  Outlets . #
        [Outlet]
        private NSButton activatebtn { get; set; }
        [Outlet]
        private NSTextField nslblActStatus { get; set; }
        [Outlet]
        private NSTextField nslblActUser { get; set; }
        [Outlet]
        private NSButton nspbActIcon { get; set; }
        [Outlet]
        private NSImageView nspbActStatus { get; set; }
        [Outlet]
        private NSButton nspbDelete { get; set; }
        /// <summary>
        /// Disposes each outlet that is set and nulls it, so a repeated call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (this.nslblActStatus != null)
            {
                this.nslblActStatus.Dispose();
                this.nslblActStatus = null;
            }
            if (this.nslblActUser != null)
            {
                this.nslblActUser.Dispose();
                this.nslblActUser = null;
            }
            if (this.nspbActIcon != null)
            {
                this.nspbActIcon.Dispose();
                this.nspbActIcon = null;
            }
            if (this.nspbActStatus != null)
            {
                this.nspbActStatus.Dispose();
                this.nspbActStatus = null;
            }
            if (this.nspbDelete != null)
            {
                this.nspbDelete.Dispose();
                this.nspbDelete = null;
            }
            if (this.activatebtn != null)
            {
                this.activatebtn.Dispose();
                this.activatebtn = null;
            }
        }
        #endregion
    }
}
