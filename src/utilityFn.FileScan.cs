/*
 * Builds the shared list of files to upload by walking the user's configured photo or video paths
 * on a BackgroundWorker. The file also holds small checkbox, idle-time, download-progress and
 * XML-to-JSON helpers. getFilesToUploadNew starts the worker with a three-flag bool array, or asks
 * a running worker to cancel. The DoWork handler resets the shared counters and list in
 * staticGlobalConst1, then sends each configured path, each Photos or iPhoto library entry in
 * PhotosLibList, and each subfolder to processAndAddFiles or processAndAddFilesNew.
 * processAndAddFiles passes the files to one removeNotSupportedFiles and addUrlToPbmFile pair for
 * each destination flag that is set. Every step checks the shared maxUploadCount cap (a value of
 * -1 turns the cap off) and sets uploadAgainRequiredPhoto or uploadAgainRequiredVideo when the cap
 * stops the scan.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Net;
using System.Data;
using AppKit;
using Foundation;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Net.NetworkInformation;   
using System.Xml;
using AppKit;
using Mixpanel;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using System.Data.Common;



namespace DravoTia
{
    public static partial class utilityFn
    {
        #region "bgwgetFiltesUpload"

        /// <summary>
        /// Called by the catch blocks of the scan methods after the same exception has been sent to
        /// pushExeptionDataToLogentires; its body does nothing with the exception.
        /// </summary>
        public static void errorLogging(Exception ex)
        {
        }

        /// <summary>
        /// Toggles the scan worker: if a scan is running, this call only requests cancellation and
        /// does not start a new one, so a caller that wants a fresh scan must call again once the
        /// running one has finished.
        /// </summary>
        public static void getFilesToUploadNew(bool beforeUpload,bool photoOrVideo)
        {
            try
            {
                // CancelAsync only sets CancellationPending; the worker stops at its next check of
                // that flag, so files already added stay in the shared list.
                if (bgwGetFilesToUpload.IsBusy)
                {
                    bgwGetFilesToUpload.CancelAsync();
                }
                else
                {
                    // Argument layout read by the DoWork handler: [0] beforeUpload (false makes
                    // the scan do nothing), [1] photoOrVideo (true for photos, false for videos),
                    // [2] cancelled, which starts false and is set to true by the scan when it
                    // stops on a cancellation request.
                    bool[] runWorkerAsync = new bool[3];
                    runWorkerAsync[0] = beforeUpload;
                    runWorkerAsync[1] = photoOrVideo;
                    runWorkerAsync[2] = false;
                    bgwGetFilesToUpload.RunWorkerAsync(runWorkerAsync);
                }

                
            }
            catch (Exception ex)
            {
                // The message, the full exception text and the stack trace are joined with " > "
                // into one log entry.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                errorLogging(ex);
            }
        }
        /// <summary>
        /// Runs on the worker thread. It rebuilds either the photo list or the video list from the
        /// configured paths, honouring the upload cap and cancellation requests, and leaves the
        /// argument array in e.Result so the flags can be read when the worker completes.
        /// </summary>
        static void bgwGetFilesToUpload_DoWork(object sender, DoWorkEventArgs e)
        {
             
            try
            {
                bool[] runWorkerAsyncData = (bool[])e.Argument;
                bool beforeUpload = runWorkerAsyncData[0];
                bool photoOrVideo = runWorkerAsyncData[1];
                // The same array is stored in e.Result before anything else, so every early return
                // still reports the flags; removeNotSupportedFiles also reads this array back from
                // e.Result and expects it to be the bool[] set here.
                e.Result = runWorkerAsyncData;
                // With beforeUpload false the run ends here, and the shared lists and counters
                // keep their previous contents.
                if (beforeUpload == false)
                    return;


                List<pbmFiles> liFileData;
                List<pbmPath> pathToUpload;
                // The run's photo or video byte counters are reset and its shared list is cleared
                // in place. liFileData refers to that same list object, so every file added during
                // the scan is visible at once through staticGlobalConst1.
                if (photoOrVideo)
                {
                    pathToUpload = staticGlobalConst1.pbmUserObj.lipathPhoto;
                    staticGlobalConst1.bytesQueuedPhoto = 0;
                    staticGlobalConst1.bytesUploadedPhoto = 0;
                    staticGlobalConst1.pbmUserObj.liFilesPhoto.Clear();
                    liFileData = staticGlobalConst1.pbmUserObj.liFilesPhoto;
                }
                else
                {
                    pathToUpload = staticGlobalConst1.pbmUserObj.lipathVideo;
                    staticGlobalConst1.bytesQueuedVideo = 0;
                    staticGlobalConst1.bytesUploadedVideo = 0;
                    staticGlobalConst1.pbmUserObj.liFilesVideo.Clear();
                    liFileData = staticGlobalConst1.pbmUserObj.liFilesVideo;
                }

                // Paths are visited in list order; once the cap is reached, later paths are not
                // scanned at all.
                foreach (pbmPath pbmpath in pathToUpload)
                {
                    // On a cancellation request the cancelled flag is set and the whole run
                    // returns; the list keeps whatever was added before this point.
                    if (bgwGetFilesToUpload.CancellationPending==true)
                    {
                        runWorkerAsyncData[2] = true;
                        e.Result = runWorkerAsyncData;
                        return;
                    }

                    // Cap check with worked numbers: with maxUploadCount 500 and 500 files already
                    // queued, the matching uploadAgainRequired flag is set and the path loop ends.
                    // With maxUploadCount -1 the second condition is false, so the cap never
                    // triggers.
                    if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                        }
                        break;
                    }
                    // Every path, including library paths, is first handled by processAndAddFiles;
                    // the branches below then add library entries or subfolders on top of that.
                    processAndAddFiles(pbmpath, liFileData, photoOrVideo, e);



                    // A plain, case-sensitive substring test, so the suffix matches anywhere in
                    // the path and not only at its end.
                    if (pbmpath.fullPath.Contains(".photoslibrary"))
                    {
                        // The cap is checked again here because processAndAddFiles may have filled
                        // the list just above; break leaves the whole path loop, not just this
                        // branch.
                        if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (photoOrVideo)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else
                            {
                                staticGlobalConst1.uploadAgainRequiredVideo = true;
                            }
                            break;
                        }

                        if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (photoOrVideo)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else
                            {
                                staticGlobalConst1.uploadAgainRequiredVideo = true;
                            }
                            break;
                        }

                        
                        // After this call PhotosLibList is read as (key, file path) pairs for this
                        // library. The list is shared and static, so each library path replaces
                        // the entries left by the one before.
                        OpenPhotosDbFiles(pbmpath.fullPath);
                        if (PhotosLibList.Count != 0)
                        {
                            KeyValuePair<string, string> kvp = PhotosLibList[0];
                            // Only the first pair is checked: if its path contains the library
                            // path, the current list is used as it stands.
                            if (kvp.Value.Contains(pbmpath.fullPath))
                            {
                                foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                                {
                                    // Each pair becomes a child pbmPath built from the configured
                                    // path and the pair's key, with fullPathParent set to the
                                    // library path, and is passed on with the pair itself to
                                    // processAndAddFilesNew.
                                    processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                                }
                            }
                            else
                            {
                                // When the first entry does not belong to this library, the
                                // listing is loaded again and every entry of the reloaded list is
                                // processed.
                                OpenPhotosDbFiles(pbmpath.fullPath);
                                foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                                {
                                    processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                                }
                            }
                        }
                        else
                        {
                            // An empty list also triggers one more load, and the result is
                            // processed even if it is still empty.
                            OpenPhotosDbFiles(pbmpath.fullPath);
                            foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                            {
                                processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                            }
                        }
                    }

                    // This is an else if after the .photoslibrary block. So the else if branches
                    // below (autoAddSubfolder and uploadSubfolders) are skipped for both
                    // ".photoslibrary" and ".photolibrary" paths.
                    else if (pbmpath.fullPath.Contains(".photolibrary"))
                    {
                        if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (photoOrVideo)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else
                            {
                                staticGlobalConst1.uploadAgainRequiredVideo = true;
                            }
                            break;
                        }

                        if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (photoOrVideo)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else
                            {
                                staticGlobalConst1.uploadAgainRequiredVideo = true;
                            }
                            break;
                        }

                 // The older library layout is listed by OpenPhotosDbFiles_iPhoto below, which
                 // fills the same shared PhotosLibList.
                 OpenPhotosDbFiles_iPhoto(pbmpath.fullPath);

                        if (PhotosLibList.Count != 0)
                        {
                            KeyValuePair<string, string> kvp = PhotosLibList[0];
                            // Same first-entry test and reload rule as in the .photoslibrary
                            // branch, using the iPhoto listing.
                            if (kvp.Value.Contains(pbmpath.fullPath))
                            {
                                foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                                {
                                    processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                                }
                            }
                            else
                            {
                                OpenPhotosDbFiles_iPhoto(pbmpath.fullPath);
                                foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                                {
                                    processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                                }
                            }
                        }
                        else
                        {
                            OpenPhotosDbFiles_iPhoto(pbmpath.fullPath);
                            foreach (KeyValuePair<string, string> keyKeyValuePairValue in PhotosLibList)
                            {
                                processAndAddFilesNew(new pbmPath(pbmpath, keyKeyValuePairValue.Key.ToString()) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e, keyKeyValuePairValue);
                            }
                        }
                    }
                    else if (pbmpath.autoAddSubfolder)
                    {
                        // Each subdirectory returned by getAllSubdirectoriesFromDirectory is
                        // scanned as its own path. Paths with autoAddSubfolder set are matched
                        // here before uploadSubfolders is checked, so that database-driven branch
                        // is skipped for them.
                        foreach (DirectoryInfo di in getAllSubdirectoriesFromDirectory(pbmpath.fullPath))
                        {
                            try
                            {
                                if (bgwGetFilesToUpload.CancellationPending==true)
                                {
                                    runWorkerAsyncData[2] = true;
                                    e.Result = runWorkerAsyncData;
                                    return;
                                }

                                // A directory that no longer exists is skipped without logging.
                                if (di.Exists == false)
                                    continue;


                                // This break ends only the subdirectory loop; the outer path loop
                                // goes on and stops at its own cap check on the next path.
                                if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                                {
                                    if (photoOrVideo)
                                    {
                                        staticGlobalConst1.uploadAgainRequiredPhoto = true;
                                    }
                                    else
                                    {
                                        staticGlobalConst1.uploadAgainRequiredVideo = true;
                                    }
                                    break;
                                }
                                // The child path keeps the configured path's settings through the
                                // pbmPath(parent, di, name) constructor and records the configured
                                // path as fullPathParent.
                                processAndAddFiles(new pbmPath(pbmpath, di, di.Name) { fullPathParent = pbmpath.fullPath }, liFileData, photoOrVideo, e);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one subdirectory is written to the console and the
                                // loop moves on to the next subdirectory, so one unreadable folder
                                // does not end the scan.
                                Console.WriteLine(ex);
                            }
                        }
                    }
                    else if (pbmpath.uploadSubfolders)
                    {
                        if (bgwGetFilesToUpload.CancellationPending == true)
                        {
                            runWorkerAsyncData[2] = true;
                            e.Result = runWorkerAsyncData;
                            return;
                        }

                        // Subfolders come from the lPathSubfolderPhoto table, matched on the
                        // path's lPathPhotoId. Single quotes are doubled so the id stays inside
                        // the SQL string literal; for example, O'x is sent as 'O''x'. The rows of
                        // the first table in the result are visited.
                        foreach (DataRow dr in pbmSqliteHelper.readerQuery("select * from lPathSubfolderPhoto WHERE lPathPhotoId ='" + Convert.ToString(pbmpath.lPathPhotoId).Replace("'", "''") + "'").Tables[0].Rows)
                        {
                            if (bgwGetFilesToUpload.CancellationPending == true)
                            {
                                runWorkerAsyncData[2] = true;
                                e.Result = runWorkerAsyncData;
                                return;
                            }
                            // The fullPathSubfolder column holds the directory path; rows whose
                            // directory is missing are skipped silently.
                            DirectoryInfo di = new DirectoryInfo(dr["fullPathSubfolder"].ToString());
                            if (di.Exists)
                            {
                                pbmPath new_pbmpath = new pbmPath(pbmpath, di, di.Name);
                                // As in the branch above, reaching the cap breaks only this row
                                // loop.
                                if (liFileData.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                                {
                                    if (photoOrVideo)
                                    {
                                        staticGlobalConst1.uploadAgainRequiredPhoto = true;
                                    }
                                    else
                                    {
                                        staticGlobalConst1.uploadAgainRequiredVideo = true;
                                    }
                                    break;
                                }
                                processAndAddFiles(new_pbmpath, liFileData, photoOrVideo, e);
                            }
                        }
                    }
                }

                // liFileData is the same list object that was cleared at the start, so this
                // assignment keeps the shared field pointing at the list that was just filled.
                if (photoOrVideo)
                {
                    staticGlobalConst1.pbmUserObj.liFilesPhoto = liFileData;
                }
                else
                {
                    staticGlobalConst1.pbmUserObj.liFilesVideo = liFileData;
                }
            }
            catch (Exception ex)
            {
                // Any exception that reaches this point ends the scan early; entries already added
                // stay in the shared list, and e.Result still holds the argument array.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                errorLogging(ex);
            }
            // The count printed is always the photo list's count, even on a video run or after an
            // exception.
            Console.WriteLine("Total Files found--->" + staticGlobalConst1.pbmUserObj.liFilesPhoto.Count);
        }
        #endregion 

        /// <summary>
        /// Returns the milliseconds since the last input, computed from the current tick count and
        /// lii.dwTime. Both values are uint, so the subtraction wraps and stays correct across a
        /// tick-count rollover. Example: tick 100000 and dwTime 95000 give 5000. The return value
        /// of GetLastInputInfo is not checked here.
        /// </summary>
        public static uint GetIdleTime()
        {
            LASTINPUTINFO lii = new LASTINPUTINFO();
            // cbSize must be set to the size of the struct before the call, as the Win32
            // GetLastInputInfo API requires.
            lii.cbSize = (uint)Marshal.SizeOf(lii);
            GetLastInputInfo(ref lii);
            Console.WriteLine("Ideal time is-->" + ((uint)Environment.TickCount - lii.dwTime));
            return ((uint)Environment.TickCount  - lii.dwTime);
        }
        /// <summary>
        /// Returns the raw dwTime tick value of the last input, widened to long, without comparing
        /// it to the current time.
        /// </summary>
        public static long GetLastInputTime()
        {
            LASTINPUTINFO lii = new LASTINPUTINFO();
            lii.cbSize = (uint)Marshal.SizeOf(lii);
            // Unlike GetIdleTime, a failed call is reported by throwing an Exception whose message
            // is the GetLastError code.
            if (!GetLastInputInfo(ref lii))
            {
                throw new Exception(GetLastError().ToString());
            }

            return lii.dwTime;
        }

        #region getfiles
        /// <summary>
        /// Only wraps the given path; nothing checks that it exists. A null path throws
        /// ArgumentNullException and an empty one throws ArgumentException.
        /// </summary>
        public static FileInfo getFilesFromDirectoryNew(string nm)
        {
            return new FileInfo(nm);
        }

        /// <summary>
        /// Collects the files of one configured path and offers them to every destination the path
        /// is enabled for. The source depends on FileFolderAccount: "FILE" yields one FileInfo,
        /// "FOLDER" yields the array from getFilesFromDirectory, and "ACCOUNT" yields the rows from
        /// getListOfUrls. Any other value leaves all three empty, and the destination calls then
        /// add nothing from them.
        /// </summary>
        private static void processAndAddFiles(pbmPath pbmPathV, List<pbmFiles> liF, bool photoOrVideo, DoWorkEventArgs e)
        {
            FileInfo fiSingle = null;
            FileInfo[] images = null;
            List<string[]> uplRtList = new List<string[]>();
            // Cap check before any work; an already full list returns at once with the matching
            // uploadAgainRequired flag set.
            if (liF.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
            {
                if (photoOrVideo)
                {
                    staticGlobalConst1.uploadAgainRequiredPhoto = true;
                }
                else
                {
                    staticGlobalConst1.uploadAgainRequiredVideo = true;
                }
                return;
            }

            // ToUpper makes the kind test case-insensitive, so "Folder" and "FOLDER" are treated
            // the same.
            if (pbmPathV.FileFolderAccount.ToUpper() == "FILE")
            {
                fiSingle = new System.IO.FileInfo(pbmPathV.fullPath);
            }
            else if (pbmPathV.FileFolderAccount.ToUpper() == "FOLDER")
            {
                images = getFilesFromDirectory(pbmPathV);
            }
            else if (pbmPathV.FileFolderAccount.ToUpper() == "ACCOUNT")
            {
                uplRtList = getListOfUrls(pbmPathV, photoOrVideo, e);
            }



            // add folder/files too BOX (accountName -> "mobilefolderName"
            if (pbmPathV.uploadInBox)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "BOX", e);

                addUrlToPbmFile(uplRtList, pbmPathV, liF, "BOX", e);
            }
            // if fiSingle contains then add single file else DirectoyInfo folder
            if (pbmPathV.uploadInFlickr)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "FLICKR", e);

                addUrlToPbmFile(uplRtList, pbmPathV, liF, "FLICKR", e);
            }
            if (pbmPathV.uploadInPicasa)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "GOOGLEPHOTOS", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "GOOGLEPHOTOS", e);
            }
            if (pbmPathV.uploadInSmugmug)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "SMUGMUG", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "SMUGMUG", e);
            }
            if (pbmPathV.uploadInSkydrive)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "SKYDRIVE", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "SKYDRIVE", e);
            }
            if (pbmPathV.uploadInDropbox)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "DROPBOX", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "DROPBOX", e);
            }
            if (pbmPathV.uploadInFacebook)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "FACEBOOK", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "FACEBOOK", e);
            }
            if (pbmPathV.uploadInGoogleDrive)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "GOOGLEDRIVE", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "GOOGLEDRIVE", e);
            }
            if (pbmPathV.uploadInMyComputer)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "MYCOMPUTER", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "MYCOMPUTER", e);
            }
            if (pbmPathV.uploadInPhotobucket)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "PHOTOBUCKET", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "PHOTOBUCKET", e);
            }
            if (pbmPathV.uploadInYoutube)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "YOUTUBE", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "YOUTUBE", e);
            }
            if (pbmPathV.uploadInAmazon)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "AMAZON", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "AMAZON", e);
            }
            if (pbmPathV.uploadInPcloud)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "PCLOUD", e);
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "PCLOUD", e);
            }
        }
        /// <summary>
        /// Same dispatch as the overload above, but without the DoWorkEventArgs, so none of its
        /// calls can see or report a cancellation request.
        /// </summary>
        private static void processAndAddFiles(pbmPath pbmPathV, List<pbmFiles> liF, bool photoOrVideo) 
        {
            FileInfo fiSingle = null;
            FileInfo[] images = null ;
            List<string[]> uplRtList = new List<string[]>();
             
            if (liF.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
            {
                if (photoOrVideo)
                {
                    staticGlobalConst1.uploadAgainRequiredPhoto = true;
                }
                else
                {
                    staticGlobalConst1.uploadAgainRequiredVideo = true;
                }
                return;
            }

            if (pbmPathV.FileFolderAccount.ToUpper() == "FILE")
            {
                fiSingle = new System.IO.FileInfo(pbmPathV.fullPath);
            }
            else if (pbmPathV.FileFolderAccount.ToUpper() == "FOLDER")
            {
                images = getFilesFromDirectory(pbmPathV);
            }
            else if (pbmPathV.FileFolderAccount.ToUpper() == "ACCOUNT")
            {
                uplRtList = getListOfUrls(pbmPathV, photoOrVideo);
            }



            // add folder/files too BOX (accountName -> "mobilefolderName"
            if (pbmPathV.uploadInBox)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "BOX");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "BOX");
            }
            // if fiSingle contains then add single file else DirectoyInfo folder
            if (pbmPathV.uploadInFlickr)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "FLICKR");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "FLICKR");
            }
            if (pbmPathV.uploadInPicasa)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "GOOGLEPHOTOS");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "GOOGLEPHOTOS");
            }
            if (pbmPathV.uploadInSmugmug)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "SMUGMUG");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "SMUGMUG");
            }
            if (pbmPathV.uploadInSkydrive)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "SKYDRIVE");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "SKYDRIVE");
            }
            if (pbmPathV.uploadInDropbox)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "DROPBOX");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "DROPBOX");
            }
            if (pbmPathV.uploadInFacebook)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "FACEBOOK");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "FACEBOOK");
            }
            if (pbmPathV.uploadInGoogleDrive)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "GOOGLEDRIVE");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "GOOGLEDRIVE");
            }
            if (pbmPathV.uploadInMyComputer)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "MYCOMPUTER");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "MYCOMPUTER");
            }
            if (pbmPathV.uploadInPhotobucket)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "PHOTOBUCKET");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "PHOTOBUCKET");
            }
            if (pbmPathV.uploadInYoutube)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "YOUTUBE");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "YOUTUBE");
            }
            if (pbmPathV.uploadInAmazon)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "AMAZON");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "AMAZON");
            }
            if (pbmPathV.uploadInPcloud)
            {
                removeNotSupportedFiles(pbmPathV, fiSingle, images, liF, "PCLOUD");
                addUrlToPbmFile(uplRtList, pbmPathV, liF, "PCLOUD");
            }
        }
        /// <summary>
        /// Passes the folder files, and then the single file, to validateFileIfFitForUpload for one
        /// destination. The cap is checked before and after each folder file, so the loop stops as
        /// soon as a call fills the list. The flag set is chosen by the path's own photoOrVideo,
        /// not by a run argument.
        /// </summary>
        private static void removeNotSupportedFiles(pbmPath pbmPath, FileInfo fiSingle, FileInfo[] images, List<pbmFiles> liPbmFile, string uploadTo)
        {
            if (images != null)
            {
                foreach (FileInfo file_dir_info in images)
                {
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                        }
                        break;
                    }
                    validateFileIfFitForUpload(file_dir_info, pbmPath, liPbmFile, uploadTo);
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                        }
                        break;
                    }
                }
            }

            // The single-file case has no cap check, so it is validated even when the list is
            // already full.
            if (fiSingle != null)
            {
                validateFileIfFitForUpload(fiSingle, pbmPath, liPbmFile, uploadTo);
            }
        }
        /// <summary>
        /// Cancellable version used during the worker scan. The argument array must already be in
        /// e.Result, as the DoWork handler sets it. A cancellation request sets index 2 and returns
        /// from this method only; the DoWork loop then ends the run at its own next
        /// CancellationPending check.
        /// </summary>
        private static void removeNotSupportedFiles(pbmPath pbmPath, FileInfo fiSingle, FileInfo[] images, List<pbmFiles> liPbmFile, string uploadTo,DoWorkEventArgs e)
        {
            bool[] runWorkerAsyncData = (bool[])e.Result;
            bool beforeUpload = runWorkerAsyncData[0];
            bool photoOrVideo = runWorkerAsyncData[1];
            if (images != null)
            {
                foreach (FileInfo file_dir_info in images)
                {
                    if (bgwGetFilesToUpload.CancellationPending == true)
                    {
                        runWorkerAsyncData[2] = true;
                        e.Result = runWorkerAsyncData;
                        return;
                    }

                    // The cap is checked both before and after each validation, as in the overload
                    // above, so no file is validated once the list is full.
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                        }
                        break;
                    }
                    validateFileIfFitForUpload(file_dir_info, pbmPath, liPbmFile, uploadTo, e);
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                        }
                        break;
                    }
                }
            }

            if (fiSingle != null)
            {
                validateFileIfFitForUpload(fiSingle, pbmPath, liPbmFile, uploadTo, e);
            }
        }
        #endregion

         
         

        #region "utility"
        /// <summary>
        /// Maps true to On and false to Off for AppKit checkbox state.
        /// </summary>
        public static AppKit.NSCellStateValue convertBoolToNscellState(bool val)
        {
            if (val == true)
                return NSCellStateValue.On;
            else
                return NSCellStateValue.Off;
        }
        /// <summary>
        /// Only On counts as true; Off and Mixed both give false.
        /// </summary>
        public static bool convertCheckboxStateToBool(NSButton btn)
        {
            if (btn.State == NSCellStateValue.On)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns 1 for On and 0 for Off or Mixed, for example to store the state as an integer
        /// flag.
        /// </summary>
        public static int convertCheckboxStateToInt(NSButton btn)
        {
            if (btn.State == NSCellStateValue.On)
                return 1;
            else
                return 0;
        }
        #endregion

        #region
        /// <summary>
        /// Worker handler that sends a "nurturepush" request. The argument must be an object array
        /// holding [email, tags]. An empty email falls back to the stored pbmLoginEmail. The email
        /// and the tags are each serialized as an indented one-key JSON object, under "loginEmail"
        /// and "Tag", and passed to httpResponseFun.
        /// </summary>
        static void bgwNurturePush_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Object[] arrObj = (Object[])e.Argument;
                string loginEmail = arrObj[0].ToString();
                // A null element makes ToString throw; the catch below logs the exception and no
                // request is sent.
                string tags = arrObj[1].ToString();

                Dictionary<string, string> LoginTag = new Dictionary<string, string>();

                if (loginEmail == "")
                    LoginTag.Add("loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                else
                    LoginTag.Add("loginEmail", loginEmail);

                string strLoginTag = Newtonsoft.Json.JsonConvert.SerializeObject(LoginTag, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> Tag = new Dictionary<string, string>();
                Tag.Add("Tag", tags);

                string strTag = Newtonsoft.Json.JsonConvert.SerializeObject(Tag, Newtonsoft.Json.Formatting.Indented);
                pbmWebServiceNew.httpResponseFun("nurturepush", "0", "", strLoginTag, strTag);
            }
            catch (System.Exception ex)
            {
                pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }

        /// <summary>
        /// Signals stopWaitHandle in the finally block, so a thread waiting on it is released
        /// whether the download completed, failed or was cancelled.
        /// </summary>
        private static void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {

            }
            finally
            {
                stopWaitHandle.Set();

            }
        }

        /// <summary>
        /// Progress handler for photo downloads. The download's user token must be the pbmFiles
        /// being transferred. Its byte count is updated, and del1 receives the total, the bytes
        /// received and the download start time. TotalBytesToReceive is -1 when the size is not
        /// known. Exceptions are swallowed so a progress error cannot stop the download.
        /// </summary>
        private static void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                pbmFiles pbmObj = (pbmFiles)e.UserState;
                pbmObj.bytesUploadedOrDownloaded = e.BytesReceived;
                staticGlobalConst1.del1(e.TotalBytesToReceive, e.BytesReceived, staticGlobalConst1.dtStartPhotoDownload, false);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Progress handler for migrate transfers. It also stores the received byte count as a
        /// string in migrateUploadThreadTicks and reports through del1Migrate instead of del1.
        /// </summary>
        private static void DownloadProgressCallbackMigrate(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {

                Console.WriteLine("INSIDE DownloadProgressCallbackMigrate ***************** ");

                pbmFiles pbmObj = (pbmFiles)e.UserState;
                pbmObj.bytesUploadedOrDownloaded = e.BytesReceived;
                staticGlobalConst1.migrateUploadThreadTicks = e.BytesReceived.ToString();
                // When the file has been marked aborted, the WebClient that raised this event is
                // cancelled from inside its own progress callback. The progress report below still
                // runs once.
                if (pbmObj.wasAbored)
                {
                    WebClient client = (WebClient)sender;
                    client.CancelAsync();
                }
                staticGlobalConst1.del1Migrate(e.TotalBytesToReceive, e.BytesReceived, staticGlobalConst1.dtStartPhotoDownload, false);
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Video variant of the handler: the byte count also goes to videoUploadThreadTicks and the
        /// report goes to del1Video.
        /// </summary>
        private static void DownloadProgressCallbackVideo(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                pbmFiles pbmObj = (pbmFiles)e.UserState;
                pbmObj.bytesUploadedOrDownloaded = e.BytesReceived;
                staticGlobalConst1.videoUploadThreadTicks = e.BytesReceived.ToString();
                staticGlobalConst1.del1Video(e.TotalBytesToReceive, e.BytesReceived, staticGlobalConst1.dtStartPhotoDownload, false);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes one JSON value: null becomes null, a string is trimmed and escaped, and anything
        /// else must be an XmlElement, which is written as a nested object. Example: the name
        /// "title" with the value " Hi " and showNodeName true gives "title": "Hi", with a trailing
        /// ", " that callers strip.
        /// </summary>
        private static void OutputNode(string childname, object alChild, StringBuilder sbJSON, bool showNodeName)
        {
            if (alChild == null)
            {
                if (showNodeName)
                    sbJSON.Append("\"" + SafeJSON(childname) + "\": ");
                sbJSON.Append("null");
            }
            else if (alChild is string)
            {
                if (showNodeName)
                    sbJSON.Append("\"" + SafeJSON(childname) + "\": ");
                string sChild = (string)alChild;
                sChild = sChild.Trim();
                sbJSON.Append("\"" + SafeJSON(sChild) + "\"");
            }
            else
                XmlToJSONnode(sbJSON, (XmlElement)alChild, showNodeName);
            sbJSON.Append(", ");
        }

        private static string SafeJSON(string sIn)
        {
            StringBuilder sbOut = new StringBuilder(sIn.Length);
            foreach (char ch in sIn)
            {
                if (Char.IsControl(ch) || ch == '\'')
                {
                    int ich = (int)ch;
                    sbOut.Append(@"\u" + ich.ToString("x4"));
                    continue;
                }
                else if (ch == '\"' || ch == '\\' || ch == '/')
                {
                    sbOut.Append('\\');
                }
                sbOut.Append(ch);
            }
            return sbOut.ToString();
        }

        /// <summary>
        /// Writes an element as a JSON object. Attributes and child elements are grouped by name,
        /// and text nodes go under "value". Keys come out in sorted order, not document order. A
        /// name seen once becomes a plain member and a repeated name becomes an array. Example:
        /// &lt;a x="1"&gt;&lt;b&gt;2&lt;/b&gt;&lt;b&gt;3&lt;/b&gt;&lt;/a&gt; gives { "b": [ "2",
        /// "3" ], "x": "1" }.
        /// </summary>
        private static void XmlToJSONnode(StringBuilder sbJSON, XmlElement node, bool showNodeName)
        {
            if (showNodeName)
                sbJSON.Append("\"" + SafeJSON(node.Name) + "\": ");

            sbJSON.Append("{");

            // Build a sorted list of key-value pairs
            //  where   key is case-sensitive nodeName
            //          value is a List of string or XmlElement
            
            //  so that we know whether the nodeName is an array or not.
            SortedList<string, object> childNodeNames = new SortedList<string, object>();

            //  Add in all node attributes
            if (node.Attributes != null)
                foreach (XmlAttribute attr in node.Attributes)
                    StoreChildNode(childNodeNames, attr.Name, attr.InnerText);

            //  Add in all nodes
            foreach (XmlNode cnode in node.ChildNodes)
            {
                if (cnode is XmlText)
                    StoreChildNode(childNodeNames, "value", cnode.InnerText);
                else if (cnode is XmlElement)
                {
                        StoreChildNode(childNodeNames, cnode.Name, cnode);
                }
            }


            // Now output all stored info
            foreach (string childname in childNodeNames.Keys)
            {
                // StoreChildNode always stores a list with at least one item, so any name that
                // reaches the else branch has two or more values.
                List<Object> alChild = (List<Object>)childNodeNames[childname];
                int alChildCount = 0;
                if(alChild != null)
                {
                    alChildCount = alChild.Count;
                }
                if (alChildCount == 1)
                {
                   OutputNode(childname, alChild[0], sbJSON, true);

                }
                else
                {
                    sbJSON.Append(" \"" + SafeJSON(childname) + "\": [ ");
                    foreach (object Child in alChild)
                        OutputNode(childname, Child,  sbJSON, false);
                    // Removes the ", " that OutputNode left after the last array item.
                    sbJSON.Remove(sbJSON.Length - 2, 2);
                    sbJSON.Append(" ], ");
                }

            }
            // This removes the trailing ", " from the last member. An element with no attributes
            // or children has no trailing ", " and keeps its "{".
            if (childNodeNames.Count > 0)
                sbJSON.Remove(sbJSON.Length - 2, 2);
            sbJSON.Append(" }");
        }

        /// <summary>
        /// Adds the value to the list kept for its name. An element without attributes is stored
        /// as null when empty and as its text when it holds only text, so it is written as a value.
        /// </summary>
        private static void StoreChildNode(SortedList<string, object> childNodeNames, string nodeName, object nodeValue)
        {
            XmlElement cnode = nodeValue as XmlElement;
            if (cnode != null && cnode.Attributes.Count == 0)
            {
                if (cnode.ChildNodes.Count == 0)
                    nodeValue = null;
                else if (cnode.ChildNodes.Count == 1 && cnode.FirstChild is XmlText)
                    nodeValue = cnode.InnerText;
            }
            // The list for a name is created the first time that name is seen, so repeated names
            // gather their values in document order.
            if (!childNodeNames.ContainsKey(nodeName))
                childNodeNames.Add(nodeName, new List<Object>());
            ((List<Object>)childNodeNames[nodeName]).Add(nodeValue);
        }


        #endregion

        #region PhotosReader
       /// <summary>
       /// Refills the shared PhotosLibList from an iPhoto-style library. It lists every file under
       /// libPath/Masters and falls back to libPath/Originals only if opening or listing Masters
       /// throws. An exception while listing Originals is not caught here and goes to the caller.
       /// </summary>
       public static void OpenPhotosDbFiles_iPhoto(string libPath)
        {
            PhotosLibList.Clear();
            try
            {
                DirectoryInfo di = new DirectoryInfo(libPath + "/Masters");
                foreach (FileInfo file in di.GetFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        // The key joins the third-, fourth- and fifth-from-last path segments.
                        // Example: /lib/Masters/a/b/c/d/IMG.jpg splits into eight parts, with
                        // indices 3, 4 and 5 holding "a", "b" and "c", so the key is "abc".
                        string[] filenames = file.ToString().Split('/');
                        String tempfolder_name = filenames[(filenames.Length) - 5] + filenames[(filenames.Length) - 4] + filenames[(filenames.Length) - 3];
                        // A file path with too few segments makes the index negative; that
                        // exception is caught and the file is skipped.
                        PhotosLibList.Add(new KeyValuePair<string, string>(tempfolder_name, file.ToString()));
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Same keying as the Masters listing, applied to the Originals folder.
                DirectoryInfo di = new DirectoryInfo(libPath + "/Originals");
                foreach (FileInfo file in di.GetFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        string[] filenames = file.ToString().Split('/');
                        String tempfolder_name = filenames[(filenames.Length) - 5] + filenames[(filenames.Length) - 4] + filenames[(filenames.Length) - 3];
                        PhotosLibList.Add(new KeyValuePair<string, string>(tempfolder_name, file.ToString()));
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }
        #endregion
    }
}
