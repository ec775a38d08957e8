/*
 * Declares the state and Interface Builder bindings of the main window controller and implements
 * the one action that switches the window to the account panel. The class derives from
 * NSWindowController and is registered with the Objective-C runtime as "MainWindowController", so
 * the nib or storyboard can instantiate it by that name and fill its outlets. Its fields hold
 * per-service account and dedupe controllers, background workers, upload threads, wait handles and
 * file lists. Accounttab is the only logic here. It first calls makeInvisible, then makeVisible on
 * nspnlAccount, and then resets all six tab button images so that only the account button shows
 * its active image.
 */
using System;
using System.IO;
using Foundation;
using AppKit;
using System.Threading;
using System.Collections.Generic;
using System.Web;

using System.ComponentModel;
using RestSharp;


using System.Security.Cryptography;

using Dropbox.Api;
using Newtonsoft.Json.Linq;

using AppKit;
using Newtonsoft.Json;
using Mono.Data.Sqlite;
using CoreGraphics;

using Google.GData.Client;

using Google.GData.Photos;

using CoreImage;
using CoreFoundation;

using Facebook;

using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.S3.Util;

using System.Data.Linq;
using TagLib;
using TagLib.Image;
using System.Dynamic;
using File = System.IO.File;

using System.Net.Http;
using System.Net.Http.Headers;

using System.Data.Linq.Mapping;

using ExifLib;
using NLog;
using Google.Apis.Drive.v2;

namespace DravoTia
{
	[Register("MainWindowController")]
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Static logger obtained by the name "SignUp". It is created once when the type
		/// initializes and is shared by every controller instance. Its targets and levels come from
		/// the NLog configuration, not from this class.
		/// </summary>
		public static NLog.Logger Registerlogger = NLog.LogManager.GetLogger("SignUp");
		/// <summary>
		/// Static logger for the name "SignIn". Like Registerlogger, it is shared across instances
		/// and configured through NLog.
		/// </summary>
		public static NLog.Logger SignInlogger = NLog.LogManager.GetLogger("SignIn");

		/// <summary>
		/// These public data source fields stay null until something assigns them. Code that reads
		/// them before that gets a NullReferenceException.
		/// </summary>
		public CountryDataSource c;
		public CountryDataSource c2;
		public CountryDataSource1 c1;
		learnPbmChatController learn;
		public string datetimeNow;
		/// <summary>
		/// Because this is a const, its value is inlined at every use and cannot change at run
		/// time.
		/// </summary>
		const float SEPARATION = 2f;

		/// <summary>
		/// Each service has its own NSucAccountController field, so each service keeps a separate
		/// instance. All fourteen start null.
		/// </summary>
		NSucAccountController flickrTemp;
		NSucAccountController picasaTemp;
		NSucAccountController SmugmugTemp;
		NSucAccountController SkydriveTemp;
		NSucAccountController DropboxTemp;
		NSucAccountController BoxTemp;
		NSucAccountController PhotobucketTemp;
		NSucAccountController FacebookTemp;
		NSucAccountController GoogleDriveTemp;
		NSucAccountController FoursquareTemp;
		NSucAccountController InstagramTemp;
		NSucAccountController YouTubeTemp;
		NSucAccountController AmazonTemp;
		NSucAccountController pCloudTemp;

		/// <summary>
		/// Only four services have a dedupe controller field. Any other service has no slot here.
		/// </summary>
		NSUcPbmDedupeController flickrDedupe;
		NSUcPbmDedupeController picasaDedupe;
		NSUcPbmDedupeController smugmugDedupe;
		NSUcPbmDedupeController facebookDedupe;

		/// <summary>
		/// All four views are declared in one statement and share the NSView type. Each is null
		/// until assigned.
		/// </summary>
		NSView docView, docView1, docView2, docView3;

		NSObject obj1, obj2, obj3;

		#region Fields

