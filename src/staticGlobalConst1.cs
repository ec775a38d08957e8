/*
 * Holds the program's shared global state as public static fields: service tags, client
 * credentials, build and environment strings, and SQLite connections and commands. It also holds
 * session flags, upload counters, file queues, callback delegates and one client object per
 * service. C# runs these static initializers once, in textual order, the first time the class is
 * touched, so a field initialized from another field must be declared after it. Afterwards the
 * rest of the program reads and writes the fields directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Mono.Data.Sqlite;
using NLog;

namespace DravoTia
{
	public static class staticGlobalConst1
	{
		#region "Service names, keys and versions"

		/// <summary>
		/// Being const, these service tags are copied into the code that uses them at compile time,
		/// so a change takes effect only after rebuilding.
		/// </summary>
		public const string const_flickr = "FLICKR", const_googlePhotos = "GOOGLEPHOTOS", const_smugmug = "SMUGMUG", const_skydrive = "SKYDRIVE", const_dropbox = "DROPBOX", const_box = "BOX", const_googledrive = "GOOGLEDRIVE";
		public const string const_facebook = "FACEBOOK", const_foursquare = "FOURSQUARE", const_instagram = "INSTAGRAM", const_photobucket = "PHOTOBUCKET", const_youtube = "YOUTUBE", const_amazon = "AMAZON", const_pcloud = "PCLOUD", const_folder = "FOLDER";

		public static string flickr_ApiKey = "YOUR_FLICKR_API_KEY", flickr_SharedSecret = "YOUR_FLICKR_SHARED_SECRET";
		public static string Picasa_CONSUMER_KEY = "YOUR_GOOGLE_PHOTOS_CLIENT_ID", Picasa_CONSUMER_SECRET = "YOUR_GOOGLE_PHOTOS_CLIENT_SECRET";
		/// <summary>
		/// urn:ietf:wg:oauth:2.0:oob is Google's installed-app redirect value. It makes the consent
		/// page show the code for the user to copy instead of redirecting anywhere. The Google
		/// Drive and YouTube lines below use it too.
		/// </summary>
		public static string Picasa_SCOPE = "https://picasaweb.google.com/data/ https://www.googleapis.com/auth/photoslibrary", Picasa_CALLBACK_URL = "urn:ietf:wg:oauth:2.0:oob";
		public static string GoolgeDrive_CLIENT_ID = "YOUR_GOOGLE_DRIVE_CLIENT_ID", GoolgeDrive_CLIENT_SECRET = "YOUR_GOOGLE_DRIVE_CLIENT_SECRET";
		public static string GoolgeDrive_SCOPE = "https://www.googleapis.com/auth/drive", GoolgeDrive_REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";
		public static string Youtube_CONSUMER_KEY = "YOUR_YOUTUBE_CLIENT_ID", Youtube_CONSUMER_SECRET = "YOUR_YOUTUBE_CLIENT_SECRET", Youtube_CALLBACK_URL = "urn:ietf:wg:oauth:2.0:oob";
		public static string Smugmug_CONSUMER_KEY = "YOUR_SMUGMUG_CONSUMER_KEY", Smugmug_CONSUMER_SECRET = "YOUR_SMUGMUG_CONSUMER_SECRET";
		public static string dropbox_appkey = "YOUR_DROPBOX_APP_KEY", dropbox_appsecret = "YOUR_DROPBOX_APP_SECRET";
		/// <summary>
		/// scope belongs to the OneDrive pair on this line. It asks for read/write file access plus
		/// offline_access, which is what yields a refresh token.
		/// </summary>
		public static string skydrive_client_id = "YOUR_ONEDRIVE_CLIENT_ID", skydrive_client_secret = "YOUR_ONEDRIVE_CLIENT_SECRET", scope = "files.readwrite offline_access";
		public static string box_clientID = "YOUR_BOX_CLIENT_ID", box_clientSecret = "YOUR_BOX_CLIENT_SECRET";
		public static string _FacebookAppId = "YOUR_FACEBOOK_APP_ID", _FacebookExtendedPermissions = "user_photos,publish_actions";
		public static string activity_Token = "YOUR_LOGENTRIES_TOKEN", ActualFail = "YOUR_LOGENTRIES_FAIL_TOKEN";

		/// <summary>
		/// pbmActivity copies deviceType into its own pbmVersion when that class is first used, so
		/// a later change here is not seen there.
		/// </summary>
		public static string deviceType = "Mac 1.0.0.0 Build 112", deviceTypeSource = "MAC", pbmSource = "DESKTOP", macBuildType = "Version 1.0.0.0 Build 112";
		/// <summary>
		/// osName and osBit are computed once from the running system at class initialization.
		/// </summary>
		public static string downloadSource = "WEBSITE", osName = Environment.OSVersion.ToString (), osBit = Environment.Is64BitOperatingSystem ? "64 bit" : "32 bit";
		public static string iPAddress = "", countryName = "", cityName = "";
		public static string surveyUrl = "http://www.photobackup.example/exit-survey/";
		public static string dedeupeIgnoreThisAlbumName = "DravoTia Dedupe";
		public const uint constIdleTime = 300000;
		public static bool logInfoWarnError, exceptionFlag;
		/// <summary>
		/// log is NLog's logger named after this class. logger is declared alongside it with no
		/// initializer, so it stays null until assigned.
		/// </summary>
		public static Logger log = LogManager.GetCurrentClassLogger (), logger;

		#endregion

		#region "Database"

		/// <summary>
		/// Each initialized connection is its own handle on the same database file named by
		/// pbmSqliteHelper, constructed but not opened. conForInsert has no initializer and stays
		/// null until assigned.
		/// </summary>
		public static SqliteConnection conForInsert, conForInsertUpdateDeleteNew = new SqliteConnection (pbmSqliteHelper.pbmAppDataFolderFileNameDb ());
		public static SqliteConnection conForScalar = new SqliteConnection (pbmSqliteHelper.pbmAppDataFolderFileNameDb ()), conForDataset = new SqliteConnection (pbmSqliteHelper.pbmAppDataFolderFileNameDb ());
		/// <summary>
		/// cmdForInsert is created from conForInsertUpdateDeleteNew, not conForInsert, which is why
		/// that connection must be declared first. cmdForScalar comes from conForScalar.
		/// </summary>
		public static SqliteCommand cmdForInsert = conForInsertUpdateDeleteNew.CreateCommand (), cmdForScalar = conForScalar.CreateCommand ();

		#endregion

		#region "Session state"

		public static pbmUser pbmUserObj;
		public static MainWindowController staticMWC;
		public static AppKit.NSMenuItem pauseG;
		/// <summary>
		/// sessionVariable is a new GUID for each run of the program, so it identifies one session.
		/// </summary>
		public static string sessionVariable = Guid.NewGuid ().ToString (), myComputerSavePath = "", iPHotoLibPath = "";
		public static bool iPhotoPathChanged, doNotShowSelectEvent, registeredNow, helpPageOpen, showChatHelpOnStart, dravotiaExitSurveyDone;
		public static bool uploadAgainRequiredPhoto, uploadAgainRequiredVideo, uploadPossibleThisTimeFlagShown;
		public static DateTime trailEndDate, dtStartPhotoDownload, dtPhotobucketPhotoStart;
		public static DateTime picasaRefreshCounterDt, skydriveRefreshCounterDt, boxRefreshCounterDt, gdriveRefreshCounterDt, youtubeRefreshCounterDt;
		public static string op, ml, tb, whereData, selectData;
		public static string albumDescripton = "", photoDescripton = "";
		/// <summary>
		/// RespSecret receives the SmugMug oauth_verifier from NSWSmugmugOauthLoginTempController,
		/// whatever its name suggests.
		/// </summary>
		public static string RespToken, RespSecret;
		public static Uri signInUrl;
		public static int bgwCompleteCount, photosUploaded, videosUploaded, migrateManPhotoCount, migrateManAlbumCount;
		public static long bytesQueuedPhoto, bytesQueuedVideo, bytesQueuedMigrate, bytesUploadedPhoto, bytesUploadedVideo, bytesUploadedMigrate;
		public static double photoUploadSpeedInBps, videoUploadSpeedInBps, migrateUploadSpeedInBps;
		public static string photoUploadedByte, videoUploadedByte, migrateUploadedByte, videoUploadThreadTicks, migrateUploadThreadTicks;
		public static string tooltipPbarPhoto1, tooltipPbarPhoto2, tooltipPbarPhoto3, tooltipPbarPhoto4, tooltipPbarPhoto5, tooltipPbarPhoto6, tooltipPbarPhoto7, tooltipPbarPhoto8, tooltipPbarPhoto9, tooltipPbarPhoto10;
		public static pbmFiles pbmFilePhoto, pbmFileVideo, pbmFileMigrate;
		public static Thread videoUploadThreadOnly, migrateUploadThreadOnly;
		public static Stopwatch stopWatchVideoUpload = new Stopwatch (), stopWatchMigrateUpload = new Stopwatch ();
		/// <summary>
		/// Starts unsignaled, so a thread that waits on it blocks until some code calls Set.
		/// </summary>
		public static ManualResetEvent stopWaitHandleLoadHttpUrl = new ManualResetEvent (false);

		public static List<string> liRawFiles = new List<string> (), LiformatsSupportedByGoogleDriveBoxDropboxSkydrive = new List<string> (), liFormatsSupportedBySmugmugPhoto = new List<string> ();
		public static List<string> picsQueued = new List<string> (), vidQueued = new List<string> (), videoQueued = new List<string> (), migrateQueued = new List<string> ();
		public static List<string> liUploadInProgressPhoto = new List<string> (), TokenExpiredAccounts = new List<string> ();
		/// <summary>
		/// These HashSets ignore a duplicate path. The List queues above keep every Add, duplicates
		/// included.
		/// </summary>
		public static HashSet<string> hs_lUpload = new HashSet<string> (), hs_lFailedUpload = new HashSet<string> ();
		public static List<pbmFiles> liPhotoUploadListFailed = new List<pbmFiles> (), liVideoUploadListFailed = new List<pbmFiles> (), liMigrateUploadListFailed = new List<pbmFiles> ();
		public static List<migrateManList> liMigrateMan = new List<migrateManList> ();
		public static migrateManCl migrameManCLObj;

		#endregion

		#region "Callbacks set by MainWindowController"

		/// <summary>
		/// Every delegate in this region stays null until assigned, so invoking one before then
		/// throws NullReferenceException.
		/// </summary>
		public static Action<long, long, DateTime, bool> del1, del1Video, del1Migrate, del1Thread1, del1Thread2, del1Thread3, del1Thread4, del1Thread5, del1Thread6, del1Thread7, del1Thread8, del1Thread9, del1Thread10;
		public static Action<string> del2, del2Video, del2Migrate, updateMessageForActivity, closeNetErrorForm;
		public static Action<pbmFiles> delUpdateStatusMsg;
		public static Action<bool> updateDedupeMessage;
		public static Action<bool, string> updateMigrateMessage;
		public static Action<string, bool> openNetErrorForm;
		public static Action<bool, bool> callGetPhotoStatusMessageAfter, callGetPhotoStatusMessageDuring;
		public static Action updateMessageForActivityReset, updateFolderStatusMessage;

		#endregion

		#region "Service clients"

		/// <summary>
		/// Built once at class initialization from flickr_ApiKey and flickr_SharedSecret as they
		/// stand then. Assigning new values to those fields later does not change this client.
		/// </summary>
		public static FlickrNet.Flickr myFlickr = new FlickrNet.Flickr(flickr_ApiKey, flickr_SharedSecret);
		public static PhotobucketNet.Photobucket _photobucket = new PhotobucketNet.Photobucket ();
		public static Facebook.FacebookClient fbClient1;
		public static Google.Apis.Drive.v2.DriveService googleDs;
		public static Google.GData.Client.OAuth2Parameters parameters;
		public static Google.GData.Client.GOAuthRequestFactory requestFactory;
		public static Google.GData.Photos.PicasaService service;
		public static BoxApi.V2.BoxManager boxManager;
		public static BoxApi.V2.Authentication.OAuth2.TokenProvider boxTokenProvider;
		public static RestSharp.RestClient Boxclient;
		public static RestSharp.RestRequest Boxrequest;
		public static Amazon.S3.AmazonS3Client s3Client;
		/// <summary>
		/// Both start null. DesktopConsumer signs with the key, secret and token secrets of the
		/// manager it was given, so the consumer and this field must share one
		/// InMemoryTokenManager.
		/// </summary>
		public static InMemoryTokenManager smugmugTokenManager;
		public static DotNetOpenAuth.OAuth.DesktopConsumer smugmugConsumer;

		#endregion
	}
}
