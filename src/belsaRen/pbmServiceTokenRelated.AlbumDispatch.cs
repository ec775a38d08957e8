/*
 * Dispatches album and folder work for one connected account, chosen by the account type string in
 * TokenCl, to per-service helpers: creating albums, deduplicating uploads, preparing tokens, and
 * loading album lists. It also resolves a slash-separated path against the cached album list
 * tc.objAlbums and returns whether it exists, an album or node id, or a folder location. Each
 * pbmAlbums entry holds its path as an ArrayList of segments, and a match needs the same segment
 * count and equal segments, ignoring case only for skydrive, dropbox and box accounts.
 * loadAlbumNew clears tc.objAlbums before calling the per-service loader, so the lookups can only
 * find entries added after that call. Most methods take a lock on typeof(pbmServiceTokenRelated),
 * so loading, creating and lookups from different threads run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {

        /// <summary>
        /// Returns true when some cached album has exactly the segments of path, or defers to the
        /// Smugmug check for Smugmug accounts. For example, "photos/trips/apples" matches only an
        /// entry whose albumPath holds photos, trips and apples in that order.
        /// </summary>
        public static bool checkFolderExistsNewWOPbmFile(TokenCl tc, String path, Boolean onlyAlbum = true, Boolean onlyFolder = false)
        {

            // The lock keeps the loop from reading tc.objAlbums while another thread clears or
            // refills it under the same lock. Monitor locks are re-entrant, so a helper called
            // here may take the same lock on this thread without blocking.
            lock (typeof(pbmServiceTokenRelated))
            {

                    // onlyAlbum and onlyFolder are used only on this Smugmug branch; every other
                    // account type ignores them.
                    if (tc.accountType == staticGlobalConst1.const_smugmug)
                    {
                        return checkFolderExistsNewSmugmug(tc, path, onlyAlbum, onlyFolder);
                    }

                //path is the mail path to be searched for
                string[] pathsplit = path.Split('/');//split mail path into an array
                // The path above is split without trimming, unlike the id lookups below, so "/a/b"
                // yields three items with an empty first one, and that empty item must also match.
                Boolean flag = true;
                // With no cached albums there is nothing to match, so the answer is false straight
                // away.
                if (tc.objAlbums.Count == 0)//if no albums return false
                {
                    return false;
                }
                for (int i = 0; i < tc.objAlbums.Count; i++)//iterate through album
                {
                    // flag is reset for every album so that a mismatch in one entry does not carry
                    // over to the next.
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];//get object at current iteration
                    /* albums obj recieved has an internal structure which looks like this:
                     * albumName = Holiday
                     * albumPath = /photos/india/goa/holiday
                     * objType = ArrayList
                     * element[0] = photos
                     * element[1] = india
                     * element[2] = goa
                     * element[3] = holiday
                     */
                    /* objAlbums is an ArrayList, therefore check if the path entered by the user
                     * matches an album path element by element, e.g.
                     * if user enters photos/trips/apples
                     * first check element 0 is photos
                     * next check element 1 is trips
                     * then check element 2 is apples and so on
                    */

                    if (obj.albumPath.Count != pathsplit.Count())//if the number of path items do not match go to next album
                    {
                        // A different segment count rules this entry out without comparing any
                        // segments.
                        flag = false;
                    }
                    else
                    {
                        // The loop does not stop at the first differing segment; it compares every
                        // segment and flag stays false once any of them differs.
                        for (int j = 0; j < obj.albumPath.Count; j++)//else check each path item
                        {

                            // For these three services segments are compared after ToUpper, so
                            // "Holiday" and "HOLIDAY" count as the same segment.
                            if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                            {

                                if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                {
                                    flag = false;
                                }
                            }
                            else
                            {
                                // Every other service compares segments exactly, so a difference
                                // in case alone means no match.
                                if (obj.albumPath[j].ToString() != pathsplit[j])
                                {
                                    flag = false;
                                }
                            }
                        }
                        if (flag) // we have a match so we return true
                        {
                            return flag;
                        }
                    }
                }
                // Reaching this line means no album matched, since a match returns inside the
                // loop, so the flag from the last album is false here.
                return flag;//else return false
            }
        }

        /// <summary>
        /// Shows a status message, then calls the create helper for tc.accountType while holding
        /// the shared lock. The message names pbmFile.uploadInFolder rather than albumName.
        /// </summary>
        public static void createFolder(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            if (tc.accountType.ToUpper() == staticGlobalConst1.const_googlePhotos.ToUpper())
            {
                // The Google Photos test ignores case, while the switch below compares the account
                // type exactly.
                staticGlobalConst1.updateMessageForActivity("Creating album " + pbmFile.uploadInFolder + " in Google Photos");
            }
            else
            {
                staticGlobalConst1.updateMessageForActivity("Creating album " + pbmFile.uploadInFolder + " in " + tc.accountType);
            }
            // Album creation holds the same lock as the lookups, so a lookup cannot run while an
            // album is being created.
            lock (typeof(pbmServiceTokenRelated))
            {
               
                switch (tc.accountType)
                {
                    // A Flickr account matches this case and nothing is created. Any account type
                    // not listed here also creates nothing, but its status message is still shown
                    // and reset.
                    case "FLICKR":
                        break;
                    // Only the Google Photos, Smugmug, Skydrive, Google Drive and Facebook helpers
                    // receive lPathPhotoId; the others get only the name and the file.
                    case staticGlobalConst1.const_googlePhotos:
                        createPicasaAlbumNew(tc, albumName, lPathPhotoId, pbmFile);// if albumname not found-->that is we check if the album name exists
                                                                                   //else we create the album.
                        break;
                    case staticGlobalConst1.const_smugmug:
                        createSmugmugAlbumActualHeirarchy(tc, albumName, lPathPhotoId, pbmFile);
                        break;
                    case staticGlobalConst1.const_skydrive:
                        createSkydriveAlbumNew(tc, albumName, lPathPhotoId, pbmFile);
                        break;
                    case staticGlobalConst1.const_dropbox:
                        createDropboxAlbumNew(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_box:
                        createBoxAlbumNew(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_googledrive:
                        createGoogleDriveAlbumNew(tc, albumName, lPathPhotoId, pbmFile);
                        break;
                    case staticGlobalConst1.const_facebook:
                        createFacebookAlbum(tc, albumName, lPathPhotoId, pbmFile);
                        break;
                    case staticGlobalConst1.const_foursquare:
                        createFoursquareAlbum(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_instagram:
                        createInstagramAlbum(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_photobucket:
                        createPhotobucketAlbumNew(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_youtube:
                        createYoutubeAlbum(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_amazon:
                        createAmazonAlbum(tc, albumName, pbmFile);
                        break;
                    case staticGlobalConst1.const_pcloud:
                        createPcloudAlbum(tc, albumName, pbmFile);
                        break;
                }
            }
            // The status message is reset after the lock is released, once creation has returned.
            staticGlobalConst1.updateMessageForActivityReset();
        }

        /// <summary>
        /// Marks pbmFileTemp as deduplicated and appends a trace to its responseString, then runs
        /// the service's dedupe routine if the user has enabled it. Only albumId is passed on to
        /// the Google Photos routine.
        /// </summary>
        public static void deDupe(string photoId, string accountType, string sourceActUserId, string pbmHttpUrlId, string albumId, pbmFiles pbmFileTemp)
        {
            try
            {
                // The flag and the trace are set before the switch, so they are recorded even when
                // the account type has no case or its dedupe setting is off.
                pbmFileTemp.isDedupe = true;
                pbmFileTemp.responseString = pbmFileTemp.responseString + " > dedupe called for " + accountType + " > " + sourceActUserId + " > " + pbmHttpUrlId;
                switch (accountType)
                {
                    case "FLICKR":
                        // Each service is gated by its own user preference flag on
                        // staticGlobalConst1.pbmUserObj; with the flag off, nothing more happens.
                        if (staticGlobalConst1.pbmUserObj.flickrDedupe)
                        {
                            dedupeFlickr(photoId, sourceActUserId, pbmHttpUrlId, pbmFileTemp);
                        }
                        break;
                    case staticGlobalConst1.const_googlePhotos:
                        if (staticGlobalConst1.pbmUserObj.picasaDedupe)
                        {
                            dedupePicasa(photoId, sourceActUserId, pbmHttpUrlId, albumId, pbmFileTemp);
                        }
                        break;
                    case staticGlobalConst1.const_smugmug:
                        if (staticGlobalConst1.pbmUserObj.smugmugDedupe)
                        {
                            dedupeSmugmug(photoId, sourceActUserId, pbmHttpUrlId, pbmFileTemp);
                        }
                        break;
                    case staticGlobalConst1.const_facebook:
                        if (staticGlobalConst1.pbmUserObj.facebookDedupe)
                        {
                            dedupeFacebookPhoto(photoId, sourceActUserId, pbmHttpUrlId, pbmFileTemp);
                        }
                        break;
                    // Folder accounts have no preference check and always call their dedupe
                    // routine.
                    case staticGlobalConst1.const_folder:
                        dedupeFolderPhoto(pbmHttpUrlId, pbmFileTemp);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the caller continues, and isDedupe
                // stays true.
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + ex.ToString() + " > " + (ex.StackTrace).ToString(), ex);
            }
        }

        /// <summary>
        /// Returns the albumId of the first cached album whose segments equal path, or "" when none
        /// does. Smugmug accounts go to getNodeIdofAlbumSmugmug1 instead.
        /// </summary>
        public static string getFolderIdofAlbum(TokenCl tc, string path, Boolean idForUpload = false)
        {
            lock (typeof(pbmServiceTokenRelated))
            {

                // For Smugmug, folders are skipped (onlyAlbum is true) and idForUpload chooses
                // between albumId and nodeId; for every other service idForUpload has no effect.
                if (tc.accountType == staticGlobalConst1.const_smugmug)
                {
                    return getNodeIdofAlbumSmugmug1(tc, path, true, idForUpload);
                }

                //path is the mail path to be searched for
                string[] pathsplit = path.Trim('/').Split('/');//splitinto array
                // The path above is trimmed of leading and trailing slashes before splitting, so
                // "/photos/india/goa/holiday/" gives four items. An empty path gives a single
                // empty item.
                Boolean flag = true;
                // An empty album list skips the loop and falls through to "".
                for (int i = 0; i < tc.objAlbums.Count; i++)
                {
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];
                    if (obj.albumPath.Count != pathsplit.Count())
                    {
                        flag = false;
                    }
                    else
                    {
                        for (int j = 0; j < obj.albumPath.Count; j++)
                        {

                            if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                            {
                                if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                {
                                    flag = false;
                                }
                            }
                            else
                            {
                                if (obj.albumPath[j].ToString() != pathsplit[j])
                                {
                                    flag = false;
                                }
                            }

                        }
                        if (flag)
                        {
 
                                // The first match in list order wins; later entries with the same
                                // path are never reached.
                                return obj.albumId;

                        }
                    }
                }
                // An empty string stands for not found, so callers must test for "" rather than
                // null.
                return "";//else return false
            }
        }

        /// <summary>
        /// Like getFolderIdofAlbum, but entries flagged isFolder are skipped, so only albums can
        /// match, and there is no Smugmug delegation. The return value is always albumId.
        /// </summary>
        public static string getFolderIdofAlbumSmugmug(TokenCl tc, string path)
        {

            lock (typeof(pbmServiceTokenRelated))
            {
                //path is the mail path to be searched for
                string[] pathsplit = path.Trim('/').Split('/');//splitinto array
                Boolean flag = true;
                for (int i = 0; i < tc.objAlbums.Count; i++)
                {
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];

                    // Folders are ruled out before their segment count is even checked.
                    if (obj.isFolder)//if folder -->we leave it
                    {
                        flag = false;
                    }
                    else if (obj.albumPath.Count != pathsplit.Count())
                    {
                        flag = false;
                    }
                    else
                    {
                        for (int j = 0; j < obj.albumPath.Count; j++)
                        {

                            // The same case rule applies here even though the method is named for
                            // Smugmug; a Smugmug account takes the exact-compare branch.
                            if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                            {
                                if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                {
                                    flag = false;
                                }
                            }
                            else
                            {
                                if (obj.albumPath[j].ToString() != pathsplit[j])
                                {
                                    flag = false;
                                }
                            }

                        }
                        if (flag)
                        {
                            // Returns the first non-folder entry whose segments all match.
                            return obj.albumId;

                        }
                    }
                }
                return "";//else return false
            }
        }

        /// <summary>
        /// Looks up a Smugmug entry by path, filtered by onlyAlbum or onlyFolder. It returns
        /// albumId when idForUpload is true and nodeId otherwise. If both filters are true every
        /// entry is skipped and the result is "".
        /// </summary>
        public static string  getNodeIdofAlbumSmugmug(TokenCl tc, string path, Boolean onlyAlbum = false, Boolean idForUpload = false, Boolean onlyFolder = false)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                //path is the mail path to be searched for
                string[] pathsplit = path.Trim('/').Split('/');//splitinto array
                Boolean flag = true;
                for (int i = 0; i < tc.objAlbums.Count; i++)
                {
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];

                    // onlyAlbum skips folders and onlyFolder skips albums; with neither set, both
                    // kinds can match.
                    if (onlyAlbum && obj.isFolder)//if folder -->we leave it
                    {
                        flag = false;
                    }
                    else if (onlyFolder && !obj.isFolder)//if album -->we leave it
                    {
                        flag = false;
                    }
                    else
                    {
                        // When the segment counts differ, checkroot decides whether this entry
                        // still counts as a match. An entry accepted there is returned without any
                        // segment comparison.
                        if (obj.albumPath.Count != pathsplit.Count())//if the number of path items do not match check the root
                        {
                            flag = checkroot(obj, pathsplit);
                            if (flag == false)
                            {
                                // A rejected entry moves straight on to the next album.
                                continue;
                            }
                            else
                            {
                                // The same choice of id is made here and in the equal-length
                                // branch below, so both kinds of match return the same field.
                                if (idForUpload)
                                {
                                    return obj.albumId;
                                }
                                else
                                {
                                    return obj.nodeId;
                                }
                            }
                        }
                        else
                        {
                            // Equal-length entries are compared segment by segment, using the same
                            // case rule as the other lookups.
                            for (int j = 0; j < obj.albumPath.Count; j++)//else check each path item
                            {

                                if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                                {

                                    if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                    {
                                        flag = false;
                                    }
                                }
                                else
                                {
                                    if (obj.albumPath[j].ToString() != pathsplit[j])
                                    {
                                        flag = false;
                                    }
                                }
                            }
                            if (flag) // we have a match so we return the id
                            {
                                if (idForUpload)
                                {
                                    return obj.albumId;
                                }
                                else
                                {
                                    return obj.nodeId;
                                }
                            }
                        }
                    }
                }
                // "" means no entry passed the filters and matched the path.
                return "";
            }
        }

        /// <summary>
        /// Same filtering, matching and id choice as getNodeIdofAlbumSmugmug; the only difference
        /// is that unequal segment counts are settled by checkroot1 instead of checkroot.
        /// getFolderIdofAlbum calls this one for Smugmug accounts.
        /// </summary>
        public static string getNodeIdofAlbumSmugmug1(TokenCl tc, string path, Boolean onlyAlbum = false, Boolean idForUpload = false, Boolean onlyFolder = false)
        {

            lock (typeof(pbmServiceTokenRelated))
            {
                //path is the mail path to be searched for
                string[] pathsplit = path.Trim('/').Split('/');//splitinto array
                Boolean flag = true;
                for (int i = 0; i < tc.objAlbums.Count; i++)
                {
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];

                    if (onlyAlbum && obj.isFolder)//if folder -->we leave it
                    {
                        flag = false;
                    }
                    else if (onlyFolder && !obj.isFolder)//if album -->we leave it
                    {
                        flag = false;
                    }
                    else
                    {
                        if (obj.albumPath.Count != pathsplit.Count())//if the number of path items do not match check the root
                        {
                            // If checkroot1 returns true, this entry is returned straight away,
                            // ahead of any later entry that matches exactly.
                            flag = checkroot1(obj, pathsplit);
                            if (flag == false)
                            {
                                continue;
                            }
                            else
                            {
                                if (idForUpload)
                                {
                                    return obj.albumId;
                                }
                                else
                                {
                                    return obj.nodeId;
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < obj.albumPath.Count; j++)//else check each path item
                            {

                                if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                                {

                                    if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                    {
                                        flag = false;
                                    }
                                }
                                else
                                {
                                    if (obj.albumPath[j].ToString() != pathsplit[j])
                                    {
                                        flag = false;
                                    }
                                }
                            }
                            if (flag) // we have a match so we return the id
                            {
                                if (idForUpload)
                                {
                                    return obj.albumId;
                                }
                                else
                                {
                                    return obj.nodeId;
                                }
                            }
                        }
                    }
                }
                // Returned when nothing matched; getFolderIdofAlbum passes this "" straight back
                // to its caller.
                return "";//else return false

            }
        }

        /// <summary>
        /// Finds the first cached album whose trimmed path segments match and returns its
        /// folderLocation instead of an id, or "" when nothing matches.
        /// </summary>
        public static string getFolderLocationofAlbum(TokenCl tc, string path)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                //path is the mail path to be searched for
                string[] pathsplit = path.Trim('/').Split('/');//splitinto array
                Boolean flag = true;
                for (int i = 0; i < tc.objAlbums.Count; i++)
                {
                    flag = true;
                    pbmAlbums obj = (pbmAlbums)tc.objAlbums[i];
                    if (obj.albumPath.Count != pathsplit.Count())
                    {
                        flag = false;
                    }
                    else
                    {
                        for (int j = 0; j < obj.albumPath.Count; j++)
                        {

                            if (tc.accountType == staticGlobalConst1.const_skydrive || tc.accountType == staticGlobalConst1.const_dropbox || tc.accountType == staticGlobalConst1.const_box)//since dropbox is case in-sensitive?!
                            {
                                if (obj.albumPath[j].ToString().ToUpper() != pathsplit[j].ToUpper())
                                {
                                    flag = false;
                                }
                            }
                            else
                            {
                                if (obj.albumPath[j].ToString() != pathsplit[j])
                                {
                                    flag = false;
                                }
                            }

                        }
                        if (flag)
                        {
                            // The folderLocation of the first match is returned as it stands, so
                            // an entry with an empty location looks the same as no match.
                            return obj.folderLocation;
                        }
                    }
                }
                return "";//else return false
            }

        }

        /// <summary>
        /// Picks the precomputed upload path stored on pbmFile for the service named in
        /// pbmFile.uploadTo. For Facebook it first cuts that path down to at most 65 characters.
        /// </summary>
        public static string getFolderPathToUpload(pbmFiles pbmFile)
        {

            // Starts empty, but every listed case overwrites it and any other value returns ""
            // early, so this starting value is never returned.
            String relativePathOfPath = "";

            // The lock makes the Facebook truncation below a single step with respect to other
            // threads using the same lock.
            lock (typeof(pbmServiceTokenRelated))
            {
                switch (pbmFile.uploadTo)
                {
                    case staticGlobalConst1.const_flickr:
                        relativePathOfPath = pbmFile.fullPathForUploadFlickr1;
                        break;
                    case staticGlobalConst1.const_googlePhotos:
                        relativePathOfPath = pbmFile.fullPathForUploadPicasa1;
                        break;
                    case staticGlobalConst1.const_smugmug:
                        relativePathOfPath = pbmFile.fullPathForUploadSmugmug1;
                        break;
                    case staticGlobalConst1.const_skydrive:
                        relativePathOfPath = pbmFile.fullPathForUploadSkydrive1;
                        break;
                    case staticGlobalConst1.const_dropbox:
                        relativePathOfPath = pbmFile.fullPathForUploadDropbox1;
                        break;
                    case staticGlobalConst1.const_box:
                        relativePathOfPath = pbmFile.fullPathForUploadBox1;
                        break;
                    case staticGlobalConst1.const_facebook:
                        // Example: an 80-character path gives length 80, so Remove(80 - (80 - 65))
                        // = Remove(65) keeps the first 65 characters.
                        int length = pbmFile.fullPathForUploadFacebook1.Length;
                        int maxFbLen = 65;
                        if (length > maxFbLen)//-->this max is Fb restriction
                        {
                            // The shorter path is written back to pbmFile, so later reads of
                            // fullPathForUploadFacebook1 also see the 65-character version.
                            pbmFile.fullPathForUploadFacebook1 = pbmFile.fullPathForUploadFacebook1.Remove(pbmFile.fullPathForUploadFacebook1.Length - (length - maxFbLen));
                            length = pbmFile.fullPathForUploadFacebook1.Length;
                        }
                        // A path of 65 characters or fewer is returned unchanged.
                        relativePathOfPath = pbmFile.fullPathForUploadFacebook1;
                        break;
                    case staticGlobalConst1.const_foursquare:
                        relativePathOfPath = pbmFile.fullPathForUploadFoursquare1;
                        break;
                    case staticGlobalConst1.const_instagram:
                        relativePathOfPath = pbmFile.fullPathForUploadInstagram1;
                        break;
                    case staticGlobalConst1.const_googledrive:
                        relativePathOfPath = pbmFile.fullPathForUploadGdrive1;
                        break;
                    case staticGlobalConst1.const_photobucket:
                        relativePathOfPath = pbmFile.fullPathForUploadPhotobucket1;
                        break;
                    case staticGlobalConst1.const_youtube:
                        relativePathOfPath = pbmFile.fullPathForUploadYoutube1;
                        break;
                    case staticGlobalConst1.const_amazon:
                        relativePathOfPath = pbmFile.fullPathForUploadAmazon1;
                        break;
                    case staticGlobalConst1.const_pcloud:
                        relativePathOfPath = pbmFile.fullPathForUploadPcloud1;
                        break;
                    // An unknown uploadTo returns "" from inside the lock; the lock is still
                    // released on return.
                    default:
                        return "";
                }
            }

            return relativePathOfPath;
        }

        /// <summary>
        /// Shows a status message and logs the token's counts, then runs the per-service setup for
        /// tc.accountType. Any exception is logged and swallowed, and the message is always reset
        /// afterwards.
        /// </summary>
        public static void initializeTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                if (tc.accountType.ToUpper() == staticGlobalConst1.const_googlePhotos.ToUpper())
                {
                    staticGlobalConst1.updateMessageForActivity("Initializing Google Photos account");
                }
                else
                {
                    // Account types other than Google Photos are named by tc.defaultAccount here,
                    // not by accountType as the other status messages do.
                    staticGlobalConst1.updateMessageForActivity("Initializing " + tc.defaultAccount.ToString() + " account");
                }

                // The log records the sizes of liPhotos and dictlAlbums before setup runs.
                staticGlobalConst1.log.Info("initializeTokenReqBeforeValidate called  > " + tc.accountType + " > " + tc.defaultAccount.ToString() + " > " + tc.userId + " > " + tc.userName + " > " + tc.liPhotos.Count.ToString() + " > " + tc.dictlAlbums.Count.ToString());
                // This dispatch runs without the shared lock. There is no pcloud case, so a pcloud
                // account gets only the message and the log line.
                switch (tc.accountType)
                {
                    case staticGlobalConst1.const_flickr:
                        initializeFlickrTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_googlePhotos:
                        initializePicasaTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_smugmug:
                        initializeSmugmugTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_skydrive:
                        initializeSkydriveTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_dropbox:
                        initializeDropboxTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_box:
                        initializeBoxTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_googledrive:
                        initializeGoogleDriveTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_facebook:
                        initializeFacebookTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_foursquare:
                        initializeFoursquareTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_instagram:
                        initializeInstagramTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_photobucket:
                        initializePhotobucketTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_youtube:
                        initializeYoutubeTokenReqBeforeValidateEtc(tc);
                        break;
                    case staticGlobalConst1.const_amazon:
                        initializeAmazonTokenReqBeforeValidateEtc(tc);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Because the status message and log calls are inside the try, a failure in them
                // is also caught here.
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + ex.ToString() + " > " + (ex.StackTrace).ToString(), ex);
            }

            // This sits after the try and catch, so the reset runs whether setup succeeded or
            // failed.
            staticGlobalConst1.updateMessageForActivityReset();
        }

        /// <summary>
        /// Clears tc.dictlAlbumsMigrate, then calls the service's loader while holding the shared
        /// lock. No status message is shown.
        /// </summary>
        public static void loadAlbumMigrate(TokenCl tc)
        {
            lock (typeof(pbmServiceTokenRelated))
            {

                // The migrate dictionary is emptied first, so no entries from an earlier load
                // remain when the loader runs.
                tc.dictlAlbumsMigrate.Clear();

                switch (tc.accountType)
                {
                    case staticGlobalConst1.const_flickr:
                        loadFlickrAlbumMigrate(tc);
                        break;
                    case staticGlobalConst1.const_googlePhotos:
                        loadPicasaAlbumNewMigrate(tc);
                        break;
                    case staticGlobalConst1.const_smugmug:
                        loadSmugmugAlbumMigrate(tc);
                        break;
                    case staticGlobalConst1.const_skydrive:
                        loadSkydriveAlbumNewMigrate(tc);
                        break;
                    case staticGlobalConst1.const_dropbox:
                        loadDropboxAlbumNewMigrate(tc);
                        break;
                    case staticGlobalConst1.const_box:
                        // Box, Google Drive, YouTube, Amazon and pCloud call loaders whose names
                        // carry no "Migrate" suffix, unlike the other services here.
                        loadBoxAlbumNew(tc);
                        break;
                    case staticGlobalConst1.const_googledrive:
                        loadGoogleDriveAlbumNew(tc);
                        break;

                    case staticGlobalConst1.const_facebook:
                        loadFacebookAlbumMigrate(tc);
                        break;
                    case staticGlobalConst1.const_foursquare:
                        loadFoursquareAlbumMigrate(tc);
                        break;
                    case staticGlobalConst1.const_instagram:
                        loadInstagramAlbumMigrate(tc);
                        break;
                    case staticGlobalConst1.const_photobucket:
                        loadPhotobucketAlbumNewMigrate(tc);
                        break;
                    case staticGlobalConst1.const_youtube:
                        loadYoutubeAlbum(tc);
                        break;
                    case staticGlobalConst1.const_amazon:
                        loadAmazonAlbum(tc);
                        break;
                    case staticGlobalConst1.const_pcloud:
                        loadPcloudAlbum(tc);
                        break;
                }

            }
            // The exit log reports liPhotos and dictlAlbums, not the dictlAlbumsMigrate dictionary
            // that this method cleared.
            staticGlobalConst1.log.Info("load Album about to exit  > " + tc.accountType + " > " + tc.defaultAccount.ToString() + " > " + tc.userId + " > " + tc.userName + " > " + tc.liPhotos.Count.ToString() + " > " + tc.dictlAlbums.Count.ToString());

        }

        /// <summary>
        /// Clears tc.objAlbums and calls the service's loader under the shared lock. This is the
        /// list that checkFolderExistsNewWOPbmFile and the id and location lookups search.
        /// </summary>
        public static void loadAlbumNew(TokenCl tc)
        {

            if (tc.accountType.ToUpper() == staticGlobalConst1.const_googlePhotos.ToUpper())
            {
                staticGlobalConst1.updateMessageForActivity("Loading album for Google Photos");
            }
            else
            {
                staticGlobalConst1.updateMessageForActivity("Loading album for " + tc.accountType);
            }
            lock (typeof(pbmServiceTokenRelated))
            {

                // The list is cleared inside the lock, so a lookup on another thread waits for the
                // reload instead of seeing a half-filled list.
                tc.objAlbums.Clear();

                // There is no YouTube case, so for a YouTube account objAlbums stays empty after
                // this call and every lookup reports no match.
                switch (tc.accountType)
                {
                    case staticGlobalConst1.const_flickr:
                        loadFlickrAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_googlePhotos:
                        loadPicasaAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_smugmug:
                        loadSmugmugAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_skydrive:
                        loadSkydriveAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_dropbox:
                        loadDropboxAlbumNewClass(tc);
                        break;
                    case staticGlobalConst1.const_box:
                        loadBoxAlbumNewClass(tc);
                        break;
                    case staticGlobalConst1.const_googledrive:
                        loadGoogleDriveAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_facebook:
                        loadFacebookAlbumClass(tc);
                        break;
                    case staticGlobalConst1.const_foursquare:
                        loadFoursquareAlbum(tc);
                        break;
                    case staticGlobalConst1.const_instagram:
                        loadInstagramAlbum(tc);
                        break;
                    case staticGlobalConst1.const_photobucket:
                        loadPhotobucketAlbumNew(tc);
                        break;
                    case staticGlobalConst1.const_amazon:
                        loadAmazonAlbum(tc);
                        break;
                    case staticGlobalConst1.const_pcloud:
                        loadPcloudAlbum(tc);
                        break;

                }
            }
            // The status message is reset once the loader has returned and the lock is released.
            staticGlobalConst1.updateMessageForActivityReset();
        }

    }
}