		/// <summary>
		/// The menu and status item are kept as fields so they stay referenced for as long as the
		/// controller lives.
		/// </summary>
		NSMenu nsMenuTemp;
		NSStatusItem statusItmTemp;

		#region "Workers"

		/// <summary>
		/// The public workers can be started, cancelled or given handlers by other objects, while
		/// the private ones are reachable only inside this class. A BackgroundWorker runs DoWork on
		/// a thread-pool thread. It raises ProgressChanged and RunWorkerCompleted on the
		/// synchronization context captured when RunWorkerAsync was called.
		/// </summary>
		public BackgroundWorker bgwMigrate;
		BackgroundWorker bgwCheckUpdate;
		public BackgroundWorker bgwUploadVideo;
		public BackgroundWorker bgwUploadPhoto;
		public BackgroundWorker bgwDedupe;
		BackgroundWorker bgwPbmStart;
		BackgroundWorker bgwLogin;
		BackgroundWorker bgwLoadPhotoTab;
		BackgroundWorker bgwLoadMigrateTab;
		BackgroundWorker bgwLoadVideoTab;

		/// <summary>
		/// There is one loader worker per service, so loading one service does not block another.
		/// Calling RunWorkerAsync on a worker that is already busy throws
		/// InvalidOperationException.
		/// </summary>
		public BackgroundWorker bgwLoadFlickr;
		public BackgroundWorker bgwLoadPicasa;
		public BackgroundWorker bgwLoadSmugmug;
		public BackgroundWorker bgwLoadSkydrive;
		public BackgroundWorker bgwLoadDropbox;
		public BackgroundWorker bgwLoadBox;
		public BackgroundWorker bgwLoadGoogleDrive;
		public BackgroundWorker bgwLoadFacebook;
		public BackgroundWorker bgwLoadFoursquare;
		public BackgroundWorker bgwLoadInstagram;
		BackgroundWorker bgwLoadDedupeTab;
		BackgroundWorker bgwShowFolderTree;
		public BackgroundWorker bgwLoadHttpUrls;
		public BackgroundWorker bgwLoadAccountTab;

		/// <summary>
		/// These two workers are public like the loader workers, so their handlers can be attached
		/// from outside the class.
		/// </summary>
		public BackgroundWorker bgwResetPwd;
		public BackgroundWorker bgwActivityMail;

		/// <summary>
		/// Each upload kind has its own public Thread field. Each field is null until a thread is
		/// created and assigned.
		/// </summary>
		public Thread photoUploadThread; 
		public Thread videoUploadThread; 
		public Thread migrateUploadThread; 

		#endregion
		/// <summary>
		/// Defaults to false until assigned.
		/// </summary>
		bool minimized;
		/// <summary>
		/// Both dictionaries map a long key to a string and are null until created. A lookup with a
		/// missing key through the indexer throws KeyNotFoundException, while TryGetValue returns
		/// false.
		/// </summary>
		Dictionary<long, string> diUploadInterval, diMaxUploadCount;
		/// <summary>
		/// These counters are static, so every instance reads and writes the same value. Both start
		/// at 0.
		/// </summary>
		public static int forwardcount;
		public static int backwardcount;
		/// <summary>
		/// Holds a MediaLibrary framework library object, which is null until assigned.
		/// </summary>
		MediaLibrary.MLMediaLibrary mediaLibrary;
		private TempOneNSfolderUcController objFolder;
		/// <summary>
		/// As a struct, dtN holds DateTime.MinValue until it is assigned.
		/// </summary>
		DateTime dtN;

		/// <summary>
		/// The lists are public and null until assigned.
		/// </summary>
		public List<pbmFiles> liFilesPhotoTemp;
		public List<pbmFiles> liFilesVideoTemp;

