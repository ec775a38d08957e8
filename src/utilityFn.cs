/*
 * Shared static helpers for a Mac uploader. They turn local files or URL lists into pbmFiles
 * upload entries and decide whether each entry should be queued. They also build dedupe keys from
 * MD5 hashes or paths, work out speed, throttle and progress figures, map extensions to MIME
 * types, and store watched folders in SQLite. Eligibility runs through
 * addFileAfterRetryFailedUploadCheck, which checks the uploaded and failed hash sets, and
 * checkIfAlreadyUploaded, which builds keys, reserves them in the in-progress list and then
 * queries the uploaded-checksum table. State is shared through staticGlobalConst1: user settings,
 * hash sets and speeds.
 */
#region "using"

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Data;
using Foundation;
using AppKit;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

#endregion "using"

namespace DravoTia
{
	public static partial class utilityFn
	{
		#region "Constructors"

		/// <summary>
		/// Photo scan worker. The cancellable addUrlToPbmFile overload checks this worker's
		/// CancellationPending when the photoOrVideo flag in e.Result is true.
		/// </summary>
		public static System.ComponentModel.BackgroundWorker bgwGetFilesToUpload = new System.ComponentModel.BackgroundWorker();
		/// <summary>
		/// Video scan worker. It is wired to the same DoWork and completion handlers as the photo
		/// worker, and its cancellation is checked when the photoOrVideo flag is false.
		/// </summary>
		public static System.ComponentModel.BackgroundWorker bgwGetFilesToUploadVideo = new System.ComponentModel.BackgroundWorker();
		/// <summary>
		/// Created unsignaled, so the first WaitOne on it blocks until some caller calls Set; after
		/// one waiter is released it resets on its own.
		/// </summary>
		public static System.Threading.AutoResetEvent stopWaitHandle = new AutoResetEvent(false);
		/// <summary>
		/// These five lists start as null, so each must be assigned before any Add or enumeration.
		/// </summary>
		public static List<string> phtcnt;
		public static List<string> albumnm;
		public static List<string> rollid;
		public static List<string> klist;
		public static List<string> imgpath;
		private const int SW_NOACTIVATE = 4;
		public static List<KeyValuePair<String, String>> finallist = new List<KeyValuePair<String, String>>();
		public static List<KeyValuePair<String, String>> PhotosLibList = new List<KeyValuePair<String, String>>();
		public static Dictionary<String, String> dictionary = new Dictionary<String, String>();
		/// <summary>
		/// The keys are List instances, and List does not override equality, so a lookup matches
		/// only the very same list object, not a list with equal contents.
		/// </summary>
		public static Dictionary<List<String>, List<String>> imgk = new Dictionary<List<String>, List<String>>();
		/// <summary>
		/// Only albnm and ro start as null; the other strings on this line start empty.
		/// </summary>
		public static String albnm, ro, c = "", json = "", k = "", q = "", h = "", p = "";
		public static Newtonsoft.Json.Linq.JObject jsonOutput;
		public static Newtonsoft.Json.Linq.JToken token;
		public static Newtonsoft.Json.Linq.JArray page;
		public static String jnode, jnode1, jnode2;

		public static DataSet ds;

		/// <summary>
		/// Runs once, before the first use of any member of the class, so both workers are wired
		/// before any caller can start them.
		/// </summary>
		static utilityFn ()
		{
			#region "Initializations"

			// Needed for CancelAsync: without it, calling CancelAsync throws
			// InvalidOperationException instead of setting CancellationPending.
			bgwGetFilesToUpload.WorkerSupportsCancellation = true;
			bgwGetFilesToUpload.DoWork += bgwGetFilesToUpload_DoWork;
			bgwGetFilesToUpload.RunWorkerCompleted += bgwGetFilesToUpload_RunWorkerCompleted;

			bgwGetFilesToUploadVideo.WorkerSupportsCancellation = true;
			bgwGetFilesToUploadVideo.DoWork += bgwGetFilesToUpload_DoWork;
			bgwGetFilesToUploadVideo.RunWorkerCompleted += bgwGetFilesToUpload_RunWorkerCompleted;

			#endregion "Initializations"
		}

		#endregion "Constructors"



		#region "Error Handlers"

		/// <summary>
		/// Gets the last error.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		private static extern uint GetLastError ();

		/// <summary>
		/// P/Invoke declarations bind to their library only when first called, so declaring them
		/// has no effect until they are used.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		private static extern bool GetLastInputInfo (ref LASTINPUTINFO plii);

		[System.Runtime.InteropServices.DllImport("user32")]
		static extern bool ShowWindow (IntPtr hWnd, int nCmdShow);

