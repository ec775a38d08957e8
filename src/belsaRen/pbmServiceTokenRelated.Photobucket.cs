/*
 * Validates stored account tokens, caches album lists, creates missing album paths and uploads
 * files for Google Drive, Photobucket, Amazon S3 and YouTube accounts, and checks whether a file's
 * target album is already cached. Each method works on a TokenCl that carries one account's
 * credentials and album caches. The Photobucket and S3 clients live in static fields of
 * staticGlobalConst1, so every caller shares one client of each kind. A typical sequence is:
 * validate (which loads the client with the account's credentials), load the album cache, check
 * the target path against that cache, create what is missing and reload, then upload. Many methods
 * lock on this class's Type so that work on the shared clients and caches runs one call at a time.
 */
namespace DravoTia.belsaRen
{
    using Google.Apis.Drive.v2;
    using Google.Apis.Drive.v2.Data;
    using Mono.Data.Sqlite;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using PhotobucketNet;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Util;

    public static partial class pbmServiceTokenRelated {

        #region serviceTokenRelated

        /// <summary>
        /// Uploads one file to Google Drive under the folder resolved from the file's Drive upload
        /// path and returns the new file's id. Upload progress goes to del1Temp, which is handed
        /// straight to the upload call.
        /// </summary>
        private static string uploadGoogleDrivePhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp) {
            string str = "";
            // When fileOrUrl is true the file is read from fullPath; otherwise it is read from
            // fullPathIfUrl.
            string s = (pbmFile.fileOrUrl) ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
            Google.Apis.Drive.v2.Data.File body = new Google.Apis.Drive.v2.Data.File {
                Title = pbmFile.imageName,
            };

            body.Parents = new List<ParentReference>
            {
                new ParentReference
                {
                    Id = getFolderIdofAlbum(tc, pbmFile.fullPathForUploadGdrive1, false)
                }
            };
            // The whole file is read into memory before the upload starts, so memory use grows
            // with file size.
            MemoryStream stream = new MemoryStream(System.IO.File.ReadAllBytes(s));

            // The content type is derived from the file extension by utilityFn.ContentType.
            FilesResource.InsertMediaUpload request = staticGlobalConst1.googleDs.Files.Insert(body, stream, utilityFn.ContentType(pbmFile.fileExtension));
            // Only this request is authorized with the account's access token.
            request.Oauth_token = tc.auth_Token;
            request.Upload(del1Temp);

            Google.Apis.Drive.v2.Data.File file = request.ResponseBody;
            // The file is marked as passed only when Drive returns a non-empty id; otherwise the
            // flag keeps its earlier value. The return value is just the id, because str is empty.
            if (file.Id != "") {
                pbmFile.uploadStatusPassOrFail = true;
            }
            return str + file.Id;
        }

        /// <summary>
        /// Refreshes the access token, then reads the account's name and id from the OAuth2
        /// userinfo endpoint into tc. The return value is tc.tokenExpired, so true means the check
        /// failed. Unlike the other validate methods, this one logs exceptions and does not rethrow
        /// them.
        /// </summary>
        private static bool validateGoogleDrive(TokenCl tc)
        {
            try
            {
                refreshGoogleDriveAccessToken(tc);
                WebRequest request = WebRequest.Create("https://www.googleapis.com/oauth2/v2/userinfo?" + ("access_token=" + tc.auth_Token));
                WebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string str = reader.ReadToEnd();
                reader.Close();
                JObject img = JObject.Parse(str);
                // Any double quotes in the value are turned into spaces and then trimmed from the
                // ends.
                tc.userName = img["name"].ToString().Replace('\"', ' ').Trim();
                tc.userId = img["id"].ToString().Replace('\"', ' ').Trim();
                // The expired flag is cleared only after every call above has succeeded.
                tc.tokenExpired = false;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                tc.tokenExpired = true;
            }
            return tc.tokenExpired;
        }
        #endregion

        #region PHOTOBUCKET TOKEN RELATED
        #region PHOTOBUCKET COMMON TOKEN REALTED

        /// <summary>
        /// Forwards upload progress from Photobucket to del1Temp as total bytes, bytes sent, the
        /// start time, and true.
        /// </summary>
        private static void _photobucket_OnUploadMediaProgress(object sender, UploadMediaProgressEventArgs eventArgs, bool photoOrVideo, DateTime dtStart, Action<long, long, DateTime, bool> del1Temp)
        {
            double presentage = (eventArgs.DataSent / (eventArgs.DataToSend * 1.0));
            // Without a callback, progress events are dropped.
            if (del1Temp != null)
                del1Temp(eventArgs.DataToSend, eventArgs.DataSent, dtStart, true);
        }
  
        #endregion

        #region PHOTOBUCKET FOLDER RELATED (CREATE, LOADALBUM, LOADPHOTO)