		/// <summary>
		/// Each handle is constructed signaled. The first WaitOne therefore returns at once and
		/// resets the handle, and a second WaitOne blocks until Set is called. For example, WaitOne
		/// returns immediately, the next WaitOne waits, and after one Set exactly one waiting
		/// thread is released before the handle resets again.
		/// </summary>
		public AutoResetEvent stopWaitHandlePhotoThreaded = new AutoResetEvent(true);
		public AutoResetEvent stopWaitHandlePhoto = new AutoResetEvent(true);
		public AutoResetEvent stopWaitHandleVideo = new AutoResetEvent(true);
		public AutoResetEvent stopWaitHandleMigrate = new AutoResetEvent(true);

		private NSUcPbmDedupeController objDedupe;

		#endregion
		#region Outlets
		/// <summary>
		/// Outlet properties are filled by the runtime when the window's interface file loads.
		/// Until then they are null, so touching them earlier throws a NullReferenceException.
		/// </summary>
		[Outlet]
		AppKit.NSButton accountUpgradebtn { get; set; }





		[Outlet]
		AppKit.NSBox accupdatebox { get; set; }

		[Outlet]
		AppKit.NSButton assoacbtn { get; set; }

		[Outlet]
		AppKit.NSButton assophoto { get; set; }

		[Outlet]
		AppKit.NSButton assovideo { get; set; }

		[Outlet]
		AppKit.NSButton backbtn { get; set; }

		[Outlet]
		AppKit.NSTextField backupPhoto { get; set; }

		[Outlet]
		AppKit.NSTextField backupVideo { get; set; }

		[Outlet]
		AppKit.NSBox boxmigration { get; set; }

		[Outlet]
		AppKit.NSBox boxphoto { get; set; }

		[Outlet]
		AppKit.NSBox boxvideo { get; set; }

		[Outlet]
		AppKit.NSButton btnAccount { get; set; }
		[Outlet]

		AppKit.NSButton btnDedupe { get; set; }
		[Outlet]

		AppKit.NSButton btnDedupeAccount { get; set; }
		[Outlet]

		AppKit.NSButton btnDedupeFolder { get; set; }
		[Outlet]

		AppKit.NSButton btnDedupeup { get; set; }
		[Outlet]

		AppKit.NSButton btnMigrate { get; set; }

		[Outlet]
		AppKit.NSButton btnMigrateMan { get; set; }

		[Outlet]
		AppKit.NSButton btnmigrateUpgrade { get; set; }




		[Outlet]
		AppKit.NSButton btnPhoto { get; set; }

		[Outlet]
		AppKit.NSButton btnPhotoGoPremium { get; set; }

		[Outlet]
		AppKit.NSButton btnPhotosLib { get; set; }

		[Outlet]
		AppKit.NSButton btnPhotosVideo { get; set; }

		[Outlet]
		AppKit.NSButton btnSettings { get; set; }

		[Outlet]
		AppKit.NSButton btnTrailProPhoto { get; set; }

		[Outlet]
		AppKit.NSButton btnVideo { get; set; }

		[Outlet]
		AppKit.NSButton btnVideoup { get; set; }

		[Outlet]
		AppKit.NSTextField choosededupe { get; set; }

		[Outlet]
		AppKit.NSTextField choosemigrate { get; set; }

		[Outlet]
		AppKit.NSTextField choosephoto { get; set; }

		[Outlet]
		AppKit.NSTextField choosevideo { get; set; }

		[Outlet]
		AppKit.NSTextField cldedupephoto { get; set; }

		[Outlet]
		AppKit.NSView csvpnlLogin { get; set; }

		[Outlet]
		AppKit.NSView cswVideopanel { get; set; }

		[Outlet]
		AppKit.NSView dedupecstm { get; set; }
		[Outlet]

		AppKit.NSTextField dedupeGopremium { get; set; }

		[Outlet]
		AppKit.NSTextField dedupeinvitetxt { get; set; }

		[Outlet]
		AppKit.NSMatrix deduperadio { get; set; }

		[Outlet]
		AppKit.NSScrollView dedupescroll { get; set; }