		#endregion "Error Handlers"

		#region "0To9"

		/// <summary>
		/// Decides whether an entry may be queued, using its combined key. If the key is in the
		/// uploaded set the result is false. If it is only in the failed set, the result is the
		/// user's retryFailedUpload setting. Otherwise it is true. For example, a key found only in
		/// hs_lFailedUpload with retryFailedUpload off gives false.
		/// </summary>
		public static bool addFileAfterRetryFailedUploadCheck (pbmFiles pbmfile)
		{
			try {
				// The uploaded set is checked first, so a key that is in both sets is never
				// retried.
				if (staticGlobalConst1.hs_lUpload.Contains (pbmfile.us_forUploadCheck_loginId_fileNameUrl_destId_folderName)) {
					return false;
				}
				if (staticGlobalConst1.hs_lFailedUpload.Contains (pbmfile.us_forUploadCheck_loginId_fileNameUrl_destId_folderName)) {
					if (staticGlobalConst1.pbmUserObj.retryFailedUpload) {
						return true;
					} else {
						return false;
					}
				} else {
					return true;
				}
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				// On any error the entry is still queued, so a lookup failure does not drop a
				// file.
				return true;
			}
		}

		#endregion

		#region iPhoto folder existence
		/// <summary>
		/// Reads the persistent defaults domain "com.apple.iApps" and returns true as soon as it
		/// finds the iPhotoRecentDatabases key. The result depends only on the key being present,
		/// not on its value. A missing domain is replaced by an empty dictionary, so the loop does
		/// not run and the method returns false.
		/// </summary>
		public static bool iPhotoFolderExistNew ()
		{
			foreach (var k in NSUserDefaults.StandardUserDefaults.PersistentDomainForName("com.apple.iApps") ?? new NSDictionary ()) {
				if (k.Key.ToString () == "iPhotoRecentDatabases") {
					var str = k.Value.ToString ();
					return true;
				}
			}
			return false;
		}
		#endregion

		#region "A"
		/// <summary>
		/// Builds one pbmFiles per FileInfo, taking the folder name and lPathPhotoId from pPath,
		/// and appends each to the caller's list. Unlike the URL overloads, it does not run the
		/// retry or failed check. If an error occurs midway it is logged and the loop stops, but
		/// entries already appended stay in the list.
		/// </summary>
		public static void addFileInfoToPbmFiles (List<System.IO.FileInfo> lFi, string uploadTo, bool photoOrVideo, bool fileOrUrl, pbmPath pPath, ref List<pbmFiles> pbm_Files, string destId)
		{
			try {
				foreach (System.IO.FileInfo fi in lFi) {
					pbmFiles tempPbmFile = new pbmFiles (uploadTo, fi.FullName, photoOrVideo, fileOrUrl, pPath.uploadInFolder, destId, false, "", pPath.lPathPhotoId, pPath);
					pbm_Files.Add (tempPbmFile);
				}
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
			}
		}

		/// <summary>
		/// Registers a dedupe source. An existing name with no "/" (an account name such as FLICKR)
		/// returns silently. An existing folder path shows a modal alert and then throws, so
		/// callers must catch. The existence check uses the pbmUserId argument, while the insert
		/// stores staticGlobalConst1.pbmUserObj.pbmLoginId.
		/// </summary>
		public static void addNewLpathDedupe (int pbmUserId, string lName, bool accountFolder)
		{
			if (lPathDedupeExist (lName, pbmUserId, accountFolder)) {
				if (!lName.Contains ("/"))
					return;
				
				NSAlert objAlert2 = NSAlert.WithMessage ("Folder already added.", "OK", "", "", string.Empty);
				objAlert2.RunModal ();
				throw new Exception ("Folder aleady added");
			} else {
				// Single quotes are doubled so the SQL literal stays intact; for example, O'Neil
				// is written as O''Neil. The accountFolder flag is stored as 0 or 1.
				pbmSqliteHelper.insertDeleteUpdateQuery ("insert into lDedupe (lName, lAccountFolder,lpbmUserId ) values ('" + (lName ?? "").Replace ("'", "''") + "','" + Convert.ToInt16 (accountFolder) + "'," + staticGlobalConst1.pbmUserObj.pbmLoginId + ")");
				//Below code is for OutOfBox settings
				if (lName.ToUpper () == "FLICKR") {
					// The name is compared after ToUpper, so "Flickr" and "FLICKR" both turn on
					// the in-memory dedupe flag for that service right away, without reloading
					// settings.
					staticGlobalConst1.pbmUserObj.flickrDedupe = true;
				} else if (lName.ToUpper () == "GOOGLEPHOTOS") {
					staticGlobalConst1.pbmUserObj.picasaDedupe = true;
				} else if (lName.ToUpper () == "SMUGMUG") {
					staticGlobalConst1.pbmUserObj.smugmugDedupe = true;
				} else if (lName.ToUpper () == "FACEBOOK") {
					staticGlobalConst1.pbmUserObj.facebookDedupe = true;
				}
			}
		}

