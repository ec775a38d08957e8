/*
 * Lists a Flickr account's albums (photosets) and the photos in them, and saves each photo's
 * download URL and metadata as rows in a local SQLite store through pbmSqliteHelper. It also
 * creates albums with visibility settings and deletes duplicate photos. Every Flickr call goes
 * through the shared staticGlobalConst1.myFlickr instance, so the token that createFlickrAlbum or
 * initializeFlickrTokenReqBeforeValidateEtc puts on it governs the calls that follow.
 * loadFlickrPhotoHttpUrls walks sets and 500-item pages and hands each photo to insertHttpUrlInDb,
 * which filters by file extension and skips any row whose checksumSimple key is already stored.
 * dedupeFlickr acts on a pbmHttpUrl row by id: it deletes the Flickr photo, with an optional
 * re-upload first, copies the row into pbmHttpUrlDeduped and then saves results on a
 * BackgroundWorker. Pause flags on pbmUserObj are checked during loading so a long walk can stop
 * early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlickrNet;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        /// <summary>
        /// Static state shared by every caller of this partial class; boxparent and pbparent start
        /// as empty strings, while nm, nmM and mypnm start as null.
        /// </summary>
        public static string boxparent = "";
        public static string nm;
        public static string nmM;
        public static string mypnm;
        public static string pbparent = "";

        #region createFlickrAlbum

        /// <summary>
        /// Creates a Flickr photoset with photoId as its primary photo, sets that photo's
        /// visibility first, and then rebuilds tc.objAlbums so the new album appears in the cached
        /// list.
        /// </summary>
        private static void createFlickrAlbum(TokenCl tc, string albumName, string photoId, int lPathPhotoId, pbmFiles pbmFile)
        {
            // Locking on the type object means only one album creation runs at a time in the
            // process, so two uploads cannot both set the shared AuthToken and create albums at
            // once.
            lock (typeof(pbmServiceTokenRelated))
            {
                // The albumName argument is replaced here, so the album title always comes from
                // pbmFile.fullPathForUploadFlickr1.
                albumName = pbmFile.fullPathForUploadFlickr1;

                string d = staticGlobalConst1.albumDescripton;

                // The token is put on the shared Flickr instance, so the permission and create
                // calls below run as this account.
                staticGlobalConst1.myFlickr.AuthToken = tc.auth_Token;

                // Only ELITE subscribers can have per-path visibility settings; all other
                // subscribers get a private photo and the default description.
                if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
                {
                    // Ordering by lVisibilityId descending with limit 1 picks the newest
                    // visibility row saved for this path, so a later setting overrides earlier
                    // ones.
                    DataSet ds = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId.ToString() + "' order by lVisibilityId desc limit 1");

                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];

                        string descr = dr["flickrAlbumDesc"].ToString();
                        // The stored flags must be text that Convert.ToBoolean accepts, such as
                        // True or False in any case; other text throws FormatException out of this
                        // method.
                        bool isfamily = Convert.ToBoolean(dr["flickrAlbumIsFamily"].ToString());
                        bool isfriend = Convert.ToBoolean(dr["flickrAlbumIsFriend"].ToString());
                        bool ispublic = Convert.ToBoolean(dr["flickrAlbumIsPublic"].ToString());

                        // set permission
                        if (pbmFile.photoOrVideo)
                        {
                            // Permissions are only set when pbmFile.photoOrVideo is true;
                            // otherwise the album is created without changing the photo's
                            // visibility.
                            staticGlobalConst1.myFlickr.PhotosSetPerms(photoId, ispublic, isfriend, isfamily, PermissionComment.Nobody, PermissionAddMeta.Owner);
                        }
                        // PhotosetsCreate takes the title, the description and the primary photo
                        // id, so the album is never empty when created.
                        staticGlobalConst1.myFlickr.PhotosetsCreate(albumName, descr, photoId);
                    }
                    else
                    {
                        // With no stored visibility row, the photo is made private (public, friend
                        // and family all false) and the description falls back to
                        // staticGlobalConst1.albumDescripton.
                        if (pbmFile.photoOrVideo)
                        {
                            staticGlobalConst1.myFlickr.PhotosSetPerms(photoId, false, false, false, PermissionComment.Nobody, PermissionAddMeta.Owner);
                        }
                        staticGlobalConst1.myFlickr.PhotosetsCreate(albumName, d, photoId);
                    }
                }
                else
                {
                    // Outside ELITE the permission call is made whatever pbmFile.photoOrVideo
                    // holds.
                    staticGlobalConst1.myFlickr.PhotosSetPerms(photoId, false, false, false, PermissionComment.Nobody, PermissionAddMeta.Owner);
                    staticGlobalConst1.myFlickr.PhotosetsCreate(albumName, d, photoId);
                }

                // The album list is reloaded from Flickr rather than appended to, which picks up
                // the id Flickr assigned to the new set.
                loadFlickrAlbumClass(tc);

            }
        }
        #endregion

        #region loadFlickrAlbumClass
        /// <summary>
        /// Rebuilds tc.objAlbums from the photoset list on the account the shared Flickr instance
        /// is set to, one pbmAlbums per set, and reports progress for each.
        /// </summary>
        private static void loadFlickrAlbumClass(TokenCl tc)
        {
            tc.objAlbums.Clear();
            // Turning off the instance cache makes PhotosetsGetList ask Flickr again, so an album
            // created a moment earlier is included.
            staticGlobalConst1.myFlickr.InstanceCacheDisabled = true;

            PhotosetCollection photosetCollection = staticGlobalConst1.myFlickr.PhotosetsGetList();
            int i = 1;
            int Ctemp = photosetCollection.Count;
            foreach (Photoset a in photosetCollection)
            {
                // Each album keeps the set's title as its name and the PhotosetId as its id, and
                // its path holds just the title because Flickr sets are flat.
                pbmAlbums pa = new pbmAlbums(a.Title, a.PhotosetId, "", "True", false, "");
                pa.albumPath.Add(a.Title);
                tc.objAlbums.Add(pa);
                // With five sets, the second one prints a message like "[Trip] album found in
                // FLICKR. [2 of 5]", where the middle part is tc.accountType.
                staticGlobalConst1.updateMessageForActivity.Invoke("[" + pa.albumName + "] album found in " + tc.accountType + ". [" + i + " of " + Ctemp.ToString() + "]");
                i = i + 1;
            }
        }
        #endregion loadFlickrAlbumClass

        #region dedupeFlickr

        /// <summary>
        /// Deletes one duplicate Flickr photo for the pbmHttpUrl row pbmHttpUrlId, optionally
        /// re-uploading pbmFileTemp first, and records the outcome on the row and in
        /// pbmFileTemp.responseString.
        /// </summary>
        private static void dedupeFlickr(string photoId, string sourceActUserId, string pbmHttpUrlId, pbmFiles pbmFileTemp)
        {
            DateTime myStartTime = DateTime.Now;
            try
            {
                TokenCl tcLocal;

                // The token comes from the dedupe token list, not the main list, and only the
                // default FLICKR entry is used.
                tcLocal = utilityFn.liDefaultTokenSearch("FLICKR", staticGlobalConst1.pbmUserObj.liTokensDedupe);
                // Returning here still runs the finally block, so timing is still appended and the
                // background save still starts for pbmFileTemp.
                if (tcLocal == null)
                {
                    return;
                }
                // The photo is only touched when the dedupe token belongs to the same Flickr user
                // the row was read from; for any other user nothing is deleted and no row is
                // updated.
                if (tcLocal.userId == sourceActUserId)
                {

                    // When dedupeDeleteUpload is false the file is uploaded before anything is
                    // deleted, so a failed upload leaves the original photo in place.
                    if (!staticGlobalConst1.pbmUserObj.dedupeDeleteUpload)
                    {
                        // upload before delete
                        uploadPhoto(tcLocal, pbmFileTemp);

                        // uploadPhoto reports its result through
                        // pbmFileTemp.uploadStatusPassOrFail rather than a return value.
                        if (pbmFileTemp.uploadStatusPassOrFail)
                        {
                            pbmFileTemp.responseString += " > upload selected, upload successful > ";

                            // The delete runs on the shared Flickr instance, so it uses whatever
                            // token that instance currently holds.
                            staticGlobalConst1.myFlickr.PhotosDelete(photoId);

                            pbmFileTemp.responseString += " > delete successful > ";
                            // deDuped and dedupeProcessed are both set to 1, marking the row as
                            // handled and as removed.
                            pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1' WHERE pbmHttpUrlId = " + pbmHttpUrlId + "");

                            // The row is copied with all its columns into pbmHttpUrlDeduped after
                            // the update, so the copy carries the new flags.
                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlId + "" ?? "");

                        }
                        else
                        {
                            pbmFileTemp.responseString += " > upload not successful > ";
                            // On a failed upload only dedupeProcessed is set and the accumulated
                            // responseString goes into comment; quotes are doubled so the SQL text
                            // literal stays intact.
                            pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + pbmFileTemp.responseString.Replace("'", "''") + "', dedupeProcessed = '1' WHERE pbmHttpUrlId = " + pbmHttpUrlId + "");

                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlId + "" ?? "");

                            // The return still runs the finally block, where the upload status
                            // stays false.
                            return;
                        }
                    }
                    else
                    {
                        // When dedupeDeleteUpload is true the photo is deleted with no upload
                        // attempt.
                        pbmFileTemp.responseString += " > upload not selected > ";
                        staticGlobalConst1.myFlickr.PhotosDelete(photoId);
                        pbmFileTemp.responseString += " > delete successful > ";
                        pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + pbmHttpUrlId + "");

                        pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlId + "");

                        // Only this delete-only path calls updateDedupeCounter.
                        updateDedupeCounter(pbmFileTemp);
                    }

                }
            }
            catch (Exception err)
            {
                // Any failure above, from Flickr or from SQLite, is stored in the row's comment
                // with dedupeProcessed set, so the row is treated as processed.
                pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + err.Message.ToString().Replace("'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + pbmHttpUrlId + "");

                pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlId + "" ?? "");

                // The exact phrase "delete not successful" added here is what the finally block
                // looks for to mark the file as failed.
                pbmFileTemp.responseString = pbmFileTemp.responseString + " >  delete not successful " + err.ToString();
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
            }
            finally
            {
                try
                {
                    // A text check on responseString sets the failed status, so any earlier text
                    // holding the same phrase also marks the file as failed.
                    if (pbmFileTemp.responseString.Contains("delete not successful"))
                    {
                        pbmFileTemp.uploadStatusPassOrFail = false;
                    }
                    // End time and duration are appended with a "> " separator instead of
                    // assigned; a run of 3.5 seconds adds "3.5> " after any earlier entries.
                    pbmFileTemp.uploadEndTime += DateTime.Now.ToString() + "> ";
                    pbmFileTemp.uploadDuration += DateTime.Now.Subtract(myStartTime).TotalSeconds.ToString() + "> ";
                    // The checksum save runs on a new BackgroundWorker with pbmFileTemp as its
                    // argument, so this method returns before that save finishes.
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += new DoWorkEventHandler(bgwSaveChecksumInfoLocalAndRemote_DoWork);
                    bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted);
                    bgw.RunWorkerAsync(pbmFileTemp);
                }
                catch (Exception) { }
            }
        }

        #endregion

        #region Common Functions


        #region flickrUserInfo
        /// <summary>
        /// Builds the request URI for a flickr.auth.checkToken call from a method name, the auth
        /// token and the API key, and returns it as a string, or an empty string if anything
        /// throws.
        /// </summary>
        private static string flickrUserInfo( TokenCl tc)
        {
            try
            {
                Dictionary<string, string> x = new Dictionary<string, string>();
                x.Add("method", "flickr.auth.checkToken");
                x.Add("auth_token", tc.auth_Token);
                // The indexer is used for api_key, so it sets or overwrites the value rather than
                // throwing on a repeated key as Add would.
                x["api_key"] = staticGlobalConst1.flickr_ApiKey;



                string a = x["method"];
                // For flickr.auth.checkToken this check holds, and a non-empty token is written
                // again under auth_token; with an empty token the value added above stays in the
                // dictionary.
                if (a.StartsWith("flickr.auth") && !a.EndsWith("oauth.checkToken"))
                {
                    if (!String.IsNullOrEmpty(tc.auth_Token))
                    {
                        x["auth_token"] = tc.auth_Token;
                    }
                }

                // CalculateUri receives the whole parameter set, and its result is turned into the
                // returned string.
                return CalculateUri(x, true).ToString();
            }
            catch (Exception)
            {
                // Failures are reported only as an empty string, so callers must treat "" as no
                // usable URI.
                return "";
            }
        }
        #endregion flickrUserInfo

        #region initializeFlickrTokenReqBeforeValidateEtc
        /// <summary>
        /// Prepares the shared Flickr instance for calls as this account by turning off response
        /// caching and setting the OAuth access token and secret from tc.
        /// </summary>
        private static void initializeFlickrTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                // Caching is turned off at the library level, on the Flickr class and on this
                // instance, so token checks and lists are never served from an earlier account's
                // cached answers.
                Cache.CacheDisabled = true;
                Flickr.CacheDisabled = true;
                staticGlobalConst1.myFlickr.InstanceCacheDisabled = true;
                // auth_Token holds the OAuth access token and auth_Secret_ticket_refresh holds its
                // secret; both must come from the same authorization for signed calls to work.
                staticGlobalConst1.myFlickr.OAuthAccessToken = tc.auth_Token;
                staticGlobalConst1.myFlickr.OAuthAccessTokenSecret = tc.auth_Secret_ticket_refresh;
            }
            catch (Exception err)
            {
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
                // The exception is logged, then thrown again, so the caller still sees the
                // failure.
                throw err;
            }
        }
        #endregion initializeFlickrTokenReqBeforeValidateEtc

        #region insertHttpUrlInDb
        /// <summary>
        /// Stores one photo or video URL as a pbmHttpUrl row unless its checksumSimple key is
        /// already present, its album is the ignored one, or its extension is neither photo nor
        /// video.
        /// </summary>
        private static void insertHttpUrlInDb(string url, TokenCl tc, string photoId, string folderId, string albumName, string photoVideoTitle, DateTime photoVideoDate, string migrateDedupe, string extType = "", string picasaUrl = "")
        {
            try
            {
                string tempUrl = url;
                // The query string is dropped for the key and the extension checks, while tempUrl
                // keeps the full URL for storage.
                url = url.Split('?')[0];

                // The account-type check uses ToUpper, so any casing matches; these first two
                // branches strip the same characters and keep '>' in album names.
                if (tc.accountType.ToUpper() == "SMUGMUG")
                {
                    albumName = albumName.Replace(@"\", "");
                    albumName = albumName.Replace(@"/", "");
                    albumName = albumName.Replace(@":", "");
                    albumName = albumName.Replace(@"*", "");
                    albumName = albumName.Replace(@"?", "");
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace(@"<", "");
                    albumName = albumName.Replace(@"|", "");
                }
                else if (tc.accountType.ToUpper() == "SKYDRIVE")
                {
                    albumName = albumName.Replace(@"\", "");
                    albumName = albumName.Replace(@"/", "");
                    albumName = albumName.Replace(@":", "");
                    albumName = albumName.Replace(@"*", "");
                    albumName = albumName.Replace(@"?", "");            // ? is omitted.
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace(@"<", "");
                    albumName = albumName.Replace(@"|", "");
                }
                else
                {
                    // Every other account type also strips '>', so an album named "A>B" is stored
                    // as "AB".
                    albumName = albumName.Replace(@"\", "");
                    albumName = albumName.Replace(@"/", "");
                    albumName = albumName.Replace(@":", "");
                    albumName = albumName.Replace(@"*", "");
                    albumName = albumName.Replace(@"?", "");
                    albumName = albumName.Replace("\"", "");
                    albumName = albumName.Replace(@"<", "");
                    albumName = albumName.Replace(@">", "");
                    albumName = albumName.Replace(@"|", "");
                }

                // An album whose cleaned name equals dedeupeIgnoreThisAlbumName, ignoring case, is
                // skipped with no row and no progress message.
                if (albumName.ToUpper() == staticGlobalConst1.dedeupeIgnoreThisAlbumName.ToUpper())
                {
                    return;
                }

                string checksumSimple = "";
                // Here the account-type test is case-sensitive; for these three types the key uses
                // the query-free URL instead of photoId and folderId.
                if (tc.accountType == "FOURSQUARE" || tc.accountType == "INSTAGRAM" || tc.accountType == "PHOTOBUCKET")
                {
                    checksumSimple = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + url + "_" + albumName + "_" + tc.accountType + "";
                }
                else
                {
                    // Example key: login 7, user u1, photo p9, folder f2, album Trip on FLICKR
                    // gives "7_u1_p9_f2_Trip_FLICKR", so the same photo in two sets makes two
                    // rows.
                    checksumSimple = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + photoId + "_" + folderId + "_" + albumName + "_" + tc.accountType + "";
                }

                // scalarQuery returning null means no row has this key; an existing row makes the
                // call end with no change and no progress message.
                if (pbmSqliteHelper.scalarQuery("SELECT pbmHttpUrlId from pbmHttpUrl where checksumSimple = '" + checksumSimple.Replace("'", "''") + "'") == null)
                {
                    string checksum = "";
                    // A title with no dot gets the last dot-separated part of the URL, so "IMG"
                    // with ".../b.jpg" becomes "IMG.jpg".
                    if (!photoVideoTitle.Contains("."))
                    {
                        string[] sp = url.Split('.');
                        photoVideoTitle = photoVideoTitle + "." + sp[sp.Count() - 1];
                    }
                    // The date is stored as text in the pattern yyyy-MM-dd HH:mm:ss, which sorts
                    // the same way as the dates.
                    string photoVideoDate_Temp = string.Format("{0:yyyy-MM-dd HH:mm:ss}", photoVideoDate);

                    // extUrl is the last dot-separated part of the query-free URL with a dot added
                    // in front, e.g. ".jpg"; it always starts with a dot.
                    String[] z = url.Split('.');
                    string extUrl = z[z.Count() - 1];
                    extUrl = "." + extUrl;

                    // For a title with exactly one dot, the row is kept if either the URL
                    // extension or the title extension is a photo or video type.
                    if (photoVideoTitle.Split('.').Count() == 2)
                    {
                        if (!utilityFn.isExtensionPhoto(extUrl) && !utilityFn.isExtensionVideo(extUrl)
                            && !utilityFn.isExtensionPhoto("." + photoVideoTitle.Split('.')[1])
                            && !utilityFn.isExtensionVideo("." + photoVideoTitle.Split('.')[1]))
                        {
                            // When neither is a media type, extType is the last chance: it must
                            // itself be a photo or video extension, otherwise the item is skipped.
                            if (extType != "")
                            {
                                if (!utilityFn.isExtensionPhoto("." + extType) && !utilityFn.isExtensionVideo("." + extType))
                                {
                                    return;
                                }
                                else
                                {
                                    extUrl = extType;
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
                        // For titles with more than one dot only the URL extension decides, and
                        // since extUrl always starts with a dot, a non-media URL extension ends
                        // the method.
                        if (extUrl != "" && (!utilityFn.isExtensionPhoto(extUrl) && !utilityFn.isExtensionVideo(extUrl)))
                        {
                            return;
                        }
                        else if (!utilityFn.isExtensionPhoto(extUrl) && !utilityFn.isExtensionVideo(extUrl) && extType != "")
                        {
                            if (!utilityFn.isExtensionPhoto("." + extType) && !utilityFn.isExtensionVideo("." + extType))
                            {
                                return;
                            }
                            else
                            {
                                extUrl = extType;
                            }
                        }
                    }


                    // The empty-name check comes after the key is built, so the key holds an empty
                    // album part while the stored albumName is "Root".
                    if (albumName == "")
                    {
                        albumName = "Root";
                    }

                    // A non-empty picasaUrl replaces the stored URL; the key and extension checks
                    // above still used url.
                    if (picasaUrl != "")
                    {
                        tempUrl = picasaUrl;
                    }

                    // Single quotes are doubled in each text value so names like "Bob's trip" stay
                    // inside their SQL literals; the title is cut at the first '?', and checksum
                    // is stored empty.
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrl (pbmUserEmail, sourceActUserId, url, accountType, photoId, checksum, albumName, photoVideoTitle, photoVideoDate, folderId, checksumSimple) VALUES ('" + staticGlobalConst1.pbmUserObj.pbmLoginEmail.Replace("'", "''") + "','" + tc.userId.Replace("'", "''") + "','" + tempUrl.Replace("'", "''") + "','" + tc.accountType.Replace("'", "''") + "','" + photoId.Replace("'", "''") + "','" + checksum + "','" + albumName.Replace("'", "''") + "','" + photoVideoTitle.Replace("'", "''").Split('?')[0] + "','" + photoVideoDate_Temp + "','" + folderId.Replace("'", "''") + "','" + checksumSimple.Replace("'", "''") + "')");



                    // The progress callback depends on the mode: migrate runs report per account
                    // type, and all other modes use the dedupe counter.
                    if (migrateDedupe == "MIGRATE")
                    {
                        staticGlobalConst1.updateMigrateMessage.Invoke(false, tc.accountType);
                    }
                    else
                    {
                        staticGlobalConst1.updateDedupeMessage.Invoke(false);
                    }
                }
            }
            catch (Exception err)
            {
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
                // Errors are logged and rethrown, so loadFlickrPhotoHttpUrls's per-photo handler
                // sees them.
                throw err;
            }
        }

        
        /// <summary>
        /// Same flow as insertHttpUrlInDb, except '&gt;' is stripped for every account type and a
        /// title with more than one dot and a non-media URL extension is still stored when extType
        /// is empty.
        /// </summary>
        private static void insertHttpUrlInDbOld(string url, TokenCl tc, string photoId, string folderId, string albumName, string photoVideoTitle, DateTime photoVideoDate, string migrateDedupe, string extType = "", string picasaUrl = "")
        {
            try
            {
                string tempUrl = url;
                url = url.Split('?')[0];
                albumName = albumName.Replace(@"\", "");
                albumName = albumName.Replace(@"/", "");
                albumName = albumName.Replace(@":", "");
                albumName = albumName.Replace(@"*", "");
                albumName = albumName.Replace(@"?", "");
                albumName = albumName.Replace("\"", "");
                albumName = albumName.Replace(@"<", "");
                albumName = albumName.Replace(@">", "");
                albumName = albumName.Replace(@"|", "");

                if (albumName.ToUpper() == staticGlobalConst1.dedeupeIgnoreThisAlbumName.ToUpper())
                {
                    return;
                }

                string checksumSimple = "";
                if (tc.accountType == "FOURSQUARE" || tc.accountType == "INSTAGRAM" || tc.accountType == "PHOTOBUCKET")
                {
                    checksumSimple = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + url + "_" + albumName + "_" + tc.accountType + "";
                }
                else
                {
                    checksumSimple = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + photoId + "_" + folderId + "_" + albumName + "_" + tc.accountType + "";
                }

                if (pbmSqliteHelper.scalarQuery("SELECT pbmHttpUrlId from pbmHttpUrl where checksumSimple = '" + checksumSimple.Replace("'", "''") + "'") == null)
                {
                    string checksum = "";
                    if (!photoVideoTitle.Contains("."))
                    {
                        string[] sp = url.Split('.');
                        photoVideoTitle = photoVideoTitle + "." + sp[sp.Count() - 1];
                    }
                    string photoVideoDate_Temp = string.Format("{0:yyyy-MM-dd HH:mm:ss}", photoVideoDate);

                    String[] z = url.Split('.');
                    string extUrl = z[z.Count() - 1];
                    extUrl = "." + extUrl;

                    if (photoVideoTitle.Split('.').Count() == 2)
                    {
                        if (!utilityFn.isExtensionPhoto(extUrl) && !utilityFn.isExtensionVideo(extUrl)
                            && !utilityFn.isExtensionPhoto("." + photoVideoTitle.Split('.')[1])
                            && !utilityFn.isExtensionVideo("." + photoVideoTitle.Split('.')[1]))
                        {
                            if (extType != "")
                            {
                                if (!utilityFn.isExtensionPhoto("." + extType) && !utilityFn.isExtensionVideo("." + extType))
                                {
                                    return;
                                }
                                else
                                {
                                    extUrl = extType;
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
                        // Only when extType is supplied does a non-media URL extension lead to a
                        // skip or a replacement; otherwise the item falls through to the insert.
                        if (!utilityFn.isExtensionPhoto(extUrl) && !utilityFn.isExtensionVideo(extUrl) && extType != "")
                        {
                            if (!utilityFn.isExtensionPhoto("." + extType) && !utilityFn.isExtensionVideo("." + extType))
                            {
                                return;
                            }
                            else
                            {
                                extUrl = extType;
                            }
                        }
                    }


                    if (albumName == "")
                    {
                        albumName = "Root";
                    }

                    if (picasaUrl != "")
                    {
                        tempUrl = picasaUrl;
                    }
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrl (pbmUserEmail, sourceActUserId, url, accountType, photoId, checksum, albumName, photoVideoTitle, photoVideoDate, folderId, checksumSimple) VALUES ('" + staticGlobalConst1.pbmUserObj.pbmLoginEmail.Replace("'", "''") + "','" + tc.userId.Replace("'", "''") + "','" + tempUrl.Replace("'", "''") + "','" + tc.accountType.Replace("'", "''") + "','" + photoId.Replace("'", "''") + "','" + checksum + "','" + albumName.Replace("'", "''") + "','" + photoVideoTitle.Replace("'", "''").Split('?')[0] + "','" + photoVideoDate_Temp + "','" + folderId.Replace("'", "''") + "','" + checksumSimple.Replace("'", "''") + "')");


                    if (migrateDedupe == "MIGRATE")
                    {
                        staticGlobalConst1.updateMigrateMessage.Invoke(false, tc.accountType);
                    }
                    else
                    {
                        staticGlobalConst1.updateDedupeMessage.Invoke(false);
                    }
                }

            }
            catch (Exception err)
            {
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
                throw err;
            }
        }
        #endregion InsertHttpUrlInDb

        #region loadFlickrAlbumMigrate
        /// <summary>
        /// Fills tc.dictlAlbumsMigrate with one entry per Flickr set name, upper-cased, mapped to a
        /// short count summary for migrate screens.
        /// </summary>
        private static void loadFlickrAlbumMigrate(TokenCl tc)
        {
            if (staticGlobalConst1.logInfoWarnError)
            {
                staticGlobalConst1.log.Info("entered flickr load album > " + utilityFn.getTokenDetailsToPrint(tc));
            }

            staticGlobalConst1.myFlickr.InstanceCacheDisabled = true;
            tc.dictlAlbumsMigrate.Clear();

            PhotosetCollection photosetCollection = staticGlobalConst1.myFlickr.PhotosetsGetList();

            foreach (Photoset a in photosetCollection)
            {

                // Keys are upper-cased, so "Trip" and "TRIP" count as one album and only the first
                // set's counts are kept.
                if (!tc.dictlAlbumsMigrate.ContainsKey(a.Title.ToUpper()))
                {
                    // A set with 12 photos and 3 videos gives key "TRIP" and the value "12 photos,
                    // 3 videos".
                    tc.dictlAlbumsMigrate.Add(a.Title.ToUpper(), a.NumberOfPhotos.ToString() + " photos, " + a.NumberOfVideos.ToString() + " videos");
                }
            }
            if (staticGlobalConst1.logInfoWarnError)
            {
                staticGlobalConst1.log.Info("load flickr album Migrate complete > " + utilityFn.getTokenDetailsToPrint(tc));
            }
        }
        #endregion loadFlickrAlbumMigrate

        #region loadFlickrPhotoHttpUrls
        /// <summary>
        /// Walks every Flickr set and each 500-item page of it, picks the best download URL per
        /// photo or video, and stores it through insertHttpUrlInDb; photos also get a title,
        /// caption and keyword row.
        /// </summary>
        private static void loadFlickrPhotoHttpUrls(TokenCl tc, string migrateDedupe)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError)
                {
                    staticGlobalConst1.log.Info("entered load flickr http url > " + utilityFn.getTokenDetailsToPrint(tc));
                }

                tc.liPhotos.Clear();

                int localLoadCount = 0;

                staticGlobalConst1.myFlickr.InstanceCacheDisabled = true;

                PhotosetCollection photosetCollection = staticGlobalConst1.myFlickr.PhotosetsGetList();

                // The outer loop runs once for each value from 1 to photosetCollection.Page, and
                // each pass walks the same set list fetched above.
                int pageOutputIter = photosetCollection.Page;
                int pageInpatIter = 1;
                while (pageInpatIter <= pageOutputIter)
                {
                    pageInpatIter = pageInpatIter + 1;
                    foreach (Photoset pset in photosetCollection)
                    {
                        try
                        {
                            // The load stops if pauseUpload or pauseDedupe is set, or if
                            // pauseMigrate is set during a MIGRATE run; the same test repeats for
                            // each photo.
                            if (staticGlobalConst1.pbmUserObj.pauseUpload)
                            {
                                return;
                            }
                            else if (migrateDedupe == "MIGRATE" || staticGlobalConst1.pbmUserObj.pauseDedupe)
                            {
                                if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                {
                                    return;
                                }
                                else if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                {
                                    return;
                                }
                            }
                            int totalCount = pset.NumberOfVideos + pset.NumberOfPhotos;
                            int totalPageSize = 0;

                            // Sets are read in pages of 500: 1234 items give Ceiling(2.468) = 3
                            // pages, and an empty set gives 0 pages and no request.
                            totalPageSize = Convert.ToInt32(Math.Ceiling((double)totalCount / 500));
                            int iter = 1;
                            while (iter <= totalPageSize)
                            {
                                PhotosetPhotoCollection photosetPhotoCollection = staticGlobalConst1.myFlickr.PhotosetsGetPhotos(pset.PhotosetId, iter, 500);
                                iter = iter + 1;

                                // In MIGRATEMAN mode, checked ignoring case, each non-empty set
                                // adds one title and count entry after its first page is read, and
                                // no URLs are stored.
                                if (migrateDedupe.ToUpper() == "MIGRATEMAN")
                                {
                                    staticGlobalConst1.liMigrateMan.Add(new migrateManList(pset.Title, pset.NumberOfVideos + pset.NumberOfPhotos));
                                    break;
                                }

                                foreach (Photo p in photosetPhotoCollection)
                                {
                                    try
                                    {
                                        if (staticGlobalConst1.pbmUserObj.pauseUpload)
                                        {
                                            return;
                                        }
                                        else if (migrateDedupe == "MIGRATE" || staticGlobalConst1.pbmUserObj.pauseDedupe)
                                        {
                                            if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                            {
                                                return;
                                            }
                                            else if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                            {
                                                return;
                                            }
                                        }
                                        PhotoInfo pInfo = new PhotoInfo();
                                        string bigUrl = "";
                                        string newTitle = "";
                                        try
                                        {
                                            // The photo's info is read; if that read throws, it
                                            // is fetched once more so the item is not lost.
                                            pInfo = staticGlobalConst1.myFlickr.PhotosGetInfo(p.PhotoId);
                                        }
                                        catch (Exception)
                                        {
                                            pInfo = staticGlobalConst1.myFlickr.PhotosGetInfo(p.PhotoId);
                                        }

                                        // Videos need the size list to find a playable source;
                                        // photos take the branch below, which uses the original or
                                        // the largest URL.
                                        if (pInfo.Media.ToString() == "Videos")  // scenario for getting URL of video
                                        {
                                            try
                                            {

                                                SizeCollection sizes = staticGlobalConst1.myFlickr.PhotosGetSizes(p.PhotoId);

                                                bool mediumNotLargeCheckBreak = false;
                                                bool onlyMedium = false;

                                                List<int> videoSourceSize = new List<int>();
                                                foreach (Size size in sizes)
                                                {
                                                    videoSourceSize.Add(size.Width);
                                                }


                                                // The widest width is taken over every size entry,
                                                // photo sizes included; an empty size list throws
                                                // here and the catch below leaves bigUrl empty.
                                                int max = videoSourceSize[0];

                                                for (int i = 1; i < videoSourceSize.Count; i++)
                                                {
                                                    int z = videoSourceSize[i];
                                                    if (max < z)
                                                    {
                                                        max = z;
                                                    }
                                                }

                                                // The widest width is only written to standard
                                                // output; nothing else uses this write.
                                                Console.Write(max);

                                                foreach (Size size in sizes)
                                                {
                                                    if (mediumNotLargeCheckBreak)
                                                    {
                                                        break;
                                                    }
                                                    if (size.MediaType == MediaType.Videos)
                                                    {
                                                        onlyMedium = true;
                                                    }

                                                    // Only a video-type size with the widest width
                                                    // supplies the URL; if the widest entry is a photo
                                                    // size, bigUrl stays empty and the item is not
                                                    // stored.
                                                    if (size.Width == max && size.MediaType == MediaType.Videos) // biggest size
                                                    {
                                                        mediumNotLargeCheckBreak = true;
                                                        bigUrl = size.Source;
                                                        break;
                                                    }
                                                }
                                                // A video with no video-type sizes is skipped before
                                                // the count and the insert.
                                                if (!onlyMedium)
                                                {
                                                    continue;
                                                }
                                                // Videos are titled with Flickr's original format as
                                                // the extension instead of one taken from the URL.
                                                newTitle = pInfo.Title + '.' + pInfo.OriginalFormat;
                                            }
                                            catch (Exception)
                                            { }
                                        }
                                        else
                                        {
                                            pInfo = staticGlobalConst1.myFlickr.PhotosGetInfo(p.PhotoId);

                                            // URL preference is the original from the photo info,
                                            // then the list item's original, large, then medium
                                            // URL; with none, bigUrl stays empty and nothing is
                                            // stored.
                                            if (pInfo.OriginalUrl != null)
                                            {
                                                bigUrl = pInfo.OriginalUrl;
                                            }
                                            else if (p.OriginalUrl != null)
                                            {
                                                bigUrl = p.OriginalUrl;
                                            }
                                            else if (p.LargeUrl != null)
                                            {
                                                bigUrl = p.LargeUrl;
                                            }
                                            else if (p.MediumUrl != null)
                                            {
                                                bigUrl = p.MediumUrl;
                                            }

                                            // An untitled photo is named by its id, so photo 123
                                            // with ".../x_o.jpg" gets "123.jpg".
                                            if (p.Title == "")
                                            {
                                                p.Title = p.Title + p.PhotoId + '.' + bigUrl.Split('.')[bigUrl.Split('.').Count() - 1];
                                            }
                                            else
                                            {
                                                // Dots in a title become underscores before the
                                                // extension is added, so "my.trip" becomes
                                                // "my_trip.jpg" and the title keeps one dot for the
                                                // extension checks.
                                                p.Title = p.Title.Replace('.', '_');
                                                p.Title = p.Title + '.' + bigUrl.Split('.')[bigUrl.Split('.').Count() - 1];
                                            }
                                        }

                                        localLoadCount += 1;
                                        if (bigUrl != "")
                                        {
                                            if (newTitle == "")
                                            {

                                                // The set id is passed as the folder and the set
                                                // title as the album, so the row's key ties the
                                                // photo to this set.
                                                insertHttpUrlInDb(bigUrl, tc, p.PhotoId, pset.PhotosetId, pset.Title, p.Title, Convert.ToDateTime(p.DateTaken), migrateDedupe, "", "");

                                                Collection<PhotoInfoTag> tags = new Collection<PhotoInfoTag>();
                                                string title = pInfo.Title;
                                                string caption = pInfo.Description;
                                                tags = pInfo.Tags;

                                                string keywords = "";
                                                // Tags are joined with ';', the trailing ';' is
                                                // removed, and each is then quoted: tags a and b
                                                // give "\"a\",\"b\"".
                                                if (tags.Count > 0)
                                                {
                                                    foreach (PhotoInfoTag tag in tags)
                                                    {
                                                        keywords += tag.Raw;
                                                        keywords += ";";
                                                    }
                                                    keywords = keywords.Remove(keywords.Length - 1, 1);
                                                    keywords = "\"" + keywords.Replace(";", "\",\"") + "\"";
                                                }


                                                // A null title or caption is stored as an empty
                                                // string.
                                                pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId, imageTitle, imageCaption, imageKeywords) VALUES ('" + staticGlobalConst1.pbmUserObj.pbmLoginEmail.Replace("'", "''") + "','" + tc.userId.Replace("'", "''") + "','" + p.PhotoId.Replace("'", "''") + "','" + (title ?? "").Replace("'", "''") + "','" + (caption ?? "").Replace("'", "''") + "','" + keywords.Replace("'", "''") + "')");
                                            }
                                            else   // Scenario for sending photo title with original extension in video - for flickr bug when downloading image
                                            {
                                                // Videos are stored with the format-based title, and
                                                // no title, caption or keyword row is written for
                                                // them.
                                                insertHttpUrlInDb(bigUrl, tc, p.PhotoId, pset.PhotosetId, pset.Title, newTitle, Convert.ToDateTime(p.DateTaken), migrateDedupe, "", "");
                                            }
                                        }

                                    }
                                    catch (Exception) { }

                                }
                            }
                        }
                        catch (Exception err)
                        {
                            // A failure within one set is logged and the walk goes on with the
                            // next set; failures for a single photo are dropped without logging.
                            utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
                        }
                    }
                    if (staticGlobalConst1.logInfoWarnError)
                    {
                        staticGlobalConst1.log.Info("load flickr http url complete > " + utilityFn.getTokenDetailsToPrint(tc));
                    }
                }
            }
            catch (Exception err1)
            {
                utilityFn.pushExeptionDataToLogentires(err1.Message.ToString() + " > " + err1.ToString() + " > " + err1.StackTrace.ToString(), err1);
                throw err1;
            }
        }
        #endregion loadFlickrPhotoHttpUrls

        #region getFlickrDataAndInserIntoDB
        /// <summary>
        /// Reads one photo's title, caption and tags through the given Flickr instance and stores
        /// them as a row in SmugMugImageInfo; any failure is dropped and nothing is written.
        /// </summary>
        private static void getFlickrDataAndInserIntoDB(string photoId, Flickr flickrInstance, TokenCl tc)
        {
            try
            {
                PhotoInfo pInfo = new PhotoInfo();
                Collection<PhotoInfoTag> tags = new Collection<PhotoInfoTag>();
                PhotoInfo p = flickrInstance.PhotosGetInfo(photoId);
                string title = p.Title;
                string caption = p.Description;
                tags = p.Tags;

                string keywords = "";
                if (tags.Count > 0)
                {
                    foreach (PhotoInfoTag tag in tags)
                    {
                        keywords += tag.Raw;
                        keywords += ";";
                    }
                    // With tags "a" and "b" the text goes from "a;b;" to "a;b" to "\"a\",\"b\"".
                    keywords = keywords.Remove(keywords.Length - 1, 1);
                    keywords = "\"" + keywords.Replace(";", "\",\"") + "\"";
                }

                pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId, imageTitle, imageCaption, imageKeywords) VALUES ('" + staticGlobalConst1.pbmUserObj.pbmLoginEmail.Replace("'", "''") + "','" + tc.userId.Replace("'", "''") + "','" + photoId.Replace("'", "''") + "','" + (title ?? "").Replace("'", "''") + "','" + (caption ?? "").Replace("'", "''") + "','" + keywords.Replace("'", "''") + "')");
            }
            catch (Exception)
            {

            }
        }
        #endregion getFlickrDataAndInserIntoDB


        #region updateDedupeCounter
        /// <summary>
        /// Called from dedupeFlickr only after a delete-only dedupe, with the file that was
        /// processed.
        /// </summary>
        private static void updateDedupeCounter(pbmFiles pbmF)
        {
            try
            {

            }

            catch (Exception err)
            {
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString() + " > " + err.StackTrace.ToString(), err);
            }
        }
        #endregion updateDedupeCounter
        #endregion Common Functions
    }
}
