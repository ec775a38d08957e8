/*
 * Drives one row of the upload list, which stands for a local folder, a single video file or a
 * linked cloud account, and keeps its checkboxes in step with that row's record in the local
 * SQLite tables. AwakeFromNib reads the pbmPath given to the third constructor and sets the
 * labels, icon, tooltips and checkbox states from it. A checkbox click writes the new state to the
 * matching uploadIn column of lPathPhoto and asks the main window to reload its tab. If the
 * service has no signed-in token yet, the click first runs that service's sign-in window in a
 * modal loop. It then hands the result to a per-service handler, which turns it into a TokenCl and
 * adds it to the shared user object. Those handlers read the accountType and tc fields, so both
 * must be set before sign-in starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Foundation;
using AppKit;
using Newtonsoft.Json.Linq;
using DravoTia.belsaRen;
using OAuthProtocol;

namespace DravoTia
{
    public partial class TempOneNSfolderUcController : NSViewController
    {
        /// <summary>
        /// The row record this control shows. FileFolderAccount picks the layout ("ACCOUNT",
        /// "FOLDER" or "FILE"), fullPath is the disk path or the service name, and lPathPhotoId
        /// keys every SQL statement in this class.
        /// </summary>
        public pbmPath path;
        /// <summary>
        /// Main window controller. It is used to reload and relayout the migrate, photo and video
        /// tabs, to start the account-tab worker, and to see whether an upload worker is busy.
        /// </summary>
        public MainWindowController pbmMain;

        #region "Constructors"
        // Called when created from unmanaged code
        public TempOneNSfolderUcController (IntPtr handle) : base (handle)
		{
            Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TempOneNSfolderUcController (NSCoder coder) : base (coder)
		{
            Initialize ();
		}
        // Call to load from the XIB/NIB file
        public TempOneNSfolderUcController(pbmPath pathL, MainWindowController pbmMainL) : base("TempOneNSfolderUc", NSBundle.MainBundle)
		{
            // Of the three constructors, only this one assigns path and pbmMain and wires the
            // DoWork handlers. Code that reads path or pbmMain, AwakeFromNib included, needs an
            // instance built this way.
            Initialize ();

            path = pathL;
            pbmMain = pbmMainL;


            // Each handler is attached to its own BackgroundWorker here. The sign-in code in this
            // class calls the handlers directly, though, and passes the sign-in result as sender
            // or in a freshly made DoWorkEventArgs, so they run on the calling thread.
            bgW.DoWork += new System.ComponentModel.DoWorkEventHandler(bgW_DoWork);

            bgwAddNewFlickrAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewFlickrAct_DoWork);
            bgwAddNewPicasaAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewPicasaAct_DoWork);
            bgwAddNewSmugmugAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewSmugmugAct_DoWork);
            bgwAddNewSkydriveAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewSkydriveAct_DoWork);
            bgwAddNewDropboxAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewDropboxAct_DoWork);
            bgwAddNewBoxAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewBoxAct_DoWork);
            bgwAddNewFacebookAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewFacebookAct_DoWork);
            bgwAddNewFoursquareAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewFoursquareAct_DoWork);
            bgwAddNewInstagramAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewInstagramAct_DoWork);
            bgwAddNewGoogleDriveAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewGoogleDriveAct_DoWork);
            bgwAddNewPhotobucketAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewPhotobucketAct_DoWork);
            bgwAddNewYoutubeAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewYoutubeAct_DoWork);
            bgwAddNewAmazonAct.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwAddNewAmazonAct_DoWork);
        }
        #endregion

        #region "Common Actions"
        /// <summary>
        /// Called first by every constructor. It is empty, so each constructor does any setup of
        /// its own.
        /// </summary>
        void Initialize()
        {
        }
		/// <summary>
		/// Hides the base View property and casts it to the row's own view type. The cast throws
		/// InvalidCastException if the loaded view is of another class.
		/// </summary>
		public new TempOneNSfolderUc View {
			get {
				return (TempOneNSfolderUc)base.View;
			}
		}
        #endregion

        #region "User Functions"
        /// <summary>
        /// Disables the service checkboxes, the subfolder button and the remove button as a group.
        /// The Facebook, Photobucket and YouTube checkboxes are not touched here.
        /// </summary>
        public void lockControl()
        {
            nschkbxBox.Enabled = false;
            nschkbxDropbox.Enabled = false;
            chkbxpcloud.Enabled = false;
            nschkbxFlickr.Enabled = false;
            nschkbxGoogleDrive.Enabled = false;
            nschkbxMycomputer.Enabled = false;
            nschkbxPicasa.Enabled = false;
            nschkbxSkydrive.Enabled = false;
            nschkbxSmugmug.Enabled = false;
            chkbxAmazon.Enabled = false;
            nspbSubfolder.Enabled = false;
            pbRemoveFolderOutlet.Enabled = false;
        }

        /// <summary>
        /// Re-enables exactly the twelve controls that lockControl disables, in the same order, so
        /// the two calls undo each other.
        /// </summary>
        public void ublockControl()
        {
            nschkbxBox.Enabled = true;
            nschkbxDropbox.Enabled = true;
            chkbxpcloud.Enabled = true;
            nschkbxFlickr.Enabled = true;
            nschkbxGoogleDrive.Enabled = true;
            nschkbxMycomputer.Enabled = true;
            nschkbxPicasa.Enabled = true;
            nschkbxSkydrive.Enabled = true;
            nschkbxSmugmug.Enabled = true;
            chkbxAmazon.Enabled = true;
            nspbSubfolder.Enabled = true;
            pbRemoveFolderOutlet.Enabled = true;
        }
        /// <summary>
        /// Can be called from any thread. The label change is marshalled onto the main thread, and
        /// the tooltip is set to the same text so the full name still shows when the label is cut
        /// short.
        /// </summary>
        public void changeNSlblName(String textvalue)
        {
            this.InvokeOnMainThread(() =>
                {
                    nslblName.StringValue = textvalue;
                    nslblName.ToolTip = textvalue;
                });
        }
        # region "photoOrVideo text"
        /// <summary>
        /// Maps the row's service name to a wording for what that service takes. The match ignores
        /// case because fullPath is upper-cased first: "googlephotos" gives "photos and videos",
        /// while "Flickr" gives "photos".
        /// </summary>
        private string getPhotoOrVideosText()
        {
            switch (path.fullPath.ToUpper())
            {
                case "FLICKR":
                    return "photos";

                case "GOOGLEPHOTOS":
                    return "photos and videos";

                case "SMUGMUG":
                    return "photos and videos";

                case "SKYDRIVE":
                    return "photos";

                case "DROPBOX":
                    return "photos";

                case "BOX":
                    return "photos";

                case "GOOGLEDRIVE":
                    return "photos";

                case "FACEBOOK":
                    return "photos";

                case "FOURSQUARE":
                    return "photos";

                case "INSTAGRAM":
                    return "photos and videos";

                case "PHOTOBUCKET":
                    return "photos and videos";

                case "PCLOUD":
                    return "photos and videos";
                // Any other value, including a folder path or an unlisted service such as "AMAZON"
                // or "YOUTUBE", gives an empty string.
                default:
                    return "";
            }
        }
        #endregion
        #endregion

        #region "View and Load Controls"
		/// <summary>
		/// Sets up the row once the view is loaded. It runs in four steps: tooltips, the enabled
		/// state of the my-computer checkbox, the layout for the row type, and the checkbox states
		/// copied from path. A later step can override an earlier one, so the order matters.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

            // InvokeOnMainThread waits until the lambda has run, so these tooltips are in place
            // before the steps below. Any exception inside this block is dropped without logging,
            // unlike the outer try further down.
            this.InvokeOnMainThread(() =>
                {
                    try
                    {
                    nslblFolderName.ToolTip = path.fullPath;
                    // Account rows hide the album chooser and use the photo wording for every
                    // service. The tooltips are first cleared and then written again.
                    if (path.FileFolderAccount.ToUpper() == "ACCOUNT")
                    {
                        chooseGPOutlet.Hidden = true;
                        nschkbxBox.ToolTip = "";
                        nschkbxDropbox.ToolTip = "";
                        nschkbxFlickr.ToolTip = "";
                        nschkbxGoogleDrive.ToolTip = "";
                        nschkbxPicasa.ToolTip = "";
                        nschkbxSkydrive.ToolTip = "";
                        nschkbxSmugmug.ToolTip = "";
                        chkbxAmazon.ToolTip = "";
                        nschkbxMycomputer.ToolTip = "";

                        // Only a stopgap for account rows. The step below sets Enabled back to
                        // true for them, so an account row ends up with this checkbox enabled.
                        nschkbxMycomputer.Enabled = false;
                        
                        nschkbxBox.ToolTip = "Click this if you want upload or backup photos to Box";
                        nschkbxDropbox.ToolTip = "Click this if you want upload or backup photos to Dropbox.";
                        nschkbxFlickr.ToolTip = "Click this if you want upload or backup photos to Flickr.";
                        nschkbxGoogleDrive.ToolTip = "Click this if you want upload or backup photos to Google Drive.";
                        nschkbxPicasa.ToolTip = "Click this if you want upload or backup photos to Google Photos.";
                        nschkbxSkydrive.ToolTip = "Click this if you want upload or backup photos to Skydrive.";
                        nschkbxSmugmug.ToolTip = "Click this if you want upload or backup photos to Smugmug.";
                        chkbxAmazon.ToolTip = "Click this if you want upload or backup photos to Amazon.";
                        chkbxpcloud.ToolTip = "Click this if you want upload or backup photos to pCloud.";
                        nschkbxMycomputer.Hidden = false;
                    }//if (path.FileFolderAccount.ToUpper() == "ACCOUNT")
                    else if (path.photoOrVideo)
                    {
                        // Compares case-insensitively by upper-casing both sides. A row whose path
                        // is that library name hides the subfolder button, and any other photo
                        // folder shows it.
                        if (path.fullPath.ToUpper() == "iPhotos Folder".ToUpper())
                        {
                            nspbSubfolder.Hidden = true;
                        }

                        else
                        {
                            nspbSubfolder.Hidden = false;
                        }
                        nschkbxBox.ToolTip = "Click this if you want upload or backup photos to Box.";
                        nschkbxDropbox.ToolTip = "Click this if you want upload or backup photos to Dropbox.";
                        nschkbxFlickr.ToolTip = "Click this if you want upload or backup photos to Flickr.";
                        nschkbxGoogleDrive.ToolTip = "Click this if you want upload or backup photos to Google Drive.";
                        nschkbxPicasa.ToolTip = "Click this if you want upload or backup photos to Google Photos.";
                        nschkbxSkydrive.ToolTip = "Click this if you want upload or backup photos to Skydrive.";
                        nschkbxSmugmug.ToolTip = "Click this if you want upload or backup photos to Smugmug.";
                        chkbxAmazon.ToolTip = "Click this if you want upload or backup photos to Amazon.";
                        chkbxpcloud.ToolTip = "Click this if you want upload or backup photos to pCloud.";
                        nschkbxMycomputer.Hidden = true;

                    }
                    else
                    {
                        // Video rows (photoOrVideo false and not an account). Here the my-computer
                        // tooltip describes removing the row from video upload, and that checkbox
                        // stays hidden.
                        nschkbxBox.ToolTip = "Click this if you want upload or backup videos to Box.";
                        nschkbxDropbox.ToolTip = "Check this if you want to upload or backup videos to Dropbox.";
                        nschkbxFlickr.ToolTip = "Check this if you want to uplaod or backup videos to Flickr.";
                        nschkbxGoogleDrive.ToolTip = "Check this if you want to upload or backup videos to Google Drive.";
                        nschkbxPicasa.ToolTip = "Check this if you want to upload or backup videos to Google Photos.";
                        nschkbxSkydrive.ToolTip = "Check this if you want to upload or backup videos to Skydrive.";
                        nschkbxSmugmug.ToolTip = "Check this if you want to upload or backup videos to Smugmug.";
                        chkbxAmazon.ToolTip = "Click this if you want upload or backup videos to Amazon.";
                        nschkbxMycomputer.ToolTip = "Click here if you wish to remove this from Video upload.";
                        chkbxpcloud.ToolTip = "Click this if you want upload or backup videos to pCloud.";
                        nschkbxMycomputer.Hidden = true;

                    }
                    }
                    catch (Exception)
                    {
                    }
                });


			// Errors anywhere in the remaining setup go to utilityFn.errorLogging, and the row
			// keeps whatever state it had reached.
			try {
			// Every non-account row has the my-computer checkbox switched off and disabled.
			// Account rows get it enabled.
			if (path.FileFolderAccount.ToUpper() !="ACCOUNT") {
				InvokeOnMainThread (() => {

				nschkbxMycomputer.State = NSCellStateValue.Off;
				nschkbxMycomputer.Enabled=false;

				});
			} //if (path.FileFolderAccount.ToUpper() !="ACCOUNT")
			else{
				InvokeOnMainThread (() => {
					nschkbxMycomputer.Enabled=true;
				});
			}

				// Account layout: it shows the signed-in user name and the stats and user buttons,
				// hides the subfolder button, and turns off the Amazon checkbox. The folder label
				// holds the service name as stored in fullPath.
				if (path.FileFolderAccount.ToUpper() == "ACCOUNT") {
					nslblActualName.Hidden = false;
					nslblFolderName.StringValue = path.fullPath;
					nspbSubfolder.Hidden = true;
					nspbStats.Hidden = false;
					nspbUser.Hidden = false;
					// A default user name of "jane" gives the label " (jane)". The leading space
					// separates it from the service name next to it.
					nslblActualName.StringValue = " (" + utilityFn.getDefaultUserName (path.fullPath.ToUpper ()) + ")";
					nschkbxMycomputer.Enabled = true;
					chkbxAmazon.Enabled = false;
					// Picks the logo by service name. Several branches also disable the checkbox
					// for that same service, for example Flickr, Dropbox or pCloud. An unknown
					// name keeps the image from the nib.
					if (path.fullPath.ToUpper () == "FACEBOOK") {
						nspbFolder.Image = NSImage.ImageNamed ("logoFacebook.png");
					} else if (path.fullPath.ToUpper () == "FOURSQUARE") {
						nspbFolder.Image = NSImage.ImageNamed ("logoFoursquare.png");
					} else if (path.fullPath.ToUpper () == "INSTAGRAM") {
						nspbFolder.Image = NSImage.ImageNamed ("logoInstagram.png");
					} else if (path.fullPath.ToUpper () == "FLICKR") {
						nspbFolder.Image = NSImage.ImageNamed ("logoFlicker.png");
						nschkbxFlickr.Enabled = false;
					} else if (path.fullPath.ToUpper () == "GOOGLEPHOTOS") {
						nspbFolder.Image = NSImage.ImageNamed ("photos_icon.png");
						nschkbxPicasa.Enabled = false;
					} else if (path.fullPath.ToUpper () == "SMUGMUG") {
						nspbFolder.Image = NSImage.ImageNamed ("smugmug_icon.png");
						nschkbxSmugmug.Enabled = false;
					} else if (path.fullPath.ToUpper () == "PHOTOBUCKET") {

						nspbFolder.Image = NSImage.ImageNamed ("logoPhotobucket.png");
					} else if (path.fullPath.ToUpper () == "SKYDRIVE") {
						
						nspbFolder.Image = NSImage.ImageNamed ("logoOnedrive");
						nschkbxSkydrive.Enabled = false;
					} else if (path.fullPath.ToUpper () == "DROPBOX") {
						
						nspbFolder.Image = NSImage.ImageNamed ("logoDropbox");
						nschkbxDropbox.Enabled = false;
					} else if (path.fullPath.ToUpper () == "BOX") {
						nspbFolder.Image = NSImage.ImageNamed ("logBox");
						nschkbxBox.Enabled = false;
					} else if (path.fullPath.ToUpper () == "YOUTUBE") {
						nspbFolder.Image = NSImage.ImageNamed ("youtube_icon.png");
						nschkbxBox.Enabled = false;
					}
					else if (path.fullPath.ToUpper () == "AMAZON") {
						nspbFolder.Image = NSImage.ImageNamed ("s3_icon.png");
						nschkbxBox.Enabled = false;
					}
					else if (path.fullPath.ToUpper () == "PCLOUD") {
						nspbFolder.Image = NSImage.ImageNamed ("pcloud-icon.png");
						chkbxpcloud.Enabled = false;
					}



				}  //if (path.FileFolderAccount.ToUpper()=="ACCOUNT")
				else if (path.FileFolderAccount.ToUpper() == "FOLDER")
				{
					#region "folder case"
					// Folder rows use the same subfolder-button rule as in the tooltip block: it
					// is hidden only for the library-name path.
					if (path.fullPath.ToUpper() == "iPhotos Folder".ToUpper())
					{
						nspbSubfolder.Hidden = true;
						
					}
					else
					{
						nspbSubfolder.Hidden = false;
					}
					// DirectoryInfo.Name is the last path segment, so "/Users/me/Pictures/Trip"
					// shows "Trip". No disk access is needed for that.
					DirectoryInfo info = new DirectoryInfo(path.fullPath);
					string fileName = info.Name;
					nslblFolderName.StringValue = fileName;
					// When lUploadInFolder holds a target folder name for this row, that name
					// replaces the directory name on the label. A null scalar result means no row
					// was found, and the directory name stays.
					object value = pbmSqliteHelper.scalarQuery("select uploadInFolder from lUploadInFolder where lPathPhotoId = " + path.lPathPhotoId.ToString());
					if(value!=null)
					{
						nslblFolderName.StringValue = value.ToString();
					}
					// Rows that also upload their subfolders get the folder-with-plus icon. Any
					// other folder row keeps the nib image.
					if (path.uploadSubfolders)
					{
						nspbFolder.Image = NSImage.ImageNamed("folder_blue_plus.png");
					}
					#endregion
				}
				else if (path.FileFolderAccount.ToUpper() == "FILE")
				{
					#region "File Case"
					// File rows are single videos. They never offer subfolders or local copies,
					// always show the video icon and are labelled with the file name and
					// extension.
					nschkbxMycomputer.Enabled = false;
					nspbSubfolder.Hidden = true;
					nspbFolder.Image = NSImage.ImageNamed("video1");
					FileInfo info = new FileInfo(path.fullPath);
					string fileName = info.Name;
					nslblFolderName.StringValue = fileName;
					#endregion
				}
                // Copies each uploadIn flag of path onto its checkbox, On for true and Off for
                // false. It runs last, so the saved choices win over any state set in the nib.
                this.InvokeOnMainThread(() =>
                    {
                        if (path.uploadInBox)
                        {
                            nschkbxBox.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxBox.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInDropbox)
                        {
                            nschkbxDropbox.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxDropbox.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInFlickr)
                        {
                            nschkbxFlickr.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxFlickr.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInGoogleDrive)
                        {
                            nschkbxGoogleDrive.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxGoogleDrive.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInPicasa)
                        {
                            nschkbxPicasa.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxPicasa.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInSkydrive)
                        {
                            nschkbxSkydrive.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxSkydrive.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInSmugmug)
                        {
                            nschkbxSmugmug.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxSmugmug.State = NSCellStateValue.Off;
                        }
                        if (path.uploadInAmazon)
                        {
                            chkbxAmazon.State = NSCellStateValue.On;
                        }
                        else
                        {
                            chkbxAmazon.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInMyComputer)
                        {
                            nschkbxMycomputer.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxMycomputer.State = NSCellStateValue.Off;
                        }
                        if (path.uploadInPcloud)
                        {
                            chkbxpcloud.State = NSCellStateValue.On;
                        }
                        else
                        {
                            chkbxpcloud.State = NSCellStateValue.Off;
                        }

                        // Facebook, Photobucket and YouTube states are restored here too, even
                        // though the tooltip and enable steps above never touch those three
                        // checkboxes.
                        if (path.uploadInFacebook)
                        {
                            nschkbxFacebook.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxFacebook.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInPhotobucket)
                        {
                            nschkbxPhotobucket.State = NSCellStateValue.On;
                        }
                        else
                        {
                            nschkbxPhotobucket.State = NSCellStateValue.Off;
                        }

                        if (path.uploadInYoutube)
                        {
                            chkbxYoutube.State = NSCellStateValue.On;
                        }
                        else
                        {
                            chkbxYoutube.State = NSCellStateValue.Off;
                        }
                    });


			}//try
			catch(Exception ex){
				// Logs through the shared helper and leaves the row partly set up, depending on
				// which step failed.
				utilityFn.errorLogging(ex);
			}
        }
        #endregion
        
        #region "Actions and Functions"
		#region "chkbxFlickr_CheckedChanged"
		/// <summary>
		/// Shared click handler for every service checkbox; the partial action methods at the end
		/// forward to it. The button Title, upper-cased, is the service key. Apart from Google
		/// Photos, the Title as written names the column: Title "Dropbox" updates uploadInDropbox.
		/// After a saved change it reloads the tab that matches the row type.
		/// </summary>
		private void chkbxFlickr_CheckedChanged(NSObject sender1)
		{
            try
            {
			NSButton sender=(NSButton)sender1;	
			// Splits on whether a token already exists for this service. If one does, only the
			// stored flag changes. If none does, the user is sent to sign in before the box may
			// stay checked.
			if(utilityFn.getDefaultActLoggedOrNot(sender.Title.ToUpper()))
			{
				// Only these five services are checked for whether they fit the row's content.
				// Every other service, and every account row, skips that check.
				if(sender.Title.ToString().ToUpper()=="AMAZON".ToUpper()||sender.Title.ToString().ToUpper()=="GOOGLEPHOTOS".ToUpper()||sender.Title.ToString().ToUpper()=="SMUGMUG".ToUpper()||sender.Title.ToString().ToUpper()=="FACEBOOK".ToUpper()||sender.Title.ToString().ToUpper()=="GOOGLEDRIVE".ToUpper()) 
				{
					// These comparisons are case-sensitive, unlike the upper-cased ones in
					// AwakeFromNib. A FileFolderAccount of "Folder" would therefore go the
					// no-check route.
					if(path.FileFolderAccount=="FILE"||path.FileFolderAccount=="FOLDER")
					{
						// Asks the helper whether the folder or file at fullPath, with or without
						// its subfolders, can go to this service. The service name is passed
						// upper-cased.
						bool val=utilityFn.checkCompatibility(path.fullPath, path.uploadSubfolders, sender.Title.ToString().ToUpper());
						if(val)
						{
							// The Google Photos checkbox is stored in the uploadInPicasa column.
							// For any other service the column name is "uploadIn" followed by the
							// button Title.
							if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
								pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
							
							}
							else {
								pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title.ToString()+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
							
							}
							
							if(path.FileFolderAccount=="ACCOUNT")
							{
								pbmMain.loadMigrateTab(false);
							}
							else if(path.photoOrVideo)
							{
								pbmMain.loadPhotoTab(false);
							}
							else
							{
								pbmMain.loadVideoTab(false);
							}
						}
						else
						{
							// Not compatible: the box is unchecked, and the off state is written
							// back so the database matches the screen. No tab is reloaded in this
							// case.
							sender.State=0;
							if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
								pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 							}
							else {
								pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title.ToString()+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
							
							}
						}
						
					}
					else {
						// Account rows, and folders or files sent to services outside the five
						// above, save the click as it is and reload.
						if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
							pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
						
						}
						else 	{
							pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
						
						}
						
						if(path.FileFolderAccount=="ACCOUNT")
						{
							pbmMain.loadMigrateTab(false);
						}
						else if(path.photoOrVideo)
						{
							pbmMain.loadPhotoTab(false);
						}
						else
						{
							pbmMain.loadVideoTab(false);
						}
					}
					
				}else {
					// Services not in the five-name list save the state straight away, with no
					// compatibility check.
					if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
						pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
					}
					else {
						pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title.ToString()+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
					
					}
					if(path.FileFolderAccount=="ACCOUNT")
					{
						pbmMain.loadMigrateTab(false);
					}
					else if(path.photoOrVideo)
					{
						pbmMain.loadPhotoTab(false);
					}
					else
					{
						pbmMain.loadVideoTab(false);
					}
				}
			}
			else {
				// Not signed in. The box is first cleared and saved as off, so the flag stays off
				// if sign-in fails or is cancelled.
				sender.State=0;	
				if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
					pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
				}
				else {
					pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title.ToString()+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
				}
				// Records in the activity log that this click is sending the user to sign in.
				pbmActivity.insertActivity("User clicked without logging in to <"+sender.Title.ToString()+ "> sending user to authentication");

				// Sets the field, not just a local, because the sign-in handlers build the new
				// TokenCl from this.accountType.
				accountType = sender.Title.ToString().ToUpper();


				// Refreshes tc for this service before sign-in. The handlers pass it to
				// getDefaultClass to decide whether the new token becomes the default.
				tc=utilityFn.liTokenSearch(accountType);
				// Cleared before sign-in. bgW sets it back to true when it finishes, whatever the
				// outcome.
				localAuthenticated=false;
				// Counts the user's tokens before sign-in. Both counters are static, so they are
				// shared by every row control.
				beforeCount=staticGlobalConst1.pbmUserObj.liTokens.Count;
				Console.WriteLine(DateTime.Now.ToString() + " > before sendUserToAuthentication" + staticGlobalConst1.pbmUserObj.liTokens.Count.ToString());
				// Blocks until the modal sign-in window closes and its handler has run, so the
				// count taken next already includes any token that was added.
				sendUserToAuthentication(accountType);
				afterCount=staticGlobalConst1.pbmUserObj.liTokens.Count;
				Console.WriteLine(DateTime.Now.ToString() + " > after sendUserToAuthentication" + staticGlobalConst1.pbmUserObj.liTokens.Count.ToString());

				// Example: 3 tokens before and 4 after means sign-in added one. The box is then
				// checked and saved as on. If nothing was added, the box stays off.
				if(afterCount>beforeCount){
					sender.State=utilityFn.convertBoolToNscellState (true);
					if(sender.Title.ToUpper()=="GOOGLEPHOTOS"){
						pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadInPicasa = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
					}
					else {
						pbmSqliteHelper.insertDeleteUpdateQuery("update lPathPhoto SET uploadIn"+sender.Title.ToString()+" = '" + utilityFn.convertCheckboxStateToInt(sender) + "' WHERE lpathPhotoId = " + path.lPathPhotoId); 
					}


				}
				// The tab is reloaded whether or not sign-in succeeded, so the list shows the
				// latest flags.
				if(path.FileFolderAccount=="ACCOUNT")
				{
					pbmMain.loadMigrateTab(false);
				}
				else if(path.photoOrVideo)
				{
					pbmMain.loadPhotoTab(false);
				}
				else
				{
					pbmMain.loadVideoTab(false);
				}
				
				
			}
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
		}
		#endregion
		/// <summary>
		/// Holds the Foursquare sign-in window for as long as this control lives. The other
		/// services keep their window only in a local inside sendUserToAuthentication.
		/// </summary>
		private cswFoursquareController objTemp;



		#region "background worker to add user"


		/// <summary>
		/// Tokens already stored for accountType. It is filled from utilityFn.liTokenSearch before
		/// sign-in and refilled by bgW afterwards.
		/// </summary>
		private List<TokenCl> tc;
		/// <summary>
		/// False from the start of a checkbox-driven sign-in until bgW runs. bgW always sets it to
		/// true in its finally block, even after an error.
		/// </summary>
		public bool localAuthenticated;
		/// <summary>
		/// Static token counts for the sign-in check in the checkbox handler. They are written and
		/// compared only there.
		/// </summary>
		private static int beforeCount;
		private static int afterCount;
		/// <summary>
		/// Service key, in upper case, for the sign-in in progress. Every handler stamps it on the
		/// TokenCl it builds, and it is passed on to the account-tab worker.
		/// </summary>
		public string accountType = "";
		/// <summary>
		/// Started at the end of each successful handler. RunWorkerAsync throws
		/// InvalidOperationException if this worker is still busy, and the handler's catch then
		/// logs it.
		/// </summary>
		public BackgroundWorker bgW = new BackgroundWorker();
		BackgroundWorker bgwAddNewFlickrAct=new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewPicasaAct=new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewSmugmugAct=new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewSkydriveAct=new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewDropboxAct=new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewBoxAct = new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewFacebookAct = new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewFoursquareAct = new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewInstagramAct = new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewGoogleDriveAct = new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewPhotobucketAct = new BackgroundWorker(); //bgW
		BackgroundWorker bgwAddNewYoutubeAct = new BackgroundWorker(); //bgW
		public BackgroundWorker bgwAddNewAmazonAct = new BackgroundWorker(); //bgW

        /// <summary>
        /// One OAuth manager for SmugMug, made with the app's consumer key and secret. The same
        /// instance goes to the SmugMug sign-in window and is then used by
        /// bgwAddNewSmugmugAct_DoWork, so the request state from sign-in is still there for the
        /// token exchange.
        /// </summary>
        private DravoTia.belsaRen.Manager manager = new DravoTia.belsaRen.Manager(staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET);
		#region "bgW"
		/// <summary>
		/// Refreshes tc from the token store for accountType and writes each stored user name to
		/// the console on the main thread.
		/// </summary>
		private void bgW_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
                
                tc=utilityFn.liTokenSearch(accountType);

                foreach (TokenCl fc in tc)
                {
                    this.InvokeOnMainThread(() =>
                        {
                            Console.WriteLine(DateTime.Now.ToString() + " flickr new ucFlickr() tester > " + fc.userName);
                        });
                }
			}//try
			catch(Exception ex){
				utilityFn.errorLogging(ex);
			}
			finally{
				// Runs even when the search throws, so localAuthenticated always ends up true once
				// this worker has run.
				localAuthenticated=true;
			}
		}
		#endregion

		#region "bgwaddnewfacebookact"
		/// <summary>
		/// Turns a Facebook sign-in result into a stored token. The result comes as e.Argument when
		/// a worker starts it, or as sender when DisplayAppropriateMessage calls it with e set to
		/// null.
		/// </summary>
		private void bgwAddNewFacebookAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				Facebook.FacebookOAuthResult faceOAuthResult; 
                if (e != null) //if called from login page
                    faceOAuthResult = (Facebook.FacebookOAuthResult)e.Argument;
				else //if called from control page
                    faceOAuthResult = (Facebook.FacebookOAuthResult)sender;
				string accessToken=faceOAuthResult.AccessToken;
				var defaultEmailUser = staticGlobalConst1.pbmUserObj.getDefaultClass (tc);
				// The new token is the default exactly when getDefaultClass finds no default among
				// tc. The first account of a service thus becomes its default.
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl (accountType, isDefault, "", accessToken, "", "", "", "", "");

				// Facebook tokens are added without checking the return value, so no already-added
				// alert is shown from this handler.
				staticGlobalConst1.pbmUserObj.addUser (fc);

				

				// Starts the account-tab reload for this service and bgW, which refreshes tc.
				// Either call throws if its worker is still busy, and the catch below logs that.
				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();


			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
			}
		}
		#endregion
		#region "bgwaddnewflickract"
		/// <summary>
		/// sender is the Flickr sign-in window. Its tempFlickrOb frob is exchanged for a user id
		/// and a token, which are stored as the new Flickr account.
		/// </summary>
		private void bgwAddNewFlickrAct_DoWork (object sender, DoWorkEventArgs e)
		{
            try
            {
				cswflickrController fl = (cswflickrController)sender;
				// Unlike the other handlers, this one finds the existing default through
				// utilityFn.liDefaultTokenSearch instead of getDefaultClass(tc).
				var defaultEmailUser= utilityFn.liDefaultTokenSearch(accountType);
				bool isDefault=defaultEmailUser == null ? true : false;

				// Returns two entries: index 0 is the user id and index 1 is the auth token. They
				// go into the third and fourth TokenCl arguments.
				string[] flickrOb=AuthGetToken(fl.tempFlickrOb);
				TokenCl fc = new TokenCl(accountType, isDefault, flickrOb[0], flickrOb[1], "", "", "", "", "");


				// Replaces the shared Flickr client with a new one built from the app key and
				// shared secret. Any code holding staticGlobalConst1.myFlickr sees the new
				// instance.
				staticGlobalConst1.myFlickr = new FlickrNet.Flickr(staticGlobalConst1.flickr_ApiKey, staticGlobalConst1.flickr_SharedSecret);

				// addUser returns false when this user is already stored for the service. The
				// alert naming that user is then shown on the main thread, and the account-tab
				// reload below still runs.
				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}


				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
            }//try
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }

		}

		/// <summary>
		/// Exchanges a frob for a token through a signed GET to the Flickr REST endpoint. The XML
		/// reply is converted to JSON and read along the path rsp/auth. The returned array is [user
		/// nsid, token].
		/// </summary>
		public string[] AuthGetToken(String frob)
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("method", "flickr.auth.getToken");			

			parameters.Add("frob", frob);

			parameters["api_key"] = staticGlobalConst1.flickr_ApiKey;
			Uri myUri = null;
			// A signed URI is built only when a shared secret is set. Otherwise myUri stays null
			// before the request below.
			if (!string.IsNullOrEmpty (staticGlobalConst1.flickr_SharedSecret)) {
				myUri = CalculateUri (parameters, true);
			}


			var request = (HttpWebRequest)System.Net.WebRequest.Create (myUri.ToString ());
			var response = (HttpWebResponse)request.GetResponse ();
			var stream = new StreamReader (response.GetResponseStream ());
			var resultXml = stream.ReadToEnd ();
			stream.Close ();
			// Goes through utilityFn.XmlToJSON so that the JObject lookups below can walk the
			// reply by element name.
			var convertToJson = utilityFn.XmlToJSON (resultXml);

			var resultJson = JObject.Parse (convertToJson);

			// A reply without rsp.auth.user.nsid or rsp.auth.token makes these indexers throw, and
			// the exception goes back to the Flickr handler's catch.
			return new string[]{(String)resultJson["rsp"]["auth"]["user"]["nsid"],(String)resultJson["rsp"]["auth"]["token"]};
		}

		/// <summary>
		/// Calculate the Uri for REST service requests
		/// </summary>
		public Uri CalculateUri(Dictionary<string, string> parameters, bool includeSignature)
		{
			// The signature is computed before api_sig is added, so it covers only the caller's
			// parameters. The caller's dictionary is changed in place and keeps the api_sig entry
			// afterwards.
			if (includeSignature)
			{
				string sig = CalculateAuthSignature(parameters);
				parameters.Add("api_sig", sig);
			}

			StringBuilder postData = new StringBuilder();
			postData.Append ("?");

			// Writes every pair as key=escaped value followed by "&". For {method: M, frob: F} the
			// query is "?method=M&frob=F&", and a null value becomes an empty one.
			foreach (KeyValuePair<string, string> entry in parameters) {
				postData.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}={1}&", entry.Key, Uri.EscapeDataString(entry.Value ?? string.Empty));
			}

			// The base URL ends in "/", so resolving a relative "?..." against it keeps the path
			// and only adds the query string.
			return new Uri(new Uri(RestfulUrl), new Uri(postData.ToString(), UriKind.Relative));
		}


		/// <summary>
		/// Base address for every URI that CalculateUri builds.
		/// </summary>
		private const string RestfulUrl = "https://api.flickr.com/services/rest/";


		/// <summary>
		/// Flickr-style signature: the shared secret, then each key and value joined with no
		/// separator in key order, then MD5. Example: secret S with {method: M, frob: F, api_key:
		/// K} hashes "Sapi_keyKfrobFmethodM".
		/// </summary>
		private string CalculateAuthSignature(Dictionary<string, string> parameters)
		{
			SortedList<string, string> sortedParameters = new SortedList<string, string>();


			foreach (var kvp in parameters)
			{
				sortedParameters.Add(kvp.Key, kvp.Value);
			}

			// The secret comes first in the string, so two apps with different secrets get
			// different signatures for the same parameters.
			StringBuilder sigString = new StringBuilder(staticGlobalConst1.flickr_SharedSecret);
			foreach (var param in sortedParameters)
			{

				sigString.Append(param.Key);

				sigString.Append(param.Value);
			}

		

			// Returns the 32-character hex form produced by MD5Hash.
			return MD5Hash(sigString.ToString());

		}

		/// <summary>
		/// MD5 of the UTF-8 bytes of data, written as lowercase hex with no dashes. BitConverter's
		/// "A1-B2" becomes "a1b2". The result is always 32 characters.
		/// </summary>
		public static string MD5Hash(string data)
		{
			Byte[] hash;
			using (var md5Hasher = new MD5CryptoServiceProvider())
			{
				var bytes = Encoding.UTF8.GetBytes(data);
				hash = md5Hasher.ComputeHash(bytes, 0, bytes.Length);
			}
			// ToLower uses the invariant culture, so the hex digits come out the same under any
			// locale.
			return BitConverter.ToString(hash).Replace("-",string.Empty).ToLower(System.Globalization.CultureInfo.InvariantCulture);
		}
		#endregion
		#region "bgwAddNewPicasaAct"
		/// <summary>
		/// sender is a two-entry array: index 0 is the Google Photos access token and index 1 the
		/// refresh token, as built in sendUserToAuthentication. A shorter array throws on the index
		/// and is logged.
		/// </summary>
		private void bgwAddNewPicasaAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				string[] arr =(string[])sender;

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl(accountType, isDefault,"",arr[0].ToString(), arr[1].ToString(), "", "","","");

				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){
					
					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});
					
				}
				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
			}
			catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		#endregion
		#region "bgwAddNewSmugmugAct"
        /// <summary>
        /// Completes SmugMug OAuth 1.0a. It swaps the sign-in verifier for an access token and
        /// secret, then signs a checkAccessToken call with them and sends it. It then stores the
        /// token pair as the new account. sender and e are not read.
        /// </summary>
        private void bgwAddNewSmugmugAct_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // RespSecret holds the verifier from the login step on entry. It is
                // replaced by the access-token secret just below.
                var response = manager.AcquireAccessToken("http://api.smugmug.com/services/oauth/getAccessToken.mg", "GET", staticGlobalConst1.RespSecret);
                // The token and secret must be stored before the signing step below, because
                // GenerateSignature takes them from these statics.
                staticGlobalConst1.RespToken = response["oauth_token"];
                staticGlobalConst1.RespSecret = response["oauth_token_secret"];
                OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();


                // The method name sits in the query string of this URI, so the signing code
                // includes it among the normalized parameters.
                Uri myUri = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.auth.checkAccessToken");
                string strippedUrl;
                string normalizedParameters;
                string consumerKey = staticGlobalConst1.Smugmug_CONSUMER_KEY;
                string consumerSecret = staticGlobalConst1.Smugmug_CONSUMER_SECRET;

                string timeStamp = oauthBase.GenerateTimeStamp();
                string nonce = oauthBase.GenerateNonce();

                oauthBase.includeVersion = true;

                // Signs with HMAC-SHA1, using the consumer secret and token secret as key. It also
                // returns the URL without its query and the sorted parameter string, and the
                // request is rebuilt from those two parts.
                var signature = oauthBase.GenerateSignature(myUri, consumerKey, consumerSecret, staticGlobalConst1.RespToken, staticGlobalConst1.RespSecret, "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out strippedUrl, out normalizedParameters);
                // The signature is URL-encoded before it is appended, because a base64 signature
                // can contain "+", "/" and "=".
                var url = strippedUrl + "?" + normalizedParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature);
                staticGlobalConst1.signInUrl = new Uri(url);


                // GET to the signed URL. A rejected token makes GetResponse throw a WebException,
                // the catch logs it, and no account is added.
                HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(staticGlobalConst1.signInUrl);

                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                var sr = new StreamReader(resp.GetResponseStream());
                var results = sr.ReadToEnd();
                sr.Close();

                var defaultEmailUser = staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
                bool isDefault = defaultEmailUser == null ? true : false;
                // Stores the access token and secret, not the verifier, since RespSecret was
                // replaced above.
                TokenCl fc = new TokenCl(accountType, isDefault, "", staticGlobalConst1.RespToken, staticGlobalConst1.RespSecret, "", "", "", "");

                if (!staticGlobalConst1.pbmUserObj.addUser(fc))
                {
                    this.InvokeOnMainThread(() =>
                    {
                        NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <" + fc.accountType + "> account.", "OK", "", "", string.Empty).RunModal();
                    });

                }


				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();

            }

            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
		#endregion
		#region "bgwAddNewSkydriveAct"
		/// <summary>
		/// sender is the final redirect URL from the OneDrive sign-in window. The code in it is
		/// exchanged for access and refresh tokens, and both are stored together with the code.
		/// </summary>
		private void bgwAddNewSkydriveAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				string authcode="";

				// Takes everything after the first "code=" up to the end. "...?code=ABC" gives
				// "ABC", and any text after the code would be kept as part of it.
				authcode=((string)sender).Substring(((string)sender).IndexOf ("code=")+5, ((string)sender).Length-((string)sender).IndexOf ("code=")-5);

				// The code exchange uses query parameters on a GET request to the Live token
				// endpoint. Its redirect_uri must match the desktop redirect the sign-in used.
				var httpRequest1 = (HttpWebRequest)WebRequest.Create(new Uri("https://login.live.com/oauth20_token.srf?client_id=" + staticGlobalConst1.skydrive_client_id + "&redirect_uri=https://login.live.com/oauth20_desktop.srf&code=" + authcode + "&grant_type=authorization_code&client_secret=" + staticGlobalConst1.skydrive_client_secret));
				var httpResponse1 = (HttpWebResponse)httpRequest1.GetResponse();

				string strResult1="";
				using (var streamReader1 = new StreamReader(httpResponse1.GetResponseStream()))
				{
					strResult1 = streamReader1.ReadToEnd();
				}
				// The reply is JSON. A reply without access_token or refresh_token makes the casts
				// below yield null, and ToString on null then throws into the catch.
				JObject ajsonObject = JObject.Parse(strResult1);

				string accessToken = ((string)ajsonObject["access_token"]).ToString();
				string refreshToken=((string)ajsonObject["refresh_token"]).ToString();

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				// The refresh token is the fifth argument and the sign-in code the sixth. The
				// later fields stay empty.
				TokenCl fc = new TokenCl(accountType, isDefault, "", accessToken, refreshToken, authcode, "", "", "");

				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}

				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();


			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		#endregion
		#region "bgwAddNewDropboxAct"
		/// <summary>
		/// OAuth 1.0 Dropbox token exchange: it signs a GET to access_token with the consumer key
		/// and secret plus the request token, and returns the access token and secret.
		/// </summary>
		private OAuthToken GetAccessToken(OAuthToken oauthToken)
		{
			string consumerKey = staticGlobalConst1.dropbox_appkey;
			string consumerSecret = staticGlobalConst1.dropbox_appsecret;

			// Generate the Uri and web request
			string AuthorisationLinkTemplate = "https://api.dropbox.com/1/oauth/access_token";
			OAuth.OAuthBase oAuth = new OAuth.OAuthBase();

			string nonce = oAuth.GenerateNonce();
			string timeStamp = oAuth.GenerateTimeStamp();

			string parameters, normalizedUrl;
			var signature = oAuth.GenerateSignature(new Uri(AuthorisationLinkTemplate), consumerKey, consumerSecret, oauthToken.Token, oauthToken.Secret, "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out parameters);
			// The signature is URL-encoded here because it is placed into the query string by
			// plain AppendFormat below.
			signature = System.Web.HttpUtility.UrlEncode(signature);

			StringBuilder finalUrl = new StringBuilder(AuthorisationLinkTemplate);
			finalUrl.AppendFormat("?oauth_consumer_key={0}&", consumerKey);
			finalUrl.AppendFormat("oauth_token={0}&", oauthToken.Token);
			finalUrl.AppendFormat("oauth_nonce={0}&", nonce);
			finalUrl.AppendFormat("oauth_timestamp={0}&", timeStamp);
			finalUrl.AppendFormat("oauth_signature_method={0}&", "HMAC-SHA1");
			finalUrl.AppendFormat("oauth_version={0}&", "1.0");
			finalUrl.AppendFormat("oauth_signature={0}", signature);

			HttpWebRequest webRequest = System.Net.WebRequest.Create(finalUrl.ToString()) as HttpWebRequest;
			webRequest.Method = "GET";

			var result = new StreamReader(webRequest.GetResponse().GetResponseStream()).ReadToEnd();
			// Expects a reply of two form pairs, secret first and token second.
			// "oauth_token_secret=S&oauth_token=T" gives token T and secret S. Only the text after
			// each pair's first '=' is kept.
			var pairs = result.Split('&');
			string outToken = pairs[1].Substring(pairs[1].IndexOf('=') + 1);
			string secret = pairs[0].Substring(pairs[0].IndexOf('=') + 1);


			return new OAuthToken(outToken, secret);
		}


		/// <summary>
		/// OAuth 2 Dropbox exchange: it posts the sign-in code with the app key and secret as query
		/// parameters and reads access_token from the JSON reply.
		/// </summary>
		private OAuthToken GetAccessToken(string code)
		{
			StringBuilder finalUrl=new StringBuilder("https://api.dropboxapi.com/oauth2/token");
			finalUrl.AppendFormat("?client_id={0}&", staticGlobalConst1.dropbox_appkey);
			finalUrl.AppendFormat("client_secret={0}&", staticGlobalConst1.dropbox_appsecret);
			finalUrl.AppendFormat("code={0}&", code);
			finalUrl.AppendFormat("grant_type={0}&", "authorization_code");
			HttpWebRequest webRequest = System.Net.WebRequest.Create(finalUrl.ToString()) as HttpWebRequest;
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded";

			var result = new StreamReader(webRequest.GetResponse().GetResponseStream()).ReadToEnd();

			var ajsonObject = JObject.Parse(result);

			var outToken = ((string)ajsonObject["access_token"]).ToString();

			// OAuth 2 tokens carry no secret, so the TokenCl built from this result stores an
			// empty secret.
			var secret = "";

			return new OAuthToken(outToken, secret);
		}

		/// <summary>
		/// Needs the Dropbox verification code in e.Argument; sender is ignored. Only the OAuth 2
		/// overload of GetAccessToken is used here.
		/// </summary>
		private void bgwAddNewDropboxAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				// A null e or a null argument throws here, and the catch below reports it.
				string tempVerificationcode = e.Argument.ToString();

				OAuthToken dropBoxTokenrAuth = GetAccessToken(tempVerificationcode);

				var access_token = dropBoxTokenrAuth.Token;
				var access_secret = dropBoxTokenrAuth.Secret;


				var defaultEmailUser = staticGlobalConst1.pbmUserObj.getDefaultClass (tc);
				bool isDefault = defaultEmailUser == null ? true : false;





				TokenCl fc = new TokenCl (accountType, isDefault, "", access_token, access_secret, "", "", "", "");

				staticGlobalConst1.pbmUserObj.addUser (fc);



				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();


			}catch(Exception ex){
				// Errors go to the remote log service, and they also go to the local log when both
				// the exceptionFlag and logInfoWarnError switches are on.
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString() + " > " + ex.ToString () + " > " + (ex.StackTrace).ToString ());
				if (staticGlobalConst1.exceptionFlag && staticGlobalConst1.logInfoWarnError) {
					staticGlobalConst1.log.Error (ex.ToString ());
				}
			}
		}
		#endregion
		#region "bgwAddNewBoxAct"
		/// <summary>
		/// Reads an authorization value from the Box redirect URL, given in e.Argument or, when e
		/// is null, as sender. It then exchanges that value for access and refresh tokens.
		/// </summary>
		private void bgwAddNewBoxAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				var sendURL = "";

				if (e != null) {
					e.Argument.ToString ().Split ('?') [1].Split ('&') [0].Replace ("ticket=", "");
					// Keeps the text between the first and second '=' of the second query
					// parameter. For "...?state=s&code=ABC" that gives "ABC". A URL with no '?' or
					// with fewer than two parameters throws IndexOutOfRangeException.
					sendURL = e.Argument.ToString ().Split ('?') [1].Split ('&') [1].Replace ("auth_token=", "").Split ('=') [1];
				} else {
					sender.ToString ().Split ('?') [1].Split ('&') [0].Replace ("ticket=", "");
					sendURL = sender.ToString ().Split ('?') [1].Split ('&') [1].Replace ("auth_token=", "").Split ('=') [1];
				}
				// The shared Box token provider does the exchange, with null as its second
				// argument.
				var v = staticGlobalConst1.boxTokenProvider.GetAccessToken (sendURL, null);
				var access_token = v.AccessToken;
				var refresh_token = v.RefreshToken;

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;


		

				TokenCl fc = new TokenCl (accountType, isDefault, "", access_token, refresh_token, "", "", "", "");

				staticGlobalConst1.pbmUserObj.addUser (fc);

				

				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}

		}
		#endregion
		#region "bgwAddNewFoursquareAct"
		/// <summary>
		/// sender is a redirect URL with the token in its fragment. It is used for Foursquare and,
		/// through the PCLOUD case, for pCloud, and in each case it is stored under the current
		/// accountType.
		/// </summary>
		private void bgwAddNewFoursquareAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{

				var rawUrl =sender.ToString();

				var urlItemSplit = rawUrl.Substring (rawUrl.IndexOf ("#access_token="), rawUrl.Length-rawUrl.IndexOf ("#access_token=")).Replace ("#access_token=","");
				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl (accountType, isDefault, "",urlItemSplit , "", "", "", "", "");
				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}

				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();

			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		#endregion
		#region "bgwAddNewInstagramAct" 
		/// <summary>
		/// Pulls the token from the fragment in the same way as the Foursquare handler, and stores
		/// it as an Instagram account.
		/// </summary>
		private void bgwAddNewInstagramAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				var rawUrl =sender.ToString();

				var urlItemSplit = rawUrl.Substring (rawUrl.IndexOf ("#access_token="), rawUrl.Length-rawUrl.IndexOf ("#access_token=")).Replace ("#access_token=","");


				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl (accountType, isDefault, "",urlItemSplit , "", "", "", "", "");
				// When the new token is flagged default, an Instagram ACCOUNT row is also created
				// for the signed-in user, with every upload flag false, and the video tab is
				// reloaded. This happens before addUser runs.
				if(fc.defaultAccount){
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, "Instagram", "Instagram",false,"ACCOUNT",false,false,false,false,false,false,false,false,false,false,false,false,false,false,false);
					pbmMain.loadVideoTab(true);
				}
				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}

				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
			}catch(Exception ex){utilityFn.errorLogging (ex);}
		}
		#endregion
		#region "bgwAddNewGoogleDriveAct"
		/// <summary>
		/// sender is [access token, refresh token] from the Google Drive sign-in window. The pair
		/// is stored the same way as for Google Photos.
		/// </summary>
		private void bgwAddNewGoogleDriveAct_DoWork (object sender, DoWorkEventArgs e)
		{ 
			try{
				string[] arr =(string[])sender;

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl(accountType, isDefault,"",arr[0].ToString(), arr[1].ToString(), "", "","","");

				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}
							
				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
			}catch(Exception ex){utilityFn.errorLogging (ex);}
		}
		#endregion
		#region "bgwAddNewPhotobucketAct"
		/// <summary>
		/// Gets the user token from the shared Photobucket client. The sender string is read but
		/// not used further.
		/// </summary>
		private void bgwAddNewPhotobucketAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				var accessToken = sender.ToString();

				// Must run before the TokenCl below is built, because that code reads UserToken
				// from this client.
				staticGlobalConst1._photobucket.RequestUserToken ();

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				// Besides the token and secret, Photobucket stores the user name, subdomain and
				// home URL in the last three TokenCl fields.
				TokenCl fc = new TokenCl(accountType, isDefault, "",staticGlobalConst1._photobucket.UserToken.Token, staticGlobalConst1._photobucket.UserToken.TokenSecret, "",staticGlobalConst1._photobucket.UserToken.Username, staticGlobalConst1._photobucket.UserToken.Subdomain , staticGlobalConst1._photobucket.UserToken.UserHomeUrl);


			if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}


				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();

			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// sender is [access token, refresh token] from the YouTube sign-in window. The pair is
		/// stored the same way as for the other two-token services.
		/// </summary>
		private void bgwAddNewYoutubeAct_DoWork(object sender, DoWorkEventArgs e)
		{
			try {
				string[] arr =(string[])sender;

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl(accountType, isDefault,"",arr[0].ToString(), arr[1].ToString(), "", "","","");


				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}


				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();

			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		#endregion
		#region "bgwAddNewAmazonAct"
		/// <summary>
		/// sender is [access token, secret token] from the Amazon sign-in window. The secret goes
		/// into the fifth TokenCl argument, where the other services keep their refresh token.
		/// </summary>
		private void bgwAddNewAmazonAct_DoWork (object sender, DoWorkEventArgs e)
		{
			try{
				string[] arr =(string[])sender;

				var defaultEmailUser= staticGlobalConst1.pbmUserObj.getDefaultClass(tc);
				bool isDefault=defaultEmailUser == null ? true : false;

				TokenCl fc = new TokenCl(accountType, isDefault,"",arr[0].ToString(), arr[1].ToString(), "", "","","");

				if(!staticGlobalConst1.pbmUserObj.addUser (fc)){

					this.InvokeOnMainThread (() => {
						NSAlert.WithMessage("User <" + fc.userName + "> already added to DravoTia <"+fc.accountType+"> account.","OK","","",string.Empty).RunModal();
					});

				}

				pbmMain.bgwLoadAccountTab.RunWorkerAsync(accountType);
				bgW.RunWorkerAsync();
			}catch(Exception ex){utilityFn.errorLogging (ex);}
		}
		#endregion

		#region "facebook"
		/// <summary>
		/// Ends the Facebook sign-in. A null result, such as a closed window, does nothing.
		/// </summary>
		private void DisplayAppropriateMessage(Facebook.FacebookOAuthResult facebookOAuthResult)
		{
			try {			
				if (facebookOAuthResult == null)
				{
					return;
				}

				// On success it records two nurture events and then adds the account at once on
				// this thread.
				if (facebookOAuthResult.IsSuccess)
				{
					utilityFn.sendDataToNurture("", "Facebook");
					utilityFn.sendDataToNurture("", "ACCOUNTADDED");

					bgwAddNewFacebookAct_DoWork(facebookOAuthResult, null);


				}
				else
				{
					// On failure the service's error description is shown in a modal alert, and no
					// account is added.
					var viewFacebookMessageTextBlock = facebookOAuthResult.ErrorDescription;
					NSAlert.WithMessage(viewFacebookMessageTextBlock, "", "", "", string.Empty).RunModal();
				}

			}catch(Exception ex){
				utilityFn.errorLogging (ex);
			}

		}
		#endregion

		#region "send User to authentication"
		/// <summary>
		/// Sign-in for the Account tab's accounts window, which has no folder row of its own.
		/// </summary>
		public void addAccount(String accountTypeL)
		{
			// Both fields must be set before sign-in, because the per-service handlers read
			// accountType and tc rather than taking them as arguments.
			accountType = accountTypeL;
			tc = utilityFn.liTokenSearch(accountType);
			sendUserToAuthentication(accountType);
		}

		/// <summary>
		/// Opens the sign-in window for one service, waits for it to close, and on success runs
		/// that service's handler on this thread. The parameter hides the field of the same name,
		/// but both shown callers set the field to the same value first.
		/// </summary>
		private void sendUserToAuthentication(String accountType)
		{
			try {
				// Sign-in is refused while either upload worker is running, and the caller gets no
				// token. The checkbox path therefore ends with the box unchecked.
				if (pbmMain.bgwUploadPhoto.IsBusy || pbmMain.bgwUploadVideo.IsBusy) {
					NSAlert.WithMessage("Photo or Video Upload is under progress. You can't add Account while upload is in Progress", "OK", "", "", string.Empty).RunModal();
					return;
				}

				pbmActivity.insertActivity("add new account clicked > "+accountType);

				// A Mixpanel client made for this call. Successful sign-ins send an event named
				// after the service, keyed by the user's affiliate code.
				var mpNurture = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN", null, null);

				// The keys are upper case and compared exactly. A key with no case, such as
				// "MYCOMPUTER", matches nothing, so only the activity entry above is written.
				switch(accountType){
				case "FLICKR":
					{
						cswflickrController p = new cswflickrController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						// -1002 is AppKit's NSRunContinuesResponse, which RunModalSession returns
						// while the session is still running. Starting with that value makes the
						// loop run at least once.
						var response = (NSRunResponse)(-1002);

						// Each window follows the same modal pattern. The loop runs while the
						// window reports Running and the session says continue. It ends when the
						// window clears Running or stops the modal session.
						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// Checked only after EndModalSession, so the window is already gone when
						// the handler runs. The handler gets the whole window object to read the
						// frob from.
						if (p.authenticated) {
                            bgwAddNewFlickrAct_DoWork(p,null);

							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
					
						}
						break;
					}
				case "GOOGLEPHOTOS":
					{

						cswPicassaController p = new cswPicassaController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// The two tokens are copied into an array because the Google Photos
						// handler expects a string[] in sender.
						if (p.authenticated) {
				
							string[] arr = new string[2];
							arr[0] = p.accessToken;
							arr[1] = p.refreshToken;
							utilityFn.sendDataToNurture("", "GooglePhotos");
							utilityFn.sendDataToNurture("", "ACCOUNTADDED");
							bgwAddNewPicasaAct_DoWork(arr,null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
						
						}

						break;
					}
				case "SMUGMUG":
					{
						// Gets the shared manager so the request token made during sign-in is
						// available for the access-token exchange that follows.
						NSWSmugmugOauthLoginTempController p = new NSWSmugmugOauthLoginTempController(manager);

						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// The handler reads the verifier from staticGlobalConst1.RespSecret, where
						// the SmugMug sign-in window has to leave it.
						if (p.authenticated) {
                        
							// The token is added synchronously, as for the other services, so the
							// caller sees the account when this returns.
							bgwAddNewSmugmugAct_DoWork(null, null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
						
						}
						break;
					}
				case "SKYDRIVE":
					{
						cwcSkydriveController p = new cwcSkydriveController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {
						
                        
						// Passes the OneDrive redirect URL, from which the handler cuts the code.
						bgwAddNewSkydriveAct_DoWork(p.urlToPass, null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
					
						}
						break;
					}
				case "DROPBOX":
					{
						NSWdropboxLoginController p = new NSWdropboxLoginController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// Box and Dropbox differ from the rest: Dropbox sends its code in
						// e.Argument, and Box shows an alert when sign-in fails.
						if (p.authenticated) {
							var verificationCode = p.verificationCode;
                     
						// The verification code goes through e.Argument, the only thing this
						// handler reads; it runs synchronously like the other services.
						bgwAddNewDropboxAct_DoWork(null, new DoWorkEventArgs(verificationCode));
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
						}
						break;
					}
				case "BOX":
					{
						// The authorization URL is built with the redirect address the Box window
						// watches for. The window then returns the redirected URL in urlToPass.
						var tempResultForMac = staticGlobalConst1.boxTokenProvider.GetAuthorizationUrl ("https://www.photobackup.example");
						NSWboxLoginController p = new NSWboxLoginController(this, pbmMain, tempResultForMac);
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {
							utilityFn.sendDataToNurture("", "Box");
							utilityFn.sendDataToNurture("", "ACCOUNTADDED");
							bgwAddNewBoxAct_DoWork(p.urlToPass, null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },

							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
						} else {
							NSAlert.WithMessage("Box not authenticated", "OK", "", "", string.Empty).RunModal();
						}

						break;
					}
				case "FACEBOOK":
					{
						cswFacebookController p = new cswFacebookController(new Facebook.FacebookClient(), staticGlobalConst1._FacebookAppId, staticGlobalConst1._FacebookExtendedPermissions);
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// The result is handled whether or not sign-in worked, and the Mixpanel
						// event below is sent in both cases.
						DisplayAppropriateMessage	(p.FacebookOAuthResult);	
						var eventProperties = new Dictionary<string, object> {
							{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
						};

						mpNurture.Track (accountType.ToUpper (), eventProperties);
						break;
					}
				case "FOURSQUARE":
					{
				
                        // Foursquare's implicit flow, with response_type=token, returns the token
                        // in the redirect fragment that the handler parses.
                        objTemp = new cswFoursquareController("https://foursquare.com/oauth2/authenticate?client_id=YOUR_FOURSQUARE_CLIENT_ID&response_type=token&redirect_uri=https://www.appvendor.example/dummy");
						var b = NSApplication.SharedApplication.BeginModalSession(objTemp.Window);
						var response = (NSRunResponse)(-1002);

						while (objTemp.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (objTemp.authenticated) {

                            bgwAddNewFoursquareAct_DoWork(objTemp.urlToPass,null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
				
						} 
						break;
					}
				case "INSTAGRAM":
					{
						cswInstagramController p = new cswInstagramController("https://instagram.com/oauth/authorize/?client_id=YOUR_INSTAGRAM_CLIENT_ID&redirect_uri=https://www.photobackup.example/dummy&response_type=token");
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {

                            bgwAddNewInstagramAct_DoWork(p.urlToPass,null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
				
						} 
						break;
					}
				case "GOOGLEDRIVE":
					{
						// Gets this control and the main window. The empty string is its third
						// constructor argument.
						cswGoogleDriveController p = new cswGoogleDriveController (this,pbmMain, "");
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {

							string[] arr = new string[2];
							arr[0] = p.accessToken;
							arr[1] = p.refreshToken;
							utilityFn.sendDataToNurture("", "Google Drive");
							utilityFn.sendDataToNurture("", "ACCOUNTADDED");
							bgwAddNewGoogleDriveAct_DoWork(arr,null);
							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							// The event name here is "GOOGLE DRIVE", with a space, not the
							// GOOGLEDRIVE key used elsewhere.
							mpNurture.Track ("Google Drive".ToUpper (), eventProperties);
						} 
						break;

					}
				case "PHOTOBUCKET":
					{
						cswPhotobucketController p = new cswPhotobucketController (this,pbmMain);
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {
							// Photobucket, YouTube and pCloud send no Mixpanel event after
							// sign-in.
							bgwAddNewPhotobucketAct_DoWork(p.accessToken,null);

						}
						break;
					}
				case "YOUTUBE":
					{
						youtubeLoginController p = new youtubeLoginController(this,pbmMain);
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {
							string[] arr = new string[2];
							arr[0] = p.accessToken;
							arr[1] = p.refreshToken;
							utilityFn.sendDataToNurture("", "Youtube");
							utilityFn.sendDataToNurture("", "ACCOUNTADDED");
							bgwAddNewYoutubeAct_DoWork(arr,null);
						}
						break;
					}
				case "AMAZON":
					{
						amazonLoginController p = new amazonLoginController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						if (p.authenticated) {
							string[] arr = new string[2];
							arr[0] = p.accessToken;
							arr[1] = p.secretToken;
							utilityFn.sendDataToNurture("", "Amazon");
							utilityFn.sendDataToNurture("", "ACCOUNTADDED");
							bgwAddNewAmazonAct_DoWork(arr,null);

							var eventProperties = new Dictionary<string, object> {
								{ "distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode },
							};

							mpNurture.Track (accountType.ToUpper (), eventProperties);
						}
						break;
					}
				case "PCLOUD":
					{
						pcloudLoginController p = new pcloudLoginController();
						var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
						var response = (NSRunResponse)(-1002);

						while (p.Running &&((int)response) ==(-1002))
						{
							response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
							NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession (b);
						// pCloud returns its token in the fragment, as Foursquare does.
						if (p.authenticated) {
							bgwAddNewFoursquareAct_DoWork(p.urlToPass,null);
						}
						break;
					}
				}
			}//try
			catch(Exception ex){
				// Failures here are not shown to the user. The caller goes on with whatever token
				// count it finds afterwards.
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + (ex.StackTrace).ToString());
				if (staticGlobalConst1.exceptionFlag && staticGlobalConst1.logInfoWarnError)
				{
					staticGlobalConst1.log.Error (ex.ToString ());
				}
			}
		} //function sendusertoauthen


		#endregion

		#region "nspbRemoveFolder_Click"
		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal: "O'Neil" becomes
		/// "O''Neil". Convert.ToString turns null into an empty string.
		/// </summary>
		private static string escapeSqlText(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Asks for confirmation and then deletes the row's records: its path, subfolder and
		/// visibility entries, plus the stored URLs for an account row. It then reloads the
		/// matching tab and removes this view from its parent.
		/// </summary>
		private void pbRemoveFolder_Click (NSObject sender)
		{
			bool bIsYesSelected = false;
            try
            {
				
				var alert1 = new NSAlert();
				alert1.AddButton("OK");
				alert1.AddButton("Cancel");
				NSAlertButtonReturn feedback;
				// Folder and file rows are named by defaultFolder, and account rows by fullPath.
				if (path.FileFolderAccount != "ACCOUNT") {
					alert1.MessageText = "Do you want to remove this folder <" + path.defaultFolder + "> ?";
					feedback = (NSAlertButtonReturn)(long)alert1.RunModal();
				} else {
					alert1.MessageText = "Do you want to remove this account <" + path.fullPath + "> ?";
					feedback = (NSAlertButtonReturn)(long)alert1.RunModal();
				}
				// OK was added first, so it maps to NSAlertButtonReturn.First. Any other return
				// leaves the flag false and nothing is deleted.
				switch (feedback)
				{
				case NSAlertButtonReturn.First:
					Console.WriteLine ("YES");
					bIsYesSelected = true;
					break;
				case NSAlertButtonReturn.Second:
					Console.WriteLine ("No");
					bIsYesSelected = false;

					break;
				}
				if (bIsYesSelected) {

					// Three deletes are sent as one batch, all keyed by the row id, so the path
					// row and its child rows go together.
					var qry = "delete FROM lPathPhoto WHERE lpathPhotoId = " + path.lPathPhotoId + " ; " + "delete FROM lPathSubfolderPhoto WHERE lpathPhotoId = " + path.lPathPhotoId + " ; " + "delete FROM lVisibility WHERE lpathPhotoId = " + path.lPathPhotoId;
					// Removing a photo-library path sets the shared doNotShowSelectEvent flag
					// before the delete. The flag is not reset here.
					if (path.fullPath.Contains (".photolibrary") || path.fullPath.Contains (".migratedphotolibrary")) {
						staticGlobalConst1.doNotShowSelectEvent = true;
					}

					pbmSqliteHelper.insertDeleteUpdateQuery (qry);

					if (path.FileFolderAccount == "ACCOUNT") {
                    // Deletes the stored URLs for this user, service and default account id. Each
                    // value is escaped because it sits inside quotes.
                    pbmSqliteHelper.insertDeleteUpdateQuery("delete from pbmHttpUrl WHERE pbmUserEmail ='" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + escapeSqlText(utilityFn.getDefaultUserId(path.fullPath)) + "' AND accountType ='" + escapeSqlText(path.fullPath.ToUpper()) + "'");
                   
					}

					// Reloads first, then detaches this view, then relays out the tab. The photo
					// tab is reloaded with true, and the migrate and video tabs with false.
					if (path.FileFolderAccount == "ACCOUNT") {
						pbmMain.loadMigrateTab(false);
						this.View.RemoveFromSuperview();
						pbmMain.layoutMigrate();
					} else if (path.photoOrVideo) {
						pbmMain.loadPhotoTab(true);
						this.View.RemoveFromSuperview();
						pbmMain.layoutPhoto ();
					} else {
						pbmMain.loadVideoTab(false);
						this.View.RemoveFromSuperview();
						pbmMain.layoutVideo();
					}
				}//if bIsYesSelected
			}//try
			catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
		}
		#endregion

		#region "nspbSubfolder_Click"
		/// <summary>
		/// Only writes an activity entry. The subfolder flags are changed by nspbSubfolder_click.
		/// </summary>
		private void pbSubfolder_Click(Object sender, EventArgs e)
		{
            try
            {
			pbmActivity.insertActivity("subfolder selection clicked");
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
		} //nspbSubfolder_Click
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Like the other checkbox actions below, it forwards to the shared handler, which uses the
		/// sender's Title to pick the service.
		/// </summary>
		partial void chkbxAmazonAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void chkbxpcloudaction (Foundation.NSObject sender)
		{
			try {
			chkbxFlickr_CheckedChanged (sender);
			}
			catch (Exception ex) {
				Console.WriteLine (ex.ToString ());
			}
		}

		partial void chkbxYoutubeAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		/// <summary>
		/// Opens the album chooser for this row in a modal session and blocks until it closes.
		/// </summary>
		partial void chooseGPClick (Foundation.NSObject sender)
		{
            try
            {
			chooseGPalbumsController p = new chooseGPalbumsController(this.path, pbmMain);
			var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
			var response = (NSRunResponse)(-1002);

			while (p.Running &&((int)response) ==(-1002))
			{
				response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
				NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession (b);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
		}

		/// <summary>
		/// Opens the row's path with the system's process start. Any failure is ignored.
		/// </summary>
		partial void fldrTextClick (Foundation.NSObject sender)
		{
			try {
				System.Diagnostics.Process.Start(this.path.fullPath);
			} catch (Exception) {}
		}

		partial void nschkbxBoxAction (Foundation.NSObject sender)
		{
			try {
				chkbxFlickr_CheckedChanged (sender);
			} catch(Exception ex) {
				Console.WriteLine (ex.ToString ());
			}
		}

		partial void nschkbxDropboxAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxFacebookAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxFlickrAction (Foundation.NSObject sender)
		{
			try {
			chkbxFlickr_CheckedChanged (sender);
			}
			catch (Exception) {
				
			}
		}

		partial void nschkbxGDriveAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxMycomputerAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxPicasaAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxSkydriveAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nschkbxSmugmugAction (Foundation.NSObject sender)
		{
			chkbxFlickr_CheckedChanged (sender);
		}

		partial void nspbRemoveFolder (Foundation.NSObject sender)
		{
			try {
			Console.WriteLine ("remove folder clicked");
			pbRemoveFolder_Click (sender);
		}
		catch (Exception ex) {
			Console.WriteLine (ex.ToString ());
		}
		}

		/// <summary>
		/// Asks whether subfolders should be included. Either answer first clears the subfolder
		/// rows and both flags. OK then sets both flags to 1. The tab is reloaded with true in both
		/// cases.
		/// </summary>
		partial void nspbSubfolder_click (Foundation.NSObject sender)
		{
			try {
				bool bIsYesSelected = false;


				var alert1 = new NSAlert ();
				alert1.AddButton ("OK");
				alert1.AddButton ("Cancel");
				alert1.MessageText = "Would you like to add sub-folders too for the upload?";
				NSAlertButtonReturn feedback = (NSAlertButtonReturn)(long)alert1.RunModal ();
				
				switch (feedback)
				{
				case NSAlertButtonReturn.First:
					Console.WriteLine ("YES");
					bIsYesSelected = true;
					break;
				case NSAlertButtonReturn.Second:
					Console.WriteLine ("No");
					bIsYesSelected = false;

					break;
				}
				if (bIsYesSelected) {

					pbSubfolder_Click (null, null);
					// The id is quoted here, unlike the other statements in this class. SQLite's
					// type affinity still matches it against a numeric column.
					var qry = "delete from lPathSubfolderPhoto where lPathPhotoId = '" + path.lPathPhotoId + "'";
					qry += " ;  UPDATE lPathPhoto set uploadSubFolders = '0', autoAddSubfolder ='0' WHERE lpathPhotoId = '" + path.lPathPhotoId + "'";
					pbmSqliteHelper.insertDeleteUpdateQuery (qry);

					// Runs as a separate statement after the reset, so an OK leaves
					// uploadSubFolders and autoAddSubfolder at 1 with no leftover subfolder rows.
					qry = " UPDATE lPathPhoto set uploadSubFolders = '1', autoAddSubfolder = '1' WHERE lpathPhotoId = '" + path.lPathPhotoId + "'";
					pbmSqliteHelper.insertDeleteUpdateQuery (qry);

					if (path.photoOrVideo) {
						pbmMain.loadPhotoTab (true);
					} else {
						pbmMain.loadVideoTab (true);
					}

				} else {
					// On Cancel the reset is the final state: subfolders are off and any stored
					// subfolder selection is gone.
					var qry = "delete from lPathSubfolderPhoto where lPathPhotoId = '" + path.lPathPhotoId + "'";
					qry += " ;  UPDATE lPathPhoto set uploadSubFolders = '0', autoAddSubfolder ='0' WHERE lpathPhotoId = '" + path.lPathPhotoId + "'";
					pbmSqliteHelper.insertDeleteUpdateQuery (qry);
					if (path.photoOrVideo) {
						pbmMain.loadPhotoTab (true);
					} else {
						pbmMain.loadVideoTab (true);
					}
				}
			}//try
			catch(Exception ex){
				utilityFn.errorLogging (ex);
			}
			Console.WriteLine ("subfolder clicked");
		}

		/// <summary>
		/// On OK, gives the row a new session value so that everything in it is uploaded again,
		/// then reloads the matching tab with false.
		/// </summary>
		partial void pbBackupAgain_Click (Foundation.NSObject sender)
		{
			try {
				
				var bIsYesSelected = false;


				var alert1 = new NSAlert ();
				alert1.AddButton ("OK");
				alert1.AddButton ("Cancel");
				alert1.MessageText = "DravoTia will upload all photos (and or videos) from this folder from start. Do you still want to Proceed?";
				NSAlertButtonReturn feedback = (NSAlertButtonReturn)(long)alert1.RunModal ();
				switch (feedback)
				{
				case NSAlertButtonReturn.First:
					Console.WriteLine ("YES");
					bIsYesSelected = true;
					break;
				case NSAlertButtonReturn.Second:
					Console.WriteLine ("No");
					bIsYesSelected = false;

					break;
				}
				if (bIsYesSelected) {
					// A new GUID each time, so two confirmations never store the same
					// sessionVariable.
					Guid g = Guid.NewGuid ();

					var qry = "update lPathPhoto SET sessionVariable = '" + g.ToString() + "' WHERE lPathPhotoId ='" + path.lPathPhotoId + "'";
					pbmSqliteHelper.insertDeleteUpdateQuery (qry);

					if (path.FileFolderAccount == "ACCOUNT") {
						pbmMain.loadMigrateTab(false);
					} else if (path.photoOrVideo) {

						pbmMain.loadPhotoTab(false);
					} else {
						pbmMain.loadVideoTab(false);
					}
				} //if yessselected
			}//try
			catch(Exception ex){
				utilityFn.errorLogging (ex);
			} 

		}

		/// <summary>
		/// Same as fldrTextClick, for the folder icon: it opens fullPath and ignores any failure.
		/// </summary>
		partial void pbFolderIconClicked (Foundation.NSObject sender)
		{
			try {
				System.Diagnostics.Process.Start(this.path.fullPath);
			} catch (Exception) {}
		}

		/// <summary>
		/// Opens the visibility window for this row, passing whether it is a photo or video row,
		/// and blocks in a modal session until the window closes.
		/// </summary>
		partial void pbmVisibilityAction (Foundation.NSObject sender)
		{
			try {
			PbmVisibilityWindowController p = new PbmVisibilityWindowController(this.path, pbmMain, path.photoOrVideo);
			var b = NSApplication.SharedApplication.BeginModalSession(p.Window);
			var response = (NSRunResponse)(-1002);

			while (p.Running &&((int)response) ==(-1002))
			{
				response = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession (b);
				NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession (b);
			}
			catch (Exception ex) {
				Console.WriteLine (ex.ToString ());
			}
		}
	}
}