		/// <summary>
		/// Adds a watched photo or video folder. A duplicate folder path shows an alert and throws,
		/// while a duplicate without "/" returns silently. A new folder is inserted, its generated
		/// lPathPhotoId is read back by fullPath, Flickr visibility defaults are seeded for it, and
		/// an activity entry is logged.
		/// </summary>
		public static void addNewLpathPhoto (int pbmUserId, string fullPath, string uploadInFolder, bool uploadSubfolders, string FileFolderAccount, bool autoAddSubfolder, bool uploadInFlickr, bool uploadInPicasa, bool uploadInSmugmug, bool uploadInSkydrive, bool uploadInDropbox, bool uploadInBox, bool uploadInFacebook, bool uploadInGoogleDrive, bool uploadInMyComputer, bool photoOrVideo, bool uploadInPhotobucket, bool uploadInYoutube, bool uploadInAmazon, bool uploadInPcloud)
		{
			if (lPathPhotoExist (fullPath, pbmUserId, photoOrVideo)) {
				if (!fullPath.Contains ("/"))
					return;
				
				NSAlert objAlert2 = NSAlert.WithMessage ("Folder already added.", "OK", "", "", string.Empty);
				objAlert2.RunModal ();
				throw new Exception ("Folder aleady added");
			} else {
				// Overrides the argument, so every row inserted here has uploadInYoutube set to 0,
				// whatever the caller passed.
				uploadInYoutube = false;
				// uploadInFolder is written to both the uploadInFolder and defaultFolder columns.
				// The boolean flags become 0 or 1 through Convert.ToInt16.
				pbmSqliteHelper.insertDeleteUpdateQuery ("insert into lPathPhoto (pbmUserId, fullPath, uploadInFolder,uploadSubfolders, FileFolderAccount, autoAddSubfolder, uploadInFlickr, uploadInPicasa, uploadInSmugmug, uploadInSkydrive, uploadInDropbox, uploadInBox, uploadInFacebook, uploadInGoogleDrive,uploadInMyComputer, defaultFolder, photoOrVideo, uploadInPhotobucket, uploadInYoutube, uploadInAmazon,uploadInPcloud) values (" + pbmUserId + ",'" + fullPath.Replace ("'", "''") + "','" + uploadInFolder.Replace ("'", "''") + "'," + Convert.ToInt16 (uploadSubfolders) + ",'" + (FileFolderAccount ?? "").Replace ("'", "''") + "'," + Convert.ToInt16 (autoAddSubfolder) + "," + Convert.ToInt16 (uploadInFlickr) + "," + Convert.ToInt16 (uploadInPicasa) + "," + Convert.ToInt16 (uploadInSmugmug) + "," + Convert.ToInt16 (uploadInSkydrive) + "," + Convert.ToInt16 (uploadInDropbox) + "," + Convert.ToInt16 (uploadInBox) + "," + Convert.ToInt16 (uploadInFacebook) + "," + Convert.ToInt16 (uploadInGoogleDrive) + "," + Convert.ToInt16 (uploadInMyComputer) + ",'" + uploadInFolder.Replace ("'", "''") + "','" + Convert.ToInt16 (photoOrVideo) + "','" + Convert.ToInt16 (uploadInPhotobucket) + "','" + Convert.ToInt16 (uploadInYoutube) + "','" + Convert.ToInt16 (uploadInAmazon) + "','" + Convert.ToInt16 (uploadInPcloud) + "')");
				// The new row's id is looked up by fullPath, so this step depends on the insert
				// just above having succeeded first.
				object objLPathPhotoId = pbmSqliteHelper.scalarQuery ("select lPathPhotoId from lPathPhoto where fullPath = '" + fullPath.Replace ("'", "''") + "'");
				if (objLPathPhotoId != null) {
					// If no id is found, the Flickr defaults are skipped. The folder name passed
					// here already has its quotes doubled.
					insertDefaultValuesForFlickrInLVisibility (objLPathPhotoId.ToString (), uploadInFolder.Replace ("'", "''"));
				}
				pushActivityDataToLogentires ("photo folder added");
			}
		}
		#endregion

