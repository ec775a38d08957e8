/*
 * Builds one upload work item for a photo or video, from a local file path or a URL, aimed at a
 * named service, destination and folder. Both constructors read the file's extension and name and
 * look up an optional session variable in the lPathPhoto table by the pbmPath's lPathPhotoId. They
 * compose uppercase keys from login id, path, destination, folder and service, then work out a
 * target folder per service: either the flat folder name or the full relative tree, depending on
 * subscriber type. Any exception inside a constructor is logged and swallowed, so a caller can
 * receive a partly filled object.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace DravoTia
{
    /// <summary>
    /// Holds one item's inputs, derived keys, per-service target folders and progress fields such
    /// as try count, timing and byte counts. The constructors set only some of these; the rest keep
    /// their defaults (null, zero or false) until something assigns them.
    /// </summary>
    public class pbmFiles {
        /// <summary>
        /// Constructor for a local file or a URL. uploadInFolderL must have at least one character
        /// when uploadTo is SMUGMUG, because its first character is indexed. pathPhotoId is copied
        /// to lPathPhotoId, while the session lookup uses pbmPathObj.lPathPhotoId instead.
        /// </summary>
        public pbmFiles(string uploadToL, string fullPathL, bool photoOrVideoL, bool fileOrUrlL, string uploadInFolderL, string destIdL, bool cantUploadL, string treeStructureL, int pathPhotoId, pbmPath pbmPathObj) {
            try {
                // Flags and strings start from known values so a reused or partly built item never
                // carries leftovers into the keys below.
                responseString = "";
                uploadTo = uploadToL;
                fullPath = fullPathL;
                photoOrVideo = photoOrVideoL;
                fileOrUrl = fileOrUrlL;

                isDedupe = false;
                isMigrate = false;
                wasAbored = false;

                dontUploadFile = false;
                dontUploadFile = false;

                // For SMUGMUG the folder's first letter is uppercased, e.g. "holiday" becomes
                // "Holiday"; other services keep the name as given. An empty name throws here, and
                // the outer catch ends the constructor.
                if (uploadTo == "SMUGMUG") {
                    uploadInFolderWithoutCaps = uploadInFolderL[0].ToString().ToUpper() + uploadInFolderL.Remove(0, 1);
                } else {
                    uploadInFolderWithoutCaps = uploadInFolderL;
                }
                uploadInFolderWithoutCaps = uploadInFolderWithoutCaps.Trim();
                lPathPhotoId = pathPhotoId;

                uploadInFolder = uploadInFolderL;
                destID = destIdL;

                urlOfAccount = "";
                urlOfAccountUserId = "";
				FileInfo fileInfo = null;
                // The path counts as a URL when it starts with HTTP in any case, or when
                // fileOrUrlL is false. Here the extension is the text after the first dot of the
                // last '/' segment, uppercased and without a dot, e.g. ".../a.jpg" gives "JPG".
                // The local branch keeps the dot, giving ".JPG".
                if (fullPath.ToUpper().StartsWith("HTTP") || !fileOrUrlL) {
                    fileExtension = fullPath.Split('/')[fullPath.Split('/').Length - 1].Split('.')[1].ToUpper();
                    // The status key is login id, '_' and the bare file name, uppercased, e.g.
                    // "ID_A.JPG".
                    us_forStatusMsg_loginId_fileName = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath.Split('/')[fullPath.Split('/').Length - 1];
                    us_forStatusMsg_loginId_fileName = us_forStatusMsg_loginId_fileName.ToUpper();

                } else {
					fileInfo = new FileInfo(fullPath);

                    // A missing local file ends the constructor early, leaving the keys, imageName
                    // and folder fields unset.
                    if (!File.Exists(fileInfo.FullName)) {
                        return;
                    }
					sizeOfFile = fileInfo.Length;
					fileExtension = fileInfo.Extension.ToUpper();
					us_forStatusMsg_loginId_fileName = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fileInfo.Name;
					us_forStatusMsg_loginId_fileName = us_forStatusMsg_loginId_fileName.ToUpper();
					// The last write time in UTC ticks is kept as a string. URL items leave
					// fileTimeStamp null, which concatenates as empty text in the keys below.
					fileTimeStamp = fileInfo.LastWriteTimeUtc.Ticks.ToString();
                }

                // The session variable is read only when a pbmPath is given. Without one the
                // string stays empty, and that selects the branches below that add no session
                // suffix.
                string sessionVariableStr = pbmPathObj != null ? pbmSqliteHelper.scalarQuery("Select sessionVariable from lPathPhoto where lPathPhotoId = '" + pbmPathObj.lPathPhotoId + "'").ToString() : "";
                sessionVariable = sessionVariableStr;
                // This key has no timestamp or session part: login id, full path, destination and
                // folder are joined and uppercased, then the service name is appended without
                // uppercasing, e.g. "ID_C:\P\A.JPG_D1_HOLIDAY_SMUGMUG".
                us_forUploadCheck_loginId_fileNameUrl_destId_folderName_V35 = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                us_forUploadCheck_loginId_fileNameUrl_destId_folderName_V35 = ( us_forUploadCheck_loginId_fileNameUrl_destId_folderName_V35 + "_" + uploadTo).ToString();

                // Subscribers other than STARTER and STANDARD also get the file timestamp in the
                // key, so a file edited after upload counts as new. A non-empty session variable
                // is appended as well, e.g. "ID_/P/A.JPG_D_F_SMUGMUG_637..._S1".
                if (sessionVariableStr == "") {
                    if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) { //V3.7
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo + "_" + fileTimeStamp).ToString();
                    } else {
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo).ToString();
                    }
                } else {
                    if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) { //V3.7
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo + "_" + fileTimeStamp  + "_" + sessionVariableStr).ToString();

                    } else {
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                        us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo+ "_" + "_" + sessionVariableStr ).ToString();
                    }
                }


                // imageName comes from FileInfo for local files, otherwise from the text after the
                // last '/'. Any query string is then cut at '?', e.g. ".../a.jpg?x=1" gives
                // "a.jpg".
                if (fileOrUrl) {
                    imageName = fileInfo.Name;
                } else {
                    imageName = fullPath.Substring(fullPath.LastIndexOf("/") + 1, fullPath.Length - fullPath.LastIndexOf("/") - 1);
                }
                imageName = imageName.Split('?')[0];
                cantUpload = cantUploadL;
                treeStructure = treeStructureL;

                // Each item starts with zero tries and retryRequired true. guid puts the login id
                // in front of a fresh GUID, so two items for the same file still differ.
                uploadTryCount = 0;
                retryRequired = true;
                guid = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + System.Guid.NewGuid().ToString();
                if (pbmPathObj != null) {
                    try {
                        // Inside a Photos library's originals folder the tree is built as in the
                        // other branch, then its last segment is replaced by uploadInFolder.
                        if (fullPath.Contains("Photos Library.photoslibrary/originals")) {
                            relativePath = pbmPathObj.relativePath;
                            fullPathForUpload = pbmPathObj.relativePath.Split(Path.AltDirectorySeparatorChar)[pbmPathObj.relativePath.Split(Path.AltDirectorySeparatorChar).Count() - 1] + fullPath.Replace(pbmPathObj.relativePath, "").Replace(imageName, "").TrimEnd(Path.AltDirectorySeparatorChar).Replace(Path.AltDirectorySeparatorChar, '/');
                            fullPathForUpload = fullPathForUpload.Remove(fullPathForUpload.LastIndexOf('/')) + "/"+ uploadInFolder;
                            fullPathForUploadDropbox = "/" + fullPathForUpload;
                        } else {
                            relativePath = pbmPathObj.relativePath;
                            // The tree is the last segment of the relative path followed by the
                            // file's folders beneath it, with the file name removed and the
                            // trailing separator trimmed. E.g. relativePath "/u/Pics" and fullPath
                            // "/u/Pics/2020/a.jpg" give "Pics/2020", and "/Pics/2020" for Dropbox.
                            fullPathForUpload = pbmPathObj.relativePath.Split(Path.AltDirectorySeparatorChar)[pbmPathObj.relativePath.Split(Path.AltDirectorySeparatorChar).Count() - 1] + fullPath.Replace(pbmPathObj.relativePath, "").Replace(imageName, "").TrimEnd(Path.AltDirectorySeparatorChar).Replace(Path.AltDirectorySeparatorChar, '/');
                            fullPathForUploadDropbox = "/" + fullPathForUpload;
                        }
                        // Subscribers other than STARTER and STANDARD keep the full folder tree on
                        // services that support nesting. Flickr, Picasa and Facebook still get
                        // only the flat folder name.
                        if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) {
                            fullPathForUploadFlickr1 = uploadInFolder;
                            // Picasa names replace '&' with "and" and drop apostrophes, e.g.
                            // "Tom's & Jo" gives "Toms and Jo".
                            fullPathForUploadPicasa1 = uploadInFolder.Replace("&", "and").Replace("'", string.Empty);
                            // A SmugMug tree that splits into more than six parts on '/', e.g.
                            // "a/b/c/d/e/f/g" with seven, sets dontUploadFile and returns before
                            // the remaining service fields are set.
                            if (uploadTo == "SMUGMUG" && fullPathForUpload.Split('/').Count() > 6) {
                                dontUploadFile = true;
                                return;
                            }
                            fullPathForUploadSmugmug1 = fullPathForUpload;
                            fullPathForUploadSkydrive1 = fullPathForUpload;
                            fullPathForUploadDropbox1 = fullPathForUpload;
                            fullPathForUploadBox1 = fullPathForUpload;
                            fullPathForUploadFacebook1 = uploadInFolder;
                            fullPathForUploadGdrive1 = fullPathForUpload;
                            fullPathForUploadPhotobucket1 = fullPathForUpload;
                            fullPathForUploadAmazon1 = fullPathForUpload;
                            fullPathForUploadPcloud1 = fullPathForUpload;
                        } else {
                            // For STANDARD or STARTER users, items inside an iPhoto or Photos
                            // library get no per-service folder at all, so those fields stay null.
                            if (!fullPathForUpload.Contains("iPhoto Library.photolibrary") && !fullPathForUpload.Contains("Photos Library.photoslibrary")) {
                                fullPathForUploadFlickr1 = uploadInFolder;
                                fullPathForUploadPicasa1 = uploadInFolder.Replace("&", "and").Replace("'", string.Empty);
                                if (uploadTo == "SMUGMUG" && fullPathForUpload.Split('/').Count() > 6) {
                                    dontUploadFile = true;
                                    return;
                                }
                                // STANDARD and STARTER users upload into the single folder name
                                // only, not the tree.
                                fullPathForUploadSmugmug1 = uploadInFolder;
                                fullPathForUploadSkydrive1 = uploadInFolder;
                                fullPathForUploadDropbox1 = uploadInFolder;
                                fullPathForUploadBox1 = uploadInFolder;
                                fullPathForUploadFacebook1 = uploadInFolder;
                                fullPathForUploadGdrive1 = uploadInFolder;
                                fullPathForUploadPhotobucket1 = uploadInFolder;
                                fullPathForUploadAmazon1 = uploadInFolder;
                                fullPathForUploadPcloud1 = uploadInFolder;
                            }
                        }
                    } catch (Exception ex) {
                        Console.WriteLine(ex);
                    }
                } else {
                    // With no pbmPath there is no relative tree. The path fields are null, and the
                    // per-service folder fields keep their null defaults.
                    relativePath = null;
                    fullPathForUpload = null;
                    fullPathForUploadSmugmug = null;
                    fullPathForUploadDropbox = null;
                }
                uploadThreadNumber = 0;
                photoId = photoId;
            } catch (Exception ex) {
                // Any failure above goes to utilityFn.pushExeptionDataToLogentires, and also to
                // the local log when logInfoWarnError is set. The constructor then returns
                // normally.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                if (staticGlobalConst1.logInfoWarnError) {
                    staticGlobalConst1.log.Info(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Constructor for items taken from a source account. It carries the source's photo id,
        /// folder id, account user id and account name, takes the image name from imageNameL, and
        /// also builds checksum. For local paths it does not check that the file exists:
        /// FileInfo.Length throws on a missing file and the outer catch ends construction.
        /// </summary>
        public pbmFiles(string uploadToL, string fullPathL, bool photoOrVideoL, bool fileOrUrlL, string uploadInFolderL, string destIdL, bool cantUploadL, string treeStructureL, string photoId, string folderId, string sourceActUserId, string sourceAct, string imageNameL, int pathPhotoId, pbmPath pbmPathObj) {
            try {
                responseString = "";
                uploadTo = uploadToL;
                fullPath = fullPathL;
                photoOrVideo = photoOrVideoL;
                fileOrUrl = fileOrUrlL;

                // Trimmed values are set first, so the SmugMug capitalisation below can fail
                // without leaving these fields unset.
                uploadInFolderWithoutCaps = uploadInFolderL.Trim();
                uploadInFolder = uploadInFolderL.Trim();
                destID = destIdL;
                urlOfAccount = "";
                lPathPhotoId = pathPhotoId;
                wasAbored = false;

                isDedupe = false;
                isMigrate = false;
                dontUploadFile = false;
                // The capitalisation has its own empty catch. An empty folder name therefore keeps
                // the trimmed value from above, and construction continues.
                try {
                    if (uploadTo == "SMUGMUG") {
                        uploadInFolderWithoutCaps = uploadInFolderL[0].ToString().ToUpper() + uploadInFolderL.Remove(0, 1);
                    } else {
                        uploadInFolderWithoutCaps = uploadInFolderL;
                    }
                    uploadInFolderWithoutCaps = uploadInFolderWithoutCaps.Trim();
                } catch(Exception){
                }
                urlOfAccountUserId = "";
                FileInfo fileInfo = null;
                // Here the URL test is a case-sensitive "http" anywhere in the path. The extension
                // comes from imageNameL with the query string cut off and a dot added, e.g.
                // "a.png?s=1" gives ".PNG". photoOrVideo is then recomputed from that extension,
                // replacing the argument.
                if (fullPath.Contains("http") || !fileOrUrlL) {
                    imageNameL = imageNameL.Split('?')[0];
                    fileExtension ="." + imageNameL.Split('.')[1].ToUpper();
                    photoOrVideo = utilityFn.isExtensionPhoto(fileExtension);
                    us_forStatusMsg_loginId_fileName = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + imageNameL.ToUpper();

                } else {
                    fileInfo = new FileInfo(fullPath);
                    sizeOfFile = fileInfo.Length;
                    fileExtension = fileInfo.Extension.ToUpper();
                    us_forStatusMsg_loginId_fileName = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fileInfo.Name;
                    us_forStatusMsg_loginId_fileName = us_forStatusMsg_loginId_fileName.ToUpper();
					fileTimeStamp = fileInfo.LastWriteTimeUtc.Ticks.ToString();
                }
                // sessionVariable is set on both branches, so it is never left null by this
                // constructor.
                string sessionVariableStr = "";
                if (pbmPathObj != null) {
                    sessionVariableStr = pbmSqliteHelper.scalarQuery("Select sessionVariable from lPathPhoto where lPathPhotoId = '" + pbmPathObj.lPathPhotoId + "'").ToString();
                    sessionVariable = sessionVariableStr;
                } else {
                    sessionVariable = "";
                }
                // Unlike the first constructor, this key always appends fileTimeStamp, whatever
                // the subscriber type. For URL items the timestamp is null, so the key ends in
                // "_", e.g. "..._SMUGMUG_".
                if (sessionVariableStr == "") {
                    us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                    us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo + "_" + fileTimeStamp ).ToString();
                } else {
                    us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fullPath + "_" + destID + "_" + uploadInFolderWithoutCaps).ToString().ToUpper();
                    us_forUploadCheck_loginId_fileNameUrl_destId_folderName = (us_forUploadCheck_loginId_fileNameUrl_destId_folderName + "_" + uploadTo + "_" +  fileTimeStamp + "_" + sessionVariableStr).ToString();
                }

                // FOURSQUARE, INSTAGRAM OR PHOTOBUCKET USER
                if (sourceAct == "FOURSQUARE" || sourceAct == "INSTAGRAM" || sourceAct == "PHOTOBUCKET") {
                    // These three sources key the checksum on the full path; the others key on
                    // photoId and folderId instead. Both forms pass urlOfAccount and
                    // urlOfAccountUserId, which are still empty at this point.
                    checksum = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + sourceActUserId + "_" + utilityFn.getDefaultUserIdForMigChecksum( uploadTo,urlOfAccount,urlOfAccountUserId,uploadInFolderWithoutCaps) + "_" + fullPath + "_" + uploadInFolderWithoutCaps + "_" + sourceAct + "_" + uploadTo;
                } else {
                    checksum = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + sourceActUserId + "_" + utilityFn.getDefaultUserIdForMigChecksum( uploadTo,urlOfAccount,urlOfAccountUserId,uploadInFolderWithoutCaps) + "_" + photoId + "_" + folderId + "_" + uploadInFolderWithoutCaps + "_" + sourceAct + "_" + uploadTo;
                }
                // imageNameL has had its query string removed only on the URL branch; local items
                // keep the name exactly as passed.
                imageName = imageNameL;
                cantUpload = cantUploadL;
                treeStructure = treeStructureL;
                uploadTryCount = 0;
                retryRequired = true;
                guid = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + System.Guid.NewGuid().ToString();
                if (pbmPathObj != null) {
                    // Only ACCOUNT paths get folders here. For any other FileFolderAccount value,
                    // every per-service folder field stays null.
                    if (pbmPathObj.FileFolderAccount == "ACCOUNT") {
                        // The folder argument separates levels with '>', e.g. "Trips>2020>Rome"
                        // gives fullPathForUpload "Trips/2020/Rome" and uploadInFolder "Rome".
                        // fullPathForUpload starts null, which concatenates as empty, so the loop
                        // builds the tree from scratch. The keys above were built earlier and
                        // still hold the whole '>' string.
                        string[] uploadInFolderSplit = uploadInFolder.Split('>');
                        foreach (string str in uploadInFolderSplit) {
                            fullPathForUpload += str + "/";
                        }
                        if (uploadInFolderSplit.Length > 0) {
                            uploadInFolder = uploadInFolderSplit[uploadInFolderSplit.Length - 1];
                        }
                        fullPathForUpload = fullPathForUpload.Remove(fullPathForUpload.Length - 1); //Remove last '/'
                        fullPathForUploadDropbox = "/" + fullPathForUpload;
                        fullPathForUploadFlickr1 = uploadInFolder;
                        fullPathForUploadPicasa1 = uploadInFolder.Replace("&", "and").Replace("'", string.Empty);
                        fullPathForUploadSmugmug1 = uploadInFolder;
                        fullPathForUploadSkydrive1 = uploadInFolder;
                        fullPathForUploadDropbox1 = uploadInFolder;
                        fullPathForUploadBox1 = uploadInFolder;
                        fullPathForUploadFacebook1 = uploadInFolder;
                        fullPathForUploadGdrive1 = uploadInFolder;
                        fullPathForUploadPhotobucket1 = uploadInFolder;
                        fullPathForUploadAmazon1 = uploadInFolder;
                        fullPathForUploadYoutube1 = uploadInFolder;
                        fullPathForUploadPcloud1 = uploadInFolder;
                        // The depth check runs after the flat names are set, so an item marked
                        // dontUploadFile still carries them.
                        if (uploadTo == "SMUGMUG" && fullPathForUpload.Split('/').Count() > 6) {
                            dontUploadFile = true;
                            return;
                        }
                        // Higher tiers replace most flat names with the full tree. Flickr, Picasa,
                        // Facebook and YouTube keep only the last folder name.
                        if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) {
                            fullPathForUploadSkydrive1 = fullPathForUpload;
                            fullPathForUploadSmugmug1 = fullPathForUpload;
                            fullPathForUploadPhotobucket1 = fullPathForUpload;
                            fullPathForUploadAmazon1 = fullPathForUpload;
                            fullPathForUploadYoutube1 = uploadInFolder;
                            fullPathForUploadDropbox1 = fullPathForUpload;
                            fullPathForUploadBox1 = fullPathForUpload;
                            fullPathForUploadGdrive1 = fullPathForUpload;
                            fullPathForUploadPhotobucket1 = fullPathForUpload;
                            fullPathForUploadAmazon1 = fullPathForUpload;
                            fullPathForUploadPcloud1 = fullPathForUpload;
                        }
                    }
                } else {
                    // With no source path, the tree fields are null, and most services take the
                    // flat folder name.
                    relativePath = null;
                    fullPathForUpload = null;
                    fullPathForUploadSmugmug = null;
                    fullPathForUploadDropbox = null;
                    fullPathForUploadFlickr1 = uploadInFolder;
                    fullPathForUploadPicasa1 = uploadInFolder.Replace("&", "and").Replace("'", string.Empty);
                    fullPathForUploadSmugmug1 = uploadInFolder;
                    fullPathForUploadSkydrive1 = uploadInFolder;
                    fullPathForUploadDropbox1 = uploadInFolder;
                    fullPathForUploadBox1 = uploadInFolder;
                    fullPathForUploadFacebook1 = uploadInFolder;
                    fullPathForUploadGdrive1 = uploadInFolder;
                    fullPathForUploadPhotobucket1 = fullPathForUpload;
                    fullPathForUploadAmazon1 = fullPathForUpload;
                    fullPathForUploadYoutube1 = uploadInFolder;
                    fullPathForUploadPcloud1 = uploadInFolder;
                    // The subscriber type decides what Photobucket, Amazon and pCloud receive.
                    // STARTER and STANDARD get the flat folder name.
                    if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) {
                        fullPathForUploadPhotobucket1 = fullPathForUpload;
                        fullPathForUploadAmazon1 = fullPathForUpload;
                        fullPathForUploadYoutube1 = uploadInFolder;
                        fullPathForUploadPcloud1 = fullPathForUpload;
                    } else {
                        fullPathForUploadPhotobucket1 = uploadInFolder;
                        fullPathForUploadAmazon1 = uploadInFolder;
                        fullPathForUploadYoutube1 = uploadInFolder;
                        fullPathForUploadPcloud1 = uploadInFolder;
                    }
                }
                uploadThreadNumber = 0;
                // this.photoId keeps the source photo id argument.
                this.photoId = photoId;
            } catch (Exception ex) {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                if (staticGlobalConst1.logInfoWarnError) {
                    staticGlobalConst1.log.Info(ex.ToString());
                }
            }
        }

        public long bytesUploadedOrDownloaded { get; set; }
        public bool cantUpload { get; set; }
        public string cantUploadMessage { get; set; }
        /// <summary>
        /// Set only by the second constructor. It joins login id, source account user id, then
        /// either the path or the photo and folder ids, followed by folder, source account and
        /// service.
        /// </summary>
        public string checksum { get; set; }
        public string checksum5params { get; set; }
        public string destID { get; set; }
        public string fileExtension { get; set; }
        public string fileId { get; set; }
        public bool fileOrUrl { get; set; }
        public string fileTimeStamp { get; set; }
        public string fullPath { get; set; }
        /// <summary>
        /// Relative tree with '/' separators, e.g. "Pics/2020". It is null when no pbmPath was
        /// given.
        /// </summary>
        public string fullPathForUpload { get; set; }
        public string fullPathForUploadAmazon1 { get; set; }
        public string fullPathForUploadPcloud1 { get; set; }
        public string fullPathForUploadBox1 { get; set; }
        /// <summary>
        /// The same tree as fullPathForUpload with a leading '/'.
        /// </summary>
        public string fullPathForUploadDropbox { get; set; }
        public string fullPathForUploadDropbox1 { get; set; }
        public string fullPathForUploadFacebook1 { get; set; }
        public string fullPathForUploadFlickr1 { get; set; }
        public string fullPathForUploadFoursquare1 { get; set; }
        public string fullPathForUploadGdrive1 { get; set; }
        public string fullPathForUploadInstagram1 { get; set; }
        public string fullPathForUploadPhotobucket1 { get; set; }
        public string fullPathForUploadPicasa1 { get; set; }
        public string fullPathForUploadSkydrive1 { get; set; }
        public string fullPathForUploadSmugmug { get; set; }
        public string fullPathForUploadSmugmug1 { get; set; }
        public string fullPathForUploadYoutube1 { get; set; }
        public string fullPathIfUrl { get; set; }
        public string photoId { get; set; }
        public string guid { get; set; }
        public string imageName { get; set; }
        public bool isDedupe { get; set; }
        public bool isMigrate { get; set; }
        public bool isUploadDownload { get; set; }
        /// <summary>
        /// Copied from the pathPhotoId argument. It is not the id used for the session lookup.
        /// </summary>
        public int lPathPhotoId { get; set; }
        public bool photoOrVideo { get; set; }
        public string photoResolution { get; set; }
        public string relativePath { get; set; }
        public string responseString { get; set; }
        public bool retryRequired { get; set; }
        public string sessionVariable { get; set; }
        public long sizeOfFile { get; set; }
        /// <summary>
        /// Set true only by the SmugMug depth check in either constructor.
        /// </summary>
        public bool dontUploadFile { get; set; }
        public string smallChecksum { get; set; }
        public string treeStructure { get; set; }
        public string uploadDuration { get; set; }
        public double uploadDurationInSecs { get; set; }
        public string uploadEndTime { get; set; }
        public string uploadFileDesc { get; set; }
        public string uploadInFolder { get; set; }
        /// <summary>
        /// Trimmed folder name, with its first letter uppercased for SMUGMUG. It is the folder part
        /// of the keys and the checksum.
        /// </summary>
        public string uploadInFolderWithoutCaps { get; set; }
        public string uploadStartTime { get; set; }
        public bool uploadStatusPassOrFail { get; set; }
        public int uploadThreadNumber { get; set; }
        public string uploadTo { get; set; }
        public string uploadToAccountFormat { get; set; }
        public int uploadTryCount { get; set; }
        public string urlOfAccount { get; set; }
        public string urlOfAccountUserId { get; set; }
        public string us_forStatusMsg_loginId_fileName { get; set; }
        /// <summary>
        /// Key for the duplicate check. Depending on the constructor and subscriber type, it may
        /// include the file timestamp and the session variable.
        /// </summary>
        public string us_forUploadCheck_loginId_fileNameUrl_destId_folderName { get; set; }
        /// <summary>
        /// Set only by the first constructor. It never includes the timestamp or session variable.
        /// </summary>
        public string us_forUploadCheck_loginId_fileNameUrl_destId_folderName_V35 { get; set; }
        public string videoLength { get; set; }
        public bool wasAbored { get; set; }

		/// <summary>
		/// Neither constructor assigns the thread or the timer; they start null.
		/// </summary>
		public Thread thrdUploading;
        public System.Timers.Timer tmrMonitorUpload;
    }
}
