/*
 * Runs the per-service work for a connected account by switching on the exact text of
 * tc.accountType: building photo URL lists, throttled token refresh, account validation with
 * retries, and uploading one file. uploadPhoto picks the progress and status delegates for the
 * file, skips duplicates, saves to a local folder when there is no token, and otherwise ensures
 * the remote folder exists before calling uploadPhotoVideoOnlyThread. Photos upload on the calling
 * thread, while videos and migrations get a new thread that uploadPhoto joins, so the caller
 * always waits. Shared state lives in staticGlobalConst1: refresh timestamps, progress tooltips,
 * upload queues and one "current file" slot each for photo, video and migration. Flickr REST URLs
 * are built here, signed with an MD5 over the shared secret and the sorted parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        #region "Load PhotoHttpUrls"
        /// <summary>
        /// Calls initializeTokenReqBeforeValidateEtc, then one per-service loader; an account type
        /// not listed matches no case, so nothing is loaded. Exceptions inside the try are logged
        /// and not rethrown, so the activity message is reset either way.
        /// </summary>
        public static void loadPhotoHttpUrls(TokenCl tc,String migrateDedupe)
        {
            // This log call sits outside the try, so a null tc, liPhotos or dictlAlbums throws
            // straight to the caller and the activity message is not reset.
            staticGlobalConst1.log.Info("loadPhotoHttpUrls called  > " + tc.accountType + " > " + tc.defaultAccount.ToString() + " > " + tc.userId + " > " + tc.userName 
                + " > " + tc.liPhotos.Count.ToString() + " > " + tc.dictlAlbums.Count.ToString());
            try
            {

                staticGlobalConst1.updateMessageForActivity("Building album url's for " + tc.accountType);

            initializeTokenReqBeforeValidateEtc(tc);
            // The match is ordinal and case-sensitive, so "googlephotos" matches no case. YOUTUBE
            // has no loader here.
            switch (tc.accountType)
            {
                case "FLICKR":
                    pbmServiceTokenRelated.loadFlickrPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "GOOGLEPHOTOS":
                    pbmServiceTokenRelated.loadPicasaPhotoHttpUrlsNew(tc, migrateDedupe);
                    break;
                case "SMUGMUG":
                    pbmServiceTokenRelated.loadSmugmugPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "SKYDRIVE":
                    pbmServiceTokenRelated.loadSkydrivePhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "DROPBOX":
                    pbmServiceTokenRelated.loadDropboxPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "BOX":
                    pbmServiceTokenRelated.loadBoxPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "GOOGLEDRIVE":
                    pbmServiceTokenRelated.loadGoogleDrivePhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "FACEBOOK":
                    pbmServiceTokenRelated.loadFacebookPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "FOURSQUARE":
                    pbmServiceTokenRelated.loadFoursquarePhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "INSTAGRAM":
                    pbmServiceTokenRelated.loadInstagramPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "PHOTOBUCKET":
                    pbmServiceTokenRelated.loadPhotobucketPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "AMAZON":
                    pbmServiceTokenRelated.loadAmazonPhotoHttpUrls(tc, migrateDedupe);
                    break;
                case "PCLOUD":
                    pbmServiceTokenRelated.loadPcloudPhotoHttpUrls(tc, migrateDedupe);
                    break;
                default:
                    break;
            }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
            staticGlobalConst1.updateMessageForActivityReset();
        }
        #endregion

        #region "refreshTokenDuringUpload"
        /// <summary>
        /// Throttles token refresh to at most one attempt per service per interval, using a
        /// separate timestamp in staticGlobalConst1 for each service. For example, if the Box
        /// timestamp was set 9 minutes ago the call does nothing, and if it was set 11 minutes ago
        /// it refreshes and stamps the current time. Any type not listed, such as FLICKR or
        /// DROPBOX, is left alone.
        /// </summary>
        public static void refreshTokenDuringUpload(TokenCl tc)
        {
            try
            {
                // A null token is a silent no-op rather than an error.
                if (tc == null)
                { return; }
                switch (tc.accountType)
                {
                    case "GOOGLEPHOTOS":
                        // The threshold is in milliseconds, so 600000 is 10 minutes. The timestamp
                        // is reset even when the refresh throws, so a failed refresh is not tried
                        // again until the same interval has passed.
                        if (DateTime.Now.Subtract(staticGlobalConst1.picasaRefreshCounterDt).TotalMilliseconds > 600000)
                        { try { refreshPicasaAccessTokenDuringUpload(tc); } catch (Exception) { } staticGlobalConst1.picasaRefreshCounterDt = DateTime.Now; }
                        break;
                    case "SKYDRIVE":
                        if (DateTime.Now.Subtract(staticGlobalConst1.skydriveRefreshCounterDt).TotalMilliseconds > 600000)
                        { try { refreshSkydriveAccessTokenDuringUpload(tc); } catch (Exception) { } staticGlobalConst1.skydriveRefreshCounterDt = DateTime.Now; }
                        break;
                    case "BOX":
                        if (DateTime.Now.Subtract(staticGlobalConst1.boxRefreshCounterDt).TotalMilliseconds > 600000)
                        { try { refreshBoxAccessTokenDuringUpload(tc); } catch (Exception) { } staticGlobalConst1.boxRefreshCounterDt = DateTime.Now; }
                        break;
                    // Google Drive uses the same refresh routine as Google Photos but has its own
                    // timestamp, so the two accounts are throttled independently.
                    case "GOOGLEDRIVE":
                        if (DateTime.Now.Subtract(staticGlobalConst1.gdriveRefreshCounterDt).TotalMilliseconds > 600000)
                        { try { refreshPicasaAccessTokenDuringUpload(tc); } catch (Exception) { } staticGlobalConst1.gdriveRefreshCounterDt = DateTime.Now; }
                        break;
                    case "YOUTUBE":
                        if (DateTime.Now.Subtract(staticGlobalConst1.youtubeRefreshCounterDt).TotalMilliseconds > 600000)
                        { try { refreshYoutubeAccessTokenDuringUpload(tc); } catch (Exception) { } staticGlobalConst1.youtubeRefreshCounterDt = DateTime.Now; }
                        break;
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion

        #region "uploadPhoto"
        /// <summary>
        /// Uploads or saves one file and records the outcome on pbmFile: responseString,
        /// uploadStatusPassOrFail, retryRequired, the try count and the timing fields. A null tc
        /// means a local save, and "MYCOMPUTER" is the only destination handled on that path. Any
        /// exception marks the file failed with retry required. The finally block always records
        /// timing and, unless deduping, starts the checksum and status update.
        /// </summary>
        public static void uploadPhoto(TokenCl tc, pbmFiles pbmFile)
        {
            DateTime pbmStartTime = DateTime.Now;
            try
            {
                // These null checks only guard the activity message. tc may legitimately be null
                // further down, where it selects the local-save path.
                if (pbmFile != null && tc!=null )
                {
                    if (tc.accountType.ToUpper() == "GOOGLEPHOTOS")
                    {
                        staticGlobalConst1.updateMessageForActivity("Starting photo upload for Google Photos " + pbmFile.imageName);
                    }
                    else
                    {
                        staticGlobalConst1.updateMessageForActivity("Starting photo upload for " + tc.accountType + " " + pbmFile.imageName);
                    }
                }

                // del1Temp reports progress and del2 reports status text. Local photos use the
                // progress delegate for their upload thread slot, 1 to 10, and set that slot's
                // tooltip. Local videos use the video delegates, and URL-sourced files (fileOrUrl
                // false) use the migrate delegates. For example, uploadThreadNumber 3 gives
                // del1Thread3 and a tooltipPbarPhoto3 of "fullPath > uploadTo". Slot 0 or 11 falls
                // to del1 and sets no tooltip.
                Action<long, long, DateTime, bool> del1Temp;
                Action<String> del2;
                if (pbmFile.fileOrUrl)
                {
                    if (pbmFile.photoOrVideo)
                    {
                        switch (pbmFile.uploadThreadNumber)
                        {
                            case 1:
                                del1Temp = staticGlobalConst1.del1Thread1;
                                staticGlobalConst1.tooltipPbarPhoto1 = pbmFile.fullPath + " > " + pbmFile.uploadTo ;
                                break;
                            case 2:
                                del1Temp = staticGlobalConst1.del1Thread2;
                                staticGlobalConst1.tooltipPbarPhoto2 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 3:
                                del1Temp = staticGlobalConst1.del1Thread3;
                                staticGlobalConst1.tooltipPbarPhoto3 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 4:
                                del1Temp = staticGlobalConst1.del1Thread4;
                                staticGlobalConst1.tooltipPbarPhoto4 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 5:
                                del1Temp = staticGlobalConst1.del1Thread5;
                                staticGlobalConst1.tooltipPbarPhoto5 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 6:
                                del1Temp = staticGlobalConst1.del1Thread6;
                                staticGlobalConst1.tooltipPbarPhoto6 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 7:
                                del1Temp = staticGlobalConst1.del1Thread7;
                                staticGlobalConst1.tooltipPbarPhoto7 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 8:
                                del1Temp = staticGlobalConst1.del1Thread8;
                                staticGlobalConst1.tooltipPbarPhoto8 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 9:
                                del1Temp = staticGlobalConst1.del1Thread9;
                                staticGlobalConst1.tooltipPbarPhoto9 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            case 10:
                                del1Temp = staticGlobalConst1.del1Thread10;
                                staticGlobalConst1.tooltipPbarPhoto10 = pbmFile.fullPath + " > " + pbmFile.uploadTo;
                                break;
                            default:
                                del1Temp = staticGlobalConst1.del1;
                                break;
                        }
                        del2 = staticGlobalConst1.del2;
                    }
                    else
                    {
                        del2 = staticGlobalConst1.del2Video;
                        del1Temp = staticGlobalConst1.del1Video;
                    }
                }
                else
                {
                    del2 = staticGlobalConst1.del2Migrate;
                    del1Temp = staticGlobalConst1.del1Migrate;
                }
                // Appended rather than overwritten, so each retry adds another "time> " entry. The
                // end time and duration strings in the finally block grow the same way.
                pbmFile.uploadStartTime += (DateTime.Now.ToString() + "> ");
                if (tc == null)
                {
                    if (pbmFile.uploadTo == "MYCOMPUTER" )
                    {
                        // When duplicates are not allowed and the checksum check reports the file
                        // as already uploaded, the upload is skipped. If responseString then holds
                        // "Upload of similar photo in queque", the file is marked failed without
                        // retry. Otherwise it counts as a success and gets a note appended. The
                        // return still runs the finally block, but it skips the activity reset at
                        // the end of the method.
                        if(!staticGlobalConst1.pbmUserObj.allowDuplicate && utilityFn.checkIfAlreadyUploaded(pbmFile)==true)
                        {
                            if (pbmFile.responseString.Contains("Upload of similar photo in queque"))
                            {
                                pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = false; pbmFile.retryRequired = false; return;
                            }
                            else
                            {
                                pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = true; pbmFile.responseString += " > checksum exist on server, already uploaded"; pbmFile.retryRequired = false; return;
                            }
                        }
                        
                        // Each '>' in the stored folder path becomes a directory level, so
                        // "Trips>Beach" becomes a Beach folder inside a Trips folder.
                        String folderPath = pbmFile.uploadInFolderWithoutCaps.Replace('>', Path.DirectorySeparatorChar);
                        // The local layout is savePath / login email /
                        // urlOfAccount_urlOfAccountUserId / folder path / image name, and this
                        // base ends with a separator.
                        String accountSaveLoc = staticGlobalConst1.pbmUserObj.myComputerSavePath + Path.DirectorySeparatorChar + staticGlobalConst1.pbmUserObj.pbmLoginEmail + Path.DirectorySeparatorChar + pbmFile.urlOfAccount + "_" + pbmFile.urlOfAccountUserId + Path.DirectorySeparatorChar;
                        // Both the folder and the file path are checked before anything is
                        // created. A folder path or image name that resolves outside the account
                        // folder (for example through "..") throws IOException, which the catch
                        // turns into a failure with retry required.
                        String saveLoc = ensureInsideFolder(accountSaveLoc, accountSaveLoc + Path.DirectorySeparatorChar+ folderPath);
                        String saveLocFile = ensureInsideFolder(accountSaveLoc, saveLoc + Path.DirectorySeparatorChar + pbmFile.imageName);
                        staticGlobalConst1.log.Info("about to save to mycomputer " + saveLocFile);
                        // Creates every missing level and does nothing if the folder already
                        // exists.
                        Directory.CreateDirectory(saveLoc);
                        utilityFn.saveToMyComputer(pbmFile, saveLocFile,pbmFile.photoOrVideo);
                    }
                }
                else
                {
                    // For a URL-sourced file, the file is first saved into the temp folder under
                    // its image name, and only then is the duplicate check run. The duplicate
                    // handling matches the local-save branch.
                    if(pbmFile.fileOrUrl == false)
                    {
                        utilityFn.saveToMyComputer(pbmFile, ensureInsideFolder(staticGlobalConst1.pbmUserObj.myComputerSavePathTemp, Path.Combine(staticGlobalConst1.pbmUserObj.myComputerSavePathTemp,pbmFile.imageName)), pbmFile.photoOrVideo);
                        if (!staticGlobalConst1.pbmUserObj.allowDuplicate && utilityFn.checkIfAlreadyUploaded(pbmFile) == true)
                            {
                                if (pbmFile.responseString.Contains("Upload of similar photo in queque"))
                                {
                                    pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = false; pbmFile.retryRequired = false; return;
                                }
                                else
                                {
                                    pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = true; pbmFile.responseString += " > checksum exist on server, already uploaded"; pbmFile.retryRequired = false; return;
                                }
                            }
                    }

                    else
                    {
                        if (!staticGlobalConst1.pbmUserObj.allowDuplicate && utilityFn.checkIfAlreadyUploaded(pbmFile) == true)
                        {
                            if (pbmFile.responseString.Contains("Upload of similar photo in queque"))
                            {
                                pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = false; pbmFile.retryRequired = false; return;
                            }
                            else
                            {
                                pbmFile.uploadTryCount++; pbmFile.uploadStatusPassOrFail = true; pbmFile.responseString += " > checksum exist on server, already uploaded"; pbmFile.retryRequired = false; return;
                            }
                        }
                    }
                    
                    // Flickr skips the folder check entirely. Facebook videos also get no folder
                    // created. Every other case creates the folder path returned by
                    // getFolderPathToUpload when checkFolderExistsNew reports it missing.
                    if (pbmFile.uploadTo != "FLICKR")
                    {
                        if (checkFolderExistsNew(tc, pbmFile) == false)
                        {
                            {
                                if (pbmFile.photoOrVideo == false && pbmFile.uploadTo == "FACEBOOK")
                                {
                                }
                                else
                                {
                                    staticGlobalConst1.log.Info("create folder called from uploadPhoto");
                                    createFolder(tc, getFolderPathToUpload(pbmFile), pbmFile.lPathPhotoId, pbmFile);
                                }
                            }
                        }
                    }
                    // Only normal uploads post a status line such as "img.jpg to flickr". Dedupe
                    // and migrate runs stay silent here.
                    if (pbmFile.isDedupe == false && pbmFile.isMigrate == false)
                    {
                        del2((pbmFile.imageName + " to " + tc.accountType.ToLower()));
                    }
                    // Dedupe runs report no progress. uploadPhotoVideoOnlyThread applies the same
                    // rule again.
                    if (pbmFile.isDedupe == true)
                    { del1Temp = null; }
                    // Photos upload on the current thread with no thread handle. Videos and
                    // migrations run on a new thread kept in a static field and are joined below,
                    // so this method blocks until the upload finishes in every case.
                    if (pbmFile.fileOrUrl == true)
                    {
                        if (pbmFile.photoOrVideo == true)
                        {
                            uploadPhotoVideoOnlyThread(tc, pbmFile, del1Temp, null);
                        }
                        else
                        {
                            staticGlobalConst1.videoUploadThreadOnly = new Thread(delegate ()
                            {
                                uploadPhotoVideoOnlyThread(tc, pbmFile, del1Temp, staticGlobalConst1.videoUploadThreadOnly);
                            });
                            staticGlobalConst1.videoUploadThreadOnly.Start();
                        }
                    }
                    else
                    {
                        staticGlobalConst1.migrateUploadThreadOnly = new Thread(delegate ()
                        {
                            uploadPhotoVideoOnlyThread(tc, pbmFile, del1Temp, staticGlobalConst1.migrateUploadThreadOnly);
                        });
                        staticGlobalConst1.migrateUploadThreadOnly.Start();
                    }
                    // After the upload, the whole queue and temp queue for that kind are cleared,
                    // not just this file. The progress delegate is then called once with the fixed
                    // arguments (2, 2, DateTime.MinValue, true), unless dedupe nulled it.
                    if (pbmFile.fileOrUrl == true)
                    {
                        if (pbmFile.photoOrVideo == true)
                        {
                            staticGlobalConst1.pbmUserObj.photoQueue.Clear();
                            staticGlobalConst1.pbmUserObj.photoQueueTemp.Clear();
                            if (del1Temp != null)
                            { del1Temp(2, 2, DateTime.MinValue, true); }
                        }
                        else
                        {
                            staticGlobalConst1.videoUploadThreadOnly.Join();
                            staticGlobalConst1.pbmUserObj.videoQueue.Clear();
                            staticGlobalConst1.pbmUserObj.videoQueueTemp.Clear();
                            if (del1Temp != null)
                            { del1Temp(2, 2, DateTime.MinValue, true); }
                        }
                    }
                    else
                    {
                        staticGlobalConst1.migrateUploadThreadOnly.Join();
                        staticGlobalConst1.pbmUserObj.migrateQueue.Clear();
                        staticGlobalConst1.pbmUserObj.migrateQueueTemp.Clear();
                        if (del1Temp != null)
                        { del1Temp(2, 2, DateTime.MinValue, true); }
                    }
                }

                // Removes the file at fullPathIfUrl for URL-sourced uploads that did not go to
                // MYCOMPUTER. A failed delete is ignored, so cleanup never changes the upload
                // result.
                if (pbmFile.fileOrUrl == false && pbmFile.uploadTo!="MYCOMPUTER")
                {
                    if (System.IO.File.Exists(pbmFile.fullPathIfUrl))
                    {
                        try { System.IO.File.Delete(pbmFile.fullPathIfUrl); }
                        catch(System.Exception) { }
                    }
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                // The full exception text replaces any earlier response, and the file is queued
                // for retry.
                pbmFile.responseString = ex.ToString();
                pbmFile.uploadStatusPassOrFail = false; pbmFile.retryRequired = true;
            }
            finally
            {
                // uploadDurationInSecs holds only the latest attempt, while the string fields
                // accumulate across attempts; for example, a 12.5 second attempt appends "12.5> "
                // in the current culture's number format. PrintMessage runs on a separate Task, so
                // saving the checksum does not delay the caller. Any error here is swallowed so it
                // cannot hide the upload outcome.
                try
                {
                    pbmFile.uploadEndTime += (DateTime.Now.ToString() + "> ");
                    pbmFile.uploadDuration = pbmFile.uploadDuration + DateTime.Now.Subtract(pbmStartTime).TotalSeconds.ToString() + "> ";
                    pbmFile.uploadDurationInSecs = DateTime.Now.Subtract(pbmStartTime).TotalSeconds;
                    if (pbmFile.isDedupe == false)
                    {
                        Task task = new Task(() => { PrintMessage(pbmFile); }); task.Start();
                    }
                }
                catch (Exception) { }
            }
            // Reached after normal completion or after the catch. The early returns from the
            // duplicate checks skip it.
            staticGlobalConst1.updateMessageForActivityReset();
        }
        #endregion


        #region "uploadPhotoVideoOnlyThread"
        /// <summary>
        /// Performs one upload attempt through the matching provider, which returns the new
        /// responseString. While the attempt runs, pbmFile is published in one static slot so other
        /// code can see the file in progress.
        /// </summary>
        public static void uploadPhotoVideoOnlyThread(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp, Thread thrd)
        {
            try 
            {
                System.Timers.Timer tmrUploadMonitorPhoto = new System.Timers.Timer();  tmrUploadMonitorPhoto.Interval = 25000; 
                if (pbmFile.isDedupe == true)
                { del1Temp = null; }
                // Migration takes precedence over the photo or video flag. The finally block uses
                // the same order, so the slot filled here is the one cleared there.
                if (pbmFile.isMigrate == true)
                { staticGlobalConst1.pbmFileMigrate = pbmFile; }
                else if(pbmFile.photoOrVideo ==true)
                { staticGlobalConst1.pbmFilePhoto = pbmFile; }
                else
                { staticGlobalConst1.pbmFileVideo = pbmFile; }
                    // Each listed provider counts one try before its call. Foursquare and
                    // Instagram get no progress delegate. An unlisted type counts no try and
                    // leaves responseString unchanged. A null tc throws here and is recorded as a
                    // failure with retry.
                    switch (tc.accountType)
                    {
                        case "FLICKR":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadFLICKRPhoto(tc, pbmFile, del1Temp);
                            break;
                        case "GOOGLEPHOTOS":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadPicasaPhoto(tc, pbmFile, del1Temp);
                            break;
                        case "SMUGMUG":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadSmugmugPhoto(tc, pbmFile, del1Temp);
                    break;
                        case "SKYDRIVE":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadSkydrivePhoto(tc, pbmFile, del1Temp);
                    break;
                        case "DROPBOX":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadDropboxPhoto1(tc, pbmFile, del1Temp);
                    break;
                        case "BOX":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadBoxPhoto(tc, pbmFile, del1Temp);
                    break;
                        case "GOOGLEDRIVE":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadGoogleDrivePhoto(tc, pbmFile, del1Temp);
                    break;
                        case "FACEBOOK":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadFacebookPhoto(tc, pbmFile, del1Temp);
                    break;
                        case "FOURSQUARE":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadFoursquarePhoto(tc, pbmFile);
                    break;
                        case "INSTAGRAM":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadInstagramPhoto(tc, pbmFile);
                    break;
                        case "PHOTOBUCKET":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadPhotobucketPhoto(tc, pbmFile, del1Temp);
                    break;
                        case "YOUTUBE":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadYoutubePhoto(tc, pbmFile, del1Temp);
                    break;
                        case "AMAZON":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadAmazonPhoto(tc, pbmFile, del1Temp);
                            break;
                        case "PCLOUD":
                            pbmFile.uploadTryCount += 1;
                            pbmFile.responseString = pbmServiceTokenRelated.uploadPcloudPhoto(tc, pbmFile, del1Temp);
                            break;
                    default:
                    break;
                }


            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                pbmFile.responseString = ex.ToString();
                pbmFile.uploadStatusPassOrFail = false;
                pbmFile.retryRequired = true;
            }
            finally
            {
                    // Runs on success and failure alike, so the file's thread and timer references
                    // are cleared and the static slot is empty again after every attempt.
                    pbmFile.thrdUploading = null;
                    pbmFile.tmrMonitorUpload = null;
                    if (pbmFile.isMigrate == true)
                    { staticGlobalConst1.pbmFileMigrate = null; }
                    else if (pbmFile.photoOrVideo == true)
                    { staticGlobalConst1.pbmFilePhoto = null; }
                    else
                    { staticGlobalConst1.pbmFileVideo = null; }
            }

        }
        #endregion

        #region validate Account
        /// <summary>
        /// Validates an account with nested retries: up to three validate calls per round, and up
        /// to three rounds, stopping as soon as tc.tokenExpired is false after a call. Each round
        /// that ends still expired calls removeAct(tc). For example, a token that stays expired
        /// gives nine validate calls and three removeAct calls. An exception ends that round's
        /// inner tries, skips removeAct for that round, and is logged; the outer check then decides
        /// whether to go again.
        /// </summary>
        public static void validateAccount(TokenCl tc)
        {
            // The message uses ToUpper but the switch below does not, so "skydrive" shows the
            // OneDrive message yet matches no validation case.
            if(tc.accountType.ToUpper()== "GOOGLEPHOTOS")
            { 
                staticGlobalConst1.updateMessageForActivity("Validating Google Photos account");}
            else if(tc.accountType.ToUpper() == "SKYDRIVE")
            {
                staticGlobalConst1.updateMessageForActivity("Validating OneDrive account");
            }
            else
            {
                staticGlobalConst1.updateMessageForActivity("Validating " + tc.accountType + " account");
            }
            for (int j = 1; j < 4; j++)
            {
                try
                {
                    for (int i = 1; i < 4; i++)
                    {
                        switch (tc.accountType)
                        {
                            case "FLICKR":
                                pbmServiceTokenRelated.validateFlickr(tc);
                                break;
                            case "GOOGLEPHOTOS":
                                pbmServiceTokenRelated.validatePicasaNew(tc);
                                break;
                            case "SMUGMUG":
                                pbmServiceTokenRelated.validateSmugmug(tc);
                                break;
                            case "SKYDRIVE":
                                pbmServiceTokenRelated.validateSkydrive(tc);
                                break;
                            case "DROPBOX":
                                pbmServiceTokenRelated.validateDropbox(tc);
                                break;
                            case "BOX":
                                pbmServiceTokenRelated.validateBox(tc);
                                break;
                            case "GOOGLEDRIVE":
                                pbmServiceTokenRelated.validateGoogleDrive(tc);
                                break;
                            case "FACEBOOK":
                                pbmServiceTokenRelated.validateFacebook(tc);
                                break;
                            case "FOURSQUARE":
                                pbmServiceTokenRelated.validateFoursquare(tc);
                                break;
                            case "INSTAGRAM":
                                pbmServiceTokenRelated.validateInstagram(tc);
                                break;
                            case "PHOTOBUCKET":
                                pbmServiceTokenRelated.validatePhotobucket(tc);
                                break;
                            case "YOUTUBE":
                                pbmServiceTokenRelated.validateYoutube(tc);
                                break;
                            case "AMAZON":
                                pbmServiceTokenRelated.validateAmazon(tc);
                                break;
                            case "PCLOUD":
                                pbmServiceTokenRelated.validatePcloud(tc);
                                break;
                            // For an unlisted type tokenExpired is never changed, so a token
                            // already marked expired loops all rounds and is removed three times.
                            default:
                                break;
                        }
                        if (tc.tokenExpired == true)
                        { continue; }
                        else
                        { break; }
                    }
                    if (tc.tokenExpired == true)
                    { staticGlobalConst1.pbmUserObj.removeAct(tc); }
                }
                catch (Exception ex)
                {
                    utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                        ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                }
                if (tc.tokenExpired == true)
                { continue; }
                else
                { break; }
            }
            staticGlobalConst1.updateMessageForActivityReset();
        }

        #endregion
        #region "backup checksum workers"
        /// <summary>
        /// BackgroundWorker handler that saves checksum info for the pbmFiles argument and passes
        /// it on as Result. If the argument is null or the save throws, Result stays null and the
        /// completed handler forwards null.
        /// </summary>
        static void bgwSaveChecksumInfoLocalAndRemote_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (e.Argument != null)
                {
                    pbmFiles pbmF = (pbmFiles)e.Argument;
                    utilityFn.saveChecksumInfoLocalAndRemote(pbmF);
                    e.Result = pbmF;
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }

        /// <summary>
        /// Hands the worker's result to the status-update delegate, matching the second step of
        /// PrintMessage.
        /// </summary>
        static void bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                staticGlobalConst1.delUpdateStatusMsg((pbmFiles)e.Result);
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion

        #region display message

        /// <summary>
        /// Throws unless path resolves inside baseDir, and otherwise returns path unchanged, not
        /// normalized. The base is trimmed of trailing separators and given exactly one, so
        /// "/data/save" does not accept "/data/saveOther/x.jpg". An empty base means the current
        /// directory. The comparison is ordinal, so it is case-sensitive. For example,
        /// "/data/save/a/../../x.jpg" resolves to "/data/x.jpg" and throws.
        /// </summary>
        private static String ensureInsideFolder(String baseDir, String path)
        {
            String fullBase = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(fullBase, StringComparison.Ordinal))
            {
                throw new IOException("Path is outside of the save folder: " + path);
            }
            return path;
        }

        /// <summary>
        /// Saves checksum info locally and remotely when pbmFile is set, then updates the status
        /// display. The status delegate is called even for null. Errors are only logged, since this
        /// runs on a detached Task.
        /// </summary>
        private static void PrintMessage(pbmFiles pbmFile)
        {
            try
            {
                if (pbmFile != null) { utilityFn.saveChecksumInfoLocalAndRemote(pbmFile); }
                staticGlobalConst1.delUpdateStatusMsg(pbmFile);
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " +
                    ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion display message


        #region CalculateUri

        /// <summary>
        /// Builds a Flickr REST URL with a "?key=value&amp;" pair for each parameter, leaving a
        /// trailing "&amp;". Values are escaped, keys are not, and a null value becomes empty. The
        /// signature is computed before "api_sig" is added, so it covers only the caller's
        /// parameters. Because Add mutates the caller's dictionary, signing the same dictionary
        /// twice throws ArgumentException on the existing key. For example,
        /// {method=flickr.test.echo} gives
        /// ".../rest/?method=flickr.test.echo&amp;api_sig=&lt;hash&gt;&amp;".
        /// </summary>
        public static Uri CalculateUri(Dictionary<string, string> parameters, bool includeSignature)
        {
            StringBuilder builder = null;
            if (includeSignature)
            {
                String sig = CalculateAuthSignature(parameters);
                parameters.Add("api_sig", sig);
            }

            builder = new StringBuilder();
            builder.Append("?");

            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}&",
                            parameter.Key, System.Uri.EscapeDataString(parameter.Value ?? ""));
            }
            return new Uri(new Uri("https://api.flickr.com/services/rest/"), new Uri(builder.ToString(), UriKind.Relative));
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of data and returns 32 lowercase hex characters, turning
        /// BitConverter's "AB-CD-..." into "abcd...".
        /// </summary>
        public static String MD5Hash(String data)
        {
            byte[] hash;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                Byte[] inputBytes = UTF8Encoding.UTF8.GetBytes(data);
                hash = md5.ComputeHash(inputBytes);

            }

            return BitConverter.ToString(hash).Replace("-", String.Empty).ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Orders keys with the default string comparer, which is culture-sensitive, then hashes
        /// the shared secret followed by each key and its raw value with no separators. For
        /// example, secret S with {b=2, a=1} hashes "Sa1b2". A null value adds nothing to the
        /// string.
        /// </summary>
        private static String CalculateAuthSignature(Dictionary<string, string> parameters)
        {
            SortedList<string, string> sortedList = new SortedList<string, string>();
            foreach (KeyValuePair<string, string> entry in parameters)
            {
                sortedList.Add(entry.Key, entry.Value);
            }
            StringBuilder builder = new StringBuilder(staticGlobalConst1.flickr_SharedSecret);
            foreach (KeyValuePair<string, string> entry in sortedList)
            {
                builder.Append(entry.Key);
                builder.Append(entry.Value);
            }

            return MD5Hash(builder.ToString());
        }

        #endregion CalculateUri

        #region "Vars"

        /// <summary>
        /// OAuth 1.0a description for SmugMug: request-token, authorize and access-token endpoints,
        /// each accepting GET with an Authorization header, with requests signed by HMAC-SHA1. It
        /// is built once when the class is first used.
        /// </summary>
        static ServiceProviderDescription smugmugServiceDescription = new ServiceProviderDescription
        {
            RequestTokenEndpoint = new MessageReceivingEndpoint("https://api.smugmug.com/services/oauth/1.0a/getRequestToken",
                HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest),
            UserAuthorizationEndpoint = new MessageReceivingEndpoint("https://api.smugmug.com/services/oauth/1.0a/authorize",
                HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest),
            AccessTokenEndpoint = new MessageReceivingEndpoint("https://api.smugmug.com/services/oauth/1.0a/getAccessToken",
                 HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest),
            TamperProtectionElements = new ITamperProtectionChannelBindingElement[] { new HmacSha1SigningBindingElement() },
            ProtocolVersion = ProtocolVersion.V10a,
        };



        /// <summary>
        /// Both events start unsignaled; each Set releases a single waiting thread and then resets
        /// automatically.
        /// </summary>
        public static AutoResetEvent stopWaitHandle = new AutoResetEvent(false);
        public static AutoResetEvent stopWaitHandle1 = new AutoResetEvent(false);

    #endregion

        #region "Facebook Dedupe"
        /// <summary>
        /// Static, so one flag is shared by every caller for the life of the process, starting
        /// false.
        /// </summary>
        private static bool facebookPhotoDeduped = false;
        #endregion
    }
}