		#region B - C - D - E - F - G - H - I - J - K -L - M -N
		///// <summary>
		///// Adds url with lrudv pair under picasaPbmFiles object.
		///// </summary>
		public static void addUrlToPbmFile (List<string[]> urls, pbmPath pbmPathV, List<pbmFiles> liPbmF, string uploadTo, DoWorkEventArgs e)
		{
			// e.Result must already hold a bool array with the photoOrVideo flag at index 0 and
			// the full-scan flag at index 1; otherwise the cast or the indexing throws.
			bool[] result = (bool[])e.Result;
			bool photoOrVideo = result [0];
			bool fullscan = result [1];

			if (urls != null) {
				foreach (string[] tAlUurl in urls) {
					
					// Picks the worker that matches the media type. On cancellation, the Result
					// gains a third element set to true, and entries already added remain in
					// liPbmF.
					if ((photoOrVideo ? bgwGetFilesToUpload : bgwGetFilesToUploadVideo).CancellationPending) {
						e.Result = new bool[]{ photoOrVideo, fullscan, true };
						return;
					}
					// Each URL array needs at least seven elements. Index 0 becomes the path,
					// index 3 the folder, index 4 urlOfAccount and index 5 urlOfAccountUserId. The
					// default user id comes from getDefaultUserId for the uploadTo target.
					pbmFiles tempPbmFile = new pbmFiles (uploadTo, tAlUurl [0], pbmPathV.photoOrVideo, false, tAlUurl [3], getDefaultUserId (uploadTo), false, "", tAlUurl [1], tAlUurl [2], tAlUurl [5], tAlUurl [4], tAlUurl [6], pbmPathV.lPathPhotoId, pbmPathV);
					tempPbmFile.urlOfAccount = tAlUurl [4];
					tempPbmFile.urlOfAccountUserId = tAlUurl [5];
					// Only entries that pass the uploaded and failed check are added, and the
					// status message is refreshed once for each entry added.
					if (utilityFn.addFileAfterRetryFailedUploadCheck (tempPbmFile)) {
						liPbmF.Add (tempPbmFile);
						staticGlobalConst1.callGetPhotoStatusMessageDuring (photoOrVideo, fullscan);
					}
				}
			}
		}

		/// <summary>
		/// Adds URL to pbm file.
		/// </summary>
		/// <param name="urls">URLS.</param>
		/// <param name="pbmPathV">Pbm path.</param>
		/// <param name="liPbmF">Li pbmF.</param>
		/// <param name="uploadTo">Upload to.</param>
		public static void addUrlToPbmFile (List<string[]> urls, pbmPath pbmPathV, List<pbmFiles> liPbmF, string uploadTo)
		{
			// Same construction as the cancellable overload, but with no cancellation check and no
			// status update. An empty or null list adds nothing.
			if (urls != null) {
				foreach (string[] tAlUurl in urls) {
					pbmFiles tempPbmFile = new pbmFiles (uploadTo, tAlUurl [0], pbmPathV.photoOrVideo, false, tAlUurl [3], getDefaultUserId (uploadTo), false, "", tAlUurl [1], tAlUurl [2], tAlUurl [5], tAlUurl [4], tAlUurl [6], pbmPathV.lPathPhotoId, pbmPathV);
					tempPbmFile.urlOfAccount = tAlUurl [4];
					tempPbmFile.urlOfAccountUserId = tAlUurl [5];
					
					if (utilityFn.addFileAfterRetryFailedUploadCheck (tempPbmFile)) {
						liPbmF.Add (tempPbmFile);
					}

					// For SKYDRIVE accounts, index 1 of the URL array is also stored as fileId,
					// after the eligibility check.
					if (tempPbmFile.urlOfAccount == "SKYDRIVE") {
						tempPbmFile.fileId = tAlUurl [1];
					}
				}
			}
		}
		///// <summary>
		///// Calculates the checksum for a given file and sets the
		///// value in respective input parameter pbmuploadfile's checksum field.
		///// </summary>
		///// <param name="pbmF">Pbm F.</param>
		public static void calculateChecksum (pbmFiles pbmF)
		{
			// For photos, the bytes come from the local file when fileOrUrl is true, or from the
			// downloaded copy at fullPathIfUrl when that file exists; otherwise they stay null.
			// Videos are never read, and their key is built from the path. Errors are logged and
			// leave pbmF.checksum unchanged.
			try {
				byte[] fileBytes = null;
				if (pbmF.photoOrVideo) {
					if (pbmF.fileOrUrl) {
						fileBytes = System.IO.File.ReadAllBytes (pbmF.fullPath);
					} else if (pbmF.fullPathIfUrl != null && System.IO.File.Exists (pbmF.fullPathIfUrl)) {
						fileBytes = System.IO.File.ReadAllBytes (pbmF.fullPathIfUrl);
					}
					pbmF.checksum = calculateDuplicateChecksum (pbmF, fileBytes);
				} else {
					pbmF.checksum = calculateDuplicateChecksum (pbmF, null);
				}
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
			}
		}
		/// <summary>
		/// Calculates the checksum.
		/// </summary>
		/// <returns>The checksum.</returns>
		/// <param name="filePath">File path.</param>
		public static string calculateChecksum (string filePath)
		{
			// Returns the MD5 hex digest of the whole file, or "" on any failure, such as a
			// missing or unreadable file.
			try {
				return calculateMD5Hash (System.IO.File.ReadAllBytes (filePath));
			} catch (Exception) {
				return "";
			}
		}
		/// <summary>
		/// Calculates the duplicate checksum.
		/// </summary>
		/// <returns>The duplicate checksum.</returns>
		/// <param name="pbmF">Pbm F.</param>
		public static string calculateDuplicateChecksum (pbmFiles pbmF, byte[] img)
		{
			// Builds the dedupe key as login id, default user id and folder joined by "_", then a
			// last part. For a photo with bytes, the last part is the MD5. For a URL photo without
			// bytes, it is the upper-cased target plus photoId for SKYDRIVE, or plus the URL for
			// other accounts. For a video, it is the upper-cased target plus the upper-cased path.
			// For example, login 12, user u1 and folder Trip give "12_u1_Trip_<md5>".
			try {
				if (pbmF.photoOrVideo) {
					// If fileOrUrl is true but img is null, the hash part is the "" that
					// calculateMD5Hash returns on failure.
					if (pbmF.fileOrUrl || img != null) {
						return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + calculateMD5Hash (img);
					} else {
						if (pbmF.urlOfAccount == "SKYDRIVE") {
							return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.uploadTo.ToUpper () + "_" + pbmF.photoId;
						} else {
							return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.uploadTo.ToUpper () + "_" + pbmF.fullPath;
						}
					}
				} else {
					return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.uploadTo.ToUpper () + "_" + pbmF.fullPath.ToUpper ();
				}
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				return "";
			}
		}

