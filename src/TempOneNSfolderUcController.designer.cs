using Foundation;

namespace DravoTia
{
	[Register ("TempOneNSfolderUcController")]
	partial class TempOneNSfolderUcController
	{
		[Outlet]
		AppKit.NSButton chkbxAmazon { get; set; }

		[Outlet]
		AppKit.NSButton chkbxpcloud { get; set; }

		[Outlet]
		AppKit.NSButton chkbxYoutube { get; set; }

		[Outlet]
		AppKit.NSButton chooseGPOutlet { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxBox { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxDropbox { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxFacebook { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxFlickr { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxGoogleDrive { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxMycomputer { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxPhotobucket { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxPicasa { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxSkydrive { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxSmugmug { get; set; }

		[Outlet]
		AppKit.NSTextField nslblActualName { get; set; }

		[Outlet]
		AppKit.NSTextField nslblFolderName { get; set; }

		[Outlet]
		AppKit.NSTextField nslblName { get; set; }

		[Outlet]
		AppKit.NSImageView nspbFolder { get; set; }

		[Outlet]
		AppKit.NSButton nspbStats { get; set; }

		[Outlet]
		AppKit.NSButton nspbSubfolder { get; set; }

		[Outlet]
		AppKit.NSButton nspbUser { get; set; }

		[Outlet]
		AppKit.NSButton pbRemoveFolderOutlet { get; set; }

		[Action ("chkbxAmazonAction:")]
		partial void chkbxAmazonAction (Foundation.NSObject sender);

		[Action ("chkbxpcloudaction:")]
		partial void chkbxpcloudaction (Foundation.NSObject sender);

		[Action ("chkbxYoutubeAction:")]
		partial void chkbxYoutubeAction (Foundation.NSObject sender);

		[Action ("chooseGPClick:")]
		partial void chooseGPClick (Foundation.NSObject sender);

		[Action ("fldrTextClick:")]
		partial void fldrTextClick (Foundation.NSObject sender);

		[Action ("nschkbxBoxAction:")]
		partial void nschkbxBoxAction (Foundation.NSObject sender);

		[Action ("nschkbxDropboxAction:")]
		partial void nschkbxDropboxAction (Foundation.NSObject sender);

		[Action ("nschkbxFacebookAction:")]
		partial void nschkbxFacebookAction (Foundation.NSObject sender);

		[Action ("nschkbxFlickrAction:")]
		partial void nschkbxFlickrAction (Foundation.NSObject sender);

		[Action ("nschkbxGDriveAction:")]
		partial void nschkbxGDriveAction (Foundation.NSObject sender);

		[Action ("nschkbxMycomputerAction:")]
		partial void nschkbxMycomputerAction (Foundation.NSObject sender);

		[Action ("nschkbxPicasaAction:")]
		partial void nschkbxPicasaAction (Foundation.NSObject sender);

		[Action ("nschkbxSkydriveAction:")]
		partial void nschkbxSkydriveAction (Foundation.NSObject sender);

		[Action ("nschkbxSmugmugAction:")]
		partial void nschkbxSmugmugAction (Foundation.NSObject sender);

		[Action ("nspbRemoveFolder:")]
		partial void nspbRemoveFolder (Foundation.NSObject sender);

		[Action ("nspbSubfolder_click:")]
		partial void nspbSubfolder_click (Foundation.NSObject sender);

		[Action ("pbBackupAgain_Click:")]
		partial void pbBackupAgain_Click (Foundation.NSObject sender);

		[Action ("pbFolderIconClicked:")]
		partial void pbFolderIconClicked (Foundation.NSObject sender);

		[Action ("pbmVisibilityAction:")]
		partial void pbmVisibilityAction (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (chkbxAmazon != null) {
				chkbxAmazon.Dispose ();
				chkbxAmazon = null;
			}

			if (chkbxYoutube != null) {
				chkbxYoutube.Dispose ();
				chkbxYoutube = null;
			}

			if (chooseGPOutlet != null) {
				chooseGPOutlet.Dispose ();
				chooseGPOutlet = null;
			}

			if (nschkbxBox != null) {
				nschkbxBox.Dispose ();
				nschkbxBox = null;
			}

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

			if (nschkbxGoogleDrive != null) {
				nschkbxGoogleDrive.Dispose ();
				nschkbxGoogleDrive = null;
			}

			if (nschkbxMycomputer != null) {
				nschkbxMycomputer.Dispose ();
				nschkbxMycomputer = null;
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

			if (nslblActualName != null) {
				nslblActualName.Dispose ();
				nslblActualName = null;
			}

			if (nslblFolderName != null) {
				nslblFolderName.Dispose ();
				nslblFolderName = null;
			}

			if (nslblName != null) {
				nslblName.Dispose ();
				nslblName = null;
			}

			if (nspbFolder != null) {
				nspbFolder.Dispose ();
				nspbFolder = null;
			}

			if (nspbStats != null) {
				nspbStats.Dispose ();
				nspbStats = null;
			}

			if (nspbSubfolder != null) {
				nspbSubfolder.Dispose ();
				nspbSubfolder = null;
			}

			if (nspbUser != null) {
				nspbUser.Dispose ();
				nspbUser = null;
			}

			if (pbRemoveFolderOutlet != null) {
				pbRemoveFolderOutlet.Dispose ();
				pbRemoveFolderOutlet = null;
			}

			if (chkbxpcloud != null) {
				chkbxpcloud.Dispose ();
				chkbxpcloud = null;
			}
		}
	}
}
