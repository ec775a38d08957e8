/*
 * Drives one row of the dedupe tab, loaded from the NSUcPbmDedupe XIB, for either an account
 * (accountFolder true) or a local folder (false). The three-argument constructor stores the name,
 * the kind and the main window; AwakeFromNib uses them to show the name and an account or folder
 * icon and, for accounts, sets accountType. Removing the row asks for confirmation, deletes
 * matching rows from the lDedupe and pbmHttpUrl tables through pbmSqliteHelper, detaches the view
 * and has the main window reload and lay out the dedupe tab.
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
    [Register("NSUcPbmDedupeController")]
    public class NSUcPbmDedupeController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public NSUcPbmDedupeController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public NSUcPbmDedupeController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public NSUcPbmDedupeController(string accountNameL,bool lAccountFolder, MainWindowController pbmMainL)
            : base("NSUcPbmDedupe", NSBundle.MainBundle)
        {
            // AwakeFromNib and RemovefolderDedupe read accountName and accountFolder, so they hold
            // real values only when this constructor creates the controller.
            Initialize();
            accountName = accountNameL;
            accountFolder=lAccountFolder;
            pbmMain = pbmMainL;
            bgwEnableDisable = new BackgroundWorker();

        }
        MainWindowController pbmMain;
        /// <summary>
        /// Set only for accounts, to the upper-cased name; stays empty for folders and is used when
        /// an account row is removed.
        /// </summary>
        public string accountType = "";
        public bool accountFolder = false;
        BackgroundWorker bgwEnableDisable;
        public string accountName = "";
        // Shared initialization code
        void Initialize()
        {
        }
        /// <summary>
        /// setLblUserName and SetnsLabel both write the same username label.
        /// </summary>
        public  void setLblUserName(string txt)
        {
            this.nslblUsername.StringValue = txt;
        }
        //strongly typed view accessor
        public new NSUcPbmDedupe View
        {
            get { return (NSUcPbmDedupe)base.View; }
        }
        public override void AwakeFromNib()
        {
            this.nslblAccount.StringValue = accountName;
            this.nslblAccount.ToolTip = accountName;
            // Accounts take their icon from the account name; folders get the generic
            // mac_folder.png.
            if (accountFolder)
            {
                this.nspbLogo.Image = utilityFn.getAccountIcon(accountName);
                accountType = accountName.ToUpper();

            }
            else
            {
                this.nspbLogo.Image = NSImage.ImageNamed("mac_folder.png");
            }
        }
        public void SetnsLabel(string status)
        {
            this.nslblUsername.StringValue = status;
        }
        /// <summary>
        /// Doubles each single quote so the value stays inside one quoted SQL literal, e.g. it's
        /// becomes it''s; null becomes an empty string.
        /// </summary>
        private static string escapeSqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        #endregion
        #region . Outlets .
        [Outlet]
        private NSButton nschkbxDedupeEnableDisable { get; set; }
        [Outlet]
        private NSTextField nslblAccount { get; set; }
        [Outlet]
        private NSTextField nslblDedupeDisabled { get; set; }
        [Outlet]
        private NSTextField nslblUsername { get; set; }
        [Outlet]
        private NSImageView nspbLogo { get; set; }
        void ReleaseDesignerOutlets()
        {
            if (this.nschkbxDedupeEnableDisable != null)
            {
                this.nschkbxDedupeEnableDisable.Dispose();
                this.nschkbxDedupeEnableDisable = null;
            }
            if (this.nslblAccount != null)
            {
                this.nslblAccount.Dispose();
                this.nslblAccount = null;
            }
            if (this.nslblDedupeDisabled != null)
            {
                this.nslblDedupeDisabled.Dispose();
                this.nslblDedupeDisabled = null;
            }
            if (this.nslblUsername != null)
            {
                this.nslblUsername.Dispose();
                this.nslblUsername = null;
            }
            if (this.nspbLogo != null)
            {
                this.nspbLogo.Dispose();
                this.nspbLogo = null;
            }
        }
        #endregion
        #region . actions .

        [Action("nschkbxDedupeEnableDisable_CheckedChanged:")]
        private void nschkbxDedupeEnableDisable_CheckedChanged(NSObject sender)
        {
        }

        [Action("RemovefolderDedupe:")]
        private void RemovefolderDedupe(NSObject sender)
        {
            bool blIsYes = false;
            try
            {
                NSAlert alert = new NSAlert();
                alert.AddButton("OK");
                alert.AddButton("Cancel");
                alert.MessageText = "Do you want to remove <" + accountName + "> ?";
                // OK maps to 0 and Cancel to 1 after subtracting 1000 from the NSAlert return
                // code.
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
                    // Removes the current user's dedupe entry by name, for both kinds; the
                    // pbmHttpUrl delete below depends on the kind.
                    pbmSqliteHelper.insertDeleteUpdateQuery("delete from lDedupe WHERE lpbmUserId ='" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginId)
                    + "' AND lName = '" + escapeSqlText(accountName) + "'");
                    // An account matches rows by the default user id of its type and the
                    // upper-cased name as accountType; a folder matches by its name as
                    // sourceActUserId and the fixed type FOLDER.
                    if (accountFolder)
                    {
                        pbmSqliteHelper.insertDeleteUpdateQuery("delete from pbmHttpUrl WHERE pbmUserEmail ='" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + escapeSqlText(utilityFn.getDefaultUserId(accountType)) + "' AND accountType ='" + escapeSqlText(accountName.ToUpper()) + "'");
                    }
                    else
                    {
                        pbmSqliteHelper.insertDeleteUpdateQuery("delete from pbmHttpUrl WHERE pbmUserEmail ='" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + escapeSqlText(accountName) + "' AND accountType = 'FOLDER'");
                    }
                    // Runs after the deletes, so if a delete throws, the view stays in place and
                    // the exception is only logged.
                    this.View.RemoveFromSuperview();
                    pbmMain.loadDedupeTab(false);
                    pbmMain.layoutDedupe();
                }
            }
            catch (Exception ex)
            { 
                utilityFn.errorLogging(ex);
            }
        }
        #endregion
    }
}