		/// <summary>
		/// Calculates the duplicate checksum with x params.
		/// </summary>
		/// <returns>The duplicate checksum with x params.</returns>
		/// <param name="pbmF">Pbm F.</param>
		public static string calculateDuplicateChecksumWith5Params (pbmFiles pbmF, byte[] img)
		{
			// Differs from calculateDuplicateChecksum in three ways. Photo keys always include the
			// upper-cased target before the last part. URL photos always use fullPath, even on
			// SKYDRIVE. Video keys leave the target out. For example, a video gives
			// "12_u1_Trip_/MOVIES/A.MOV".
			try {
				if (pbmF.photoOrVideo) {
					if (pbmF.fileOrUrl || img != null) {
						return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.uploadTo.ToUpper () + "_" + calculateMD5Hash (img);
					} else {
						return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.uploadTo.ToUpper () + "_" + pbmF.fullPath;
					}
				} else {
					return staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + getDefaultUserId (pbmF) + "_" + pbmF.uploadInFolder + "_" + pbmF.fullPath.ToUpper ();
				}
			} catch (Exception) {
				return "";
			}
		}

		///// <summary>
		///// Calculates the kbps.
		///// </summary>
		///// <returns>The kbps.</returns>
		///// <param name="dtStart">Date Time Start.</param>
		///// <param name="dataWritten">Data Written.</param>
		///// <param name="photoOrVideo">If set to true photo or video.</param>
		public static string calculateKbps (System.DateTime dtStart, long dataWritten, bool photoOrVideo)
		{
			// Average speed since dtStart in bytes per second: 5,242,880 bytes over 10 seconds
			// gives 524,288. The raw figure is stored in the photo or video speed global, and
			// formatByteSize's text is returned with "ps" appended. With no elapsed time, the
			// double division gives Infinity or NaN rather than throwing.
			try {
				TimeSpan tsDiff = System.DateTime.Now.Subtract (dtStart);
				double bytesPerSecond = dataWritten / tsDiff.TotalSeconds;

				if (photoOrVideo) {
					staticGlobalConst1.photoUploadSpeedInBps = bytesPerSecond;
				} else {
					staticGlobalConst1.videoUploadSpeedInBps = bytesPerSecond;
				}
				return formatByteSize (bytesPerSecond) + "ps";
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				return "";
			}
		}