        /// <summary>
        /// Creates an album at the base, reloads the album lists, then looks the album up by
        /// its name and makes it private.
        /// </summary>
        private static void createPhotobucketAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {
            // The new album is created directly under the user's base album.
            staticGlobalConst1._photobucket.CreateNewAlbumAtBase(albumName);
            // The cache is reloaded before the lookup so that tc.objAlbums includes the new album.
            loadPhotobucketAlbumNew(tc);
            PhotobucketNet.Album album = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(albumName);
            // Every album created through this class is made private straight after creation.
            staticGlobalConst1._photobucket.MakeAlbumPrivate(album, "");
        }



        /// <summary>
        /// Creates every missing album along the file's Photobucket path in two phases. Phase one
        /// runs under the class lock. It walks fullPathForUploadPhotobucket1 one segment at a time,
        /// creates each missing level and makes it private. Phase two runs outside the lock. For
        /// subscriber types other than ADVANCED and ELITE it creates a single base album. For
        /// ADVANCED and ELITE it builds the fullPathForUpload chain through createPhotobucketChild.
        /// Each phase writes its exceptions to the console and swallows them, so phase two still
        /// runs after phase one fails.
        /// </summary>
        static void createPhotobucketAlbumNew(TokenCl tc, string albumName, pbmFiles pbmFile)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    // The albumName argument is overwritten before it is read, so the caller's
                    // value never reaches the album calls.
                    albumName = pbmFile.fullPathForUploadPhotobucket1;
                    String[] path = albumName.Split('/');
                    string pathovertemp="";
                    for (int i = 0; i < (path.Count()); i++)
                    {
                        // The cumulative prefix grows by one segment per pass. For
                        // "Trips/Italy/Rome" it becomes "Trips/", then "Trips/Italy/", then
                        // "Trips/Italy/Rome/", and it is checked without its trailing slash.
                        pathovertemp += path[i] + @"/";
                        // Only levels whose cumulative path is not found are created, so existing
                        // albums are never created twice.
                        if (checkFolderExistsNewWOPbmFile(tc, pathovertemp.TrimEnd('/'), true, false)==false)
                        {
                            // The first segment has no parent, so it is created at the base album.
                            if (i == 0)
                            {
                                staticGlobalConst1._photobucket.CreateNewAlbumAtBase(path[i]);
                                loadPhotobucketAlbumNew(tc);
                                PhotobucketNet.Album album1 = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(path[i]);
                                staticGlobalConst1._photobucket.MakeAlbumPrivate(album1, "");
                            }
                            else
                            {
                                // The parent is found by dropping the last segment of the prefix.
                                // For "Trips/Italy/" the trimmed text is "Trips/Italy", the last
                                // '/' is at index 5, and the parent path is "Trips".
                                PhotobucketNet.Album albumParent = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(getFolderIdofAlbum(tc, pathovertemp.Substring(0, pathovertemp.TrimEnd('/').LastIndexOf('/')), false));
                                staticGlobalConst1._photobucket.CreateNewAlbumInAlbum(path[i], albumParent);
                                // The cache is reloaded so that the new child can be resolved by
                                // its path on the next line.
                                loadPhotobucketAlbumNew(tc);
                                PhotobucketNet.Album album1 = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(getFolderIdofAlbum(tc, pathovertemp, false));
                                staticGlobalConst1._photobucket.MakeAlbumPrivate(album1, "");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            try
            {
                // Subscriber types other than ADVANCED and ELITE stop after one base-level album
                // is created from albumName, which at this point holds the Photobucket upload
                // path.
                if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ELITE)
                {
                    createPhotobucketAlbum(tc, albumName, pbmFile);
                    return;
                }

                albumName = pbmFile.fullPathForUpload;

                // When the full target path is already cached, nothing more is created.
                if (checkFolderExistsNew(tc, pbmFile))
                    return;
                string[] path1 = new string[50];
                path1 = albumName.Split('/');
                if (path1.Count() == 0)
                {
                    staticGlobalConst1._photobucket.CreateNewAlbumAtBase(albumName);
                    loadPhotobucketAlbumNew(tc);
                    PhotobucketNet.Album album = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(albumName);
                    staticGlobalConst1._photobucket.MakeAlbumPrivate(album, "");
                }

                // For j == 0 the root album is created at the base unless checkFolderExistsNew
                // reports the file's path as present. Later segments are created as children of
                // the chain built so far.
                for (int j = 0; j < (path1.Count()); j++)
                {
                    if (j == 0)
                    {
                        if (checkFolderExistsNew(tc, pbmFile))
                        {
                            Console.WriteLine("Already exits");
                        }
                        else
                        {
                            staticGlobalConst1._photobucket.CreateNewAlbumAtBase(path1[j].ToString());
                            loadPhotobucketAlbumNew(tc);
                            PhotobucketNet.Album album = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(path1[j]);
                            staticGlobalConst1._photobucket.MakeAlbumPrivate(album, "");
                        }
                    }
                    else if (j == 1)
                    {
                        // Starts the child chain from the root name. Each call returns
                        // "parent/child", and that becomes the parent for the next segment. For
                        // example, "A" and "B" give "A/B", then "A/B" and "C" give "A/B/C".
                        pbparent = createPhotobucketChild(tc, path1[j - 1], path1[j], pbmFile);
                    }
                    else
                    {
                        pbparent = createPhotobucketChild(tc, pbparent, path1[j], pbmFile);
                    }
                }
                // A final reload makes sure the cache holds every album created above.
                loadPhotobucketAlbumNew(tc);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Creates childname inside the album found by parentname, reloads the cache, and makes the
        /// new album (looked up as parentname/childname) private. It returns "parentname/childname"
        /// even when a step fails, because exceptions are only written to the console.
        /// </summary>
        static string createPhotobucketChild(TokenCl tc, string parentname, string childname, pbmFiles pbmFile)
        {

            try
            {
                PhotobucketNet.Album parentAlbum = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(parentname);
                staticGlobalConst1._photobucket.CreateNewAlbumInAlbum(childname, parentAlbum);
                loadPhotobucketAlbumNew(tc);
                PhotobucketNet.Album album = staticGlobalConst1._photobucket.GetCurrentUsersAlbum(parentname + "/" + childname);
                staticGlobalConst1._photobucket.MakeAlbumPrivate(album, "");

            }
            catch (Exception ex)
            {
                
                Console.WriteLine(ex.ToString());
            }

            return parentname + @"/" + childname;

        }
        #endregion
        /// <summary>
        /// Builds a UserToken from the stored token, secret, username, subdomain and home URL, has
        /// the library validate it, and then installs it on the shared Photobucket client. The lock
        /// keeps the shared client from being switched mid-call. Exceptions are logged and not
        /// rethrown, so validatePhotobucket goes on with whatever token the client already holds.
        /// </summary>
        private static void initializePhotobucketTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                lock (typeof(pbmServiceTokenRelated))
                {
                    UserToken uToken = new UserToken(tc.auth_Token, tc.auth_Secret_ticket_refresh, tc.userName, tc.auth_subdomain, tc.auth_userHomeUrl);
                    staticGlobalConst1._photobucket.ValidateUserToken(uToken);
                    // The token is assigned only after ValidateUserToken returns. If validation
                    // throws, the client keeps its previous token.
                    staticGlobalConst1._photobucket.UserToken = uToken;
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #region PHOTOBUCKET LOAD ALBUM
        
        /// <summary>
        /// Rebuilds tc.objAlbums from the sub-albums of the user's base album, under the class
        /// lock. Each album's Path is split on '/', and every segment after the first goes into
        /// albumPath, so "u/A/B" gives ["A","B"]. A progress message is posted for each album as
        /// "m1 of m2", where m2 is the sub-album count.
        /// </summary>
        static void loadPhotobucketAlbumNew(TokenCl tc)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                // The cache is cleared first, so a failure partway through leaves only the albums
                // added before it.
                tc.objAlbums.Clear();

                int m1 = 1, m2 = staticGlobalConst1._photobucket.GetCurrentUsersBaseAlbum().SubAlbums.Count;
                foreach (PhotobucketNet.Album album in staticGlobalConst1._photobucket.GetCurrentUsersBaseAlbum().SubAlbums)
                {
                    // A two-segment path such as "u/A" is a top-level album, and its Name is used
                    // as the display name.
                    if (album.Path.Split('/').Count() == 2)
                    {
                        pbmAlbums objAlbums = new pbmAlbums(album.Name, album.Name, "", "True", false, "");
                        string[] path = album.Path.Split('/');
                        for (int ch = 1; ch < path.Count(); ch++)
                        {
                            objAlbums.albumPath.Add(path[ch]);
                        }
                        tc.objAlbums.Add(objAlbums);
                        staticGlobalConst1.updateMessageForActivity("[" + objAlbums.albumName + "] album found in " + tc.accountType + ". [" + m1 + " of " + m2 + "]");
                        m1++;
                    }

                    else
                    {
                        // For deeper paths the last segment is used as the name. "u/A/B" is named
                        // "B".
                        string[] arrTemp = album.Path.Split('/');
                        string albumNameFromPath = arrTemp[arrTemp.Count() - 1];
                        pbmAlbums objAlbums = new pbmAlbums(albumNameFromPath, albumNameFromPath, "", "True", false, "");
                        string[] path = album.Path.Split('/');
                        for (int ch = 1; ch < path.Count(); ch++)
                        {
                            objAlbums.albumPath.Add(path[ch]);
                        }
                        tc.objAlbums.Add(objAlbums);

                        staticGlobalConst1.updateMessageForActivity("[" + objAlbums.albumName + "] album found in " + tc.accountType + "." + m1 + " of " + m2);
                        m1++;
                    }


                }
            }
        }

        /// <summary>
        /// Maps each sub-album's path, minus its first segment, to a summary such as "3 photos, 1
        /// videos". For example, "u/A/B" becomes the key "A/B". A path with no '/' is kept whole,
        /// because IndexOf returns -1. When two keys are the same, the first one wins. Unlike the
        /// other loaders, this method takes no lock.
        /// </summary>
        static void loadPhotobucketAlbumNewMigrate(TokenCl tc)
        {
            tc.dictlAlbumsMigrate.Clear();
            foreach (PhotobucketNet.Album album in staticGlobalConst1._photobucket.GetCurrentUsersBaseAlbum().SubAlbums)
            {

                if (!tc.dictlAlbumsMigrate.ContainsKey(album.Path.Substring(album.Path.IndexOf('/') + 1, album.Path.Length - album.Path.IndexOf('/') - 1)))
                {
                    tc.dictlAlbumsMigrate.Add(album.Path.Substring(album.Path.IndexOf('/') + 1, album.Path.Length - album.Path.IndexOf('/') - 1), album.PhotoCount.ToString() + " photos, " + album.VideoCount.ToString() + " videos");
                }
            }
        }
        #endregion

        #region PHOTOBUCKET LOAD PHOTO
        /// <summary>
        /// Fetches all of the current user's media and records each item through insertHttpUrlInDb,
        /// tagged with migrateDedupe. Errors while looping over items are logged and swallowed.
        /// Errors while fetching the list are logged and rethrown.
        /// </summary>
        static void loadPhotobucketPhotoHttpUrls(TokenCl tc, string migrateDedupe)
        {
            try
            {
                MediaItemList _mediaItems = staticGlobalConst1._photobucket.GetAllCurrentUsersMedia();
                try
                {
                    foreach (MediaItem _mediaItem in _mediaItems)
                    {
                        // The pause flags are checked before each item, so pausing stops the scan
                        // at the next item. pauseUpload always applies. pauseMigrate applies in
                        // "MIGRATE" mode, and pauseDedupe applies in any other mode.
                        if (staticGlobalConst1.pbmUserObj.pauseUpload)
                            return;
                        if (migrateDedupe == "MIGRATE")
                        {
                           if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                            return;
                        }
                        else
                        {
                            if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                           return;
                        }
                      

                        // The media id is the text after the last '=' in the URL. A URL ending in
                        // "?id=abc" gives "abc".
                        string mediaHTMLId = _mediaItem.Url.Split('=')[_mediaItem.Url.Split('=').Count() - 1];

                        string title = _mediaItem.Title;
                        // An empty title falls back to the URL's last path segment, URL-decoded,
                        // so "my%20pic.jpg" becomes "my pic.jpg".
                        if (title.ToString() == "")
                            title = HttpUtility.UrlDecode(_mediaItem.Url.Split('/')[_mediaItem.Url.Split('/').Length - 1].ToString());

                         // The URL's second-to-last path segment, decoded, is passed along with
                         // the id, the title and the upload date.
                         insertHttpUrlInDb(HttpUtility.UrlDecode(mediaHTMLId), tc, "", "", HttpUtility.UrlDecode(_mediaItem.Url.Split('/')[_mediaItem.Url.Split('/').Length-2].ToString()), title, _mediaItem.UploadDate,migrateDedupe,"","");

                    }
                }
                catch (Exception ex)
                {
                    utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                }

            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }
        #endregion

        #region PHOTOBUCKET UPLOAD FILE
        /// <summary>
        /// Builds an image or video media item from the file (photoOrVideo chooses which), sets its
        /// title and description, uploads it into the album resolved from
        /// fullPathForUploadPhotobucket1, and returns the uploaded item's browser URL.
        /// </summary>
        private static string uploadPhotobucketPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            string strFullPath = (pbmFile.fileOrUrl) ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
            MediaItem mediaItem = null;
            if (pbmFile.photoOrVideo)
            {
                mediaItem = staticGlobalConst1._photobucket.CreateCurrentUsersImageMediaItemFromFile(strFullPath);
            }
            else
            {
                mediaItem = staticGlobalConst1._photobucket.CreateCurrentUsersVideoMediaItemFromFile(strFullPath);
            }

                // The start time is kept in a shared static field rather than per call.
                staticGlobalConst1.dtPhotobucketPhotoStart = DateTime.Now;

           staticGlobalConst1._photobucket.OnUploadMediaProgress += new Photobucket.UploadMediaProgressHandler(_photobucket_OnUploadMediaProgress);

            mediaItem.Title = pbmFile.imageName;

            // ELITE accounts take the description from the newest lVisibility row for this photo
            // and fall back to albumDescripton when there is none. All other accounts use
            // albumDescripton.
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                // Single quotes are doubled to keep the id inside the SQL literal. Ordering by
                // lVisibilityId descending with limit 1 picks the newest row.
                DataSet dtSet = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + pbmFile.lPathPhotoId.ToString().Replace("'", "''") + "' order by lVisibilityId desc limit 1");
                if (dtSet.Tables[0].Rows.Count != 0)
                {
                    string descTemp = dtSet.Tables[0].Rows[0]["pbucketPhotoDesc"].ToString();
                    mediaItem.Description = descTemp;
                }
                else
                {
                    mediaItem.Description = staticGlobalConst1.albumDescripton;
                
                }
            }
            
            else
            mediaItem.Description = staticGlobalConst1.albumDescripton;
            
            PhotobucketNet.Album album=staticGlobalConst1._photobucket.GetCurrentUsersAlbum(getFolderIdofAlbum(tc, pbmFile.fullPathForUploadPhotobucket1, false));
            // del1Temp is handed to the upload so that progress is reported during the transfer.
            MediaItem mediaItemTemp = staticGlobalConst1._photobucket.UploadMediaItemToAlbum(mediaItem, album, pbmFile.photoOrVideo, DateTime.Now, del1Temp);
            // The item's stream is closed once the upload returns.
            mediaItem.MediaStream.Close();
            string photobucketBrowserUrl = mediaItemTemp.BrowserUrl;
            // Success is set as soon as the upload returns without throwing.
            pbmFile.uploadStatusPassOrFail = true;
            
            
            return photobucketBrowserUrl;
        }
        #endregion


