/*
 * Sets up the main window controller when its nib loads, and provides the layout, status and panel
 * helpers that it and background code use afterwards. AwakeFromNib configures an NLog target,
 * stores this controller and a set of callback delegates in the shared staticGlobalConst1 state,
 * and fills the shared extension lists. It starts the bgwPbmStart worker last, so the worker finds
 * the delegates and lists already in place. The layout methods stack container subviews from top
 * to bottom. The status methods count queued files from the user's lists and uploaded files from
 * the lUpload table, then write labels on the main thread.
 */
using System;
using System.IO;
using System.Net;
using AppKit;
using Foundation;
using CoreGraphics;
using CoreAnimation;
using MediaLibrary;
using System.Diagnostics;
using Mono.Data.Sqlite;
using FlickrNet;
using System.Security.Cryptography;
using System.Linq;
using Facebook;
using Google.GData.Client;
using RestSharp;
using System.Security.AccessControl;
using System.Security.Principal;

using System.ComponentModel;
using WebKit;

using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft;
using Newtonsoft.Json;
using NLog.Config;

using Amazon;

using Microsoft.Win32;

using System.Xml.Linq;
using NLog;
using NLog.Targets;



namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Stacks the photo container's subviews in one column from the top of its bounds downward,
		/// and returns the Y where a next view would start. It assumes unflipped coordinates, where
		/// Y grows upward, so the first view sits at the bounds height minus its own height.
		/// Example: with bounds height 600 and three 100-point views, the views land at Y 500, 400
		/// and 300, and the method returns 200. A negative result means the stack is taller than
		/// the container.
		/// </summary>
		public float layoutPhoto()
		{
			NSView[] arrSubview = nsflpContainer_photo.Subviews;

			var cntSubviews = nsflpContainer_photo.Subviews.Length;
			// Twelve or more subviews turn the vertical scroller on, and fewer hide it. The change
			// goes through InvokeOnMainThread, so it happens on the main thread whichever thread
			// calls this method.
			if (cntSubviews < 12) {
				InvokeOnMainThread (delegate {
					photoscroll.HasVerticalScroller = false;
				});
			} else if (cntSubviews >= 12) {
				InvokeOnMainThread (delegate {
					photoscroll.HasVerticalScroller = true;
				});
			}

			// The first subview sets the starting offset, so the container must hold at least one
			// view at this point.
			var point = new CGPoint (0, nsflpContainer_photo.Bounds.Size.Height - arrSubview [0].Frame.Height);
			foreach (var subView in arrSubview) {
				var toFrame = new CGRect (point.X, point.Y, subView.Frame.Width, subView.Frame.Height);
				animateView (subView, toFrame);
				// Each view moves down by its own height, so views of different heights stack with
				// no gap and no overlap.
				point.Y -= subView.Frame.Height + 0;
			}
			return (float)point.Y;
		}

		/// <summary>
		/// Uses the same column layout as layoutPhoto, applied to the video container and its
		/// scroller.
		/// </summary>
		public float layoutVideo()
		{
			var cntSubviews = nsflpContainer_video.Subviews.Length;
			if (cntSubviews < 12) {
				InvokeOnMainThread (delegate {
					videoscroll.HasVerticalScroller = false;
				});
			} else if (cntSubviews >= 12) {
				InvokeOnMainThread (delegate {
					videoscroll.HasVerticalScroller = true;
				});
			}

			NSView[] arrSubview = nsflpContainer_video.Subviews;
			var point = new CGPoint(0, nsflpContainer_video.Bounds.Size.Height - arrSubview[0].Frame.Height);
			foreach (var subView in arrSubview)
			{
				var toFrame = new CGRect(point.X, point.Y, subView.Frame.Width, subView.Frame.Height);
				animateView(subView, toFrame);
				point.Y -=  subView.Frame.Height + 0;
			}
			return (float)point.Y;
		}

		/// <summary>
		/// Uses the same layout for the migrate container. Any exception, such as an empty
		/// container making arrSubview[0] fail, returns 0 instead of propagating, so callers cannot
		/// tell a failure from a layout that ends at Y 0.
		/// </summary>
		public float layoutMigrate()
		{
			try {
				var cntSubviews = nsflpContainer_migrate.Subviews.Length;
				if (cntSubviews < 12) {
					InvokeOnMainThread (delegate {
						migratescroll.HasVerticalScroller = false;
					});
				} else if (cntSubviews >= 12) {
					InvokeOnMainThread (delegate {
						migratescroll.HasVerticalScroller = true;
					});
				}

				NSView[] arrSubview = nsflpContainer_migrate.Subviews;
				var point = new CGPoint (0, nsflpContainer_migrate.Bounds.Size.Height - arrSubview [0].Frame.Height);
				foreach (var subView in arrSubview) {
					var toFrame = new CGRect (point.X, point.Y, subView.Frame.Width, subView.Frame.Height);
					animateView (subView, toFrame);
					point.Y -= subView.Frame.Height + 0;
				}
				return (float)point.Y;
			} catch (Exception e) {
				return 0;
			}
		}

		/// <summary>
		/// Assigns the frame directly with no animation, so the change takes effect at once. All
		/// three layout methods route their frame changes through here.
		/// </summary>
		void animateView(NSView subView, CGRect toFrame)
		{
			subView.Frame = toFrame;
		}

		public event EventHandler myevent;

		/// <summary>
		/// Shows only the invite panel: makeInvisible first hides every main panel, then
		/// makeVisible reveals nspnlInviteEarn.
		/// </summary>
		void HandleActivated(object sender, EventArgs e)
		{
			makeInvisible();
			makeVisible(nspnlInviteEarn);
		}

		/// <summary>
		/// Looks up the Photos source on the mediaLibrary field, not on the mediaSources argument.
		/// If the root group is already loaded, it is handled at once. Otherwise a key-value
		/// observer on rootMediaGroup calls HandleGroup when that property changes. When there is
		/// no Photos source, nothing happens.
		/// </summary>
		void HandleMediaSource (NSDictionary<NSString, MLMediaSource> mediaSources)
		{
			MLMediaSource iTunesSource;

			if (mediaLibrary.MediaSources.TryGetValue(MLMediaSource.MediaSourcePhotosIdentifier, out iTunesSource)) {
				var rootMediaGroup = iTunesSource.RootMediaGroup;
				if (rootMediaGroup != null) {
					HandleGroup (rootMediaGroup);
				} else {
					iTunesSource.AddObserver ("rootMediaGroup",
						default(NSKeyValueObservingOptions), c => {
							HandleGroup(iTunesSource.RootMediaGroup);
						});
				}
			}
		}

		/// <summary>
		/// Applies the same load-or-observe pattern one level down. It passes on the group's media
		/// objects when they are present; otherwise it observes mediaObjects and passes them on
		/// when they arrive.
		/// </summary>
		void HandleGroup (MLMediaGroup group)
		{
			var mediaObjects = group.MediaObjects;
			if (mediaObjects != null) {
				HandleMediaObject (mediaObjects);
			} else {
				group.AddObserver ("mediaObjects",
					default(NSKeyValueObservingOptions), c => {
						HandleMediaObject(group.MediaObjects);
					});
			}
		}

		void HandleMediaObject (MLMediaObject[] objects)
		{
		}

		/// <summary>
		/// Runs after the nib's outlets are connected, so every control used below already exists.
		/// The logging setup has its own try with an empty catch, so a logging failure does not
		/// stop the rest of startup.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			try
			{
				LoggingConfiguration config = new LoggingConfiguration();

				LogentriesTarget le = new LogentriesTarget();  

				// The target sends each message as its raw text, using the ${message} layout, with
				// Ssl off, Debug on and HttpPut off.
				le.Token = staticGlobalConst1.activity_Token;
				le.Ssl = false;
				le.Debug = true;

				le.Name = "logentries";
				le.Layout = "${message}";
				le.HttpPut = false;
				config.AddTarget("logentries", le);

				// Step 4. Define rules
				LoggingRule rule1 = new LoggingRule("*", LogLevel.Debug, le);
				// Adds the target, and a rule sending Debug and higher from every logger to it, to
				// the active LogManager.Configuration. Reload then applies them.
				LogManager.Configuration.AddTarget(le.Name,le);
				LogManager.Configuration.LoggingRules.Add(rule1);

				// Step 5. Activate the configuration
				LogManager.Configuration.Reload();
				LogManager.GetCurrentClassLogger();

				// Stores the class logger in shared state, so other code can log through the same
				// configuration.
				staticGlobalConst1.logger = LogManager.GetCurrentClassLogger();

			}
			catch(Exception IOe)
			{
			}

			 
			// Builds a Box token provider from the shared client ID and secret, and stores it for
			// later authentication calls.
			staticGlobalConst1.boxTokenProvider = new BoxApi.V2.Authentication.OAuth2.TokenProvider(staticGlobalConst1.box_clientID, staticGlobalConst1.box_clientSecret);
			// Sends navigation policy decisions for the invite web view to MyWebPolicyDelegate.
			nswbInvite.PolicyDelegate=new MyWebPolicyDelegate();

			// Allows up to 1000 simultaneous connections per host, so parallel requests to one
			// service are not queued behind each other.
			System.Net.ServicePointManager.DefaultConnectionLimit = 1000;

			// Other code reaches this controller through staticGlobalConst1.staticMWC.
			staticGlobalConst1.staticMWC = this;

			// The tab order of the login and register fields is wired only after the email field
			// finishes an edit, and it is set again on every later edit.
			nstxtbxEmail.EditingEnded += new EventHandler((sender, e) => {
				nstxtbxEmail.NextKeyView = nstxtbxPwd;
				nstxtbxPwd.NextKeyView = nstxtbxRegisterEmail; 
				nstxtbxRegisterEmail.NextKeyView = nstxtbxRegisterPwd; 
				nstxtbxRegisterPwd.NextKeyView = nstxtbxRegisterConfPwd; 
			});


			try
			{
				// Records pbmHandle in the settings row with id 1. sqlQuoteValue doubles any
				// single quote so the value stays inside the SQL string literal.
				pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE pbmSetting SET handleWin32='"+sqlQuoteValue(pbmHandle)+"' where pbmSettingId = 1");
				// Both FlickrNet cache switches are turned off before createUi builds the
				// interface.
				FlickrNet.Cache.CacheDisabled = true;
				FlickrNet.Flickr.CacheDisabled = true;
				createUi();
				// Publishes this controller's update methods as shared delegates so background
				// code can call back into the UI. del1 maps to updatePValue, del1Thread1 to
				// del1Thread10 each map to their own updatePValueThread method, and the video,
				// migrate, status and error-form delegates map to their matching methods below or
				// elsewhere in the class.
				staticGlobalConst1.del1 = new Action<long, long, DateTime,bool>(updatePValue);
				staticGlobalConst1.del1Thread1 = new Action<long, long, DateTime,bool>(updatePValueThread1);
				staticGlobalConst1.del1Thread2 = new Action<long, long, DateTime,bool>(updatePValueThread2);
				staticGlobalConst1.del1Thread3 = new Action<long, long, DateTime,bool>(updatePValueThread3);
				staticGlobalConst1.del1Thread4 = new Action<long, long, DateTime,bool>(updatePValueThread4);
				staticGlobalConst1.del1Thread5 = new Action<long, long, DateTime,bool>(updatePValueThread5);
				staticGlobalConst1.del1Thread6 = new Action<long, long, DateTime,bool>(updatePValueThread6);
				staticGlobalConst1.del1Thread7 = new Action<long, long, DateTime,bool>(updatePValueThread7);
				staticGlobalConst1.del1Thread8 = new Action<long, long, DateTime,bool>(updatePValueThread8);
				staticGlobalConst1.del1Thread9 = new Action<long, long, DateTime,bool>(updatePValueThread9);
				staticGlobalConst1.del1Thread10 = new Action<long, long, DateTime,bool>(updatePValueThread10);
				staticGlobalConst1.del1Video = new Action<long, long, DateTime,bool>(updatePValueVideo);
				staticGlobalConst1.del1Migrate = new Action<long, long, DateTime,bool>(updatePValueMigrate);
				staticGlobalConst1.delUpdateStatusMsg=new Action<pbmFiles>(getStatusMessageAfterLoadInfo);
				staticGlobalConst1.updateDedupeMessage=new Action<bool>(getDedupeStatusMessage);
				staticGlobalConst1.updateMigrateMessage=new Action<bool,string>(getMigrateStatusMessage);
				staticGlobalConst1.updateMessageForActivity=new Action<string>(updateMessageForActivityF);
				staticGlobalConst1.updateMessageForActivityReset=new Action(updateMessageForActivityResetF);
				staticGlobalConst1.del2=new Action<string>(updateLblPhotoStatus);
				staticGlobalConst1.del2Video=new Action<string>(updateLblVideoStatus);
				staticGlobalConst1.del2Migrate=new Action<string>(updateLblMigrateStatus);
				staticGlobalConst1.openNetErrorForm=new Action<string,bool>(openNetErrorForm);
				staticGlobalConst1.closeNetErrorForm=new Action<string>(closeNetErrorForm);
				staticGlobalConst1.callGetPhotoStatusMessageAfter=new Action<bool,bool>(getPhotoStatusMessageAfter);
				staticGlobalConst1.callGetPhotoStatusMessageDuring=new Action<bool,bool>(getPhotoStatusMessageDuring);

				// Each entry is upper case with a leading dot.
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".JPG");
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".PNG");
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".GIF");
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".JPEG");
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".TIFF");
				staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Add(".HEIC");

				// This list holds the common image types, the same RAW extensions as liRawFiles,
				// and HEIC, which is added last.
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".JPG");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".TIFF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".TIF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".PNG");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".GIF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".JPEG");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".BMP");

				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".3FR");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".ARI");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".ARW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".BAY");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".CRW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".CR2");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".CAP");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".DCS");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".DCR");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".DNG");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".DRF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".EIP");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".ERF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".FFF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".IIQ");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".K25");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".KDC");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".MDC");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".MEF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".MOS");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".MRW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".NEF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".NRW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".OBM");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".ORF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".PEF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".PTX");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".PXN");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".R3D");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".RAF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".RAW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".RWL");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".RWT");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".RWZ");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".SR2");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".SRF");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".SRW");
				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".X3F");


				staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Add(".HEIC");

				//RAW formats
				staticGlobalConst1.liRawFiles.Add(".3FR");
				staticGlobalConst1.liRawFiles.Add(".ARI");
				staticGlobalConst1.liRawFiles.Add(".ARW");
				staticGlobalConst1.liRawFiles.Add(".BAY");
				staticGlobalConst1.liRawFiles.Add(".CRW");
				staticGlobalConst1.liRawFiles.Add(".CR2");
				staticGlobalConst1.liRawFiles.Add(".CAP");
				staticGlobalConst1.liRawFiles.Add(".DCS");
				staticGlobalConst1.liRawFiles.Add(".DCR");
				staticGlobalConst1.liRawFiles.Add(".DNG");
				staticGlobalConst1.liRawFiles.Add(".DRF");
				staticGlobalConst1.liRawFiles.Add(".EIP");
				staticGlobalConst1.liRawFiles.Add(".ERF");
				staticGlobalConst1.liRawFiles.Add(".FFF");
				staticGlobalConst1.liRawFiles.Add(".IIQ");
				staticGlobalConst1.liRawFiles.Add(".K25");
				staticGlobalConst1.liRawFiles.Add(".KDC");
				staticGlobalConst1.liRawFiles.Add(".MDC");
				staticGlobalConst1.liRawFiles.Add(".MEF");
				staticGlobalConst1.liRawFiles.Add(".MOS");
				staticGlobalConst1.liRawFiles.Add(".MRW");
				staticGlobalConst1.liRawFiles.Add(".NEF");
				staticGlobalConst1.liRawFiles.Add(".NRW");
				staticGlobalConst1.liRawFiles.Add(".OBM");
				staticGlobalConst1.liRawFiles.Add(".ORF");
				staticGlobalConst1.liRawFiles.Add(".PEF");
				staticGlobalConst1.liRawFiles.Add(".PTX");
				staticGlobalConst1.liRawFiles.Add(".PXN");
				staticGlobalConst1.liRawFiles.Add(".R3D");
				staticGlobalConst1.liRawFiles.Add(".RAF");
				staticGlobalConst1.liRawFiles.Add(".RAW");
				staticGlobalConst1.liRawFiles.Add(".RWL");
				staticGlobalConst1.liRawFiles.Add(".RWT");
				staticGlobalConst1.liRawFiles.Add(".RWZ");
				staticGlobalConst1.liRawFiles.Add(".SR2");
				staticGlobalConst1.liRawFiles.Add(".SRF");
				staticGlobalConst1.liRawFiles.Add(".SRW");
				staticGlobalConst1.liRawFiles.Add(".X3F");

				// The start-up worker is launched last, after every delegate and extension list
				// above is in place. If anything earlier in this try throws, the worker never
				// starts, and the exception goes to both utilityFn logging paths.
				bgwPbmStart.RunWorkerAsync();
			}
			catch (Exception e) {
				utilityFn.pushExeptionDataToLogentires (e.Message.ToString () + " > " + e.ToString () + " > " + e.StackTrace.ToString ());
				utilityFn.errorLogging (e);
			}
		}

		/// <summary>
		/// Converts any value to text and doubles each single quote, which is how SQL writes a
		/// quote inside a '...' literal. For example, ab'c becomes ab''c. A null value becomes an
		/// empty string through Convert.ToString.
		/// </summary>
		static string sqlQuoteValue(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Shows the error box with the given text, on the main thread.
		/// </summary>
		public void updateMessageForActivityF(string str) 
		{			
			InvokeOnMainThread (() => {
				errorbox.Hidden=false;
				interneterror.StringValue=str;
			});
		}

		/// <summary>
		/// Hides the error box and puts back its default waiting text, on the main thread.
		/// </summary>
		public void updateMessageForActivityResetF() 
		{			
			InvokeOnMainThread (() => {
				errorbox.Hidden=true;
				interneterror.StringValue="Trouble communicating with the server. Please wait.";
			});
		}

		public void getPhotoStatusMessageAfter(bool beforeUpload,bool photoOrVideo) 
		{
			var photo_library_path = staticGlobalConst1.iPHotoLibPath;
			if (photoOrVideo==true) {
				try {
					// The queued set is cleared and rebuilt from liFilesPhoto, keyed by each
					// file's upload-check string, so a file listed twice is counted once.
					staticGlobalConst1.picsQueued.Clear ();
					var liPbmFiles = staticGlobalConst1.pbmUserObj.liFilesPhoto;
					foreach (var v in liPbmFiles) {
						if (beforeUpload == true) {
							if (photoOrVideo == true) {
								if (!staticGlobalConst1.picsQueued.Contains (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName)) {
									staticGlobalConst1.picsQueued.Add (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName);
									staticGlobalConst1.bytesQueuedPhoto += v.sizeOfFile;
								} else {
								 
									Console.WriteLine ("Not there--->" + v.fullPath);
								}
							}
						}
					}

					string query="";
					// The count and the sum both filter on photoOrVideo '1', a passed status,
					// neither migrate nor dedupe, and the current sessionVariable.
					query="select count(*) from lUpload where pbmUserId = '" + sqlQuoteValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='1' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '"+ sqlQuoteValue(staticGlobalConst1.sessionVariable) + "'";
					var dsTableTotal = pbmSqliteHelper.scalarQuery(query).ToString ();

					query="";
					query="select sum(sizeOfFile) from lUpload where pbmUserId = '" + sqlQuoteValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='1' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '"+ sqlQuoteValue(staticGlobalConst1.sessionVariable) + "'";
					var dsTableTotalSize = pbmSqliteHelper.scalarQuery (query).ToString();

					if (dsTableTotalSize == "") {
						dsTableTotalSize = "0";
					}
					InvokeOnMainThread (() => {
						if (beforeUpload == true) {
							nslblPhotoStatusLine1.StringValue = staticGlobalConst1.picsQueued.Count.ToString () + " photos [" + utilityFn.formatByteSize1dec (staticGlobalConst1.bytesQueuedPhoto) + "] queued for next upload.";
							Console.WriteLine ("Inside getPhotoStatusMessageAfter--->" + staticGlobalConst1.picsQueued.Count);
							pbBusyPhotoCount1.Hidden = true;
						} else {
							// After upload, the remaining figure is the count of liFilesPhotoTemp
							// when that list exists, and the count of the full photo list
							// otherwise.
							if(liFilesPhotoTemp==null){
								nslblPhotoStatusLine1.StringValue = staticGlobalConst1.photosUploaded.ToString () + " photos uploaded. " + liPbmFiles.Count.ToString () + " remaining.";
							}else{
								nslblPhotoStatusLine1.StringValue = staticGlobalConst1.photosUploaded.ToString () + " photos uploaded. " + liFilesPhotoTemp.Count.ToString () + " remaining.";
							}
							pbBusyPhotoCount1.Hidden = true;
						}
						nslblPhotoStatusLine2.StringValue = dsTableTotal.ToString () + " photos [" + utilityFn.formatByteSize1dec (Convert.ToDouble (dsTableTotalSize)) + "] uploaded so far.";
						pbBusyPhotoCount1.Hidden = true;
					});
				} catch (Exception e) {

				}
			} else {
				// The video branch rebuilds vidQueued from liFilesVideo and counts lUpload rows
				// with photoOrVideo '0'.
				try {
					staticGlobalConst1.vidQueued.Clear ();
					var liPbmFiles = staticGlobalConst1.pbmUserObj.liFilesVideo;
					foreach (var v in liPbmFiles) {
						if (beforeUpload == true) {
							if (photoOrVideo == true) {
								if (!staticGlobalConst1.picsQueued.Contains (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName)) {
									staticGlobalConst1.picsQueued.Add (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName);
									staticGlobalConst1.bytesQueuedPhoto += v.sizeOfFile;
								}
							} else {
								if (!staticGlobalConst1.vidQueued.Contains (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName)) {
									staticGlobalConst1.vidQueued.Add (v.us_forUploadCheck_loginId_fileNameUrl_destId_folderName);
									staticGlobalConst1.bytesQueuedVideo += v.sizeOfFile;
								}
							}
						}
					}


					string query="";
					query="select count(*) from lUpload where pbmUserId = '" + sqlQuoteValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='0' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '"+ sqlQuoteValue(staticGlobalConst1.sessionVariable) + "'";
					var dsTableTotal = pbmSqliteHelper.scalarQuery(query).ToString ();

					query="";
					query="select sum(sizeOfFile) from lUpload where pbmUserId = '" + sqlQuoteValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='0' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '"+ sqlQuoteValue(staticGlobalConst1.sessionVariable) + "'";
					var dsTableTotalSize = pbmSqliteHelper.scalarQuery(query).ToString ();

					if (dsTableTotalSize == "") {
						dsTableTotalSize = "0";
					}
					InvokeOnMainThread (() => {
						if (beforeUpload == true) {
							nslblVideoStatusLine1.StringValue = staticGlobalConst1.vidQueued.Count.ToString () + " videos [" + utilityFn.formatByteSize1dec (staticGlobalConst1.bytesQueuedVideo) + "] queued for next upload.";
							pbBusyVideoCount1.Hidden = true;
						}
						else 
						{
							if(liFilesVideoTemp==null){
								nslblVideoStatusLine1.StringValue = staticGlobalConst1.videosUploaded.ToString () + " videos uploaded. " + liPbmFiles.Count.ToString () + " remaining.";
							}else{
								// Here the remaining figure subtracts videosUploaded from the
								// count of liFilesVideoTemp. For example, 10 listed and 4 uploaded
								// shows 6 remaining.
								nslblVideoStatusLine1.StringValue = staticGlobalConst1.videosUploaded.ToString () + " videos uploaded. " + (liFilesVideoTemp.Count-staticGlobalConst1.videosUploaded).ToString () + " remaining.";
							}
						}						
						nslblVideoStatusLine2.StringValue = dsTableTotal.ToString () + " videos [" + utilityFn.formatByteSize1dec (Convert.ToDouble (dsTableTotalSize)) + "] uploaded so far.";
						pbBusyVideoCount1.Hidden = true;
					});
				} catch (Exception e) {

				}
			}
		}

		/// <summary>
		/// Before upload, shows how many photos or videos have been found so far. After upload, it
		/// writes nothing.
		/// </summary>
		public void getPhotoStatusMessageDuring(bool beforeUpload, bool photoOrVideo) {
			
			try {
				InvokeOnMainThread (() => {
					if (beforeUpload == true) {
						if (photoOrVideo == true) {
							nslblPhotoStatusLine1.StringValue = staticGlobalConst1.pbmUserObj.liFilesPhoto.Count.ToString () + " photos found.";
						} else {
							nslblVideoStatusLine1.StringValue = staticGlobalConst1.pbmUserObj.liFilesVideo.Count.ToString () + " videos found.";
						}
					}
				});
			} catch (Exception e) {
				utilityFn.pushExeptionDataToLogentires (e.Message.ToString () + " > " + e.ToString () + " > " + e.StackTrace.ToString ());
				utilityFn.errorLogging (e);	
			}
		}

		/// <summary>
		/// Builds a keyframe path that starts at the frame's origin and swings left and right three
		/// times by 2% of the frame's width. The path then closes back to the start, and the whole
		/// animation lasts 0.5 seconds. Example: a frame at X 100 with width 200 moves between X 96
		/// and X 104. The caller must attach the returned animation to a layer for it to play.
		/// </summary>
		CAKeyFrameAnimation ShakeAnimation(CGRect frame)
		{
			int numberOfTimesAnimation = 3;
			float duration = 0.5f;
			float vigour = 0.02f;

			// Create shake animation
			var shakeAnimation = new CAKeyFrameAnimation();

			// Create a shake path (zig zag)
			var shakePath = new CGPath();
			shakePath.MoveToPoint(frame.GetMinX(), frame.GetMinY());
			for (int index = 0; index < numberOfTimesAnimation; index++)
			{
				// Move left
				shakePath.AddLineToPoint(System.Convert.ToSingle(frame.GetMinX() - frame.Size.Width * vigour), System.Convert.ToSingle(frame.GetMinY()));
				// Move right
				shakePath.AddLineToPoint(System.Convert.ToSingle(frame.GetMinX() + frame.Size.Width * vigour), System.Convert.ToSingle(frame.GetMinY()));
			}
			shakePath.CloseSubpath();
			shakeAnimation.Path = shakePath;
			shakeAnimation.Duration = duration;

			return shakeAnimation;
		}
			
		/// <summary>
		/// Hides all eight main content panels; callers then show one panel with makeVisible. Any
		/// new panel must be added here, or it stays visible when the user switches panels.
		/// </summary>
		public void makeInvisible()
		{
			try 
			{
				nsflpPhotoOuter.Hidden=true;
				nspnlAccount.Hidden=true;
				nsflpSettings.Hidden=true;
				nspnlInviteEarn.Hidden=true;
				cswVideopanel.Hidden=true;
				pnlDedupeView.Hidden=true;
				flpMigrate.Hidden=true;
				nsflpWhiteSettings.Hidden=true;
			}
			catch(Exception e)
			{
			}
		}

		/// <summary>
		/// Unhides one view. A null view throws inside the try, and the exception is ignored.
		/// </summary>
		public void makeVisible(NSView n)
		{
			try{
				n.Hidden=false;
			}
			catch(Exception e)
			{
			}
		}

		/// <summary>
		/// Clears utilityFn.finallist and the stored library path, then empties the login email and
		/// password fields on the main thread.
		/// </summary>
		public void ResetAfterLogOut()
		{
			try{
				utilityFn.finallist.Clear();
				staticGlobalConst1.iPHotoLibPath="";

				InvokeOnMainThread (delegate {
					nstxtbxEmail.StringValue="";
					nstxtbxPwd.StringValue="";
				});
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// Runs bgwChangeAd_DoWork on a new BackgroundWorker at each call. Only failures while
		/// starting the worker are caught here.
		/// </summary>
		public void changeAds()
		{
			try {
				var backgroundWorker = new BackgroundWorker ();
				backgroundWorker.DoWork += new DoWorkEventHandler (bgwChangeAd_DoWork);
				backgroundWorker.RunWorkerAsync ();
			} catch (Exception exceptionObj) {
				utilityFn.pushExeptionDataToLogentires (exceptionObj.Message.ToString () + " > " + exceptionObj.ToString () + " > " + exceptionObj.StackTrace.ToString ());
				utilityFn.errorLogging (exceptionObj);

			}
		}

		/// <summary>
		/// Reads the paid-account flag from the user's quota info. A null user or quota object
		/// throws, and the exception is logged through both utilityFn paths.
		/// </summary>
		private void bgwChangeAd_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				var dontShowAnyAds = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount;
			}
			catch (Exception exceptionObj)
			{
				utilityFn.pushExeptionDataToLogentires (exceptionObj.Message.ToString () + " > " + exceptionObj.ToString () + " > " + exceptionObj.StackTrace.ToString ());
				utilityFn.errorLogging (exceptionObj);
			}		
		}

		private void resize_flpVarContent_photo(bool loadingBusyOrLoaded,bool resizeRequired)
		{			
		}

		private void resize_flpVarContent_video(bool loadingBusyOrLoaded,bool resizeRequired)
		{
		}
	}
}