		/// <summary>
		/// Hashes the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="image">Image.</param>
		public static string calculateMD5Hash (byte[] image)
		{
			// Returns the 16-byte MD5 as 32 lowercase hex characters, two per byte from the "x2"
			// format. A null input is logged and returns "".
			try {
				byte[] hash;
				System.Security.Cryptography.MD5 md5Obj = System.Security.Cryptography.MD5.Create ();
				hash = md5Obj.ComputeHash (image);
				System.Text.StringBuilder sb = new System.Text.StringBuilder ();
				for (int i = 0; i < hash.Length; i++) {
					sb.Append (hash [i].ToString ("x2"));
				}
				return sb.ToString ();
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				return "";
			}
		}

		///// <summary>
		///// Calculates the percentage.
		///// </summary>
		///// <returns>The percentage.</returns>
		///// <param name="dataWritten">Data written.</param>
		///// <param name="fileLength">File length.</param>
		public static int calculatePercentage (long dataWritten, long fileLength)
		{
			// Divides as doubles: 512 of 2048 bytes gives 25. Convert.ToInt32 rounds to the
			// nearest integer, with halves going to the even one. A fileLength of 0 gives NaN or
			// Infinity, which Convert.ToInt32 rejects with OverflowException, so the method logs
			// the error and returns 0.
			try {
				return Convert.ToInt32 ((dataWritten / (fileLength * 1.0)) * 100.0);	
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
			}
			return 0;
		}

		/// <summary>
		/// Throttling: returns how many milliseconds to wait so that the average rate stays at 80%
		/// of the user's limit. The limit is 1024 times uploadSpeed, or 1024 times 1024 when the
		/// unit is MBPS. For example, speed 1 in KBPS gives 819.2 per second, so 8192 transferred
		/// gives 10000 ms expected. If 4000 ms have passed, the result is 6000.
		/// </summary>
		public static double calculateSleepDuration (DateTime dtStart, int dataTransferred)
		{
			try {
				if (staticGlobalConst1.pbmUserObj.throttleSpeed) {
					double dataToTransferInKB;
					// The unit text is upper-cased and trimmed; any value other than MBPS uses the
					// smaller multiplier.
					if (staticGlobalConst1.pbmUserObj.uploadSpeedKbMb.ToUpper ().ToString ().Trim () == "MBPS")
						dataToTransferInKB = 1024.00 * (staticGlobalConst1.pbmUserObj.uploadSpeed) * 1024.00;
					else
						dataToTransferInKB = 1024.00 * (staticGlobalConst1.pbmUserObj.uploadSpeed);
					
					// reducing to 80%
					dataToTransferInKB *= 0.8;
					
					double timeItShoultTakeInMls = 1.00 / dataToTransferInKB * (dataTransferred) * 1000.00;
					double actualTimeTaken = DateTime.Now.Subtract (dtStart).TotalMilliseconds;
					// A negative or zero value means the upload is already slower than the target,
					// so 0 is returned.
					double sleepInMilliseconds = timeItShoultTakeInMls - actualTimeTaken;
					
					Console.WriteLine (DateTime.Now.ToString () + " THROTTLING >>>> dtStart[" + dtStart.ToString () + "] dataTransferred[" + dataTransferred + "] timeItShoultTakeInMls[" + timeItShoultTakeInMls + "] actualTimeTaken[" + actualTimeTaken + "]  sleepInMilliseconds[" + sleepInMilliseconds + "]");
					if (sleepInMilliseconds > 0.00) {
						Console.WriteLine (DateTime.Now.ToString () + " goint to sleep for " + sleepInMilliseconds);
						return sleepInMilliseconds;
					} else {
						Console.WriteLine (DateTime.Now.ToString () + " NOT SLEEPING");
					}
				}
				return 0.00;
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				return 0;
			}
		}
		/// <summary>
		/// Ifs the already uploaded.
		/// </summary>
		/// <returns><c>true</c>, if already uploaded was ifed, <c>false</c> otherwise.</returns>
		/// <param name="pbmF">Pbm F.</param>
		public static bool checkIfAlreadyUploaded (pbmFiles pbmF)
		{
			// Returns true when the entry should be skipped now. Dedupe entries are never skipped.
			// The method fills checksum and checksum5params, and for URL entries the two are
			// equal. When sessionVariable is not empty it is appended to both keys. A photo whose
			// key is already reserved as in progress is skipped; otherwise the key is reserved.
			// Finally the uploaded-checksum table is queried. Any error returns false, so the
			// entry is uploaded.
			try {
				if (pbmF.isDedupe)
					return false;
				
				byte[] fileBytes = null;
				if (pbmF.photoOrVideo) {
					if (pbmF.fileOrUrl) {
						fileBytes = System.IO.File.ReadAllBytes (pbmF.fullPath);
					} else if (pbmF.fullPathIfUrl != null && System.IO.File.Exists (pbmF.fullPathIfUrl)) {
						fileBytes = System.IO.File.ReadAllBytes (pbmF.fullPathIfUrl);
					}
				}
				if (pbmF.fileOrUrl) {
					pbmF.checksum = calculateDuplicateChecksum (pbmF, fileBytes);
					pbmF.checksum5params = calculateDuplicateChecksumWith5Params (pbmF, fileBytes);
				} else {
					pbmF.checksum = calculateDuplicateChecksum (pbmF, fileBytes);
					pbmF.checksum5params = pbmF.checksum;
				}
				if (pbmF.sessionVariable != "") {
					pbmF.checksum = pbmF.checksum + "_" + pbmF.sessionVariable;
					pbmF.checksum5params = pbmF.checksum5params + "_" + pbmF.sessionVariable;
				}
				// Only photos take part in the in-progress reservation; videos go straight to the
				// database lookup.
				if (pbmF.photoOrVideo) {
					if (staticGlobalConst1.liUploadInProgressPhoto.Contains (pbmF.checksum5params)) {
						pbmF.responseString += "Upload of similar photo in queque";
						pbmF.uploadStatusPassOrFail = false;// will skip & allow to check once again in next cycle
						return true;
					} else {
						try {
							staticGlobalConst1.liUploadInProgressPhoto.Add (pbmF.checksum5params);
						} catch (Exception) {
							// avoiding collection modified exception
						}
					}
				}
				// The lookup uses checksum5params only; checksum is not queried here.
				if (pbmSqliteHelper.scalarQuery ("select pbmUploadedChecksumId from pic_pbmTUploadedChecksum where pbmUploadedChecksum = '" + (pbmF.checksum5params ?? "").Replace ("'", "''") + "'") != null) {
					return true;
				}
				return false;
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
			}
			return false;
		}
		#endregion

