/*
 * Builds upload queues of local photo and video files for the enabled destination services, and
 * provides the Mac UI helpers that show per-account windows, popovers and icons. OpenPhotosDbFiles
 * fills the shared PhotosLibList with key and path pairs. It reads them from a library's Masters
 * folder tree or, when that scan throws, from the albums of the system Photos library.
 * processAndAddFilesNew resolves one path entry to a file or a URL list, then calls
 * removeNotSupportedFilesNew and addUrlToPbmFile once for each destination flag set on it;
 * accepted files reach the caller's list through validateFileIfFitForUploadNew. The worker's
 * Result holds a bool array of two status flags and a restart flag, which
 * bgwGetFilesToUpload_RunWorkerCompleted reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Resources;

namespace DravoTia
{
    public static partial class utilityFn
    {
        /// <summary>
        /// Rebuilds PhotosLibList from the library at libPath. The first pass keys each file under
        /// Masters by three of its parent folder names. If the directory scan itself throws, a
        /// second pass asks the Photos framework for regular albums and keys each asset by its
        /// album title. The meaning of the key therefore depends on which pass produced it.
        /// </summary>
        public static void OpenPhotosDbFiles(string libPath)
        {
            // The list is cleared first, so entries from an earlier library never mix with this
            // one, even when both passes fail and the list stays empty.
            PhotosLibList.Clear();
            try
            {
                // Constructing DirectoryInfo does not check the path; a missing Masters folder
                // throws from GetFiles below, and that exception is what leads to the Photos
                // framework fallback.
                var di = new DirectoryInfo(libPath + "/Masters/");
                foreach (var file in di.GetFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        // Each file is handled in its own try, so one bad path only skips that
                        // file and never reaches the outer catch that starts the fallback.
                        string[] dirSplit = file.ToString().Split(('/'));
                        // The key joins the fifth, fourth and third segments from the end without
                        // separators: for ".../Masters/a/b/c/d/f.jpg" the segments are f.jpg, d,
                        // c, b, a, so the key is "abc". A path with fewer than five segments
                        // throws an index error, and that file is skipped.
                        string fileNameKVL = dirSplit[dirSplit.Length - 5] + dirSplit[dirSplit.Length - 4] + dirSplit[dirSplit.Length - 3];
                        PhotosLibList.Add(new KeyValuePair<string, string>(fileNameKVL, file.ToString()));
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when enumerating the Masters tree failed; the second pass appends
                // to the same PhotosLibList.
                try
                {
                    // The request is waited on, so the fetches below run only after the
                    // authorization status has been decided.
                    Photos.PHPhotoLibrary.RequestAuthorizationAsync().Wait();
                    var va = Photos.PHPhotoLibrary.AuthorizationStatus;
                    var photoAssets = Photos.PHAsset.FetchAssets(Photos.PHAssetMediaType.Image, null);
                    var items = new Foundation.NSObject();
                    // Only user-created regular albums are fetched here, so assets that belong to
                    // no such album are never added by this pass.
                    var collResultOne = Photos.PHAssetCollection.FetchAssetCollections(Photos.PHAssetCollectionType.Album, Photos.PHAssetCollectionSubtype.AlbumRegular, null);
                    if (collResultOne.Count > 0)
                    {
                        for (int j = 0; j < collResultOne.Count; j++)
                        {
                            Foundation.NSObject TheFetchResutlt = collResultOne.ObjectAt(j);
                            // The album title, read through key-value coding, becomes the key for
                            // every asset in this album. An asset in two albums is therefore added
                            // twice, under two keys.
                            Foundation.NSObject fldName = TheFetchResutlt.ValueForKey(new Foundation.NSString("title"));
                            Photos.PHFetchResult collearray = Photos.PHAsset.FetchAssets((Photos.PHAssetCollection)TheFetchResutlt, null);
                            if (collearray.Count >= 0)
                            {
                                for (int i = 0; i < collearray.Count; i++)
                                {
                                    try
                                    {
                                        // The asset's file name is read through key-value coding
                                        // and cast down to a .NET string; a missing or non-string
                                        // value throws, and only this asset is skipped.
                                        string filename = (string)(Foundation.NSString)((Foundation.NSObject)((Photos.PHAsset)collearray.ObjectAt(i)).ValueForKey(new Foundation.NSString("filename")));
                                        string subf1 = filename[0].ToString();
                                        // The path is built as originals/<first character>/<name>:
                                        // for "IMG_1.JPG" this gives libPath +
                                        // "/originals/I/IMG_1.JPG". An empty name throws at the
                                        // index above and is skipped.
                                        string sourcefilenew = libPath + @"/originals/" + subf1 + "/" + filename;
                                        PhotosLibList.Add(new KeyValuePair<string, string>(fldName.ToString(), sourcefilenew));
                                    }
                                    catch (Exception ex2)
                                    { }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex2)
                { }
            }
        }

        /// <summary>
        /// Adds the files or URLs described by pbmPathV to liF, once for each destination whose
        /// uploadIn flag is set. miL.Value supplies the folder path in FOLDER mode. e.Result must
        /// already hold a bool array of at least two elements, because every accepted file reads
        /// it. Any exception, including a bad cast of e.Result, is written to the console and stops
        /// the remaining destinations.
        /// </summary>
        private static void processAndAddFilesNew(pbmPath pbmPathV, List<pbmFiles> liF, bool photoOrVideo, DoWorkEventArgs e, KeyValuePair<string, string> miL)
        {
            try
            {
                var LL = miL.Value;
                FileInfo fiSingle = null;
                FileInfo[] images = null;
                List<string[]> dt = new List<string[]>();
                // A maxUploadCount of -1 means no limit. With a limit of 500 and 500 queued
                // entries, the photo or video flag is set so that another upload pass is
                // requested, and nothing is added.
                if (liF.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                {
                    if (photoOrVideo)
                        staticGlobalConst1.uploadAgainRequiredPhoto = true;
                    else
                        staticGlobalConst1.uploadAgainRequiredVideo = true;

                    return;
                }

                // The mode string is compared in upper case, so "file", "File" and "FILE" all take
                // the same branch. Any other mode leaves both fiSingle and dt empty.
                if (pbmPathV.FileFolderAccount.ToUpper() == "FILE")
                    fiSingle = new System.IO.FileInfo(pbmPathV.fullPath);
                else if (pbmPathV.FileFolderAccount.ToUpper() == "FOLDER")
                {
                    // When the parent path names a migrated library, the value from miL is
                    // rewritten to point into it: "/x/Lib.photolibrary/p.jpg" becomes
                    // "/x/Lib.migratedphotolibrary/p.jpg" before the file is looked up.
                    if (pbmPathV.fullPathParent.Contains(".migratedphotolibrary"))
                    {
                        fiSingle = getFilesFromDirectoryNew(System.Text.RegularExpressions.Regex.Replace(LL, ".photolibrary", ".migratedphotolibrary"));
                    }
                    else
                        fiSingle = getFilesFromDirectoryNew(LL.ToString());
                }
                else if (pbmPathV.FileFolderAccount.ToUpper() == "ACCOUNT")
                {
                    // ACCOUNT entries produce URL rows instead of a FileInfo; fiSingle stays null,
                    // so removeNotSupportedFilesNew adds nothing and only addUrlToPbmFile
                    // contributes.
                    dt = getListOfUrls(pbmPathV, photoOrVideo);
                }

                // Each destination is checked independently and in this fixed order. A file that
                // is valid for three enabled services is queued three times, each entry tagged
                // with its own service name, until the upload limit stops further additions.
                if (pbmPathV.uploadInBox)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "BOX", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "BOX", e);
                }
                if (pbmPathV.uploadInFlickr)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "FLICKR", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "FLICKR", e);
                }
                if (pbmPathV.uploadInPicasa)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "GOOGLEPHOTOS", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "GOOGLEPHOTOS", e);
                }
                if (pbmPathV.uploadInSmugmug)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "SMUGMUG", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "SMUGMUG", e);
                }
                if (pbmPathV.uploadInSkydrive)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "SKYDRIVE", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "SKYDRIVE", e);
                }
                if (pbmPathV.uploadInDropbox)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "DROPBOX", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "DROPBOX", e);
                }                
                if (pbmPathV.uploadInFacebook)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "FACEBOOK", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "FACEBOOK", e);
                }
                if (pbmPathV.uploadInGoogleDrive)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "GOOGLEDRIVE", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "GOOGLEDRIVE", e);
                }                
                if (pbmPathV.uploadInMyComputer)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "MYCOMPUTER", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "MYCOMPUTER", e);
                }
                if (pbmPathV.uploadInPhotobucket)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "PHOTOBUCKET", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "PHOTOBUCKET", e);
                }
                if (pbmPathV.uploadInYoutube)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "YOUTUBE", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "YOUTUBE", e);
                }
                if (pbmPathV.uploadInAmazon)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "AMAZON", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "AMAZON", e);
                }
                if (pbmPathV.uploadInPcloud)
                {
                    removeNotSupportedFilesNew(pbmPathV, fiSingle, images, liF, "PCLOUD", e);
                    addUrlToPbmFile(dt, pbmPathV, liF, "PCLOUD", e);
                }
            }
            catch (Exception e4Catch)
            {
                Console.WriteLine(e4Catch);
            }
        }
        /// <summary>
        /// Validates candidate files for a single destination. When images is non-null, each entry
        /// is checked in turn, with cancellation and the upload limit tested around every
        /// validation. fiSingle, when present, is then validated once, with no limit check.
        /// </summary>
        private static void removeNotSupportedFilesNew(pbmPath pbmPath, FileInfo fiSingle, FileInfo[] images, List<pbmFiles> liPbmFile, string uploadTo, System.ComponentModel.DoWorkEventArgs e)
        {
            // Index 0 and index 1 of the worker result are copied out so they can be written back
            // unchanged if cancellation is seen.
            bool[] ret1 = (bool[])e.Result;
            bool pbmFlickr = ret1[0];
            bool pbmPicasa = ret1[1];

            if (images != null)
            {
                foreach (FileInfo fi in images)
                {
                    // On cancellation, the third element is set to true and the loop is left. The
                    // completion handler reads that flag and restarts the worker instead of
                    // reporting results.
                    if (bgwGetFilesToUpload.CancellationPending)
                    {
                        e.Result = new bool[] { pbmFlickr, pbmPicasa, true };
                        return;
                    }

                    // The limit is checked before and after each validation. The check before
                    // stops the loop when the list is already full on entry; the check after stops
                    // it as soon as the file just added fills it.
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            break;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                            break;
                        }
                    }
                    validateFileIfFitForUploadNew(fi, pbmPath, liPbmFile, uploadTo, e);
                    if (liPbmFile.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (pbmPath.photoOrVideo)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            break;
                        }
                        else
                        {
                            staticGlobalConst1.uploadAgainRequiredVideo = true;
                            break;
                        }
                    }
                }
            }
            // The single file goes through the same validation but with no limit check here;
            // processAndAddFilesNew has already checked the limit once on entry.
            if (fiSingle != null)
            {
                validateFileIfFitForUploadNew(fiSingle, pbmPath, liPbmFile, uploadTo, e);
            }
        }

        /// <summary>
        /// Runs when the file-gathering worker finishes. It either restarts the worker or reports
        /// the final photo status. The activity message reset at the end runs in both cases, and
        /// also after a logged exception.
        /// </summary>
        private static void bgwGetFilesToUpload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try{
                bool[] ret1 = (bool[])e.Result;
                bool pbmFlickr = ret1[0];
                bool pbmPicasa = ret1[1];

                // The third element is true only when a cancellation was seen during gathering.
                // The worker is then started again with the same two status flags and the restart
                // flag cleared, so a second cancellation is needed to repeat this.
                if (ret1[2])
                {

                    bgwGetFilesToUpload.RunWorkerAsync(new bool[] { pbmFlickr, pbmPicasa, false });
                }
                else
                {
                    staticGlobalConst1.callGetPhotoStatusMessageAfter(pbmFlickr, pbmPicasa);
                }
            }
            catch (Exception eR)
            {
                pushExeptionDataToLogentires(eR.Message.ToString() + " > " + eR.ToString() + " > " + eR.StackTrace.ToString());
                errorLogging(eR);
            }

            // Placed after the try and catch so that the activity message is reset even when
            // reading e.Result fails.
            staticGlobalConst1.updateMessageForActivityReset();
        }

        /// <summary>
        /// Decides whether finfo is a supported, non-hidden file for uploadTo and, if so, appends a
        /// new pbmFiles to liPbmF and refreshes the in-progress status message. Acceptance shows up
        /// only as growth of liPbmF; the returned bool is false on every path, including the
        /// logged-exception path.
        /// </summary>
        public static bool validateFileIfFitForUploadNew(FileInfo finfo, pbmPath pbmPathV, List<pbmFiles> liPbmF, string uploadTo, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // photoOrVideo true selects the photo rules and false selects the video rules.
                // Names starting with "." are rejected in both.
                if (pbmPathV.photoOrVideo)
                {
                    switch (uploadTo)
                    {
                        case "GOOGLEPHOTOS":
                            // In each accepted branch the entry is kept only if
                            // addFileAfterRetryFailedUploadCheck approves it and it has set the
                            // upload-check key to a non-null value.
                            if (formatsSupportedByPicasa(finfo) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        case "FLICKR":
                        case "PHOTOBUCKET":
                            // Flickr and Photobucket photos use a fixed extension list, compared
                            // in upper case, so "a.Jpeg" passes while "a.tiff" is skipped.
                            if ((finfo.Extension.ToUpper().Equals(".JPG") ||
                               finfo.Extension.ToUpper().Equals(".PNG") ||
                               finfo.Extension.ToUpper().Equals(".GIF") ||
                               finfo.Extension.ToUpper().Equals(".JPEG") ||
                               finfo.Extension.ToUpper().Equals(".BMP")) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        case "FACEBOOK":
                            if (formatsSupportedByFacebook(finfo) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        case "SMUGMUG":
                            if (formatsSupportedBySmugmugPhoto(finfo) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "GOOGLEDRIVE":
                        case "PCLOUD":
                            // The cloud-drive services share one format check. The hidden-name
                            // test is nested here rather than combined, and the case ends with a
                            // return, with the same result as the other cases.
                            if (formatsSupportedByGoogleDriveBoxDropboxSkydrive(finfo))
                            {
                                if (!finfo.Name.StartsWith("."))
                                {
                                    pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                    if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                    {
                                        liPbmF.Add(pbmTemp);
                                        bool[] ret1 = (bool[])e.Result;
                                        bool pbmFlickr = ret1[0];
                                        bool pbmPicasa = ret1[1];
                                        staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                    }
                                }
                            }
                            return false;
                        default://Do nothing
                            break;
                    }
                }
                else
                {
                    // For photos, YOUTUBE and AMAZON match no case; MYCOMPUTER matches no case in
                    // either switch, so files for these fall to default and are not added.
                    switch(uploadTo)
                    {
                        case "GOOGLEPHOTOS":
                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "FLICKR":
                        case "GOOGLEDRIVE":
                        case "PHOTOBUCKET":
                        case "YOUTUBE":
                        case "AMAZON":
                        case "FACEBOOK":
                        case "PCLOUD":
                            if ((finfo.Extension.ToUpper().Equals(".MKV") ||
                                finfo.Extension.ToUpper().Equals(".3GP") ||
                                finfo.Extension.ToUpper().Equals(".MPG") ||
                                finfo.Extension.ToUpper().Equals(".MPEG") ||
                                finfo.Extension.ToUpper().Equals(".MP4") ||
                                finfo.Extension.ToUpper().Equals(".AVI") ||
                                finfo.Extension.ToUpper().Equals(".MOV") ||
                                finfo.Extension.ToUpper().Equals(".WMV") ||
                                finfo.Extension.ToUpper().Equals(".FLV") ||
                                finfo.Extension.ToUpper().Equals(".MTS") ||
                                finfo.Extension.ToUpper().Equals(".M2TS") ||
                                finfo.Extension.ToUpper().Equals(".M2T") ||
                                finfo.Extension.ToUpper().Equals(".M4V")) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        case "SMUGMUG":
                            // SmugMug video uses the shared list without .M2TS and .M2T, so
                            // "clip.m2ts" is queued for Dropbox but not for SmugMug.
                            if ((finfo.Extension.ToUpper().Equals(".MKV") ||
                                finfo.Extension.ToUpper().Equals(".3GP") ||
                                finfo.Extension.ToUpper().Equals(".MPG") ||
                                finfo.Extension.ToUpper().Equals(".MPEG") ||
                                finfo.Extension.ToUpper().Equals(".MP4") ||
                                finfo.Extension.ToUpper().Equals(".AVI") ||
                                finfo.Extension.ToUpper().Equals(".MOV") ||
                                finfo.Extension.ToUpper().Equals(".WMV") ||
                                finfo.Extension.ToUpper().Equals(".FLV") ||
                                finfo.Extension.ToUpper().Equals(".MTS") ||
                                finfo.Extension.ToUpper().Equals(".M4V")) && !finfo.Name.StartsWith("."))
                            {
                                pbmFiles pbmTemp = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId, pbmPathV);
                                if (addFileAfterRetryFailedUploadCheck(pbmTemp) && pbmTemp.us_forUploadCheck_loginId_fileNameUrl_destId_folderName != null)
                                {
                                    liPbmF.Add(pbmTemp);
                                    
                                    bool[] ret1 = (bool[])e.Result;
                                    bool pbmFlickr = ret1[0];
                                    bool pbmPicasa = ret1[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(pbmFlickr, pbmPicasa);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                return false;
            }
            catch (Exception eVal2)
            {
                pushExeptionDataToLogentires(eVal2.Message.ToString() + " > " + eVal2.ToString() + " > " + eVal2.StackTrace.ToString());
                errorLogging(eVal2);
                return false;
            }
        }

        /// <summary>
        /// Writes the user text, status text and status image to three account-row controls. Any
        /// exception, such as a null control, is logged and the remaining assignments are skipped.
        /// </summary>
        public static void setIndividualActToState(AppKit.NSTextField lblActFlickrStatusL, AppKit.NSTextField lblActFlickrUserL, AppKit.NSImageView pbActFlickrStatusL, string lblActFlickrStatusLMsg, string lblActFlickrUserLMsg, AppKit.NSImage img)
        {
            try
            {
                lblActFlickrUserL.StringValue = lblActFlickrUserLMsg;
                lblActFlickrStatusL.StringValue = lblActFlickrStatusLMsg;
                pbActFlickrStatusL.Image = img;
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
            }
        }

        /// <summary>
        /// Shows the controller's window with sender as the caller; failures are logged and not
        /// rethrown.
        /// </summary>
        public static void setLocationOfFormMac(AppKit.NSWindowController user, Foundation.NSObject sender)
        {
            try
            {
                user.ShowWindow(sender);
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
            }
        }

        /// <summary>
        /// The result depends only on whether Database/photos.db exists inside "Photos
        /// Library.photoslibrary" in the user's Pictures folder; the Library check does not change
        /// the returned value.
        /// </summary>
        public static bool PhotosFolderExists()
        {
            string homeDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library");
            var fileInPhotosExe = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Photos Library.photoslibrary/Database/photos.db"));
            if (fileInPhotosExe.Exists)
            {
                var existsInPhotos = new FileInfo(homeDir).Exists;
                return true;
            }
            else
            {
                var existsInPhotos = new FileInfo(homeDir).Exists;
                return false;
            }
        }

        /// <summary>
        /// Displays the controller's view in a new popover attached to sender. The empty rectangle
        /// makes AppKit use the sender view's bounds, and MaxXEdge places the popover on its right
        /// in left-to-right layouts.
        /// </summary>
        public static void setLocationOfFormMacStats(AppKit.NSViewController user, AppKit.NSView sender)
        {
            try
            {
                AppKit.NSPopover popover = new AppKit.NSPopover();
                popover.ContentViewController = user;
                popover.Behavior = AppKit.NSPopoverBehavior.Semitransient;
                popover.Show(CoreGraphics.CGRect.Empty, sender, AppKit.NSRectEdge.MaxXEdge);
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
            }
        }

        /// <summary>
        /// Prepares the token and then opens the stats popover that matches tc.accountType.
        /// </summary>
        public static void openStatsPageMac(TokenCl tc, AppKit.NSView sender)
        {
            try
            {
                // The token is prepared before the switch, so this runs even for account types
                // that get no popover.
                DravoTia.belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tc);
                // Matching here is exact and case-sensitive, unlike the icon helpers. AMAZON,
                // PCLOUD and any lower-case value open nothing.
                switch (tc.accountType)
                {
                    case "FLICKR":
                        setLocationOfFormMacStats(new StatsFlickrController(tc), sender);
                        break;
                    case "GOOGLEPHOTOS":
                        setLocationOfFormMacStats(new cswStatsPicassaController(tc), sender);
                        break;
                    case "SMUGMUG":
                        setLocationOfFormMacStats(new cswStatSmugmugController(tc), sender);
                        break;
                    case "SKYDRIVE":
                        setLocationOfFormMacStats(new cswStatsSkydriveController(tc), sender);
                        break;
                    case "DROPBOX":
                        setLocationOfFormMacStats(new cswStatsDropboxController(tc), sender);
                        break;
                    case "BOX":
                        setLocationOfFormMacStats(new cswStatsBoxController(tc), sender);
                        break;
                    case "GOOGLEDRIVE":
                        setLocationOfFormMacStats(new cswStatsGoogleDriveController(tc), sender);
                        break;
                    case "FACEBOOK":
                        setLocationOfFormMacStats(new cswStatsFacebookController(tc), sender);
                        break;
                    case "PHOTOBUCKET":
                        setLocationOfFormMacStats(new cswStatsPhotobucketController(tc), sender);
                        break;
                    case "YOUTUBE":
                        setLocationOfFormMacStats(new cswStatsYouTubeController(tc), sender);
                        break;
                }
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
            }
        }

        /// <summary>
        /// Maps an account type to its logo image. The lookup is case-insensitive, so "dropbox" and
        /// "DROPBOX" return the same image. Unknown types return null, and so does a null
        /// accountType, whose exception is logged first.
        /// </summary>
        public static AppKit.NSImage getAccountIcon(string accountType)
        {
            try
            {
                switch (accountType.ToUpper())
                {
                    case "FLICKR":
                        return AppKit.NSImage.ImageNamed("logoFlicker.png");
                    case "GOOGLEPHOTOS":
                        return AppKit.NSImage.ImageNamed("photos_icon.png");
                    case "SMUGMUG":
                        return AppKit.NSImage.ImageNamed("smugmug_icon.png");
                    case "SKYDRIVE":
                        return AppKit.NSImage.ImageNamed("logoOnedrive.png");
                    case "DROPBOX":
                        return AppKit.NSImage.ImageNamed("logoDropbox.png");
                    case "BOX":
                        return AppKit.NSImage.ImageNamed("logBox.png");
                    case "GOOGLEDRIVE":
                        return AppKit.NSImage.ImageNamed("logoGoogleDrive.png");
                    case "FACEBOOK":
                        return AppKit.NSImage.ImageNamed("logoFacebook.jpg");
                    case "FOURSQUARE":
                        return AppKit.NSImage.ImageNamed("logoFoursquare.jpg");
                    case "INSTAGRAM":
                        return AppKit.NSImage.ImageNamed("logoInstagram.jpg");
                    case "PHOTOBUCKET":
                        return AppKit.NSImage.ImageNamed("logoPhotobucket.png");
                    case "YOUTUBE":
                        return AppKit.NSImage.ImageNamed("youtube_icon.png");
                    case "AMAZON":
                        return AppKit.NSImage.ImageNamed("s3_icon.png");
                    case "PCLOUD":
                        return AppKit.NSImage.ImageNamed("pcloud-icon.png");
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Active-state statistics icon for an account type; matching and null handling follow
        /// getAccountIcon.
        /// </summary>
        public static AppKit.NSImage getAccountStatIcon(string accountType)
        {
            try
            {
                switch (accountType.ToUpper())
                {
                    case "FLICKR":
                        return AppKit.NSImage.ImageNamed("statFlicker.png");
                    case "GOOGLEPHOTOS":
                        return AppKit.NSImage.ImageNamed("statPicasa.png");
                    case "SMUGMUG":
                        return AppKit.NSImage.ImageNamed("statSmugmug.png");
                    case "SKYDRIVE":
                        return AppKit.NSImage.ImageNamed("statSkydrive.png");
                    case "DROPBOX":
                        return AppKit.NSImage.ImageNamed("statDropbox.png");
                    case "BOX":
                        return AppKit.NSImage.ImageNamed("statBox.png");
                    case "GOOGLEDRIVE":
                        return AppKit.NSImage.ImageNamed("statGoogleDrive.png");
                    case "FACEBOOK":
                        return AppKit.NSImage.ImageNamed("statFacebook.png");
                    case "FOURSQUARE":
                        return AppKit.NSImage.ImageNamed("statFoursquare.png");
                    case "INSTAGRAM":
                        return AppKit.NSImage.ImageNamed("statInstagram.png");
                    case "PHOTOBUCKET":
                        return AppKit.NSImage.ImageNamed("statPhotobucket.png");
                    case "YOUTUBE":
                        return AppKit.NSImage.ImageNamed("youtube_graph_active.png");
                    case "AMAZON":
                        return AppKit.NSImage.ImageNamed("amazon_graph_active");
                    case "PCLOUD":
                        return AppKit.NSImage.ImageNamed("pcloud_graph_active");
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Inactive (grey) counterpart of getAccountStatIcon, with the same cases and the same null
        /// results.
        /// </summary>
        public static AppKit.NSImage getAccountStatIconGrey(string accountType)
        {
            try
            {
                switch (accountType.ToUpper())
                {
                    case "FLICKR":
                        return AppKit.NSImage.ImageNamed("flicker_grey.png");
                    case "GOOGLEPHOTOS":
                        return AppKit.NSImage.ImageNamed("picasa_grey.png");
                    case "SMUGMUG":
                        return AppKit.NSImage.ImageNamed("smugmug_grey.png");
                    case "SKYDRIVE":
                        return AppKit.NSImage.ImageNamed("skydrive_grey.png");
                    case "DROPBOX":
                        return AppKit.NSImage.ImageNamed("dropbox_grey.png");
                    case "BOX":
                        return AppKit.NSImage.ImageNamed("box_grey.png");
                    case "GOOGLEDRIVE":
                        return AppKit.NSImage.ImageNamed("google_drive_grey.png");
                    case "FACEBOOK":
                        return AppKit.NSImage.ImageNamed("facebook_grey.png");
                    case "FOURSQUARE":
                        return AppKit.NSImage.ImageNamed("foursquare_grey.png");
                    case "INSTAGRAM":
                        return AppKit.NSImage.ImageNamed("instagram_grey.png");
                    case "PHOTOBUCKET":
                        return AppKit.NSImage.ImageNamed("photobucket_grey.png");
                    case "YOUTUBE":
                        return AppKit.NSImage.ImageNamed("youtube_graph_inactive.png");
                    case "AMAZON":
                        return AppKit.NSImage.ImageNamed("amazon_graph_inactive.png");
                    case "PCLOUD":
                        return AppKit.NSImage.ImageNamed("pcloud_graph_inactive.png");
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                errorLogging(e);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when accountType differs from the checkbox title and is not Google
        /// Photos or Amazon, and a default token is found for it. Nothing here catches exceptions,
        /// so a null checkbox or title reaches the caller.
        /// </summary>
        public static bool getDefaultActLoggedOrNot(string accountType, AppKit.NSButton chkbox)
        {
            // Only the title is upper-cased and trimmed: a title of " Flickr " matches "FLICKR"
            // but not "flickr", so callers should pass the upper-case type.
            if (chkbox.Title.ToUpper().Trim() == accountType)
                return false;

            if (accountType.ToUpper() == "GOOGLEPHOTOS")
                return false;

            if (accountType.ToUpper() == "AMAZON")
                return false;

            // Reaching this point means none of the excluded cases applied; the result now depends
            // only on whether a default token exists for this account type.
            if (liDefaultTokenSearch(accountType) == null)
                return false;

            return true;
        }
    }
}
