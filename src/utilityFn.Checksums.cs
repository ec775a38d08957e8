/*
 * Records the outcome of one file transfer and provides the helpers that feed it.
 * saveChecksumInfoLocalAndRemote reads a pbmFiles object: for a new successful upload it raises
 * the in-memory quota counters, fills in a missing checksum, builds JSON payloads, and writes a
 * row to the SQLite lUpload table. Repeated failures in the same session also go to lUploadFailed,
 * and a later success clears them. The saveToMyComputer overloads copy a remote file to a local
 * path and set the size, extension, local path, pass flag and try count that the record step
 * reads. All methods share state through staticGlobalConst1: the user object, the session variable
 * and the in-memory upload key collections. Also here are a quota push to the web service, a
 * backup-schedule check against lBackupSchedule, a URL-escape case fixer and an email pattern
 * check.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace DravoTia
{
    public static partial class utilityFn
    {
        /// <summary>
        /// takes the var info4 created and passes it to localsave
        /// and serializes data for checksum save
        /// and saves info for failed upload status
        /// </summary>
        public static void saveChecksumInfoLocalAndRemote(pbmFiles pbmF)
        {
            // Three stages run in order: a quota block that runs only for a passed upload whose
            // server response does not say the checksum already exists, so duplicates the server
            // rejected are not counted; payload building; then the SQLite writes. Any exception
            // anywhere ends the whole method in the catch at the bottom, and rows written before
            // the failure stay in the database.
            try
            {
                     // save info for counting
                if ((pbmF.uploadStatusPassOrFail)  && (pbmF.responseString.Contains("checksum exist on server, already uploaded") == false)  )
                {
                    //dictionary for webserver save
                    Dictionary<String, String> dctForWebserver1 = new Dictionary<String, String>();
                    // Keyed by the login email of the shared user object; the same email is read
                    // again for the second pair of dictionaries below.
                    dctForWebserver1.Add("loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail);

                    var serializeDct1 = JsonConvert.SerializeObject(dctForWebserver1, Newtonsoft.Json.Formatting.Indented);

                    //incrementing user counts based on type of usage
                    Dictionary<String, String> dctForWebserver = new Dictionary<String, String>();
                    // Photo and video counts apply only to plain file uploads, meaning neither
                    // migrate nor dedupe and fileOrUrl true, split by photoOrVideo. Migrate and
                    // dedupe are tested on their own, so an entry flagged as both adds both keys.
                    // For example, isMigrate true and isDedupe false adds only migrateUsed.
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == true)
                    {
                        dctForWebserver.Add("photoUsed", "");
                    }
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == false)
                    {
                        dctForWebserver.Add("videoUsed", "");
                    }
                    if (pbmF.isMigrate == true)
                    {
                        dctForWebserver.Add("migrateUsed", "");
                    }
                    if (pbmF.isDedupe == true)
                    {
                        dctForWebserver.Add("dedupeUsed", "");
                    }

                    var serializeDct2 = JsonConvert.SerializeObject(dctForWebserver, Newtonsoft.Json.Formatting.Indented);

                    //dictionary for webserver save // incremental update on user counts
                    Dictionary<String, String> dctForWebserver11 = new Dictionary<String, String>();
                    dctForWebserver11.Add("loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail);

                    var serializeDct11 = JsonConvert.SerializeObject(dctForWebserver11, Newtonsoft.Json.Formatting.Indented);

                    //incrementing user counts based on type of usage
                    Dictionary<String, String> dctForWebserver12 = new Dictionary<String, String>();
                    // Same four conditions as above, mapped to the count-style key names instead
                    // of the used-style names.
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == true)
                    {
                        dctForWebserver12.Add("picUploadCount", "");
                    }
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == false)
                    {
                        dctForWebserver12.Add("vidUploadCount", "");
                    }
                    if (pbmF.isMigrate == true)
                    {
                        dctForWebserver12.Add("migrateCount", "");
                    }
                    if (pbmF.isDedupe == true)
                    {
                        dctForWebserver12.Add("dedupeCount", "");
                    }

                    var serializeDct12 = JsonConvert.SerializeObject(dctForWebserver12, Newtonsoft.Json.Formatting.Indented);

                    // The in-memory quota counters on pbmQuotaInfoObj are raised with the same
                    // rules. A plain photo upload moves photoUsed from 4 to 5, and a migrate entry
                    // moves only migrateUsed.
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == true)
                    {
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + 1;
                    }
                    if (pbmF.isMigrate == false && pbmF.isDedupe == false && pbmF.fileOrUrl == true && pbmF.photoOrVideo == false)
                    {
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + 1;
                    }
                    if (pbmF.isMigrate == true)
                    {
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + 1;
                    }
                    if (pbmF.isDedupe == true)
                    {
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + 1;
                    }

                    // Runs after the counters have been raised, passing the user's affiliate code,
                    // so whatever loadQuotaInfo derives sees the new totals.
                    staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
                }


                
                //datacollection to start serialization and also be passed to local save
                Dictionary<String, String> dctPicDetail = new Dictionary<String, String>();

                //do calculating of checksum here
                if (String.IsNullOrEmpty(pbmF.checksum))
                {
                    // calculateChecksum is expected to fill pbmF.checksum. Every payload and the
                    // lUpload row below read that field, so this step has to come before them.
                    calculateChecksum(pbmF);
                }

                // The device type string here is the same literal sent as pbmVersion in the larger
                // payload further down.
                dctPicDetail.Add("pbmUploadedChecksum", pbmF.checksum);
                dctPicDetail.Add("pbmUploadedFromUserId", staticGlobalConst1.pbmUserObj.pbmLoginId.ToString());
                dctPicDetail.Add("deviceType", "Mac 1.0.0.0 Build 112");
                dctPicDetail.Add("pbmGuid", pbmF.guid);
                

                // The pass flag is carried as the string "1" or "0", the same encoding that the
                // SQLite rows use.
                if (pbmF.uploadStatusPassOrFail)
                {
                    dctPicDetail.Add("uploadStatusPassOrFail", "1");
                }
                else
                {
                    dctPicDetail.Add("uploadStatusPassOrFail", "0");
                }


                var serializeDctPicDetail = JsonConvert.SerializeObject(dctPicDetail, Newtonsoft.Json.Formatting.Indented);

                


                //location for local save of checksum
                Dictionary<String, String> dctForLocalSave = new Dictionary<String, String>();

                var serializeDctForLocalSave = JsonConvert.SerializeObject(dctForLocalSave, Newtonsoft.Json.Formatting.Indented);



                //local save of checksum
                if (pbmF.uploadStatusPassOrFail && pbmF.checksum5params != null)
                {
                    
                    // Doubling single quotes lets the value sit inside a quoted SQL string
                    // literal. For example, ab'c becomes ab''c. Every text value that goes into a
                    // query in this method is treated the same way.
                    string csResFixed = pbmF.checksum5params.Replace("'", "''");

                    // This branch runs only for a passed upload. It stores checksum5params, not
                    // checksum, paired with the guid, and a null guid becomes an empty string.
                    string qry1 =
                      "insert into pic_pbmTUploadedChecksum (pbmUploadedChecksum, pbmGuid) values ('" + csResFixed + "','" +
                                            (pbmF.guid ?? "").Replace("'", "''") + "')";
                    // A failed insert is caught and ignored here, so a problem with this table
                    // does not stop the lUpload write that follows.
                    try
                    {
                        pbmSqliteHelper.insertDeleteUpdateQuery(qry1);
                    }
                    catch (Exception)
                    {
                        
                        
                    }
                    
                    
                    
                }

                // Exif text is gathered only for photos; videos send an empty string in the
                // exifInfo field.
                string strExifInfo = "";

                if (pbmF.photoOrVideo == true)
                {
                    strExifInfo = getExifDataDetailed(pbmF);
                }
                


                //this is dictionary for remote update for more tables
                Dictionary<String, String> dct = new Dictionary<String, String>();

                // This is the full per-file payload: identity, checksum, destination, response
                // text, the flags as "1"/"0", media details, timing, try count, path and the
                // user's upload settings.
                dct.Add("loginId", staticGlobalConst1.pbmUserObj.pbmLoginId.ToString());
                dct.Add("loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                dct.Add("pbmUploadedChecksum", pbmF.checksum);
                dct.Add("pbmGuid", pbmF.guid);
                dct.Add("uploadedToAccount", pbmF.uploadTo);
                // A null response is replaced on pbmF itself, not just locally. The quote escaping
                // of responseString further down relies on it being non-null.
                if (pbmF.responseString == null)
                {
                    pbmF.responseString = "";
                }
                dct.Add("responseString", pbmF.responseString);

                if (pbmF.uploadStatusPassOrFail)
                {
                    dct.Add("uploadStatusPassOrFail", "1");
                }
                else
                {
                    dct.Add("uploadStatusPassOrFail", "0");
                }

                if (pbmF.photoOrVideo)
                {
                    dct.Add("photoVideo", "1");
                }
                else
                {
                    dct.Add("photoVideo", "0");
                }

                if (pbmF.isMigrate)
                {
                    dct.Add("isMigrate", "1");
                }
                else
                {
                    dct.Add("isMigrate", "0");
                }

                if (pbmF.isDedupe)
                {
                    dct.Add("isDedupe", "1");
                }
                else
                {
                    dct.Add("isDedupe", "0");
                }

                dct.Add("exifInfo", strExifInfo);
                // sizeOfFile is set by the saveToMyComputer helpers from the saved file's length
                // when that file exists.
                dct.Add("fileSize", pbmF.sizeOfFile.ToString());
                dct.Add("photoResolution", pbmF.photoResolution);
                dct.Add("videoLength", pbmF.videoLength);
                dct.Add("uploadedInFolder", pbmF.uploadInFolderWithoutCaps);
                dct.Add("uploadStartTime", pbmF.uploadStartTime);
                dct.Add("uploadEndTime", pbmF.uploadEndTime);
                dct.Add("uploadDuration", pbmF.uploadDuration);
                dct.Add("uploadTryCount", pbmF.uploadTryCount.ToString());
                dct.Add("fileExtension", pbmF.fileExtension);
                dct.Add("fullPath", pbmF.fullPath);
                dct.Add("pbmVersion", "Mac 1.0.0.0 Build 112");
                dct.Add("allowDuplicate", staticGlobalConst1.pbmUserObj.allowDuplicate.ToString());
                dct.Add("retryFailedUpload", staticGlobalConst1.pbmUserObj.retryFailedUpload.ToString());
                dct.Add("uploadWhenIdle", staticGlobalConst1.pbmUserObj.uploadOnIdle.ToString());
                // Combines three user settings into one text value as throttleSpeed, " > ",
                // uploadSpeed, a space, then the unit. For example, True, 512 and KB give "True >
                // 512 KB".
                dct.Add("limitUploadSpeed", (staticGlobalConst1.pbmUserObj.throttleSpeed).ToString() + " > " + staticGlobalConst1.pbmUserObj.uploadSpeed + " " + staticGlobalConst1.pbmUserObj.uploadSpeedKbMb);



                //process dictionary to webserver information collection
                var serializeDct = JsonConvert.SerializeObject(dct, Newtonsoft.Json.Formatting.Indented);

                //datacollection to pass to local dbstore
                Dictionary<String, String> dctStore = new Dictionary<String, String>();


                var serializeDctStore = JsonConvert.SerializeObject(dctStore, Newtonsoft.Json.Formatting.Indented);

                //save local additional tables process


                //getting parameters from datacollection and converting to string values to pass to sqlite table
                string fileType12 = (pbmF.uploadTo ?? "").Replace("'", "''");

                // Local files record fullPath. URL entries record fullPathIfUrl, which the
                // saveToMyComputer helpers set to the local path they wrote. A null value becomes
                // an empty string, and any other value is quote-escaped.
                string urlFullPath12 = pbmF.fileOrUrl ? (pbmF.fullPath) : (pbmF.fullPathIfUrl);
                if (urlFullPath12 == null)
                    urlFullPath12 = "";
                else
                    urlFullPath12 = urlFullPath12.Replace("'", "''");


                // Each flag becomes the text "1" or "0" so it can go straight into the quoted
                // VALUES list.
                string isDedupe12 = pbmF.isDedupe ? ("1") : ("0");
                string isMigrate12 = pbmF.isMigrate ? ("1") : ("0");
                string photoOrVideo12 = pbmF.photoOrVideo ? ("1") : ("0");
                string fileOrUrl12 = pbmF.fileOrUrl ? ("1") : ("0");
                string uploadFolderName12 = pbmF.uploadInFolderWithoutCaps.Replace("'", "''");
                // The login id and file size are numbers turned into text, so they need no quote
                // escaping.
                string fileUserId12 = staticGlobalConst1.pbmUserObj.pbmLoginId.ToString();
                string sizeOfFile12 = pbmF.sizeOfFile.ToString();
                string responseString12;

                // responseString was made non-null above, so the Replace below can run on it
                // directly.
                responseString12 = pbmF.responseString;


                responseString12 = responseString12.Replace("'", "''");
                string uploadStatusPassOrFail12 = pbmF.uploadStatusPassOrFail ? "1" : "0";
                string checksumResponse12 = pbmF.checksum;
                checksumResponse12 = checksumResponse12.Replace("'", "''");
                
                // This key is stored in the uniqueString column, added to hs_lUpload, and used to
                // count earlier failures, so it must be built the same way on every attempt for
                // the same file and destination.
                string uniqueString12 = (pbmF.us_forUploadCheck_loginId_fileNameUrl_destId_folderName).Replace("'", "''");

                
                string FileExtension12 = (pbmF.fileExtension ?? "").Replace("'", "''");
                // This second key goes into the smallChecksum column of both tables.
                string uniqueString12_fd = (pbmF.us_forStatusMsg_loginId_fileName).Replace("'", "''");
                // The file's timestamp is part of the failure count filter, so a file whose
                // timestamp has changed starts a new failure count.
                string fileModTime = (pbmF.fileTimeStamp ?? "").Replace("'", "''");
                string uploadStartTime12 = (pbmF.uploadStartTime ?? "").Replace("'", "''");
                string uploadEndTime12 = (pbmF.uploadEndTime ?? "").Replace("'", "''");
                string uploadDuration12 = (pbmF.uploadDuration ?? "").Replace("'", "''");





                // An empty response only prints a console line; the row is still written with an
                // empty responseString.
                if (responseString12 == "")
                {
                    Console.WriteLine("EMPTY RESPONSE");
                }



                // One lUpload row is inserted on every call, whether the upload passed or failed.
                // The row carries the current sessionVariable, and migrated35_39 is always set to
                // '1'.
                pbmSqliteHelper.insertDeleteUpdateQuery("insert into lUpload (uploadedTo, fullPath, photoOrVideo, fileOrUrl, uploadedInFolder, pbmUserId , sizeOfFile, responseString, uploadStatusPassOrFail, checksum, uniqueString, fileExtension, smallChecksum, uploadStartTime, uploadEndTime, uploadDuration, isDedupe, isMigrate, sessionVariable, fileTimeStamp, migrated35_39) VALUES ('" + fileType12 + "','" + urlFullPath12 + "','" + photoOrVideo12 + "','" + fileOrUrl12 + "','" + uploadFolderName12 + "','" + fileUserId12 + "','" + sizeOfFile12 + "','" + responseString12 +
                    "','" + uploadStatusPassOrFail12 + "','" + checksumResponse12 + "','" + uniqueString12 + "','" + FileExtension12 + "','" + uniqueString12_fd + "','" + uploadStartTime12 + "','" + uploadEndTime12 + "','" + uploadDuration12 + "','" + isDedupe12 + "','" + isMigrate12 + "','" +
                    staticGlobalConst1.sessionVariable + "','" + fileModTime + "','1' )");

                // Adds the key to the shared in-memory collection for uploads, alongside the
                // database row written just above.
                staticGlobalConst1.hs_lUpload.Add(uniqueString12);


                // Failure branch: counts the failed rows for this key, session and file timestamp,
                // including the row just inserted. On success, the else branch deletes matching
                // failed rows from lUploadFailed for the same session and timestamp.
                if (!pbmF.uploadStatusPassOrFail)
                {
                    //since it failed
                    //check if an entry exist in failed table for two failures or more - if it does then add stats
                    short cntFail = Convert.ToInt16(pbmSqliteHelper.scalarQuery("Select count(*) from lUpload WHERE uniqueString = '" + uniqueString12 + "' AND uploadStatusPassOrFail = '0' AND sessionVariable = '" + staticGlobalConst1.sessionVariable + "' AND fileTimeStamp = '" + fileModTime + "'"));
                    // Photos need 9 failed rows before they are recorded as failed, and videos
                    // need 3. For example, a video's third failure in one session gives cntFail 3,
                    // which reaches the threshold. Every later failure also passes the test and
                    // adds another lUploadFailed row.
                    int cntFailNo = (pbmF.photoOrVideo == true) ? 9 : 3;

                    if (cntFail >= cntFailNo)
                    {
                        //insert into failed upload table
                        pbmSqliteHelper.insertDeleteUpdateQuery("insert into lUploadFailed (uploadedTo, fullPath, photoOrVideo, fileOrUrl, uploadedInFolder, pbmUserId , sizeOfFile, responseString, uploadStatusPassOrFail, checksum, uniqueString, fileExtension, smallChecksum, uploadStartTime, uploadEndTime, uploadDuration, sessionVariable, fileTimeStamp, migrated35_39) VALUES ('" + fileType12 + "','" + urlFullPath12 + "','" + photoOrVideo12 + "','" + fileOrUrl12 + "','" + uploadFolderName12 + "','" + fileUserId12 + "','" + sizeOfFile12 + "','" + responseString12 +
                    "','" + uploadStatusPassOrFail12 + "','" + checksumResponse12 + "','" + uniqueString12 + "','" + FileExtension12 + "','" + uniqueString12_fd + "','" + uploadStartTime12 + "','" + uploadEndTime12 + "','" + uploadDuration12 + "','" + staticGlobalConst1.sessionVariable + "','" + fileModTime + "','1' )");
                        // The failed key is also added to the shared in-memory collection for
                        // failures, mirroring the lUploadFailed row.
                        staticGlobalConst1.hs_lFailedUpload.Add(uniqueString12);
                    }
                    
                }
                else
                {
                    //delete any old stats in failedupload table for this - if it exists
                    pbmSqliteHelper.insertDeleteUpdateQuery("delete from lUploadFailed where uniqueString = '" + (pbmF.us_forUploadCheck_loginId_fileNameUrl_destId_folderName).Replace("'", "''") + "' AND uploadStatusPassOrFail ='0' AND sessionVariable = '" + staticGlobalConst1.sessionVariable + "' AND fileTimeStamp = '" + fileModTime + "'");
                }


                // Called after all database writes, so the folder status message is built from the
                // rows this call just added or removed.
                staticGlobalConst1.updateFolderStatusMessage();


            }
            catch (Exception exNum)
            {

                // The exception is logged and not rethrown, so callers cannot tell from this
                // method whether the record was saved.
                pushExeptionDataToLogentires(exNum.Message + " > " + exNum + " > " + exNum.StackTrace, exNum);

            }
        }

        

        /// <summary>
        /// creates a dictionary to save the info to table but not actually doing upload
        /// only used when errors occur - 
        /// </summary>
        /// <param name="updateColumn"></param>
        public static void saveChecksumInfoRemoteForFailedAttempts(string updateColumn)
        {
            // Builds a payload holding the login email and a second dictionary keyed by
            // updateColumn with an empty value. A null updateColumn makes Dictionary.Add throw,
            // and that exception is logged through both logging helpers in the catch.
            try
            {
                //dictionary for webserver save
                Dictionary<String, String> dctForWebserver = new Dictionary<String, String>();
                dctForWebserver.Add("loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail);


                var serializeDct = JsonConvert.SerializeObject(dctForWebserver, Newtonsoft.Json.Formatting.Indented);

                Dictionary<String, String> dctForWebserver1 = new Dictionary<String, String>();
                dctForWebserver1.Add(updateColumn, "");


            }
            catch (Exception msgEx)
            {
                pushExeptionDataToLogentires(msgEx.Message + " > " + msgEx + " > " + msgEx.StackTrace);
                utilityFn.errorLogging(msgEx);
            }
        }

        /// <summary>
        /// This overload has an empty try block, so it returns without reading or changing pbmF.
        /// </summary>
        public static void saveChecksumInfoRemoteForFailedAttempts(string updateColumn, pbmFiles pbmF)
        {
            //do not remove as it might cause problems - since there are module variations
            try
            {

            }
            catch (Exception msgEx)
            {

            }
        }


        //method to save an image or video of a url or a full path to my computer
        public static void saveToMyComputer(string Url, string path)
        {
            // Creates the target's parent directory when it is missing, then hands the URL and
            // path to DownloadImageAsynch. Errors, including an empty or invalid path rejected by
            // FileInfo, are logged and not rethrown, unlike the overload below.
            try
            {
                FileInfo fileNfo11 = new FileInfo(path);

                // A relative path resolves against the process's current directory when FileInfo
                // builds DirectoryName.
                if (!Directory.Exists(fileNfo11.DirectoryName))
                {
                    Directory.CreateDirectory(fileNfo11.DirectoryName);
                }

                DownloadImageAsynch(Url, path);
            }
            catch (Exception ex)
            {

                pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
               
            }

        }


        /// <summary>
        /// this method takes two parameters, a user defined location, and a url
        /// then it saves the image or video to my computer
        /// </summary>
        /// <param name="pbmF"></param>
        /// <param name="path"></param>
        public static void saveToMyComputer(pbmFiles pbmF, string path, bool photoOrVideo)
        {
            // Copies a remote file to a local path on a worker thread and blocks until it
            // finishes. On success it sets the fields that saveChecksumInfoLocalAndRemote later
            // reads. An aborted or failed download is logged and rethrown to the caller.
            try
            {

                // The check is case-insensitive because fullPath is upper-cased first. A
                // MYCOMPUTER destination whose path has no HTTP goes to the Dropbox download
                // instead. The early return still runs the finally block, which clears the thread
                // and timer fields.
                if (pbmF.uploadTo == "MYCOMPUTER" && (pbmF.fullPath.ToUpper().Contains("HTTP") == false))
                {//means its coming from dropbox
                    saveToMyComputerForDropbox(pbmF, path, photoOrVideo);

                    return;
                }
               
                
                // The lambda captures the thrdUploading variable itself, so the running thread
                // receives its own Thread object, because the assignment finishes before Start.
                // webC is passed in as null.
                System.Threading.Thread thrdUploading = null;
                System.Net.WebClient webC = null;
                
                thrdUploading = new System.Threading.Thread(() => DownloadImageAsynch(pbmF, path, photoOrVideo, thrdUploading, webC));
                // The thread is exposed on pbmF while the download runs and cleared in the finally
                // block, so other code can reach it only during this call.
                pbmF.thrdUploading = thrdUploading;

                thrdUploading.Start();
                // Join makes the call synchronous: nothing below runs until the download thread
                // has ended, whether it finished or was stopped.
                thrdUploading.Join();

                // When wasAbored is set, the try count still goes up by one so the record shows
                // the attempt, and the thrown exception carries the file name.
                if (pbmF.wasAbored)
                {
                    pbmF.uploadTryCount = pbmF.uploadTryCount + 1; //for failed attempts - so it can be updated in the dictionary correctly
                    Exception exAbortAtTimeo = new Exception("aborted download to computer, because of inactivity " + pbmF.imageName);
                    throw exAbortAtTimeo;
                }

                // Size and extension are taken only when the file actually exists. The extension
                // is upper-cased with its dot, so photo.jpg gives .JPG.
                if (System.IO.File.Exists(path))
                {
                    System.IO.FileInfo info1 = new System.IO.FileInfo(path);

                    pbmF.fileExtension = info1.Extension.ToUpper();
                    pbmF.sizeOfFile = info1.Length;
                }

                
                
                // Saved as fullPathIfUrl, which saveChecksumInfoLocalAndRemote records as the path
                // for URL entries.
                pbmF.fullPathIfUrl = path;
                // Appends to the existing response text rather than replacing it. Each save adds
                // the current local time and the target path.
                pbmF.responseString += DateTime.Now.ToString() + " saved to location " + path;

                pbmF.fullPathForUpload = pbmF.uploadInFolderWithoutCaps;//MANUALLY BE EXPLICIT FOR FB
                // The Dropbox-style path is the same folder with a leading slash. For example,
                // Trips gives /Trips.
                pbmF.fullPathForUploadDropbox = "/" + pbmF.uploadInFolderWithoutCaps;
                // The pass flag and try count are set only after the file step completes without
                // an exception.
                pbmF.uploadStatusPassOrFail = true;
                pbmF.uploadTryCount++;
            }
            catch (Exception ex1)
            {
                pushExeptionDataToLogentires(ex1.Message + " > " + ex1 + " > " + ex1.StackTrace, ex1);
                // The log line above is built before the rethrow, so it keeps the original stack
                // trace text even though throw ex1 restarts the trace from this method.
                throw ex1;
            }
            finally
            {
                // Runs on success, on exception and on the early Dropbox return, so pbmF never
                // keeps a reference to a finished thread or timer.
                pbmF.thrdUploading = null;
                pbmF.tmrMonitorUpload = null;
            }
        }


        /// <summary>
        /// this method is created to handle dropbox specific issue, it saves the file to my computer from the azure url 
        /// necessary to download it back to my computer for the sync to work - dropbox wont allow a connection from outside(my computer)
        /// cuz its not an authorized destination
        /// </summary>
        /// <param name="pbmF"></param>
        /// <param name="path"></param>
        public static void saveToMyComputerForDropbox(pbmFiles pbmF, string path, bool photoOrVideo)
        {
            // Downloads pbmF.fullPath from Dropbox using the stored default DROPBOX token,
            // blocking until all bytes arrive. It writes them to path and sets the same result
            // fields as the thread-based overload, except the fullPathForUpload fields.
            try
            {
                TokenCl tcl = utilityFn.liDefaultTokenSearch("DROPBOX");

                // The token pair comes from liDefaultTokenSearch; only its Token part is passed to
                // the download call.
                OAuthProtocol.OAuthToken oauthToken = new OAuthProtocol.OAuthToken(tcl.auth_Token, tcl.auth_Secret_ticket_refresh);

                //*** DROPBOX - REQUIRES TO WAIT FOR CONNECTION TO FINISH - with WAIT extension needed - it is in the libraray
                var task11 = DropboxV2Calls.Download(oauthToken.Token, pbmF.fullPath);
                // Wait blocks the calling thread. A failed task surfaces here as an
                // AggregateException, which the catch logs and rethrows.
                task11.Wait();

                //*** DROPBOX - REQUIRES TO WAIT FOR CONNECTION TO FINISH - with WAIT extension needed - it is in the libraray


                byte[] bytes11 = task11.Result;

                // WriteAllBytes creates the file or overwrites an existing one at path, and it
                // needs the target directory to already exist.
                System.IO.File.WriteAllBytes(path, bytes11);

                if (System.IO.File.Exists(path))
                {
                    System.IO.FileInfo info1 = new System.IO.FileInfo(path);

                    pbmF.fileExtension = info1.Extension.ToUpper();
                    pbmF.sizeOfFile = info1.Length;
                }
                pbmF.fullPathIfUrl = path;
                pbmF.responseString += DateTime.Now.ToString() + " saved to location " + path;
                pbmF.uploadStatusPassOrFail = true;
                pbmF.uploadTryCount++;
            }
            catch (Exception ex1)
            {
                pushExeptionDataToLogentires(ex1.Message + " > " + ex1 + " > " + ex1.StackTrace, ex1);
                throw ex1;
            }
            finally
            {
                pbmF.thrdUploading = null;
                pbmF.tmrMonitorUpload = null;
            }
        }

        /// <param name="email"></param>
        /// <param name="tag"></param>
        public static void sendDataToNurture(string email, string tag)
        {
            // The try block is empty, so this method has no effect for any email or tag.
            try
            {

            }
            catch (Exception msgEx)
            {
                pushExeptionDataToLogentires(msgEx.Message + " > " + msgEx + " > " + msgEx.StackTrace, msgEx);
            }
        }

        public static string setCultureInfo()
        {
            // Always returns null.
            return null;
        }

        //method to update photos quota used info to webserver
        public static void updatePhotoQuotaInfoOnce()
        {
            // Refreshes the in-memory counters with loadQuotaInfoNoLoad first, so the four values
            // sent below reflect that refresh rather than stale totals.
            try
            {
                staticGlobalConst1.pbmUserObj.loadQuotaInfoNoLoad();


                #region saving to web server temp
                // The keys use underscore names such as photo_used, unlike the camel-case keys in
                // the checksum payloads.
                Dictionary<String, string> dct = new Dictionary<String, string>();
                //dictionary for email and Azure webtable
                dct.Add("photo_used", staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed.ToString());
                dct.Add("video_used", staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed.ToString());
                dct.Add("migrate_used", staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed.ToString());
                dct.Add("dedupe_used", staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed.ToString());

                //process dictionary to webserver information collection
                var serializeDct = JsonConvert.SerializeObject(dct, Newtonsoft.Json.Formatting.Indented);

                // The counts are sent as indented JSON in a PUT to the UserQuotaGetPut endpoint.
                // Failures are only logged.
                pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.UserQuotaGetPut, "PUT", serializeDct);

                #endregion

            }
            catch (Exception msgEx)
            {
                pushExeptionDataToLogentires(msgEx.Message + " > " + msgEx + " > " + msgEx.StackTrace, msgEx);
            }
        }

        /// <summary>
        /// returns bool to indicate go ahead or stop upload - uploads are always allowed
        /// </summary>
        /// <returns></returns>
        public static bool uploadPossibleAtThisTime()
        {
            // Always allows uploads; the schedule-based rules are kept in
            // uploadPossibleAtThisTimeOld.
            try
            {
                return true;
            }
            catch (Exception msgEx)
            {
                pushExeptionDataToLogentires(msgEx.Message + " > " + msgEx + " > " + msgEx.StackTrace, msgEx);
                return false;
            }
        }

        
        /// <summary>
        /// returns bool to indicate go ahead or stop upload
        /// with Property retrieved from webserver - BackupSchedule table for each of the day of the week, start time and end time 
        /// row is filtered with current user's email
        /// then the property for that day of the week allowed - is checked (like monday allowed) and if yes the times start and end are considered
        /// otherwise only entire day true or false is considered
        /// !!!after all this processing the ScheduleEnabled property is checked for false - if false then processing is ignored - and its always true - 
        /// i.e it does not matter what the other parameters are if schedulerenabled is false
        /// </summary>
        /// <returns></returns>
        public static bool uploadPossibleAtThisTimeOld()
        {
            // Only rows with scheduleEnabled '1' for the current login email are read. No such row
            // returns true, meaning uploads are allowed, and only the first row is used when there
            // are several.
            try
            {
                DataSet ds = pbmSqliteHelper.readerQuery("select * from lBackupSchedule where loginEmail = '" + (staticGlobalConst1.pbmUserObj.pbmLoginEmail ?? "").Replace("'", "''") + "' and scheduleEnabled = '1'");
                //check if the table is existent
                if (ds.Tables[0].Rows.Count == 0)
                {
                    //return true, since there is no table - or settings are null or no data - so its all false
                    return true;
                }

                //instantiate
                DataRow dr_BackupSchedule = ds.Tables[0].Rows[0];


                DateTime currentTime = DateTime.Now;
                // Start and end keep only their time of day, moved onto today's date. A window
                // that crosses midnight, such as 22:00 to 06:00, therefore has its start after its
                // end, so the inside test below is never true.
                DateTime startTime = Convert.ToDateTime(dr_BackupSchedule["startTime"].ToString());
                DateTime startTimeConverted = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, startTime.Hour, startTime.Minute, startTime.Second);
                DateTime endTime = Convert.ToDateTime(dr_BackupSchedule["endTime"].ToString());
                DateTime endTimeConverted = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, endTime.Hour, endTime.Minute, endTime.Second);
                // Convert.ToBoolean on a string accepts only True or False, in any case. A stored
                // "1" throws a FormatException, and the catch then returns false.
                bool includeExcludeBool = Convert.ToBoolean(dr_BackupSchedule["includeExcludeTime"].ToString());
                bool enableDisableBool = Convert.ToBoolean(dr_BackupSchedule["ScheduleEnabledTime"].ToString());

                // Each day applies the same rule with its own column. If the day is off, the
                // result is false. If the time window is disabled, the result is true. With
                // include, only times strictly inside the window return true; with exclude, only
                // times strictly inside return false.
                switch (currentTime.DayOfWeek)
                {
                    case DayOfWeek.Monday:


                        if (Convert.ToBoolean(dr_BackupSchedule["monBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    // Worked case: include, window 09:00 to 17:00. On Monday at
                                    // 12:00 this returns true, and at exactly 17:00 it returns
                                    // false because both comparisons are strict.
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the tueBackup column.
                    case DayOfWeek.Tuesday:


                        if (Convert.ToBoolean(dr_BackupSchedule["tueBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the wedBackup column.
                    case DayOfWeek.Wednesday:


                        if (Convert.ToBoolean(dr_BackupSchedule["wedBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the thursBackup column.
                    case DayOfWeek.Thursday:


                        if (Convert.ToBoolean(dr_BackupSchedule["thursBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the friBackup column.
                    case DayOfWeek.Friday:


                        if (Convert.ToBoolean(dr_BackupSchedule["friBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the satBackup column.
                    case DayOfWeek.Saturday:


                        if (Convert.ToBoolean(dr_BackupSchedule["satBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // Same rule as Monday, read from the sunBackup column.
                    case DayOfWeek.Sunday:


                        if (Convert.ToBoolean(dr_BackupSchedule["sunBackup"].ToString()) == true)
                        {
                            if (enableDisableBool == true)
                            {
                                if (includeExcludeBool == true)
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if ((currentTime < endTimeConverted) && (currentTime > startTimeConverted))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    // DayOfWeek has only the seven named values, so this path and the final return
                    // false are reached only for a value outside them.
                    default:

                        break;

                }
                return false;
            }
            catch (Exception msgEx)
            {
                // A missing column, an unparsable time or a non-boolean flag all end here and
                // block the upload by returning false.
                pushExeptionDataToLogentires(msgEx.Message + " > " + msgEx + " > " + msgEx.StackTrace, msgEx);
                return false;
            }
        }

        //ordinary fn to return a string with the first 2 HEX chars capitalized in an escaped URL Encoded string
		public static string UpperCaseUrlEncode(string s) 
		{
		 // The loop stops two characters before the end, so cnt+1 and cnt+2 always stay in range.
		 // For example, a%2fb becomes a%2Fb. A percent sign in the last two positions is left as
		 // it is, and an empty string is returned unchanged.
		 char[] temp = s.ToCharArray();
		 for(int cnt = 0; cnt < temp.Length - 2; cnt++) 
		 {
		  if(temp[cnt] == '%') 
		  {
		   // Both characters after the percent sign are upper-cased whether or not they are hex
		   // digits.
		   temp[cnt+1] = char.ToUpper(temp[cnt + 1]);
		   temp[cnt+2] = char.ToUpper(temp[cnt + 2]);
		  }
		 }
		 return new string(temp);
		}

        /// <summary>
        /// validates email add
        /// </summary>
        /// <param name="emailToValidate"></param>
        /// <returns></returns>
         public static bool validateEmailAdd(string emailToValidate)
         {
             Regex RegexObj = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                                @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\." +
                                @")+))([a-zA-Z]{2,14}|[0-9]{1,3})(\]?)$");
                 // A new Regex is built on every call. Passing null makes IsMatch throw an
                 // ArgumentNullException, which this method does not catch.
                 return RegexObj.IsMatch(emailToValidate);
         }
    }
}