        /// <summary>
        /// Loads the stored token into the shared client and asks the library whether it is still
        /// valid. On success the username (used as both userName and userId), subdomain and home
        /// URL are copied back into tc. It returns tc.tokenExpired. Exceptions mark the token
        /// expired, are logged, and are rethrown.
        /// </summary>
        private static bool validatePhotobucket(TokenCl tc)
        {
            try
            {
                initializePhotobucketTokenReqBeforeValidateEtc(tc);
                if (staticGlobalConst1._photobucket.ValidateCurrentUserToken())
                {
                    tc.userName = staticGlobalConst1._photobucket.UserToken.Username;
                    tc.userId = staticGlobalConst1._photobucket.UserToken.Username;
                    tc.auth_subdomain = staticGlobalConst1._photobucket.UserToken.Subdomain;
                    tc.auth_userHomeUrl = staticGlobalConst1._photobucket.UserToken.UserHomeUrl;
                   tc.tokenExpired = false;
                }
                else
                {
                    tc.tokenExpired = true;
                }

            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                tc.tokenExpired = true;
                throw ex;
            }
            return tc.tokenExpired;
        }
        #endregion

        #region SMEX
        #region AMAZON ALBUM RELATED
        /// <summary>
        /// Creates an S3 bucket named by uploadInFolderWithoutCaps, then reloads the bucket cache
        /// so that uploadAmazonPhoto can find the bucket by name.
        /// </summary>
        private static void createAmazonAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {
            staticGlobalConst1.s3Client.PutBucket(new Amazon.S3.Model.PutBucketRequest
            {
                BucketName = pbmFile.uploadInFolderWithoutCaps
            });
            loadAmazonAlbum(tc);
        }
        #endregion
        #region AMAZON INITIALIZE TOKENREQUEST BEFOREVALIDATE
        /// <summary>
        /// Replaces the shared S3 client with one built from the account's token as access key and
        /// its secret as secret key, in the USEast1 region. The lock stops two accounts from
        /// swapping the client at the same time. Errors are logged and not rethrown.
        /// </summary>
        private static void initializeAmazonTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                lock (typeof(pbmServiceTokenRelated))
                {
                    staticGlobalConst1.s3Client = new Amazon.S3.AmazonS3Client(tc.auth_Token, tc.auth_Secret_ticket_refresh,Amazon.RegionEndpoint.USEast1);
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion
        #region AMAZON LOAD ALBUM
        /// <summary>
        /// Rebuilds tc.dictlAlbums from the bucket list, keyed by the upper-cased bucket name and
        /// mapped to the real name, so later lookups ignore case. The first bucket wins when two
        /// names differ only by case.
        /// </summary>
        private static void loadAmazonAlbum(TokenCl tc)
        {
            tc.dictlAlbums.Clear();
            tc.dictlAlbumsNonCap.Clear();
            foreach (Amazon.S3.Model.S3Bucket bucket in staticGlobalConst1.s3Client.ListBuckets().Buckets)
            {
                
                if (!tc.dictlAlbums.ContainsKey(bucket.BucketName.ToUpper()))
                {
                    tc.dictlAlbums.Add(bucket.BucketName.ToUpper(), bucket.BucketName);
                }
            }
        }
        #endregion

        #region AMAZON LOAD PHOTO
        static void loadAmazonPhotoHttpUrls(TokenCl tc, string migrateDedupe)
        {
        }
        #endregion

        #region AMAZON UPLOAD FILE
        /// <summary>
        /// Uploads the file to the bucket whose upper-cased name matches uploadInFolder, using
        /// imageName as the object key, and returns the ETag. If the folder is not in dictlAlbums,
        /// the dictionary indexer throws KeyNotFoundException before anything is sent.
        /// </summary>
        private static string uploadAmazonPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest();
            request.BucketName = tc.dictlAlbums[pbmFile.uploadInFolder.ToUpper()].ToString();
            request.Key = pbmFile.imageName;
            request.FilePath = (pbmFile.fileOrUrl) ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
            // The upload reads straight from the local path (the same fileOrUrl choice as the
            // other uploads).
            Amazon.S3.Model.PutObjectResponse response = staticGlobalConst1.s3Client.PutObject(request);
            pbmFile.uploadStatusPassOrFail = true;
            return response.ETag;
        }
        #endregion


