/*
 * Handles two photo services for the shared token class: it uploads a local file to Flickr and
 * files it into an album, validates Flickr and pCloud tokens, reads the pCloud folder tree into
 * album objects, creates nested pCloud folders, uploads files to pCloud, and records pCloud image
 * and video download links in the local SQLite table pbmHttpUrl. For links,
 * loadPcloudPhotoHttpUrls lists the root and hands each top-level folder to downloafolderimages,
 * which recurses. For each media item it asks pCloud for a public link code, downloadimage swaps
 * that code for a download host and path, and insertHttpUrlInDb_Pcloud filters the item and
 * inserts it once per dedupe key. State is shared through the TokenCl argument (auth_Token,
 * userId, objAlbums, liPhotos) and the static staticGlobalConst1 fields and message callbacks.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using FlickrNet;
using RestSharp;
using System.Text;
using PhotobucketNet;
using Dropbox.Api;

using System.Net.Http;
using Dropbox.Api.Files;
using System.Net.Http.Headers;


using Newtonsoft.Json;

using GoogleDrive = Google.Apis.Drive.v2;
using Google.Apis.Drive.v2;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using GoogleDrive1 = Google.Apis.Drive.v2.Data;
using Google.Apis.Drive.v2.Data;
using System.Diagnostics;
using ExifLib;
using Google.GData.Client;
using Google.GData.Photos;


namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        //for FlickrUpload
        private static string uploadFLICKRPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            // Used only to print the elapsed upload time to the console after the upload call
            // returns.
            DateTime uploadStTime = DateTime.Now;
            string uploadedStatus = "";
            // A true fileOrUrl means the file is read from fullPath; otherwise the copy at
            // fullPathIfUrl is uploaded.
            string sah1 = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;

            string photoId = "";
            // Only ELITE subscribers get per-photo settings from lVisibility; every other
            // subscriber uploads with the global description, no tags and all three visibility
            // flags false.
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                // Only the newest lVisibility row for this photo is used, taken by descending
                // lVisibilityId with limit 1; single quotes in the id are doubled so the value
                // stays inside the SQL string literal.
                DataSet visibilityDs = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + (pbmFile.lPathPhotoId + "").Replace("'", "''") + "' order by lVisibilityId desc limit 1");
                if (visibilityDs.Tables[0].Rows.Count != 0)
                {
                    DataRow visibilityDR = visibilityDs.Tables[0].Rows[0];
                    string flickrPhotoTag = visibilityDR["flickrPhotoTagText"].ToString();
                    string flickrPhotoDesc = visibilityDR["flickrPhotoDescText"].ToString();
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; any other
                    // text, including an empty column value, throws a FormatException that leaves
                    // this method.
                    bool flickrPhotoIsFamily = Convert.ToBoolean(visibilityDR["flickrPhotoIsFamily"].ToString());
                    bool flickrPhotoIsFriend = Convert.ToBoolean(visibilityDR["flickrPhotoIsFriend"].ToString());
                    bool flickrPhotoIsPublic = Convert.ToBoolean(visibilityDR["flickrPhotoIsPublic"].ToString());
                    // The stored description, tags and public, family and friend flags are sent
                    // with this upload.
                    photoId = staticGlobalConst1.myFlickr.UploadPicture(sah1, "", flickrPhotoDesc, flickrPhotoTag, flickrPhotoIsPublic, flickrPhotoIsFamily, flickrPhotoIsFriend);
                }
                else
                {
                    // An ELITE user with no stored visibility row falls back to the same call
                    // non-ELITE users make.
                    photoId = staticGlobalConst1.myFlickr.UploadPicture(sah1, "", staticGlobalConst1.photoDescripton, "", false, false, false);
                }
            }
            else
            {
                photoId = staticGlobalConst1.myFlickr.UploadPicture(sah1, "", staticGlobalConst1.photoDescripton, "", false, false, false);
            }

            Console.WriteLine("photo uploaded > " + DateTime.Now.Subtract(uploadStTime).TotalSeconds.ToString() + " > " + sah1);
            Console.WriteLine(pbmFile.imageName + " > " + photoId);
            // This timestamped status is kept only if the album step below fails; a successful
            // album add overwrites it with "photoId > albumId".
            uploadedStatus = uploadedStatus + DateTime.Now.ToString() + " > " + photoId;
            // An empty id from UploadPicture counts as a failed upload, and the album steps are
            // skipped.
            if (photoId != "")
            {
                    // The album is created only when checkFolderExistsNew reports it missing, and
                    // the new photo id is passed to createFlickrAlbum with the album path.
                    if (checkFolderExistsNew(tc, pbmFile) == false)
                    {
                    createFlickrAlbum(tc, pbmFile.fullPathForUploadFlickr1, photoId,pbmFile.lPathPhotoId, pbmFile);
                }
                    // Only items with photoOrVideo true get this permission call: zero for the
                    // three numeric flags, comments allowed to Nobody, and metadata edits to the
                    // Owner only.
                    if (pbmFile.photoOrVideo)
                    {
                        staticGlobalConst1.myFlickr.PhotosSetPerms(photoId, 0, 0, 0, PermissionComment.Nobody, PermissionAddMeta.Owner);
                    }

                    try
                    {
                        // getFolderIdofAlbum is called again with false to get the set id for the
                        // add, and called once more to build the status string.
                        staticGlobalConst1.myFlickr.PhotosetsAddPhoto(getFolderIdofAlbum(tc, pbmFile.fullPathForUploadFlickr1, false), photoId);
                        pbmFile.uploadStatusPassOrFail = true;
                        uploadedStatus = photoId + " > " + getFolderIdofAlbum(tc, pbmFile.fullPathForUploadFlickr1, false);
                    }
                    catch (Exception ex1)
                    {
                        // Flickr answers "Photo already in set" when the photo is already in the
                        // target set, so that error still counts as a successful upload.
                        if (ex1.Message.ToUpper().Contains("PHOTO ALREADY IN SET"))
                        {
                            pbmFile.uploadStatusPassOrFail = true;
                            uploadedStatus = photoId + " > " + getFolderIdofAlbum(tc, pbmFile.fullPathForUploadFlickr1, false);
                        }
                        else
                        {
                            // For other errors the exception is logged and added to the status
                            // text; uploadStatusPassOrFail is not changed in this branch.
                            utilityFn.pushExeptionDataToLogentires(ex1.Message.ToString() + " > " + ex1.ToString() + " > " + ex1.StackTrace.ToString(), ex1);
                            uploadedStatus = uploadedStatus + DateTime.Now.ToString() + " > " + ex1.ToString() + pbmFile.fullPath;
                        }
                    }
            }
            else
            {
                // The photo never got an id, so the file is marked failed and the status names the
                // local path.
                pbmFile.uploadStatusPassOrFail = false;
                uploadedStatus = uploadedStatus + DateTime.Now.ToString() + " > " + "error while uploading to flickr " + pbmFile.fullPath;
            }
            return uploadedStatus;
        }
        /// <summary>
        /// Succeeds only if initializeFlickrTokenReqBeforeValidateEtc returns without throwing; it
        /// then clears tokenExpired and returns true. Any exception sets tokenExpired, is logged
        /// and is thrown again, so callers get either true or an exception.
        /// </summary>
        private static bool validateFlickr(TokenCl tc)
        {
            try
            {
                //we need to initialize flickr before validating
                //pic some of the deta  from tokenCl
                //then validate
            initializeFlickrTokenReqBeforeValidateEtc(tc);



                Flickr f = new Flickr(staticGlobalConst1.flickr_ApiKey, staticGlobalConst1.flickr_SharedSecret);
                
                // Reached only after initialization has finished without an exception.
                tc.tokenExpired = false;
                
            }
            catch (Exception e)
            {
                //set token expiry to true
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                tc.tokenExpired = true;
                // Throwing e again keeps the same exception object, but its stack trace now starts
                // here; the log line above keeps the original trace.
                throw e;
            }
            return !tc.tokenExpired;
        }
        /// <summary>
        /// Clears tc.liPhotos, lists the pCloud root, and passes each top-level entry whose icon is
        /// "folder" to downloafolderimages. Files that sit directly in the root are not visited.
        /// migrateDedupe is passed down unchanged and picks the mode.
        /// </summary>
        private static void loadPcloudPhotoHttpUrls(TokenCl tc, string migrateDedupe)
        {
            try
            {
                tc.liPhotos.Clear();
                // The root is listed with the form body "path=/"; the access token goes in the
                // query string and the body is form-encoded.
                string postData = "path=" + "/";
                HttpWebRequest pcloudWebRequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/listfolder?access_token="+tc.auth_Token);
                pcloudWebRequest.Method = "POST";
                pcloudWebRequest.ContentType = "application/x-www-form-urlencoded";
                // ASCII encoding is enough here because the body is plain ASCII; callers that send
                // real folder names percent-escape them first.
                byte[] byteArray = Encoding.ASCII.GetBytes(postData);
                pcloudWebRequest.ContentLength = byteArray.Length;
                Stream newStream1 = pcloudWebRequest.GetRequestStream();
                newStream1.Write(byteArray, 0, byteArray.Length);
                StreamReader responseReader1 = new StreamReader(pcloudWebRequest.GetResponse().GetResponseStream());
                string jsonFromWebService1 = responseReader1.ReadToEnd();
                JObject ourData1 = JObject.Parse(jsonFromWebService1);
                // A missing "contents" yields null from the JToken indexer and skips the loop, but
                // a reply without "metadata" throws on this line instead, and the catch below logs
                // it and throws again.
                if (ourData1["metadata"]["contents"] != null)
                {
                    foreach (var item in ourData1["metadata"]["contents"])
                    {
                        if (item["icon"].ToString() == "folder")
                        {
                            downloafolderimages(item["path"].ToString(),tc,migrateDedupe);
                        }

                    }
                }
            }
                catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                // A bare throw keeps the original stack trace while the exception moves up to the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Lists one folder and works by mode: "MIGRATEMAN" (any letter case) counts media per
        /// folder into staticGlobalConst1.liMigrateMan; "MIGRATE" (any letter case) turns each
        /// image or video into a stored download link. Both modes recurse into subfolders.
        /// </summary>
        private static void downloafolderimages(string subfolderpath, TokenCl tc, string migrateDedupe)
        {
            // Any exception is swallowed by the catch at the end, so a failure stops only the rest
            // of this folder; the caller goes on with its next sibling.
            try
            {

                // EscapeDataString percent-encodes the path before ASCII encoding, so "/My Pics"
                // is sent as "%2FMy%20Pics" and non-ASCII names are not lost.
                string postData1 = "path=" + Uri.EscapeDataString(subfolderpath);
                HttpWebRequest subfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/listfolder?access_token=" + tc.auth_Token);
                subfolderrequest.Method = "POST";
                subfolderrequest.ContentType = "application/x-www-form-urlencoded";
                byte[] byteArray1 = Encoding.ASCII.GetBytes(postData1);
                subfolderrequest.ContentLength = byteArray1.Length;
                Stream newStreamsubfol = subfolderrequest.GetRequestStream();
                newStreamsubfol.Write(byteArray1, 0, byteArray1.Length);
                StreamReader subfolderresponeResponse = new StreamReader(subfolderrequest.GetResponse().GetResponseStream());
                string subfoldersresponse = subfolderresponeResponse.ReadToEnd();
                JObject subfolderrequestfolldata = JObject.Parse(subfoldersresponse);
                // These describe the folder being listed, not its children; the folder id and
                // converted path are later stored with every file found in it.
                string subfolderfolderid = subfolderrequestfolldata["metadata"]["folderid"].ToString();
                string subfoldername1 = subfolderrequestfolldata["metadata"]["name"].ToString();
                string subfolderpath1 = subfolderrequestfolldata["metadata"]["path"].ToString();
                // Counting mode; subfolders are recursed into inside the loop, so a child folder's
                // entry is added to liMigrateMan before its parent's.
                if (subfolderrequestfolldata["metadata"]["contents"] != null && migrateDedupe.ToUpper() == "MIGRATEMAN")
                {
                    int count1 = 0;
                    foreach (var item in subfolderrequestfolldata["metadata"]["contents"])
                    {
                        // Only entries whose pCloud icon is "image" or "video" are counted; other
                        // files are ignored.
                        if (item["icon"].ToString() == "image" || item["icon"].ToString() == "video")
                        {
                            count1++;
                        }
                        else if (item["icon"].ToString() == "folder")
                        {
                            string subsubfoldername = item["name"].ToString();
                            downloafolderimages(item["path"].ToString(), tc, migrateDedupe);
                        }
                    }
                    // Folders with no direct media add no entry. An entry holds the folder name,
                    // not its path, so two same-named folders in different places give two entries
                    // with the same name.
                    if (count1 > 0)
                    {
                        staticGlobalConst1.liMigrateMan.Add(new migrateManList(subfoldername1, count1));
                    }
                }

                // Link mode lists each folder once and builds a link for each media item it holds.
                if (migrateDedupe.ToUpper() == "MIGRATE")
                {
                    if (subfolderrequestfolldata["metadata"]["contents"] != null)
                    {
                        foreach (var item in subfolderrequestfolldata["metadata"]["contents"])
                        {
                            if (item["icon"].ToString() == "image" || item["icon"].ToString() == "video")
                            {
                                // Asks getfilepublink for a public link to the file; only the
                                // returned "code" is used, and it is later exchanged for the real
                                // download location.
                                string postData2 = "fileid=" + item["fileid"] + "&path=" + Uri.EscapeDataString(subfolderpath) + "" ?? "";
                                HttpWebRequest getfilelink = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/getfilepublink?access_token=" + tc.auth_Token);
                                getfilelink.Method = "POST";
                                getfilelink.ContentType = "application/x-www-form-urlencoded";
                                byte[] byteArray = Encoding.ASCII.GetBytes(postData2);
                                getfilelink.ContentLength = byteArray.Length;
                                Stream newStream = getfilelink.GetRequestStream();
                                newStream.Write(byteArray, 0, byteArray.Length);
                                StreamReader responseReader2 = new StreamReader(getfilelink.GetResponse().GetResponseStream());
                                string jsonFromWebService2 = responseReader2.ReadToEnd();
                                JObject ourData2 = JObject.Parse(jsonFromWebService2);
                                string fileid = item["fileid"].ToString();
                                string filename = item["name"].ToString();
                                // A reply without "code" makes ToString throw here, and the outer
                                // catch then drops the remaining items of this folder.
                                string filecode = ourData2["code"].ToString();
                                // Path separators become ">" and the path is URL-decoded, so
                                // "/Trips/Paris" becomes ">Trips>Paris" and, after the leading ">"
                                // is removed, "Trips>Paris"; this text is stored as the album
                                // name.
                                subfolderpath1 = Google.GData.Client.HttpUtility.UrlDecode(subfolderpath1.Replace("/", ">"));
                                if (subfolderpath1.StartsWith(">"))
                                {
                                    subfolderpath1 = subfolderpath1.Substring(1);
                                }
                                // Convert.ToDateTime parses "created" with the current culture; a
                                // value it cannot parse throws and ends this folder through the
                                // outer catch.
                                downloadimage(fileid, filecode, tc, subfolderpath1, subfolderfolderid, filename, Convert.ToDateTime(item["created"].ToString()), migrateDedupe);
                             
                            }
                            // Link mode recurses into subfolders in the same loop, after any media
                            // items listed before them.
                            if (item["icon"].ToString() == "folder")
                            {
                                string subsubfoldername = item["name"].ToString();
                                downloafolderimages(item["path"].ToString(), tc, migrateDedupe);
                            }
                        }
                    }
                }

            }catch(Exception ex)
            { 

            } }

        /// <summary>
        /// Stores one downloadable item in pbmHttpUrl unless its album is the ignored album, its
        /// extension is not a known photo or video type, or a row with the same checksumSimple key
        /// already exists. Rejected items return silently. Errors are logged and thrown again.
        /// </summary>
        private static void insertHttpUrlInDb_Pcloud(string url, TokenCl tc, string photoId, string folderId, string albumName, string photoVideoTitle, DateTime photoVideoDate, string migrateDedupe, string pcloudFileCode, string extType="", string picasaUrl="")
        {
            try
            {
                // urlTemp keeps the full URL, query string included, for the url column; the
                // trimmed url is used only for the title, extension and key.
                string urlTemp = url;
                url = url.Split('?')[0];
               // All three branches remove the same characters (backslash, slash, colon, star,
               // question mark, double quote and "<"); ">" is kept, so pCloud paths joined with
               // ">" survive unchanged.
               if(tc.accountType.ToUpper()== "SMUGMUG")
                {
                    albumName = albumName.Replace("\\", "");
                    albumName = albumName.Replace("/", "");
                    albumName = albumName.Replace(":", "");
                    albumName = albumName.Replace("*", "");
                    albumName = albumName.Replace("?", "");
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace("<", "");
                    albumName = albumName.Replace("|", "");


                }
                else if (tc.accountType.ToUpper() == "SKYDRIVE")
                {
                    albumName = albumName.Replace("\\", "");
                    albumName = albumName.Replace("/", "");
                    albumName = albumName.Replace(":", "");
                    albumName = albumName.Replace("*", "");
                    albumName = albumName.Replace("?", "");
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace("<", "");
                    albumName = albumName.Replace("|", "");

                }
                else
                {
                    albumName = albumName.Replace("\\", "");
                    albumName = albumName.Replace("/", "");
                    albumName = albumName.Replace(":", "");
                    albumName = albumName.Replace("*", "");
                    albumName = albumName.Replace("?", "");
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace("<", "");
                    albumName = albumName.Replace("|", "");

                }
                // A case-insensitive match with dedeupeIgnoreThisAlbumName drops the item before
                // any database access.
                if (albumName.ToUpper() == staticGlobalConst1.dedeupeIgnoreThisAlbumName.ToUpper())
                {
                    return;
                    
                }

             
                // With no title, the last URL segment is used, so ".../abc/photo.jpg" gives
                // "photo.jpg".
                if (photoVideoTitle == "")
                {
                    string[] pcloudUrlPartsName = url.Split('/');

                    photoVideoTitle = pcloudUrlPartsName[pcloudUrlPartsName.Length - 1];
                }
                string pcloudUrlPartsString = "";
                // The dedupe key joins login id, source user id and either the URL (for
                // FOURSQUARE, INSTAGRAM and PHOTOBUCKET) or photo id plus folder id, then album
                // and account type; login "7", user "42", photo "123", folder "9", album
                // "Trips>Paris" gives "7_42_123_9_Trips>Paris_" followed by the account type.
                if(tc.accountType == "FOURSQUARE" || tc.accountType == "INSTAGRAM"||tc.accountType == "PHOTOBUCKET")
                    pcloudUrlPartsString = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + url+ "_" + albumName+"_"+tc.accountType;
                else 
                    pcloudUrlPartsString = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + photoId + "_" + folderId + "_" + albumName+ "_" + tc.accountType;
                // A null result means no row has this key yet; if one exists, nothing is inserted
                // and no message callback fires.
                if (pbmSqliteHelper.scalarQuery("SELECT pbmHttpUrlId from pbmHttpUrl where checksumSimple = '" + pcloudUrlPartsString.Replace("'", "''") + "'") == null)
                {
                    // Stays empty; the checksum column is written with this empty value.
                    string photoHexCrc = "";
                    // A title without a dot gets the URL's last dot-separated part, so title
                    // "IMG1" with URL ".../x.jpg" becomes "IMG1.jpg".
                    if (photoVideoTitle.Contains(".") == false)
                    {
                         photoVideoTitle = photoVideoTitle + "." + url.Split('.')[url.Split('.').Count() - 1];
                    }
                   
                        string photoVideoDateString = String.Format("{0:yyyy-MM-dd HH:mm:ss}", photoVideoDate);
                        // The extension is taken from the URL with the query already removed, so
                        // ".../x.jpg" gives ".jpg".
                        string[] extsplr = url.Split('.');
                        string ext = extsplr[extsplr.Count() - 1];
                        ext = "." + ext;
                        // Titles with exactly one dot, such as "a.jpg", can also pass on the
                        // title's own extension; titles with no dot or several dots take the else
                        // branch.
                        if (photoVideoTitle.Split('.').Count() == 2)
                        {
                            // For Flickr, each dot-separated part of the title is tested as a
                            // video extension, and the last match replaces ext.
                            if (tc.accountType.ToUpper() == "FLICKR")
                            {
                                string[] extarr = photoVideoTitle.Split('.');
                                if (extarr.Count() > 0)
                                {
                                    foreach (string item in extarr)
                                    {
                                        try
                                        {
                                            if (utilityFn.isExtensionVideo("." + item))
                                            {
                                                ext = "." + item;
                                            }
                                        }
                                        catch (Exception eVideo) { }
                                    }
                                }


                            }
                            // The item is kept if the URL extension or the title extension is a
                            // known photo or video type; otherwise only a recognized extType can
                            // save it, and a missing or unknown extType returns without inserting.
                            if (utilityFn.isExtensionPhoto(ext) == false && utilityFn.isExtensionVideo(ext) == false && utilityFn.isExtensionPhoto("." + photoVideoTitle.Split('.')[1]) == false && utilityFn.isExtensionVideo("." + photoVideoTitle.Split('.')[1]) == false)
                            {
                                if (extType != "")
                                {
                                    if (utilityFn.isExtensionPhoto("." + extType) == false && utilityFn.isExtensionVideo("." + extType) == false)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        ext = extType;
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {

                            // Titles with no dot or several dots are judged on the URL extension,
                            // after the same Flickr video scan.
                            if (tc.accountType.ToUpper() == "FLICKR")
                            {
                                
                                string[] extarr = photoVideoTitle.Split('.');
                                if (extarr.Count() > 0)
                                {
                                    foreach (string item in extarr)
                                    {
                                        try
                                        {
                                            if (utilityFn.isExtensionVideo("." + item))
                                            {
                                                ext = "." + item;
                                            }
                                        }
                                        catch (Exception eVideo) { }
                                    }
                                }

                            }
                            // An extension that is neither a known photo nor a known video type
                            // rejects the item here.
                            if (ext != "" && utilityFn.isExtensionPhoto(ext) == false && utilityFn.isExtensionVideo(ext) == false)
                            {
                                return;
                            }
                            else if (utilityFn.isExtensionPhoto(ext) == false && utilityFn.isExtensionVideo(ext) == false && extType != "")
                            {
                                if (utilityFn.isExtensionPhoto("." + extType) == false && utilityFn.isExtensionVideo("." + extType) == false)
                                {
                                    return;
                                }
                                else
                                {
                                    ext = extType;
                                }
                            }
                        }
                        // Items in the pCloud root arrive with an empty folder path and are stored
                        // under the album "Root".
                        if (albumName == "")
                        {
                            albumName = "Root";
                        }
                        // picasaUrl replaces only the stored URL; the dedupe key built above is
                        // unchanged.
                        if (picasaUrl != "")
                        {
                            urlTemp = picasaUrl;
                        }
                        // checksumSimple stores the dedupe key, the date is written as yyyy-MM-dd
                        // HH:mm:ss, and the title is cut at the first "?".
                        string commandText1 = "INSERT INTO pbmHttpUrl (pbmUserEmail, sourceActUserId, url, accountType, photoId, checksum, albumName, photoVideoTitle, photoVideoDate, folderId, checksumSimple,pcloudFileCode)" +
                " VALUES ('" + (staticGlobalConst1.pbmUserObj.pbmLoginEmail + "").Replace("'", "''") + "'," +
                "'" + (tc.userId + "").Replace("'", "''") + "'," +
                "'" + urlTemp.Replace("'", "''") + "'," +
                "'" + (tc.accountType + "").Replace("'", "''") + "'," +
                "'" + photoId.Replace("'", "''") + "'," +
                "'" + photoHexCrc + "'," +
                "'" + albumName.Replace("'", "''") + "'," +
                "'" + photoVideoTitle.Replace("'", "''").Split('?')[0] + "'," +
                 "'" + photoVideoDateString + "'," +

                "'" + folderId.Replace("'", "''") + "'," +

                "'" + pcloudUrlPartsString.Replace("'", "''") + "'," +
                "'" + pcloudFileCode.Replace("'", "''") + "')";

                        pbmSqliteHelper.insertDeleteUpdateQuery(commandText1);
                        
                        Console.WriteLine(commandText1);
                        // This comparison is exact: only "MIGRATE" updates the migrate message
                        // with the account type, and every other value goes to the dedupe message.
                        if (migrateDedupe == "MIGRATE")
                        {
                            staticGlobalConst1.updateMigrateMessage.Invoke(false, tc.accountType);
                        }
                        else
                        {
                            staticGlobalConst1.updateDedupeMessage.Invoke(false);
                        }
                } //EO if crc of remote file is not present in DB



            }
            catch (Exception e)
            {

                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                // The exception is thrown again after logging; downloadimage, the caller in the
                // pCloud walk, swallows it.
                throw e;
            }

        }

        public static void downloadimage(string fileid, string code, TokenCl tc, string folderFullPath, string folderId, string fileName, DateTime createdDate, string migrateDedupe)
        {
            // Every failure, including one thrown again by insertHttpUrlInDb_Pcloud, is swallowed,
            // so the folder walk goes on with the next item.
            try
            {
                string postData3 = "code=" + code + "&fileid=" + fileid + "";
                HttpWebRequest getfilelink2 = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/getpublinkdownload?access_token=" + tc.auth_Token);
                getfilelink2.Method = "POST";
                getfilelink2.ContentType = "application/x-www-form-urlencoded";
                byte[] byteArray = Encoding.ASCII.GetBytes(postData3);
                getfilelink2.ContentLength = byteArray.Length;
                Stream newStream = getfilelink2.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                StreamReader responseReader2 = new StreamReader(getfilelink2.GetResponse().GetResponseStream());
                string jsonFromWebService2 = responseReader2.ReadToEnd();
                JObject ourData2 = JObject.Parse(jsonFromWebService2);
                string urlpath = ourData2["path"].ToString();
                string host = ourData2["hosts"][0].ToString();
                // The file id becomes photoId, the converted folder path becomes the album name,
                // the file name becomes the title, and the code is stored as pcloudFileCode.
                insertHttpUrlInDb_Pcloud("https://" + host + urlpath, tc, fileid, folderId, folderFullPath, fileName, createdDate, migrateDedupe, code);
            }
            catch (Exception ex1)
            { } }

        /// <summary>
        /// Rebuilds tc.objAlbums from the pCloud root: each root entry becomes an album whose
        /// albumPath starts with its name, and each folder is then walked by checksubfolder to add
        /// nested albums. A root entry that throws is skipped; an outer failure goes to
        /// sendErrorIntoDB and is not thrown again.
        /// </summary>
        private static void loadPcloudAlbum(TokenCl tc)
        {
            //load pcloud album
            try
            {
                tc.objAlbums.Clear();
                string postData1 = "path=" + "/";
                HttpWebRequest rootfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/listfolder?access_token=" + tc.auth_Token);
                rootfolderrequest.Method = "POST";
                rootfolderrequest.ContentType = "application/x-www-form-urlencoded";
                byte[] byteArray = Encoding.ASCII.GetBytes(postData1);
                rootfolderrequest.ContentLength = byteArray.Length;
                Stream newStream1 = rootfolderrequest.GetRequestStream();
                newStream1.Write(byteArray, 0, byteArray.Length);
                StreamReader grandChildResponeResponse = new StreamReader(rootfolderrequest.GetResponse().GetResponseStream());
                string grandchildJsonResponse = grandChildResponeResponse.ReadToEnd();
                JObject rontfolderrequestfolldata = JObject.Parse(grandchildJsonResponse);
                if (rontfolderrequestfolldata["metadata"]["contents"] != null)
                {
                    foreach (var item in rontfolderrequestfolldata["metadata"]["contents"])
                    {
                        //add albums
                        try
                        {
                            // An entry without a "folderid" value throws on ToString here and is
                            // skipped by the inner catch before it is added.
                            pbmAlbums pcloudAlbum = new pbmAlbums(item["name"].ToString(), item["folderid"].ToString(), "", "True", false, "");
                            pcloudAlbum.albumPath.Add((object)(item["name"].ToString()));
                            tc.objAlbums.Add(pcloudAlbum);
                            // This one-name list becomes the parent path that checksubfolder
                            // copies into every nested album.
                            ArrayList albumNameArrList = new ArrayList();
                            albumNameArrList.Add((object)item["name"].ToString());
                            staticGlobalConst1.updateMessageForActivity("[" + pcloudAlbum.albumName + "] album found in " + tc.accountType + ".");
                            if (item["icon"].ToString() == "folder")
                            {
                                string pcloudArralbumPath = "";
                                pcloudArralbumPath = item["path"].ToString();
                                checksubfolder(tc, pcloudArralbumPath, "", tc.auth_Token, albumNameArrList);
                            }
                        }
                        catch (Exception exp)
                        { }
                   }
                }
            }catch(Exception exp)
            {
                pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Creates each level of a slash-separated album path that does not exist yet, parents
        /// before children: "A/B/C" checks "A", "A/B" and "A/B/C" in that order. After each folder
        /// it creates, it reloads tc.objAlbums. Exceptions are not caught here.
        /// </summary>
        private static void createPcloudAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {
            //create pcloud album
            //each sub folder is split on '/'
            //and created one by one if it does not exist

            string[] allFolders = albumName.Split('/');
            string prefixPlusNewFolder = "";
            for (int i = 0; i < allFolders.Count(); i++)
            {
                prefixPlusNewFolder = prefixPlusNewFolder + allFolders[i] + "/";
                // The trailing slash added above is trimmed before the check and before the path
                // is sent.
                if (checkFolderExistsNewWOPbmFile(tc, prefixPlusNewFolder.TrimEnd('/'), true, false) == false)
                {
                       // A leading slash makes the path absolute from the pCloud root, and the
                       // whole path is percent-escaped.
                       string postData1 = "path=" + Uri.EscapeDataString("/" + prefixPlusNewFolder.TrimEnd('/'));
                    HttpWebRequest createfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/createfolder?access_token=" + tc.auth_Token);
                    createfolderrequest.Method = "POST";
                    createfolderrequest.ContentType = "application/x-www-form-urlencoded";
                    byte[] byteArray = Encoding.ASCII.GetBytes(postData1);
                    createfolderrequest.ContentLength = byteArray.Length;
                    Stream newStream = createfolderrequest.GetRequestStream();
                    newStream.Write(byteArray, 0, byteArray.Length);
                    StreamReader childResponeResponse = new StreamReader(createfolderrequest.GetResponse().GetResponseStream());
                    string childJsonResponse = childResponeResponse.ReadToEnd();
                    // The reply is parsed but its fields are not read.
                    JObject childfolderrequestfolldata = JObject.Parse(childJsonResponse);
                    loadPcloudAlbum(tc);
                 }
            }
        }

        /// <summary>
        /// Sends path exactly as given, with no escaping, so callers must pass it already
        /// form-encoded; every exception is swallowed and nothing is returned.
        /// </summary>
        private static void cretepcloudfolder(string accesstoken, string path, string filelocalpath)
        {
            ///Create pcloud folder
            try
            {
                string postData1 = "path=" + path;
                HttpWebRequest rootfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/createfolder?access_token=" + accesstoken);
                rootfolderrequest.Method = "POST";
                rootfolderrequest.ContentType = "application/x-www-form-urlencoded";
                byte[] byteArray = Encoding.ASCII.GetBytes(postData1);
                rootfolderrequest.ContentLength = byteArray.Length;
                Stream newStream1 = rootfolderrequest.GetRequestStream();
                newStream1.Write(byteArray, 0, byteArray.Length);
                StreamReader grandChildResponeResponse = new StreamReader(rootfolderrequest.GetResponse().GetResponseStream());
                string grandchildJsonResponse = grandChildResponeResponse.ReadToEnd();
                JObject rontfolderrequestfolldata = JObject.Parse(grandchildJsonResponse);
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Adds an album to tc.objAlbums for each subfolder of folderpath and recurses into it. The
        /// albumPath of each album is its parent's list plus its own name: under "Trips", a folder
        /// "Paris" gets ["Trips","Paris"] and its child "Day1" gets ["Trips","Paris","Day1"].
        /// </summary>
        private static void checksubfolder(TokenCl tc, string folderpath, string foldername, string accesstoken, ArrayList arrL)
        {
            string subfolderpath = "";
            // Any exception is swallowed, so the rest of this folder's listing and everything
            // below it are skipped without an error reaching loadPcloudAlbum.
            try
            {
                ArrayList subfoldr;
                ArrayList temglist;

                string postData1 = "path=" + Uri.EscapeDataString(folderpath);
                HttpWebRequest rootfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/listfolder?access_token=" + accesstoken);
                rootfolderrequest.Method = "POST";
                rootfolderrequest.ContentType = "application/x-www-form-urlencoded";
                byte[] byteArray = Encoding.ASCII.GetBytes(postData1);
                rootfolderrequest.ContentLength = byteArray.Length;
                Stream newStream1 = rootfolderrequest.GetRequestStream();
                newStream1.Write(byteArray, 0, byteArray.Length);
                StreamReader grandChildResponeResponse = new StreamReader(rootfolderrequest.GetResponse().GetResponseStream());
                string grandchildJsonResponse = grandChildResponeResponse.ReadToEnd();
                JObject rontfolderrequestfolldata = JObject.Parse(grandchildJsonResponse);
                if (rontfolderrequestfolldata["metadata"]["contents"] != null)
                {
                    foreach (var item in rontfolderrequestfolldata["metadata"]["contents"])
                    {
                        if (item["icon"].ToString() == "folder")
                        {
                            #region album

                            // The parent list is copied, and temglist is a fresh copy of this
                            // album's path, so the recursion never changes a list that a sibling
                            // or parent album still uses.
                            subfoldr = new ArrayList(arrL);
                            pbmAlbums pcloudSubfolderAlbum = new pbmAlbums(item["name"].ToString(), item["folderid"].ToString(), "", "True", false, "");

                            tc.objAlbums.Add(pcloudSubfolderAlbum);
                            foreach (string albName in subfoldr)
                            {
                                pcloudSubfolderAlbum.albumPath.Add((object)albName);
                            }
                            pcloudSubfolderAlbum.albumPath.Add((object)item["name"].ToString());
                            staticGlobalConst1.updateMessageForActivity("[" + pcloudSubfolderAlbum.albumName + "] album found in " + tc.accountType + ".");
                            #endregion

                            temglist = new ArrayList(pcloudSubfolderAlbum.albumPath);
                            subfolderpath = item["path"].ToString();
                            checksubfolder(tc, subfolderpath, foldername, accesstoken, temglist);


                        }
                    }
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Calls userinfo with the token; on success it stores the account email in tc.userName and
        /// the userid in tc.userId, which insertHttpUrlInDb_Pcloud later writes to sourceActUserId
        /// and uses in its dedupe key. On failure it sets tokenExpired, logs the error and throws
        /// it again.
        /// </summary>
        private static bool validatePcloud(TokenCl tc)
        {
            try
            {
                HttpWebRequest rootfolderrequest = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/userinfo?access_token=" + tc.auth_Token);
                rootfolderrequest.Method = "POST";
                StreamReader grandChildResponeResponse = new StreamReader(rootfolderrequest.GetResponse().GetResponseStream());
                string grandchildJsonResponse = grandChildResponeResponse.ReadToEnd();
                JObject rontfolderrequestfolldata = JObject.Parse(grandchildJsonResponse);
                string email = rontfolderrequestfolldata["email"].ToString();
                string userid = rontfolderrequestfolldata["userid"].ToString();
                tc.userName = email;
                tc.userId = userid;
                tc.tokenExpired = false;
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                //set token expiry to true
                tc.tokenExpired = true;
                throw e;
            }
            return tc.tokenExpired;
        }

        //for pcloudupload
        private static string uploadPcloudPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            // Reads the whole file into memory, then PUTs it as the body of uploadfile. Any
            // exception marks the file failed and returns the exception message instead of the
            // JSON.
            try
            {

                //variables for building path of misc folder to create on pcloud and then start uploading
                string pcloudPathName = pbmFile.imageName;
                string fullPath = pbmFile.fullPathForUploadPcloud1;
                // Folder and file name go in the query string, so fullPath "Trips/Paris" and name
                // "a b.jpg" give "path=%2FTrips%2FParis&filename=a%20b.jpg".
                var path = "path=" + Uri.EscapeDataString("/" + fullPath) + "&filename=" + Uri.EscapeDataString(pcloudPathName) +"" ?? "";

                FileStream fileStreamLoadPathPhoto = new FileStream(pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl, FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(fileStreamLoadPathPhoto);
                binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);
                // Convert.ToInt32 throws an OverflowException for a file over int.MaxValue bytes,
                // and the catch then marks the upload failed.
                byte[] binFile = binaryReader.ReadBytes(Convert.ToInt32(fileStreamLoadPathPhoto.Length));
                binaryReader.Close();
                fileStreamLoadPathPhoto.Close();
                HttpWebRequest request1UploadFile = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/uploadfile?access_token=" + tc.auth_Token + "" + "&" + path + "");
                request1UploadFile.ContentType = "application/octet-stream";
                request1UploadFile.Method = "PUT";
                request1UploadFile.ContentLength = binFile.Length;
                using (BinaryWriter bw = new BinaryWriter(request1UploadFile.GetRequestStream()))
                {
                    bw.Write(binFile);
                }
                var stResponse = new StreamReader(request1UploadFile.GetResponse().GetResponseStream()).ReadToEnd();
                JObject pCloudFileProperty = JObject.Parse(stResponse);
                // The first entry of "metadata" must carry a "fileid"; a reply without "metadata"
                // throws into the catch, and a null fileid leaves uploadStatusPassOrFail
                // unchanged.
                var fileId = pCloudFileProperty["metadata"][0]["fileid"];
                if (fileId != null)
                {
                    pbmFile.uploadStatusPassOrFail = true;
                }

                // On success the raw JSON reply from pCloud is returned as the upload status text.
                return stResponse.ToString();
            }
            catch (Exception exc)
            {
                pbmFile.uploadStatusPassOrFail = false;
                return exc.Message;

            }
        }
        /// <summary>
        /// obj is not used; the refresh token stored in tc.auth_Secret_ticket_refresh is passed to
        /// refreshAccessTokenNew together with tc.
        /// </summary>
        public static void GetAuthenticatorFromStateRefreshNew(Object obj, TokenCl tc)
        {
            refreshAccessTokenNew(tc.auth_Secret_ticket_refresh, tc);
        }
    }
}
