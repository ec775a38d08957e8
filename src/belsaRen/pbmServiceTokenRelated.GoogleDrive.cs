/*
 * Checks stored account tokens (TokenCl) for several photo services and loads their media or
 * folder data: it validates Facebook, Foursquare and Instagram tokens, scans Foursquare and
 * Instagram media into URL records or per-album counts, refreshes Google OAuth access tokens and
 * builds Google Drive folder maps. Each routine writes its results back into the TokenCl it
 * receives, such as user name and id, the expiry flag, and album dictionaries and lists. They also
 * read shared state from staticGlobalConst1, including pause flags that let a long scan stop
 * between items. Drive calls all go through the shared staticGlobalConst1.googleDs, and each
 * request carries the token itself. The Facebook, Foursquare and Instagram routines log failures
 * and rethrow them, while the Drive folder loaders and the folder creator catch and drop most
 * errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Facebook;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


using Microsoft.Win32;
using File = Google.Apis.Drive.v2.Data.File;
using Google.Apis.Drive.v2;
using Google.GData.Photos;
using Google.GData.Client;
using System.Diagnostics;
using DravoTia;
using System.Text;
using Google.Apis.Drive.v2.Data;
namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
      
        /// <summary>
        /// Validates the Facebook token by running the Facebook init routine and then reading the
        /// Graph "/me" object through the shared fbClient1. On success it fills tc.userName and
        /// tc.userId, clears tc.tokenExpired and returns true. Any failure marks the token expired,
        /// logs and rethrows, so callers never get a false return.
        /// </summary>
        private static bool validateFacebook(TokenCl tc)
        {
            try
            {
                initializeFacebookTokenReqBeforeValidateEtc(tc);
                // The response is read as a dictionary, so a missing "name" or "id" key throws
                // KeyNotFoundException, and the catch then treats it like a bad token.
                IDictionary<string, object> me = (IDictionary<string, object>)staticGlobalConst1.fbClient1.Get("/me");
                string name = (string)me["name"];
                tc.userName = name;
                tc.userId = (string)me["id"];
                tc.tokenExpired = false;
            }
            catch (Exception ex)
            {
                // The name logged is whatever tc.userName already holds. That is the earlier value
                // unless the failure came after the new name was stored.
                staticGlobalConst1.log.Info("FAILED TOKEN for " + tc.userName + " " + staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                staticGlobalConst1.log.Info(ex.Message);
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(),ex);
                tc.tokenExpired = true;
                throw ex;
            }
            return !tc.tokenExpired;
        }

        private static void createFoursquareAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {

        }

        private static void initializeFoursquareTokenReqBeforeValidateEtc(TokenCl tc)
        {
   
        }

        private static void loadFoursquareAlbum(TokenCl tc)
        {
           
        }

        /// <summary>
        /// Fills tc.dictlAlbumsMigrate with entries keyed by checkin venue name, each valued with
        /// photo count text such as "3 photos". The dictionary is cleared first, so each call
        /// reflects only one fresh fetch.
        /// </summary>
        private static void loadFoursquareAlbumMigrate(TokenCl tc)
        {
            try {
                tc.dictlAlbumsMigrate.Clear();

                // The v query parameter carries today's date in yyyyMMdd form, the version stamp
                // the Foursquare v2 API takes on each request.
                var jsonUrl = @"https://api.foursquare.com/v2/users/self/checkins?oauth_token=" + tc.auth_Token + "&v=" + DateTime.Now.ToString("yyyyMMdd");
                StreamReader sr = new StreamReader(((HttpWebResponse)HttpWebRequest.Create(
                                                        new Uri(jsonUrl)).GetResponse()).GetResponseStream());

                string jResult = sr.ReadToEnd();
                sr.Close();

                JObject o = JObject.Parse(jResult);

                // The loop covers the items actually returned in the response. Any error is
                // logged and rethrown by the outer catch.
                for (int i = 0; i < o["response"]["checkins"]["items"].Count() ; i++)
                {
                    // A user pause of uploads ends the call quietly and leaves the dictionary
                    // partly filled.
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        return;
                    }
                    // The inner loop runs once per photo reported in the checkin's photos.count,
                    // so a checkin with a count of zero adds nothing.
                    for(int j=0;j<Convert.ToInt32(o["response"]["checkins"]["items"][i]["photos"]["count"].ToString());j++) {

                        try
                        {
                            // Dictionary.Add throws on a venue name already present; that error is
                            // logged here and the loops go on.
                            tc.dictlAlbumsMigrate.Add(o["response"]["checkins"]["items"][i]["venue"]["name"].ToString(), o["response"]["checkins"]["items"][i]["photos"]["count"].ToString() + " photos");
                           
                        }
                        catch (Exception ex) {
                            utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                        }

                    }
            }
            }
            catch (Exception ex) {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }

    

     

     

        /// <summary>
        /// Scans the user's Foursquare checkins. For each photo it passes the full-size URL, photo
        /// id, source tags, file name and creation time to insertHttpUrlInDb along with
        /// migrateDedupe. In "MIGRATEMAN" mode (any letter case) it inserts nothing and records the
        /// total photo count in staticGlobalConst1.liMigrateMan instead. A failed fetch or parse of
        /// the checkin list is logged and rethrown, while a failure on a single photo is logged and
        /// skipped.
        /// </summary>
        private static void loadFoursquarePhotoHttpUrls(TokenCl tc, string migrateDedupe = "")
        {

            try
            {
                // A running total that only MIGRATEMAN mode uses.
                int noofphotos = 0;
                tc.liPhotos.Clear();
                var jsonUrl = @"https://api.foursquare.com/v2/users/self/checkins?oauth_token=" + tc.auth_Token + "&v=" + DateTime.Now.ToString("yyyyMMdd");
                StreamReader sr = new StreamReader(((HttpWebResponse)HttpWebRequest.Create(
                                                        new Uri(jsonUrl)).GetResponse()).GetResponseStream());

                string jResult = sr.ReadToEnd();
                sr.Close();

                JObject o = JObject.Parse(jResult);



            
                for (int i = 0; i < o["response"]["checkins"]["items"].Count() ; i++)
                {
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        return;
                    }
                    // This is an exact comparison, so only "MIGRATE" also honours the migrate and
                    // dedupe pause flags. "MIGRATEMAN" does not match here, so only pauseUpload
                    // can stop that mode.
                    if (migrateDedupe == "MIGRATE")
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                        {
                            return;
                        }
                        if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                        {
                            return;
                        }
                    }
                    for (int j = 0; j < Convert.ToInt32(o["response"]["checkins"]["items"][i]["photos"]["count"].ToString()); j++)
                    {
                        try {
                            if (staticGlobalConst1.pbmUserObj.pauseUpload)
                            {
                                return;
                            }
                            if (migrateDedupe == "MIGRATE")
                            {
                                if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                {
                                    return;
                                }
                                if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                {
                                    return;
                                }
                            }
                            // In MIGRATEMAN mode, the first pass of the inner loop adds the
                            // checkin's whole photo count and breaks. For example, checkins with
                            // 3, 0 and 2 photos give noofphotos = 5, and the zero-photo checkin
                            // never enters the loop.
                            if (migrateDedupe.ToUpper() == "MIGRATEMAN")
                            {
                                noofphotos = noofphotos + Convert.ToInt32(o["response"]["checkins"]["items"][i]["photos"]["count"].ToString());
                                break;
                            }
                            // A photo without a prefix or suffix is skipped with no log entry. An
                            // index past the end of photos.items throws and is caught by the
                            // per-photo catch.
                            if (o["response"]["checkins"]["items"][i]["photos"]["items"][j]["prefix"] != null && o["response"]["checkins"]["items"][i]["photos"]["items"][j]["suffix"] != null)
                            {
                                // Builds the downloadable URL by placing the size segment
                                // "original" between Foursquare's prefix and suffix. For example,
                                // prefix ".../img/" and suffix "/x1.jpg" give
                                // ".../img/original/x1.jpg".
                                string url = o["response"]["checkins"]["items"][i]["photos"]["items"][j]["prefix"] + "original" + o["response"]["checkins"]["items"][i]["photos"]["items"][j]["suffix"];
                                // createdAt holds Unix seconds, so adding them to the 1970 epoch
                                // gives the photo time; 86400 lands one day after the epoch. The
                                // result has DateTimeKind.Unspecified.
                                DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["response"]["checkins"]["items"][i]["photos"]["items"][j]["createdAt"].ToString()));
                                // The file name passed on is the text after the last '/', so
                                // ".../img/original/x1.jpg" yields "x1.jpg".
                                insertHttpUrlInDb(url, tc, o["response"]["checkins"]["items"][i]["photos"]["items"][j]["id"].ToString(), "foursquare", "foursquare", url.Split('/')[url.Split('/').Length - 1], dtPhotoCreation, migrateDedupe);
                            }
                        }
                        catch (Exception ex) {
                            utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                        }

                    }
                }
                if(migrateDedupe.ToUpper()=="MIGRATEMAN")  {
                    // Adds one summary entry per call, even when the total is zero.
                    staticGlobalConst1.liMigrateMan.Add(new migrateManList("foursqure",noofphotos));
                }
            }
            catch (Exception ex) {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
           
        }

        private static string uploadFoursquarePhoto(TokenCl tc, pbmFiles pbmFile)
        {

       return "";
        }

        /// <summary>
        /// Validates the Foursquare token by reading the users/self profile. The stored name is the
        /// first and last names joined by one space, after any double quotes are turned into spaces
        /// and trimmed; "first" and "last" give "first last". A missing field or a failed request
        /// marks the token expired, logs and rethrows.
        /// </summary>
        private static bool validateFoursquare(TokenCl tc)
        {
            try
            {
               
                var jsonUrl = @"https://api.foursquare.com/v2/users/self?oauth_token=" + tc.auth_Token + "&v=" + DateTime.Now.ToString("yyyyMMdd");
                   StreamReader sr = new StreamReader(((HttpWebResponse)HttpWebRequest.Create(
                                                        new Uri(jsonUrl)).GetResponse()).GetResponseStream());

                string jResult = sr.ReadToEnd();
                sr.Close();

                JObject a = JObject.Parse(jResult);
                tc.userName = a["response"]["user"]["firstName"].ToString().Replace('"', ' ').Trim() + " " + a["response"]["user"]["lastName"].ToString().Replace('"', ' ').Trim();
                tc.userId = a["response"]["user"]["id"].ToString().Replace('"', ' ').Trim();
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

        private static void createInstagramAlbum(TokenCl tc, string albumName, pbmFiles pbmFile)
        {
            try
            {
                loadInstagramAlbum(tc);
            }
            catch (Exception ex) { }
        }

        private static void initializeInstagramTokenReqBeforeValidateEtc(TokenCl tc)
        {
        }

        private static void loadInstagramAlbum(TokenCl tc)
        {
       }

         /// <summary>
         /// Counts the user's recent Instagram media across all pages and stores one summary entry,
         /// "Default Album", in the cleared tc.dictlAlbumsMigrate. For example, a page holding 3
         /// images and 1 video followed by a page with 2 images gives "5 photos, 1 videos". Any
         /// item whose type is not "video" counts as a photo.
         /// </summary>
         private static void loadInstagramAlbumMigrate(TokenCl tc)
        {
            try {

                tc.dictlAlbumsMigrate.Clear();

                HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(new Uri("https://api.instagram.com/v1/users/self/media/recent?access_token=" + tc.auth_Token));
                StreamReader sr = new StreamReader(wr.GetResponse().GetResponseStream());
                string jResult = sr.ReadToEnd();
                sr.Close();
                wr.GetResponse().Close();

                JObject o = JObject.Parse(jResult);

                int iCountImages = 0;
                int iCountVideos = 0;
                for (int i = 0; i <= o["data"].Count() - 1; i++)
                {
                    if (o["data"][i]["type"].ToString() == "video")
                    {
                        iCountVideos++;
                    }
                    else
                    {
                        iCountImages++;
                        string url = o["data"][i]["images"]["standard_resolution"]["url"].ToString().Trim('"').Trim();
                        DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["data"][i]["created_time"].ToString()));


                    }
                }
                // Each next page is fetched from next_url, trimmed of quotes and spaces, until a
                // response has no next_url. No pause flag is checked during this count.
                while (o["pagination"]["next_url"] != null)
                {
                    wr = (HttpWebRequest)WebRequest.Create(new Uri(o["pagination"]["next_url"].ToString().Trim('"').Trim()));

                    sr = new StreamReader(wr.GetResponse().GetResponseStream());
                    jResult = sr.ReadToEnd();
                    sr.Close();
                    wr.GetResponse().Close();

                    o = JObject.Parse(jResult);
                    for (int i = 0; i <= o["data"].Count() - 1; i++)
                    {
                        if (o["data"][i]["type"].ToString() == "video")
                        {
                            iCountVideos++;
                        }
                        else
                        {
                            iCountImages++;
                        } 
                    }
                }
                // The key is fixed, so after a successful call the dictionary holds exactly one
                // entry.
                tc.dictlAlbumsMigrate.Add("Default Album", iCountImages.ToString() + " photos, " + iCountVideos.ToString() + " videos"); 
            }
            catch (Exception ex) {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }
        /// <summary>
        /// Clears tc.liPhotos and tc.liVideos, then walks every page of the user's recent Instagram
        /// media. For each item it passes the standard-resolution URL, id, file name and creation
        /// time to insertHttpUrlInDb with migrateDedupe. Videos take their URL from the videos
        /// block and all other items from images. There is no per-item catch, so one bad item ends
        /// the whole scan, and the error is logged and rethrown.
        /// </summary>
        private static void loadInstagramPhotoHttpUrls(TokenCl tc, string migrateDedupe = "")
        {
            try
            {
                tc.liPhotos.Clear();
                tc.liVideos.Clear();

                HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(new Uri("https://api.instagram.com/v1/users/self/media/recent?access_token=" + tc.auth_Token));
                StreamReader sr = new StreamReader(wr.GetResponse().GetResponseStream());
                string jResult = sr.ReadToEnd();
                sr.Close();
                wr.GetResponse().Close();

                JObject o = JObject.Parse(jResult);
                for (int i = 0; i <= o["data"].Count() - 1; i++)
                {
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        return;
                    }
                    // In "MIGRATE" mode, pauseMigrate stops the scan; in every other mode,
                    // including the default empty string, pauseDedupe does. pauseUpload stops any
                    // mode.
                    if (migrateDedupe == "MIGRATE")
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                        {
                            return;
                        }
                    }

                    if (o["data"][i]["type"].ToString() == "video")
                    {
                        string url = o["data"][i]["videos"]["standard_resolution"]["url"].ToString().Trim('"').Trim();
                        // created_time holds Unix seconds and is converted from the 1970 epoch, as
                        // in the Foursquare scan.
                        DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["data"][i]["created_time"].ToString()));
                        insertHttpUrlInDb(url, tc, o["data"][i]["id"].ToString(), "instagram", "instagram", url.Split('/')[url.Split('/').Length - 1], dtPhotoCreation, migrateDedupe);
                    }
                    else
                    {
                        string url = o["data"][i]["images"]["standard_resolution"]["url"].ToString().Trim('"').Trim();
                        DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["data"][i]["created_time"].ToString()));
                        insertHttpUrlInDb(url, tc, o["data"][i]["id"].ToString(), "instagram", "instagram", url.Split('/')[url.Split('/').Length - 1], dtPhotoCreation, migrateDedupe);
                    }
                }
                // The same pause checks run before each next page is fetched and before each item
                // on it, so a pause takes effect within one item.
                while (o["pagination"]["next_url"] != null)
                {
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        return;
                    }
                    if (migrateDedupe == "MIGRATE")
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                        {
                            return;
                        }
                    }
                    wr = (HttpWebRequest)WebRequest.Create(new Uri(o["pagination"]["next_url"].ToString().Trim('"').Trim()));

                    sr = new StreamReader(wr.GetResponse().GetResponseStream());
                    jResult = sr.ReadToEnd();
                    sr.Close();
                    wr.GetResponse().Close();

                    o = JObject.Parse(jResult);
                    for (int i = 0; i <= o["data"].Count() - 1; i++)
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseUpload)
                        {
                            return;
                        }
                        if (migrateDedupe == "MIGRATE")
                        {
                            if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                            {
                                return;
                            }
                        }

                        if (o["data"][i]["type"].ToString() == "video")
                        {
                            string url = o["data"][i]["videos"]["standard_resolution"]["url"].ToString().Trim('"').Trim();
                            DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["data"][i]["created_time"].ToString()));
                            insertHttpUrlInDb(url, tc, o["data"][i]["id"].ToString(), "instagram", "instagram", url.Split('/')[url.Split('/').Length - 1], dtPhotoCreation, migrateDedupe);
                        }
                        else {
                            string url = o["data"][i]["images"]["standard_resolution"]["url"].ToString().Trim('"').Trim();
                            DateTime dtPhotoCreation = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(o["data"][i]["created_time"].ToString()));
                            insertHttpUrlInDb(url, tc, o["data"][i]["id"].ToString(), "instagram", "instagram", url.Split('/')[url.Split('/').Length - 1], dtPhotoCreation, migrateDedupe);
                        }
                    }

                }
            }
            catch (Exception ex) {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }

        }

        private static string uploadInstagramPhoto(TokenCl tc, pbmFiles pbmFile)
        {
            return "";
        }

        /// <summary>
        /// Validates the Instagram token by reading the users/self profile. userName comes from
        /// data.username and userId from data.id, with double quotes turned into spaces and
        /// trimmed. A failed request or a missing field marks the token expired, logs and rethrows.
        /// </summary>
        private static bool validateInstagram(TokenCl tc)
        {
            try
            {
                HttpWebRequest wr = (HttpWebRequest)
                    WebRequest.Create(new
                    Uri(" https://api.instagram.com/v1/users/self/?access_token=" + tc.auth_Token));

                StreamReader sr = new StreamReader(wr.GetResponse().GetResponseStream());
                string jResult = sr.ReadToEnd();
                sr.Close();

                JObject a = JObject.Parse(jResult);
                tc.userName = a["data"]["username"].ToString().Replace('"', ' ').Trim();
                tc.userId = a["data"]["id"].ToString().Replace('"', ' ').Trim();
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

        /// <summary>
        /// Recursively maps every folder below the folder Id into tc.dictlAlbums, keyed by the
        /// upper-cased slash path that starts from pnm, with the folder id as the value. For
        /// example, pnm "TRIPS" and a child folder "Rome" give the key "TRIPS/ROME", and the walk
        /// then descends with pnm "TRIPS/Rome". Each child needs an extra Files.Get to learn its
        /// MIME type. Child pages are followed until NextPageToken is empty, and fetch errors are
        /// not caught here, so they reach the caller.
        /// </summary>
        public static void getFilesByParrentId(string Id, string pnm, TokenCl tc)
        {
            
                ChildrenResource.ListRequest request = staticGlobalConst1.googleDs.Children.List(Id);
                // The token is set on each request rather than on the shared service; every Drive
                // call in this class authenticates this way.
                request.Oauth_token = tc.auth_Token;
                do
                {
                    var children = request.Fetch();
                    foreach (var child in children.Items)
                    {
                        var gfile = staticGlobalConst1.googleDs.Files.Get(child.Id).Fetch();
                        if (gfile.MimeType.ToString() == "application/vnd.google-apps.folder")
                        {
                            if (gfile != null)
                            {
                                Console.WriteLine(gfile.Title + " AND " + gfile.MimeType);
                                try
                                {
                                    // Dictionary.Add throws on a key already present, for example
                                    // sibling folders whose titles match ignoring case. The empty
                                    // catch keeps the first id, and the walk below still descends
                                    // into the repeated folder.
                                    tc.dictlAlbums.Add((pnm + "/" + gfile.Title).ToUpper(), gfile.Id);
                                }
                                catch (Exception ex)
                                {

                                }
                                getFilesByParrentId(gfile.Id, pnm + "/" + gfile.Title, tc);
                            }
                        }
                    }
                    request.PageToken = children.NextPageToken;
                }
                while (!String.IsNullOrEmpty(request.PageToken));
              

        }



        /// <summary>
        /// Exchanges a refresh token at Google's OAuth2 token endpoint for a new access token,
        /// stores it in tc.auth_Token and returns the raw JSON response. GOOGLEDRIVE accounts use
        /// the Drive client id and secret; every other account type uses the Picasa key and secret,
        /// because a refresh token only works with the client it was issued to. An HTTP error from
        /// UploadValues throws a WebException, and a response without access_token throws when
        /// ToString is called on the missing value.
        /// </summary>
        public static string refreshAccessToken(string refreshToken, TokenCl tc)
        {
            string responseStr = null;
            byte[] result = null;
            if (tc.accountType == "GOOGLEDRIVE")
            {
                using (WebClient webClient = new WebClient())
                {
                     result = webClient.UploadValues("https://accounts.google.com/o/oauth2/token",
                    new System.Collections.Specialized.NameValueCollection()
                    {
                        {"client_id",staticGlobalConst1.GoolgeDrive_CLIENT_ID},
                        {"client_secret",staticGlobalConst1.GoolgeDrive_CLIENT_SECRET},
                        {"refresh_token",refreshToken},
                        {"grant_type","refresh_token"},
                    });

                     string response = System.Text.Encoding.Default.GetString(result);
                    //if not error occurs it will return auth access token in below line
                     JObject a = JObject.Parse(response);
                     tc.auth_Token = a["access_token"].ToString();
                     responseStr = response;
                }
            }
            else
            {
                using (WebClient webClient = new WebClient())
                {
                    result = webClient.UploadValues("https://accounts.google.com/o/oauth2/token",
                   new System.Collections.Specialized.NameValueCollection()
                    {
                        {"client_id",staticGlobalConst1.Picasa_CONSUMER_KEY},
                        {"client_secret",staticGlobalConst1.Picasa_CONSUMER_SECRET},
                        {"refresh_token",refreshToken},
                        {"grant_type","refresh_token"},
                    });

                    string response = System.Text.Encoding.Default.GetString(result);
                    //if not error occurs it will return auth access token in below line
                    JObject a = JObject.Parse(response);
                    tc.auth_Token = a["access_token"].ToString();
                    responseStr = response;
                }
            }
            return responseStr;
        }

        /// <summary>
        /// Makes sure every folder on pbmFile.fullPathForUploadGdrive1 exists in Drive, creating
        /// missing levels from the top down; the albumName argument is replaced by that path. For
        /// "A/B/C" it checks "A", then "A/B", then "A/B/C". Any error is printed to the console and
        /// swallowed, so the levels after the failing one are not created.
        /// </summary>
        private static void createGoogleDriveAlbumNew(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            // Shares its lock with loadGoogleDriveAlbumClass. The nested calls to that method
            // re-enter the same lock on the same thread, which Monitor allows, so they do not
            // deadlock.
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    albumName = pbmFile.fullPathForUploadGdrive1;
                    string[] hierachy = albumName.Split('/');
                    string strcurpath = "";

                    for (int i = 0; i < hierachy.Count(); i++)
                    {
                        strcurpath = strcurpath + hierachy[i] + "/";
                        if (!checkFolderExistsNewWOPbmFile(tc, strcurpath.TrimEnd('/'), true))
                        {
                            // The top level is created with no parent set, so Drive places it
                            // directly in My Drive's root.
                            if (i == 0)
                            {
                                File body = new File();
                                body.Title = hierachy[i];
                                body.Description = "DravoTia created folder";
                                body.MimeType = "application/vnd.google-apps.folder";

                                FilesResource.InsertRequest request = staticGlobalConst1.googleDs.Files.Insert(body);
                                request.Oauth_token = tc.auth_Token;
                                request.Fetch();
                                // Reloads tc.objAlbums after each creation, so the album list
                                // includes the new folder before the next level is checked.
                                loadGoogleDriveAlbumClass(tc);
                            }
                            else
                            {
                                // The parent path drops the last segment. For i = 2 on "A/B/C/",
                                // the trimmed "A/B/C" has its last '/' at index 3, giving "A/B".
                                // If no id comes back, the folder is created without a parent, in
                                // the root.
                                string strAlbumId = getFolderIdofAlbum(tc, strcurpath.Substring(0, strcurpath.TrimEnd('/').LastIndexOf('/')), false);
                                File body = new File();
                                body.Title = hierachy[i];
                                body.Description = "DravoTia created folder";
                                body.MimeType = "application/vnd.google-apps.folder";
                                if (!string.IsNullOrEmpty(strAlbumId))
                                {
                                    ParentReference pr = new ParentReference()
                                    {
                                        Id = strAlbumId
                                    };

                                    body.Parents = new List<ParentReference>() { pr };
                                }

                                FilesResource.InsertRequest request = staticGlobalConst1.googleDs.Files.Insert(body);
                                request.Oauth_token = tc.auth_Token;
                                request.Fetch();
                                loadGoogleDriveAlbumClass(tc);
                            }
                        }
                    }

                }
                catch (Exception ex)

                {
                    Console.WriteLine(ex.ToString());

                }
            }
        }

        /// <summary>
        /// Builds an album's full folder path by walking upward. It starts with the album's own
        /// name, then repeatedly adds the name of the id held in parrentStraight and moves to that
        /// id's parent, stopping when the id is not a key of diChildParent. The names are appended
        /// to al.albumPath top-down and returned in coll bottom-up. For example, album "C" whose
        /// albumPathStraight is B's id, with B under A and A under an unlisted root, gives coll [C,
        /// B, A] and albumPath A, B, C.
        /// </summary>
        private static ArrayList getPathofGdrive(pbmAlbums al, Dictionary<string, string> diIdName, Dictionary<string, string> diChildParent)
        {
           
            string albumNameStraight = al.albumName;
            string parrentStraight = al.albumPathStraight;

            ArrayList coll = new ArrayList();
           
            coll.Add(al.albumName);

            // The diIdName lookup cannot miss here, because loadGoogleDriveAlbumClass adds each id
            // to the id-name map before its child-parent entry. Every key of diChildParent is
            // therefore also a key of diIdName.
            while (diChildParent.ContainsKey(parrentStraight))
            {
                coll.Add(diIdName[parrentStraight]);
                parrentStraight = diChildParent[parrentStraight];
            }

            for (int i = coll.Count - 1; i >= 0; i--)
            {
                al.albumPath.Add(coll[i]);
            }

            return coll;
        }

        /// <summary>
        /// Replaces the shared staticGlobalConst1.googleDs, which every Drive call in this class
        /// uses, with a fresh DriveService. A construction failure is swallowed and leaves the
        /// previous instance in place.
        /// </summary>
        private static void initializeGoogleDriveTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                staticGlobalConst1.googleDs = new DriveService();
            }
            catch (Exception ex)
            {

            }
        }

        private static void loadGoogleDriveAlbum(TokenCl tc)
        {
            loadGoogleDriveAlbumNew(tc);
          
        }

        /// <summary>
        /// Rebuilds tc.objAlbums from a listing of all Drive folders, up to 1000 per page. Each
        /// folder becomes a pbmAlbums with its first parent, and getPathofGdrive derives its full
        /// path. Folders whose top path element is "Google Photos" are left out, and the progress
        /// counter advances only for albums kept.
        /// </summary>
        private static void loadGoogleDriveAlbumClass(TokenCl tc)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                tc.objAlbums.Clear();
                Dictionary<string, string> dictIdNCap = new Dictionary<string, string>();
                Dictionary<string, string> dictChildParent = new Dictionary<string, string>();
                ArrayList arAlbums = new ArrayList();

                List<Google.Apis.Drive.v2.Data.File> liFiles = new List<Google.Apis.Drive.v2.Data.File>();
                FilesResource.ListRequest request = staticGlobalConst1.googleDs.Files.List();
                request.Oauth_token = tc.auth_Token;

                // The Q filter already restricts the listing to folders; the MIME check below
                // repeats that test for each item.
                request.MaxResults = 1000;
                request.Q = "mimeType = 'application/vnd.google-apps.folder'";


                do
                {
                    try
                    {
                        Google.Apis.Drive.v2.Data.FileList files = request.Fetch();

                        for (int i = 0; i < files.Items.Count; i++)
                        {
                            try
                            {
                                Google.Apis.Drive.v2.Data.File f = files.Items[i];

                                if (f.MimeType.ToString() == "application/vnd.google-apps.folder")
                                {
                                    dictIdNCap.Add(f.Id, f.Title);
                                    // Only the first parent is used. A folder with no parents
                                    // throws, and the empty catch then skips only that
                                    // folder.
                                    arAlbums.Add(new pbmAlbums(f.Title.ToString(), f.Id.ToString(), f.Parents[0].Id, f.Parents[0].IsRoot.ToString(), false, ""));
                                    dictChildParent.Add((f.Id).ToString(), (f.Parents[0].Id.ToString()));
                                }

                            }
                            catch (Exception ex1)
                            {


                            }
                        }
                        liFiles.AddRange(files.Items);

                        request.PageToken = files.NextPageToken;
                    }
                    catch (Exception ex)
                    {

                        // A failed Fetch clears the page token, which ends the loop and keeps the
                        // folders read so far.
                        request.PageToken = null;
                    }
                }
                while (!String.IsNullOrEmpty(request.PageToken));



                int iCount = 1;
                int iCountTotal = arAlbums.Count;
                  
                foreach (pbmAlbums al in arAlbums)
                {
                    getPathofGdrive(al, dictIdNCap, dictChildParent);

                    // albumPath[0] is the top-most ancestor reachable through the folder map, so
                    // this drops "Google Photos" itself and every folder beneath it.
                    if (al.albumPath[0].ToString() != "Google Photos")
                    {
                        tc.objAlbums.Add(al);
                        staticGlobalConst1.updateMessageForActivity("[" + al.albumName + "] album found in " + tc.accountType + ". [" + iCount + " of " + iCountTotal.ToString() + "]");
                        iCount++;
                    }
                }

                

            }
        }

        /// <summary>
        /// Rebuilds tc.dictlAlbums as an upper-cased folder path → folder id map, for ADVANCED and
        /// ELITE subscribers only. Other subscribers get no change, not even the clears. The method
        /// lists all folders but starts only from those whose first parent is the root; it adds
        /// each top folder and walks its subfolders through getFilesByParrentId, so deeper folders
        /// are reached only through that walk. tc.dictlAlbumsNonCap is cleared but not refilled
        /// here.
        /// </summary>
        private static void loadGoogleDriveAlbumNew(TokenCl tc)
        {
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ADVANCED || staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
               
                Dictionary<string, string> dictIdNCap = new Dictionary<string, string>();
                tc.dictlAlbums.Clear();
                tc.dictlAlbumsNonCap.Clear();
                List<Google.Apis.Drive.v2.Data.File> liFiles = new List<Google.Apis.Drive.v2.Data.File>();
                FilesResource.ListRequest request = staticGlobalConst1.googleDs.Files.List();
                request.Oauth_token = tc.auth_Token;

                request.MaxResults = 1000;
                request.Q = "mimeType = 'application/vnd.google-apps.folder'";


                do
                {
                    try
                    {
                        Google.Apis.Drive.v2.Data.FileList files = request.Fetch();

                   
                        try {
                            for (int i = 0; i < files.Items.Count; i++)
                            {
                                Google.Apis.Drive.v2.Data.File f = files.Items[i];
                                int iwow = 0;
                                int iwowRoot = 0;
                                if (f.MimeType.ToString() == "application/vnd.google-apps.folder")
                                {
                                    iwow++;
                                    // Folders with no parents, or whose first parent is not the
                                    // root, are passed over at this level.
                                    if (f.Parents != null && f.Parents.Count > 0 && f.Parents[0].IsRoot.ToString().ToUpper().Equals("TRUE") == true)
                                    {
                                        iwowRoot++;
                                        // When top folders have titles that match ignoring case,
                                        // only the first one listed is kept, and the later one's
                                        // subfolders are not walked.
                                        if (!tc.dictlAlbums.ContainsKey(f.Title.ToString().ToUpper()))
                                        {
                                            tc.dictlAlbums.Add(f.Title.ToUpper(), f.Id);
                                            // The "Google Photos" top folder is recorded, but its
                                            // subfolders are not walked. An error in one subtree
                                            // walk is printed, and the loop moves on to the next
                                            // folder.
                                            if (f.Title != "Google Photos")
                                            {
                                                try
                                                {
                                                    getFilesByParrentId(f.Id, f.Title.ToUpper(), tc);
                                                }
                                                catch (Exception ex2)
                                                {
                                                    Console.WriteLine("An error occurred: " + ex2.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                               
                            }
                        }
                        catch (Exception ex1)
                        {
                    

                        }
                        // An error inside the item loop abandons the rest of that page, but paging
                        // still continues from the token below; only a failed Fetch ends the
                        // listing.
                        liFiles.AddRange(files.Items);

                        request.PageToken = files.NextPageToken;
                    }
                    catch (Exception ex)
                    {

                        Console.WriteLine("An error occurred: " + ex.Message);
                        request.PageToken = null;
                    }
                }
                while (!String.IsNullOrEmpty(request.PageToken));

            }
        }

        private static void loadGoogleDrivePhotoHttpUrls(TokenCl tc, string migrateDedupe = "")
        {
        }
    }
}