        /// <summary>
        /// Rebuilds the shared S3 client from tc and lists its buckets. A successful call proves
        /// the keys work and supplies the owner's display name and id. Exceptions mark the token
        /// expired, are logged, and are rethrown.
        /// </summary>
        private static bool validateAmazon(TokenCl tc)
        {
            try
            {
                initializeAmazonTokenReqBeforeValidateEtc(tc);
                Amazon.S3.AmazonS3Client amazonClient = new Amazon.S3.AmazonS3Client(tc.auth_Token, tc.auth_Secret_ticket_refresh, Amazon.RegionEndpoint.USEast1);
                Amazon.S3.Model.ListBucketsResponse response = staticGlobalConst1.s3Client.ListBuckets();
                tc.userName = response.Owner.DisplayName;
                tc.userId = response.Owner.Id;
                tc.tokenExpired = false;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                tc.tokenExpired = true;
                throw ex;
            }
            return tc.tokenExpired;
        }
        #endregion

        #region YOUTUNEK PHOTO RELATED
        /// <summary>
        /// Gets a new access token by posting a refresh-token grant to the Google OAuth token
        /// endpoint over a raw TLS socket. It then saves the new token in tc and in the remote
        /// account table, and reloads the YouTube tokens. If the response has no token it throws.
        /// Every error is logged and rethrown.
        /// </summary>
        public static void refreshYoutubeAccessTokenDuringUpload(TokenCl tc)
        {

            try
            {
                // Sets the process-wide encoder that HttpUtility uses back to the default.
                HttpEncoder.Current = HttpEncoder.Default;

                // The old token pair is kept so that the database update can match the exact row
                // that held it.
                string old_accessToken = tc.auth_Token;
                string old_refreshToken = tc.auth_Secret_ticket_refresh;

                string consumerKey = HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_KEY);
                string consumerSecret = HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_SECRET);
                string refreshToken = HttpUtility.UrlEncode(tc.auth_Secret_ticket_refresh);