		[Outlet]
		AppKit.NSTextField discuss { get; set; }

		[Outlet]
		AppKit.NSBox errorbox { get; set; }

		[Outlet]
		AppKit.NSView flpMigrate { get; set; }

		[Outlet]
		AppKit.NSImageView imageBusyNeed { get; set; }

		[Outlet]
		AppKit.NSButton imgTrProD { get; set; }

		[Outlet]
		AppKit.NSButton imgTrProM { get; set; }

		[Outlet]
		AppKit.NSButton imgTrProP { get; set; }

		[Outlet]
		AppKit.NSButton imgTrProV { get; set; }

		[Outlet]
		AppKit.NSTextField interneterror { get; set; }
		[Outlet]

		AppKit.NSButton iphotobtn { get; set; }

		[Outlet]
		AppKit.NSButton iphotoVideo { get; set; }

		[Outlet]
		AppKit.NSTextField lbarPbarDedupe { get; set; }

		[Outlet]
		AppKit.NSTextField lblMycomputerSavePath { get; set; }

		/// <summary>
		/// Although it is named like a label, this outlet is an NSSecureTextField, so its text is
		/// shown masked.
		/// </summary>
		[Outlet]
		AppKit.NSSecureTextField lblTest { get; set; }

		[Outlet]
		AppKit.NSTextField lblTrProD { get; set; }

		[Outlet]
		AppKit.NSTextField lblTrProM { get; set; }

		[Outlet]
		AppKit.NSTextField lblTrProP { get; set; }

		[Outlet]
		AppKit.NSTextField lblTrProV { get; set; }

		[Outlet]
		AppKit.NSBox linephoto { get; set; }

		[Outlet]
		AppKit.NSBox linevideo { get; set; }

		[Outlet]
		AppKit.NSTextField lnkForum { get; set; }

		[Outlet]
		AppKit.NSTextField lnkdravotia { get; set; }

		[Outlet]
		AppKit.NSTextField lnkteam { get; set; }

		[Outlet]
		AppKit.NSView loginView { get; set; }
		[Outlet]

		AppKit.NSTextField migrateGoPremium { get; set; }

		[Outlet]
		AppKit.NSTextField migrateinvitetxt { get; set; }

		[Outlet]
		AppKit.NSScrollView migratescroll { get; set; }

		[Outlet]
		AppKit.NSPopover myaccpop { get; set; }

		[Outlet]
		AppKit.NSBox mybusybox { get; set; }

		[Outlet]
		AppKit.NSView mynsvtemp2 { get; set; }

		[Outlet]
		AppKit.NSTextField needhelp { get; set; }

		/// <summary>
		/// These checkbox outlets report their setting through State, which is on or off for a
		/// two-state button.
		/// </summary>
		[Outlet]
		AppKit.NSButton nschkboxactualupload { get; set; }
        
		[Outlet]
		AppKit.NSButton nschkboxreupload { get; set; }