		#region "Content Type"
		// MIME types : http://www.freeformatter.com/mime-types-list.html
		/// <summary>
		/// Returns the contenttype for a given file extension.
		/// </summary>
		/// <returns>The type.</returns>
		/// <param name="FileExtension">File extension.</param>
		public static string ContentType (string FileExtension)
		{
			// Adds a leading dot if missing and lower-cases the extension, so "JPG" becomes ".jpg"
			// and maps to image/jpeg. The table is rebuilt on every call. An extension not in the
			// table makes the indexer throw KeyNotFoundException, which is logged, and null is
			// returned; a null argument also ends in null.
			try {
				if (!FileExtension.StartsWith ("."))
					FileExtension = "." + FileExtension;
				FileExtension = FileExtension.ToLower ();
				Dictionary<string, string> ContentType = new Dictionary<string, string> ();
				// Image generic
				ContentType.Add (".bmp", "image/bmp");
				ContentType.Add (".gif", "image/gif");
				ContentType.Add (".jpeg", "image/jpeg");
				ContentType.Add (".jpg", "image/jpeg");
				ContentType.Add (".png", "image/png");
				ContentType.Add (".tif", "image/tiff");
				ContentType.Add (".tiff", "image/tiff");
				
				// Docs
				ContentType.Add (".doc", "application/msword");
				ContentType.Add (".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
				ContentType.Add (".pdf", "application/pdf");
				ContentType.Add (".ppt", "application/vnd.ms-powerpoint");
				ContentType.Add (".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
				ContentType.Add (".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
				ContentType.Add (".xls", "application/vnd.ms-excel");
				ContentType.Add (".csv", "text/csv");
				ContentType.Add (".xml", "text/xml");
				ContentType.Add (".txt", "text/plain");
				ContentType.Add (".zip", "application/zip");
				ContentType.Add (".ogg", "application/ogg");
				
				// Audio
				ContentType.Add (".mp3", "audio/mpeg");
				ContentType.Add (".wma", "audio/x-ms-wma");
				ContentType.Add (".wav", "audio/x-wav");
				
				// new added mime types for picasa
				ContentType.Add (".wmv", "audio/x-ms-wmv");
				
				// Video
				ContentType.Add (".swf", "application/x-shockwave-flash");
				ContentType.Add (".avi", "video/avi");
				ContentType.Add (".mp4", "video/mp4");
				ContentType.Add (".m4v", "video/m4v");
				ContentType.Add (".mpeg", "video/mpeg");
				ContentType.Add (".mpg", "video/mpeg");
				ContentType.Add (".mts", "video/mts");
				ContentType.Add (".m2ts", "video/m2ts");
				ContentType.Add (".m2t", "video/m2t");
				ContentType.Add (".qt", "video/quicktime");
				ContentType.Add (".mkv", "video/mkv");
				ContentType.Add (".3gp", "video/3gp");
				ContentType.Add (".mov", "video/quicktime");

				// Raw images
				ContentType.Add (".3fr", "image/3fr");
				ContentType.Add (".ari", "image/ari");
				ContentType.Add (".arw", "image/arw");
				ContentType.Add (".bay", "image/bay");
				ContentType.Add (".crw", "image/crw");
				ContentType.Add (".cr2", "image/cr2");
				ContentType.Add (".cap", "image/cap");
				ContentType.Add (".dcs", "image/dcs");
				ContentType.Add (".dcr", "image/dcr");
				ContentType.Add (".dng", "image/dng");
				ContentType.Add (".drf", "image/drf");
				ContentType.Add (".eip", "image/eip");
				ContentType.Add (".erf", "image/erf");
				ContentType.Add (".fff", "image/fff");
				ContentType.Add (".iiq", "image/iiq");
				ContentType.Add (".k25", "image/k25");
				ContentType.Add (".kdc", "image/kdc");
				ContentType.Add (".mdc", "image/mdc");
				ContentType.Add (".mef", "image/mef");
				ContentType.Add (".mos", "image/mos");
				ContentType.Add (".mrw", "image/mrw");
				ContentType.Add (".nef", "image/nef");
				ContentType.Add (".nrw", "image/nrw");
				ContentType.Add (".obm", "image/obm");
				ContentType.Add (".orf", "image/orf");
				ContentType.Add (".pef", "image/pef");
				ContentType.Add (".ptx", "image/ptx");
				ContentType.Add (".pxn", "image/pxn");
				ContentType.Add (".r3d", "image/r3d");
				ContentType.Add (".raf", "image/raf");
				ContentType.Add (".raw", "image/raw");
				ContentType.Add (".rwl", "image/rwl");
				ContentType.Add (".rwt", "image/rwt");
				ContentType.Add (".rwz", "image/rwz");
				ContentType.Add (".sr2", "image/sr2");
				ContentType.Add (".srf", "image/srf");
				ContentType.Add (".srw", "image/srw");
				ContentType.Add (".x3f", "image/x3f");

				return ContentType [FileExtension];
			} catch (Exception ex) {
				pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString (), ex);
				return null;
			}
		}
		#endregion

		#region "C"

		/// <summary>
		/// Copies the file to parent directory.
		/// </summary>
		/// <returns><c>true</c>, if file to parent directory was copied, <c>false</c> otherwise.</returns>
		/// <param name="fullpath">Fullpath.</param>
		public static bool copyFileToParentDirectory (string fullpath)
		{
			// Copies the file into a subfolder named by
			// staticGlobalConst1.dedeupeIgnoreThisAlbumName inside the file's own directory,
			// creating it first if needed. For example, /Pics/a.jpg goes into /Pics/<that
			// name>/a.jpg. File.Copy does not overwrite, so an existing copy causes an exception
			// and the method returns false.
			try {
				FileInfo tf = new FileInfo (fullpath);
				DirectoryInfo d = new DirectoryInfo (tf.DirectoryName);
				if (System.IO.Directory.Exists (System.IO.Path.Combine (d.FullName, staticGlobalConst1.dedeupeIgnoreThisAlbumName))) {
					System.IO.File.Copy (fullpath, System.IO.Path.Combine (System.IO.Path.Combine (d.FullName, staticGlobalConst1.dedeupeIgnoreThisAlbumName), tf.Name));
					return true;
				} else {
					System.IO.Directory.CreateDirectory (System.IO.Path.Combine (d.FullName, staticGlobalConst1.dedeupeIgnoreThisAlbumName));
					System.IO.File.Copy (fullpath, System.IO.Path.Combine (System.IO.Path.Combine (d.FullName, staticGlobalConst1.dedeupeIgnoreThisAlbumName), tf.Name));	
					return true;
				}
			} catch (Exception) {
				return false;
			}
		}
		/// <summary>
		/// A GUID's 16 bytes encode to 24 Base64 characters ending in "==". Removing "=", "+" and
		/// "/" leaves at most 22 characters, or fewer when "+" or "/" appear.
		/// </summary>
		public static string createAffiliateCode ()
		{
			return Convert.ToBase64String (System.Guid.NewGuid ().ToByteArray ()).Replace ("=", "").Replace ("+", "").Replace ("/", "");
		}
		#endregion "C"

		#region "D"

		/// <summary>
		/// There is no try block here, so errors such as a missing directory or denied access reach
		/// the caller. A file that does not exist is not an error for File.Delete.
		/// </summary>
		public static void deleteFile (string fullpath)
		{
			System.IO.File.Delete (fullpath);
		}

		#endregion //D
	}
}