                TcpClient client = new TcpClient("accounts.google.com", 443);
                SslStream secureStream = new SslStream(client.GetStream());
                // The TLS handshake names the host so that the server certificate is checked
                // against it.
                secureStream.AuthenticateAsClient("accounts.google.com");

                string jsonPayload = "&client_id=" + staticGlobalConst1.Youtube_CONSUMER_KEY + "&client_secret=" + staticGlobalConst1.Youtube_CONSUMER_SECRET + "&refresh_token=" + tc.auth_Secret_ticket_refresh + "&grant_type=refresh_token";

                byte[] sentMessage = Encoding.ASCII.GetBytes(jsonPayload);
                StringBuilder request = new StringBuilder();

                request.AppendLine("POST /o/oauth2/token HTTP/1.1");
                request.AppendLine("Host: accounts.google.com");
                request.AppendLine("Content-Type: application/x-www-form-urlencoded");
                // With "Connection: close" the server ends the stream after the response, which
                // lets the read loop below stop on null.
                request.AppendLine("Connection: close");
                // Content-Length is the byte count of the ASCII body.
                request.AppendLine("Content-Length: " + sentMessage.Length);
                // The empty line ends the headers. The body is written after it, separately.
                request.AppendLine("");
                byte[] postString;
                postString = Encoding.ASCII.GetBytes((request).ToString());
                secureStream.Write(postString);
                secureStream.Write(sentMessage);