		[Outlet]
		AppKit.NSButton nschkboxsuperfastupload { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxAllowDupulicate { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxBackupAgain { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxLoadOnStartup { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxRetryFailedUpload { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxUploadLimit { get; set; }

		[Outlet]
		AppKit.NSButton nschkbxUploadWhenIdle { get; set; }

		/// <summary>
		/// The combo boxes give their selection through SelectedIndex, which is -1 when nothing is
		/// selected, or through StringValue.
		/// </summary>
		[Outlet]
		AppKit.NSComboBox nscmbxKbpsOrMbps { get; set; }

		[Outlet]
		AppKit.NSComboBox nscmbxMaxCount { get; set; }

		[Outlet]
		AppKit.NSComboBox nscmbxUploadInterval { get; set; }

		[Outlet]
		AppKit.NSView nsflowLayoutPanel5 { get; set; }

		[Outlet]
		AppKit.NSView nsflpContainer_migrate { get; set; }

		[Outlet]
		AppKit.NSView nsflpContainer_photo { get; set; }

		[Outlet]
		AppKit.NSView nsflpContainer_video { get; set; }

		[Outlet]
		AppKit.NSBox nsflpMigrateHeader { get; set; }

		[Outlet]
		AppKit.NSBox nsflpPhotoHeader { get; set; }

		[Outlet]
		AppKit.NSView nsflpPhotoOuter { get; set; }

		[Outlet]
		AppKit.NSView nsflpSettings { get; set; }

		[Outlet]
		AppKit.NSBox nsflpVideoHeader { get; set; }

		[Outlet]
		AppKit.NSView nsflpWhiteSettings { get; set; }

		[Outlet]
		AppKit.NSTextField nslbarPbarMigrate { get; set; }

		[Outlet]
		AppKit.NSTextField nslbarPbarPhoto { get; set; }

		[Outlet]
		AppKit.NSTextField nslbarPbarVideo { get; set; }

		[Outlet]
		AppKit.NSTextField nslblDedupeStatus1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblDedupeStatusLine1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblDedupeStatusLine2 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblMigrateStatus { get; set; }

		[Outlet]
		AppKit.NSTextField nslblMigrateStatus1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblMigrateStatusLine1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblMigrateStatusLine2 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblPhotoStatus { get; set; }

		[Outlet]
		AppKit.NSTextField nslblPhotoStatus1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblPhotoStatusLine1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblPhotoStatusLine2 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblTimeRemMigrate { get; set; }

		[Outlet]
		AppKit.NSTextField nslblTimeRemPhoto { get; set; }

		[Outlet]
		AppKit.NSTextField nslblTimeRemVideo { get; set; }

		[Outlet]
		AppKit.NSTextField nslblVideoStatus { get; set; }

		[Outlet]
		AppKit.NSTextField nslblVideoStatus1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblVideoStatusLine1 { get; set; }

		[Outlet]
		AppKit.NSTextField nslblVideoStatusLine2 { get; set; }

		[Outlet]
		AppKit.NSTextField nslnklblChangeMyComputerPath { get; set; }

		[Outlet]
		AppKit.NSLevelIndicator nspbarMigrateFull { get; set; }

		[Outlet]
		AppKit.NSLevelIndicator nspbarMigrateSingle { get; set; }

		[Outlet]
		AppKit.NSLevelIndicator nspbarPhotoFull { get; set; }

		/// <summary>
		/// This photo single-file bar is an NSLevelIndicator, while the video one below is an
		/// NSProgressIndicator. Shared update code must use members that exist on both types, such
		/// as DoubleValue.
		/// </summary>
		[Outlet]
		AppKit.NSLevelIndicator nspBarPhotoSingle { get; set; }

		[Outlet]
		AppKit.NSLevelIndicator nspbarVideoFull { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator nspBarVideoSingle { get; set; }

		[Outlet]
		AppKit.NSButton nspbDedupe { get; set; }

		[Outlet]
		AppKit.NSImageView nspbLoginBusy { get; set; }

		[Outlet]
		AppKit.NSButton nspbMigrate { get; set; }

		[Outlet]
		AppKit.NSButton nspbPauseDedupe { get; set; }

		[Outlet]
		AppKit.NSButton nspbPauseMigrate { get; set; }

		[Outlet]
		AppKit.NSButton nspbPausePhoto { get; set; }

		[Outlet]
		AppKit.NSButton nspbPauseVideo { get; set; }

		[Outlet]
		AppKit.NSImageView nspbRegisterBusy { get; set; }

		[Outlet]
		AppKit.NSImageView nspbResetBusy { get; set; }

		[Outlet]
		AppKit.NSButton nspbUploadPhoto { get; set; }

		[Outlet]
		AppKit.NSButton nspbUploadVideo { get; set; }

		[Outlet]
		AppKit.NSBox nsphotoacc { get; set; }

		[Outlet]
		AppKit.NSView NSPhotoNew { get; set; }

		[Outlet]
		AppKit.NSView nspnlAccount { get; set; }

		[Outlet]
		AppKit.NSView nspnlInviteEarn { get; set; }

		[Outlet]
		AppKit.NSBox nspnlPbarDedupe { get; set; }

		[Outlet]
		AppKit.NSBox nspnlPbarMigrate { get; set; }

		[Outlet]
		AppKit.NSBox nspnlPbarPhoto { get; set; }

		[Outlet]
		AppKit.NSBox nspnlPbarVideo { get; set; }

		[Outlet]
		AppKit.NSView nspnlResetResult { get; set; }

		[Outlet]
		AppKit.NSView nspnlVideoOuter { get; set; }

		/// <summary>
		/// These outlets are NSButtonCell rather than NSButton, so their state is read and set on
		/// the cell itself.
		/// </summary>
		[Outlet]
		AppKit.NSButtonCell nsrbDupeDelete { get; set; }

		[Outlet]
		AppKit.NSButtonCell nsrbDupeMove { get; set; }

		[Outlet]
		AppKit.NSTextField nstxtbxEmail { get; set; }

		/// <summary>
		/// Password fields use NSSecureTextField, so typed text is masked while StringValue still
		/// returns the plain text.
		/// </summary>
		[Outlet]
		AppKit.NSSecureTextField nstxtbxPwd { get; set; }

		[Outlet]
		AppKit.NSSecureTextField nstxtbxRegisterConfPwd { get; set; }

		[Outlet]
		AppKit.NSTextField nstxtbxRegisterEmail { get; set; }

		[Outlet]
		AppKit.NSSecureTextField nstxtbxRegisterPwd { get; set; }

		[Outlet]
		AppKit.NSTextField nstxtbxResetPwdEmail { get; set; }

		[Outlet]
		AppKit.NSButton nsUi_chkbxRemember { get; set; }

		[Outlet]
		AppKit.NSTextField nsUi_lnklblReset { get; set; }

		[Outlet]
		AppKit.NSView nsvPnlContent { get; set; }

		[Outlet]
		AppKit.NSView nsvpnlLoginRegister { get; set; }

		/// <summary>
		/// This outlet uses the WebKit.WebView class rather than WKWebView, so code that drives it
		/// must use that class's API.
		/// </summary>
		[Outlet]
		WebKit.WebView nswbInvite { get; set; }

		[Outlet]
		AppKit.NSView overLayView { get; set; }

		[Outlet]
		AppKit.NSLevelIndicator pbarDedupeFull { get; set; }

		/// <summary>
		/// The ten photo progress bars are separate outlets with no array, so code that updates
		/// them must name each one.
		/// </summary>
		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle1 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle10 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle2 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle3 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle4 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle5 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle6 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle7 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle8 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pBarPhotoSingle9 { get; set; }

		[Outlet]
		AppKit.NSImageView pbBusyPhotoCount { get; set; }

		[Outlet]
		AppKit.NSImageView pbBusyPhotoCount1 { get; set; }

		[Outlet]
		AppKit.NSImageView pbBusyVideoCount { get; set; }

		[Outlet]
		AppKit.NSImageView pbBusyVideoCount1 { get; set; }

		/// <summary>
		/// The toolbar and its two items are bound directly, so their labels and images can be
		/// changed from code.
		/// </summary>
		[Outlet]
		AppKit.NSToolbar pbmtoolbar { get; set; }

		[Outlet]
		AppKit.NSButton photobtn { get; set; }

		[Outlet]
		AppKit.NSTextField photoGoPremium { get; set; }

		[Outlet]
		AppKit.NSTextField photoInvitetxt { get; set; }

		[Outlet]
		AppKit.NSScrollView photoscroll { get; set; }

		[Outlet]
		AppKit.NSToolbarItem phototoolbaritem { get; set; }

		[Outlet]
		AppKit.NSTextField phototxt { get; set; }

		[Outlet]
		AppKit.NSScroller photoverticalscrollr { get; set; }
		[Outlet]
		AppKit.NSImageView PlatinumIcon { get; set; }

		[Outlet]
		AppKit.NSImageView platinumimg1p { get; set; }
		[Outlet]
		AppKit.NSImageView platinumimg1v { get; set; }
		[Outlet]
		AppKit.NSImageView platinumimg2p { get; set; }
		[Outlet]
		AppKit.NSImageView platinumimg2v { get; set; }
		[Outlet]
		AppKit.NSBox pnlDedupeLimitReached { get; set; }
		[Outlet]
		AppKit.NSView pnlDedupeView { get; set; }
		[Outlet]

		AppKit.NSBox pnlMigrateLimitReached { get; set; }

		[Outlet]
		AppKit.NSBox pnlPhotLimitReached { get; set; }

		[Outlet]
		AppKit.NSBox pnlVideoLimitReached { get; set; }

		/// <summary>
		/// Two pop-up buttons and a pop-up button cell are bound separately. Each exposes its
		/// selection through its own outlet.
		/// </summary>
		[Outlet]
		AppKit.NSPopUpButton popupBtn { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupBtn1 { get; set; }

		[Outlet]
		AppKit.NSPopUpButtonCell popupBtnCell { get; set; }

		[Outlet]
		AppKit.NSImageView screenimageview { get; set; }

		[Outlet]
		AppKit.NSTextField settingsFont { get; set; }

		[Outlet]
		AppKit.NSBox tabBox { get; set; }

		[Outlet]
		AppKit.NSMenu tempmenu { get; set; }

		[Outlet]
		AppKit.NSButton trailbtnPhoto { get; set; }
		[Outlet]

		AppKit.NSTextField trailtxtPhoto { get; set; }

		[Outlet]
		AppKit.NSTextField tweetus { get; set; }

		[Outlet]
		AppKit.NSTextField txtbxiPhotoPath { get; set; }

		[Outlet]
		AppKit.NSTextField upgaccountlink { get; set; }

		[Outlet]
		AppKit.NSBox vertiDedupe { get; set; }

		[Outlet]
		AppKit.NSBox vertiMigrate { get; set; }

		[Outlet]
		AppKit.NSBox vertiPhoto { get; set; }

		[Outlet]
		AppKit.NSBox vertiVideo { get; set; }

		[Outlet]
		AppKit.NSTextField videoGoPremium { get; set; }

		[Outlet]
		AppKit.NSTextField videoinvitetxt { get; set; }

		[Outlet]
		AppKit.NSScrollView videoscroll { get; set; }

		[Outlet]
		AppKit.NSToolbarItem videotoolbaritem { get; set; }

		#endregion
		#region Actions
		/// <summary>
		/// The selector "Accounttab:" ends in a colon, so the method takes exactly one argument,
		/// the control that sent the action. A control in the interface file calls it through the
		/// selector name in the Action attribute, not through the C# method name.
		/// </summary>
		[Action("Accounttab:")]
		void Accounttab(NSObject sender)
		{
			// makeInvisible runs first and makeVisible second, so whatever makeVisible does to
			// nspnlAccount is the last change applied to it before the button images are updated.
			makeInvisible();
			makeVisible(nspnlAccount);

			// All six tab buttons are reassigned on every call, so an active image left by an
			// earlier tab switch is overwritten. After this runs, btnPhoto shows photoP.png and
			// btnAccount shows account-actP.png.
			btnPhoto.Image = NSImage.ImageNamed("photoP.png");
			btnVideo.Image = NSImage.ImageNamed("videoP.png");
			btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
			btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
			btnSettings.Image = NSImage.ImageNamed("settingP.png");
			// Only the account button gets an image name with "-act". That name is what marks the
			// account tab as the selected one.
			btnAccount.Image = NSImage.ImageNamed("account-actP.png");
		}

		#endregion
	}
}