                StreamReader reader = new StreamReader(secureStream);
                string response = "";
                string helper;
                do
                {
                    // A null line means the server closed the stream.
                    helper = reader.ReadLine();
                    if (helper == null)
                    {
                        break;
                    }
                    else if (helper.Contains("access_token"))
                    {
                        // Takes the value from the JSON line, with or without spaces around the
                        // colon. For example, "access_token" : "abc", becomes abc.
                        response = Regex.Match(helper, "\"access_token\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
                        // Stray quotes and commas are stripped from the captured value.
                        response = response.Replace("\"", "");
                        response = response.Replace(",", "");
                    }
                    // A line that is exactly "0" is the last-chunk marker of a chunked response,
                    // so reading stops there.
                    if (helper == "0")
                    {
                        break;
                    }

                } while (true);

                // An empty token aborts the method before tc or the stored row is overwritten.
                if (response.Trim() == "")
                    throw new Exception("No access_token in token response.");
                tc.auth_Token = response.Trim();
                Dictionary<string, string> myCollections1 = new Dictionary<string, string>();

                // A WHERE-style fragment with quotes doubled. It matches on account type plus the
                // old token pair, so only the row holding the previous tokens gets the new one.
                string myPostBody1 = "auth_token ='" + tc.auth_Token.Replace("'", "''") + "' WHERE account_type='" + tc.accountType.Replace("'", "''") + "' AND auth_token='" + old_accessToken.Replace("'", "''") + "' AND auth_secret_ticket_refresh='" + old_refreshToken.Replace("'", "''") + "'";
                myCollections1.Add("jsonformation", myPostBody1);
                string postMyValues1 = JsonConvert.SerializeObject(myCollections1, Formatting.Indented);

                // The reply is parsed as JSON, so a reply that is not JSON throws and ends in the
                // catch.
                JObject tokenStatus1 = JObject.Parse(pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", postMyValues1));

                // The tokens are reloaded after the update so that the in-memory copy matches the
                // stored one.
                staticGlobalConst1.pbmUserObj.loadYoutubeTokens(tc);


                staticGlobalConst1.log.Info(" refreshYoutubeAccessTokenDuringUpload complete> " + utilityFn.getTokenDetailsToPrint(tc));

            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }
        #endregion
        #region YOUTUBE ALBUM RELATED
        private static void createYoutubeAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {

        }
        #endregion
        #region YOUTUBE INITIALIZE TOKENREQUEST BEFOREVALIDATE
        private static void initializeYoutubeTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                lock (typeof(pbmServiceTokenRelated))
                {
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion
        #region YOUTUBE LOAD ALBUM//PLAYLIST
        private static void loadYoutubeAlbum(TokenCl tc)
        {
            tc.dictlAlbums.Clear();
            tc.dictlAlbumsNonCap.Clear();
        }
        #endregion

        #region YOUBUBE UPLOAD FILE
        private static string uploadYoutubePhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            return "";
        }
        #endregion
        /// <summary>
        /// Refreshes the token, then reads the account's email and id from the v1 userinfo
        /// endpoint, with the token sent as a Bearer header. Email becomes userName and id becomes
        /// userId. Failures mark the token expired, are logged, and are rethrown.
        /// </summary>
        private static bool validateYoutube(TokenCl tc)
        {
            try
            {
                initializeYoutubeTokenReqBeforeValidateEtc(tc);
                refreshYoutubeAccessToken(tc);
                using (WebClient wc = new WebClient())
                {
                    var url = "https://www.googleapis.com/oauth2/v1/userinfo";
                    var requestToServer = string.Format("{0}?access_token=", url, tc.auth_Token.Trim());
                    wc.Headers.Add("Authorization", string.Format("Bearer  {0}", tc.auth_Token));
                    wc.Encoding = Encoding.UTF8;
                    var Response = wc.DownloadString(requestToServer);
                    JObject gImg = JObject.Parse(Response.ToString());
                    tc.userName = gImg["email"].ToString();
                    tc.userId = gImg["id"].ToString();
                }
                tc.tokenExpired = false;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                tc.tokenExpired = true;
                throw ex;
            }
            return tc.tokenExpired;
        }
        #region MAG
        /// <summary>
        /// Reports whether the file's target album path is in tc.objAlbums, after posting an
        /// activity message. YOUTUBE always returns true, and SMUGMUG is passed to
        /// checkFolderExistsNewSmugmug. Any other type splits getFolderPathToUpload on '/' and
        /// compares it segment by segment with every cached albumPath of the same length. The
        /// comparison ignores case for SKYDRIVE, DROPBOX and BOX and is exact otherwise. For
        /// example, "A/B" matches ["A","B"], and for DROPBOX it also matches ["a","b"].
        /// </summary>
        public static bool checkFolderExistsNew(TokenCl tc, pbmFiles pbmFile)
        {
            if (tc.accountType.ToUpper() == "GOOGLEPHOTOS")
            {
                staticGlobalConst1.updateMessageForActivity("Checking album " + pbmFile.uploadInFolder + " in Google Photos");
            }
            else
            {
                staticGlobalConst1.updateMessageForActivity("Checking album " + pbmFile.uploadInFolder + " in " + tc.accountType);
            }
            lock (typeof(pbmServiceTokenRelated))
            {
                //By default for Youtube Account return true;
                if (tc.accountType == "YOUTUBE")
                {
                    return true;
                }
                else if (tc.accountType == "SMUGMUG")
                {
                    return checkFolderExistsNewSmugmug(tc, pbmFile, true);
                }
                else
                {
                    string[] strComp = getFolderPathToUpload(pbmFile).Split('/');
                    bool isFound = true;

                     #region for base album, for picasa/facebook 0 count
                    // An empty cache always reports the path as missing.
                    if (tc.objAlbums.Count == 0)
                    {
                        return false;
                    }
                    #endregion


                    for (int i = 0, n = tc.objAlbums.Count; i < n; i++)
                    {
                        isFound = true;
                        pbmAlbums tempAlbumObj = (pbmAlbums)tc.objAlbums[i];
                        if (tempAlbumObj.albumPath.Count == strComp.Count())
                        {
                            for (int j = 0, jn = tempAlbumObj.albumPath.Count; j < jn; j++)
                            {
                                if (tc.accountType == "SKYDRIVE" || tc.accountType == "DROPBOX" || tc.accountType == "BOX")
                                {
                                    if (tempAlbumObj.albumPath[j].ToString().ToUpper() != strComp[j].ToUpper())
                                        isFound = false;

                                }
                                else
                                {
                                    if (tempAlbumObj.albumPath[j].ToString() != strComp[j])
                                        isFound = false;
                                }

                            }
                            // The method returns on the first cached album whose every segment
                            // matched.
                            if (isFound)
                                return isFound;
                        }
                        else
                            isFound = false;

                    }
                    // Reaching here means no album matched, so the last entry left isFound false.
                    return isFound;
                }
            }
        }

        /// <summary>
        /// SmugMug check against the file's target path. With onlyAlbum, entries flagged isFolder
        /// never match. Entries of the same length must match segment by segment exactly, and the
        /// method returns on the first such match. Entries of a different length go to checkroot.
        /// That result is not returned at once: it sets the outcome only when it comes from the
        /// last cached entry.
        /// </summary>
        public static bool checkFolderExistsNewSmugmug(TokenCl tc, pbmFiles pbmFile, bool onlyAlbum = true)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                string[] strComp = getFolderPathToUpload(pbmFile).Split('/');
                bool isFound = true;
                #region for base album, for picasa/facebook 0 count
                if (tc.objAlbums.Count == 0)
                {
                    return false;
                }
                #endregion
                for (int i = 0, n = tc.objAlbums.Count; i < n; i++)
                {
                    isFound = true;
                    pbmAlbums tempAlbumObj = (pbmAlbums)tc.objAlbums[i];
                    if (onlyAlbum && tempAlbumObj.isFolder)
                    {
                        isFound = false;
                    }
                    else if (tempAlbumObj.albumPath.Count != strComp.Count())
                    {
                        //check root
                        isFound = checkroot(tempAlbumObj, strComp);
                    }
                    else
                    {
                        for (int j = 0, jn = tempAlbumObj.albumPath.Count; j < jn; j++)
                        {
                            if (tempAlbumObj.albumPath[j].ToString() != strComp[j])
                                isFound = false;
                        }
                        if (isFound)
                            return isFound;
                    }

                }

                return isFound;
            }
        }

        /// <summary>
        /// Returns true only when every segment of alb.albumPath equals every segment of strComp.
        /// In practice that means both sides hold one repeated value, as with ["A"] against
        /// ["A","A"]. An empty albumPath gives true.
        /// </summary>
        private static bool checkroot(pbmAlbums alb, string[] strComp)
        {


            bool isfolder = true;

            for (int j = 0; j < alb.albumPath.Count; j++)
            {
                for (int i = 0; i < strComp.Count(); i++)
                {
                    if (alb.albumPath[j].ToString() != strComp[i])
                        isfolder = false;
                }
            }
            return isfolder;
        }

        /// <summary>
        /// Appends a copy of the last segment to strComp, so ["A","B"] becomes ["A","B","B"]. If
        /// the lengths then match, it compares position by position. Otherwise it uses the
        /// all-pairs rule of checkroot. strComp must be non-empty, or reading index -1 throws.
        /// </summary>
        private static bool checkroot1(pbmAlbums alb, string[] strComp)
        {


            bool isfolder = true;
            try
            {
                string temp = strComp[strComp.Count() - 1];
                Array.Resize(ref strComp, strComp.Count() + 1);
                strComp[strComp.Count() - 1] = temp;
                if (alb.albumPath.Count == strComp.Count())
                {
                    for (int j = 0; j < alb.albumPath.Count; j++)
                    {
                        if (alb.albumPath[j].ToString() != strComp[j])
                            isfolder = false;
                    }
                }
                else
                {

                    for (int j = 0; j < alb.albumPath.Count; j++)
                    {
                        for (int i = 0; i < strComp.Count(); i++)
                        {
                            if (alb.albumPath[j].ToString() != strComp[i])
                                isfolder = false;
                        }
                    }
                }
            }

            catch (Exception)
            {
                throw;
            }
            return isfolder;
        }

        /// <summary>
        /// Matches an explicit slash-separated path against the cache. onlyAlbum skips entries
        /// flagged as folders, and onlyFolder skips entries that are not folders. With both set,
        /// nothing can match. A length mismatch is never a match, and the method returns true on
        /// the first exact match. Falling through the loop always yields false.
        /// </summary>
        public static bool checkFolderExistsNewSmugmug(TokenCl tc, string path, bool onlyAlbum = true, bool onlyFolder = false)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                // "A/B" splits to ["A","B"] and matches only a cached albumPath of exactly those
                // two segments in that order.
                string[] strComp = path.Split('/');
                bool isFound = true;

                #region for base album, for picasa/facebook 0 count
                if (tc.objAlbums.Count == 0)
                {
                    return false;
                }
                #endregion

                for (int i = 0, n = tc.objAlbums.Count; i < n; i++)
                {
                    isFound = true;
                    pbmAlbums tempAlbumObj = (pbmAlbums)tc.objAlbums[i];
                    if (onlyAlbum && tempAlbumObj.isFolder)
                    {
                        isFound = false;
                    }
                    else if (onlyFolder && !tempAlbumObj.isFolder)
                    {
                        isFound = false;
                    }
                    else if (tempAlbumObj.albumPath.Count != strComp.Count())
                    {
                        isFound = false;
                    }
                    else
                    {
                        for (int j = 0, jn = tempAlbumObj.albumPath.Count; j < jn; j++)
                        {
                            if (tempAlbumObj.albumPath[j].ToString() != strComp[j])
                                isFound = false;
                        }
                        if (isFound)
                            return isFound;
                    }
                }

                return isFound;
            }
        }
        #endregion

    }
}
