/*
 * Turns photo-service feeds and album listings into in-memory album tables and photo database
 * rows, refreshes OAuth access tokens, creates albums, and deduplicates photos. Feed JSON with a
 * "feed" root goes through the Load* parsers. LoadJsonM and loadGooglePhotosAlbumNew fill the
 * TokenCl name-to-id tables, and LoadhttpJson reads those tables to name each photo's album, so
 * they must be loaded first. The album loaders page through the Photos Library REST API using
 * tc.auth_Token. Deduplication needs initializePicasaTokenReqBeforeValidateEtc to set the shared
 * staticGlobalConst1.service before dedupePicasaActual queries and deletes entries through it. The
 * pause flags on staticGlobalConst1.pbmUserObj are read and set here to stop feed processing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;
using System.Xml.XPath;
using Google.Apis.Drive.v2.Data;
using System.Security;
using Google.GData.Photos;
using Google.GData.Client;
using Google.Apis.Drive.v2;
using UploadType = Google.Apis.Drive.v2.FilesResource.InsertMediaUpload;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        /// <summary>
        /// Parses one feed page of photos and hands each photo to insertHttpUrlInDb with its album
        /// id, album name, title, original timestamp and, for multi-entry feeds, a checksum and an
        /// original URL. Any exception, including one from a single malformed entry, is printed and
        /// swallowed, which also ends processing of the remaining entries on this page.
        /// </summary>
        public static void LoadhttpJson(string res, TokenCl tc, string migrateDedupe)
        {
            try
            {
                var fe = JObject.Parse(res);
                // The "feed" node is re-parsed from its text, so every path below is resolved
                // relative to that node.
                var json = JObject.Parse(fe["feed"].ToString());
                var outerArray = new JArray();
                JToken entryjArray;

                // A feed with exactly one photo gives "entry" as an object rather than an array,
                // and Children() on an object would yield its properties, so that case is handled
                // on its own. If "entry" is missing, SelectToken returns null and GetType throws
                // into the outer catch.
                if (json.SelectToken("entry").GetType().FullName == "Newtonsoft.Json.Linq.JObject") //single token
                {
                    Console.WriteLine("Single Token");
                    entryjArray = json.SelectToken("entry");

                    // Any value other than "MIGRATE" is treated as a dedupe run. Returning here
                    // stores nothing from this page.
                    if (migrateDedupe == "MIGRATE")
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseDedupe == true)
                        {
                            return;
                        }
                    }

                    String albumId = entryjArray["gphoto:albumid"].ToString();
                    // Searches the non-capitalised album table for the first album whose stored id
                    // contains albumId. With no match, FirstOrDefault returns a default pair, so
                    // albumName is null.
                    String albumName =
                        tc.dictlAlbumsNonCap.FirstOrDefault(x => x.Value.Contains(albumId))
                            .Key;
                    // The timestamp is in milliseconds since the Unix epoch, and dividing by 1000
                    // gives seconds. For example, 86400000 becomes 86400 seconds, one day after
                    // the epoch. The resulting DateTime has an unspecified Kind.
                    DateTime origDate = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(entryjArray["gphoto:timestamp"].Value<double>()) / 1000);
                    // The single-entry path passes an empty checksum and an empty original URL.
                    insertHttpUrlInDb(entryjArray["content"]["@src"].ToString(), tc, entryjArray["gphoto:id"].ToString(), albumId, albumName, entryjArray["title"].ToString(), origDate, migrateDedupe, "", "");
                }
                else
                {
                    // Same pause check as the single-entry branch, made once before looping over
                    // all entries.
                    if (migrateDedupe == "MIGRATE")
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (staticGlobalConst1.pbmUserObj.pauseDedupe == true)
                        {
                            return;
                        }
                    }

                    foreach (JToken jArray in json.SelectToken("entry").Children())
                    {

                        String albumId = jArray["gphoto:albumid"].ToString();

                        String checksum = "";
                        try
                        {
                            // Derives the checksum by slicing the serialized "content" text: the
                            // part after the first '@', then the part after the first '/', with
                            // line breaks removed, cut at the first comma and then at the first
                            // double quote. If any split yields too few parts, the index throws,
                            // the catch leaves checksum empty, and the entry is still inserted.
                            checksum = jArray["content"].ToString().Split('@')[1].Split('/')[1].ToString().Replace("\r", "").Replace("\n", "").Split(',')[0].Split('"')[0];
                        }
                        catch (Exception exg1) { }


                        // Same album-name lookup as the single-entry branch, with a null name when
                        // no album id matches.
                        String albumName =
                            tc.dictlAlbumsNonCap.FirstOrDefault(x => x.Value.Contains(albumId))
                                .Key;
                        DateTime origDate = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(jArray["gphoto:timestamp"].Value<double>()) / 1000);

                        int countOfMediaContent = 0;

                        //check total count of jtoken media:content jobject. If it is > 1 then it has orig url.
                        //if not it only has one source i.e. https url
                        foreach (var jj in jArray["media:group"]["media:content"])
                        {
                            if (jj.ToString().Contains("url"))
                            {
                                countOfMediaContent++;
                            }
                        }

                        if (countOfMediaContent == 1)
                        {
                            // With one URL-bearing item, no original URL is passed.
                            insertHttpUrlInDb(jArray["content"]["@src"].ToString(), tc, jArray["gphoto:id"].ToString(), albumId, albumName, jArray["title"].ToString(), origDate, migrateDedupe, checksum, "");
                        }
                        else
                        {
                            // With zero or several URL-bearing items, the "@url" of the last
                            // media:content item is passed as the original URL, taken at index
                            // Count() - 1.
                            insertHttpUrlInDb(jArray["content"]["@src"].ToString(), tc, jArray["gphoto:id"].ToString(), albumId, albumName, jArray["title"].ToString(), origDate, migrateDedupe, checksum, jArray["media:group"]["media:content"][Convert.ToInt32(jArray["media:group"]["media:content"].Count() - 1)]["@url"].ToString());
                        }
                    }
                }
            }
            catch (Exception exg)
            {
                Console.WriteLine(exg);
            }
        }

        /// <summary>
        /// Appends one pbmAlbums per feed entry to tc.objAlbums without clearing it first, and
        /// posts a progress message for each. Unlike the other parsers this has no try block, so
        /// parse errors reach the caller.
        /// </summary>
        public static void LoadJson(string res, TokenCl tc)
        {
            var fe = JObject.Parse(res);
            var json = JObject.Parse(fe["feed"].ToString());
            var outerArray = new JArray();

            // Starts at 1 so the first message reads "1 of N".
            int countalbums = 1;
            // A feed with no "entry" counts as zero albums, and the check below skips the loop.
            int totalAlbums = json.SelectToken("entry") != null ? json.SelectToken("entry").Children().Count() : 0;

            if (json.SelectToken("entry") != null)
            {
                foreach (JToken jArray in json.SelectToken("entry").Children())
                {
                    String name = jArray["title"].ToString();
                    String id = jArray["gphoto:id"].ToString();
                    var jal = new pbmAlbums(name, id, "", "True", false, "");
                    // The album path holds only the title, one level deep.
                    jal.albumPath.Add(name);
                    tc.objAlbums.Add(jal);
                    staticGlobalConst1.updateMessageForActivity("[" + jal.albumName + "] album found in " + tc.accountType + ". [" + countalbums + " of " + totalAlbums + "]");
                    countalbums++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the two album lookup tables: dictlAlbums is keyed by the upper-cased title and
        /// dictlAlbumsNonCap by the title as given, and both map to the album id. Both are cleared
        /// first, so a parse failure leaves them empty or partly filled, and the error is only
        /// printed.
        /// </summary>
        public static void LoadJsonM(string res, TokenCl tc)
        {
            try
            {
                tc.dictlAlbums.Clear();
                tc.dictlAlbumsNonCap.Clear();


                var fe = JObject.Parse(res);
                var json = JObject.Parse(fe["feed"].ToString());
                var outerArray = new JArray();

                foreach (JToken jArray in json.SelectToken("entry").Children())
                {
                    String name = jArray["title"].ToString();
                    String id = jArray["gphoto:id"].ToString();

                    // Both tables always gain an entry together, so checking the upper-cased key
                    // also keeps the non-capitalised table free of duplicate keys. Titles that
                    // differ only in case, such as "Trip" and "TRIP", keep only the first album in
                    // both tables.
                    if (!tc.dictlAlbums.ContainsKey(name.ToUpper()))
                    {
                        tc.dictlAlbums.Add(name.ToUpper(), id);
                        tc.dictlAlbumsNonCap.Add(name, id);
                    }
                    else
                    {
                        Console.WriteLine("title already exist");
                    }
                }
            }
            catch (Exception exg)
            {
                Console.WriteLine(exg);
            }
        }

        /// <summary>
        /// Rebuilds dictlAlbumsMigrate as title to a display string such as "12 photos". For exact
        /// duplicate titles the first entry wins. Errors are printed and leave the table partly
        /// filled.
        /// </summary>
        public static void LoadJsonMigrate(string res, TokenCl tc)
        {
            try
            {
                tc.dictlAlbumsMigrate.Clear();

                var fe = JObject.Parse(res);
                var json = JObject.Parse(fe["feed"].ToString());
                var outerArray = new JArray();

                foreach (JToken jArray in json.SelectToken("entry").Children())
                {
                    String name = jArray["title"].ToString();
                    String id = jArray["gphoto:id"].ToString();

                    if (!tc.dictlAlbumsMigrate.ContainsKey(name))
                    {
                        tc.dictlAlbumsMigrate.Add(name, jArray["gphoto:numphotos"].ToString() + " photos");
                    }
                }
            }
            catch (Exception exg)
            {
                Console.WriteLine(exg);
            }
        }

        /// <summary>
        /// Returns the photo count of the first entry whose title equals albumNameA exactly
        /// (case-sensitive). It returns 0 when no title matches and also on any parse or conversion
        /// failure, so a 0 does not tell these cases apart.
        /// </summary>
        public static int LoadJsonMigrateCount(string res, TokenCl tc, string albumNameA)
        {
            try
            {
                var fe = JObject.Parse(res);
                var json = JObject.Parse(fe["feed"].ToString());
                var outerArray = new JArray();

                foreach (JToken jArray in json.SelectToken("entry").Children())
                {
                    String name = jArray["title"].ToString();

                    if (albumNameA == name)
                    {
                        return Convert.ToInt32(jArray["gphoto:numphotos"].ToString());
                    }
                }

                return 0;
            }
            catch (Exception exg)
            {
                return 0;
            }
        }

        /// <summary>
        /// Exchanges a refresh token for a new access token at the OAuth token endpoint. The client
        /// credentials are chosen by tc.accountType. The new access_token is stored in
        /// tc.auth_Token and the raw JSON reply is returned. HTTP failures surface as WebException
        /// from UploadValues.
        /// </summary>
        public static String refreshAccessTokenNew(String refreshToken, TokenCl tc)
        {
            using (WebClient wb = new WebClient())
            {
                byte[] response = null;

                if (tc.accountType == "GOOGLEPHOTOS")
                {
                    response = wb.UploadValues("https://www.googleapis.com/oauth2/v3/token", new NameValueCollection() {
                                                        {"client_id", staticGlobalConst1.Picasa_CONSUMER_KEY},
                                                        {"client_secret", staticGlobalConst1.Picasa_CONSUMER_SECRET },
                                                        {"refresh_token", refreshToken},
                                                        {"grant_type", "refresh_token" }
                                               });
                }
                else if (tc.accountType == "GOOGLEDRIVE")
                {
                    response = wb.UploadValues("https://www.googleapis.com/oauth2/v3/token", new NameValueCollection() {
                                                        {"client_id", staticGlobalConst1.GoolgeDrive_CLIENT_ID},
                                                        {"client_secret", staticGlobalConst1.GoolgeDrive_CLIENT_SECRET },
                                                        {"refresh_token", refreshToken},
                                                        {"grant_type", "refresh_token" }
                                               });
                }

                // The reply bytes are decoded with the system default encoding before being parsed
                // as JSON.
                string result = System.Text.Encoding.Default.GetString(response);
                JObject mResult = JObject.Parse(result);

                // A reply without access_token throws a NullReferenceException here, and
                // tc.auth_Token is then left unchanged.
                tc.auth_Token = mResult["access_token"].ToString();

                return result;
            }
        }

        /// <summary>
        /// Obtains fresh token values through GetAuthenticatorFromStateRefreshNew, then writes the
        /// token and refresh ticket to the remote account table with a conditional PUT. Failures
        /// are logged to two sinks and rethrown, so callers see every error.
        /// </summary>
        public static void refreshPicasaAccessTokenNew(TokenCl tc)
        {
            try
            {
                GetAuthenticatorFromStateRefreshNew(null, tc);

                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Builds a SET list plus a WHERE clause that limits the update to this account
                // type and user. Each value is escaped by sqlStringLiteralBody before being placed
                // inside single quotes.
                string jString = "auth_token ='" + sqlStringLiteralBody(tc.auth_Token) + "'," + " auth_secret_ticket_refresh='" + sqlStringLiteralBody(tc.auth_Secret_ticket_refresh) + "' WHERE account_type='" + sqlStringLiteralBody(tc.accountType) + "' AND user_id='" + sqlStringLiteralBody(tc.userId) + "'";
                dict.Add("jsonformation", jString);

                string airtableUpdate = JsonConvert.SerializeObject(dict, Formatting.Indented); ;

                var jPutTokenRefresh = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", airtableUpdate);
                // Parsing the reply makes a non-JSON response throw into the catch below, which
                // logs and rethrows it.
                var jPutTokenRefreshObj = JObject.Parse(jPutTokenRefresh);
            }
            catch (Exception exg)
            {
                //Get Stack Trace.
                utilityFn.pushExeptionDataToLogentires(exg.Message.ToString() + " > " + exg.ToString() + " > " + exg.StackTrace.ToString(), exg);
                pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, exg.Message.ToString() + " > " + exg.ToString() + " > " + exg.StackTrace.ToString());

                throw (exg);
            }
        }

        public static void TraceService(string content)
        {
        }

        /// <summary>
        /// Creates an album titled with pbmFile.fullPathForUploadPicasa1 through the Photos Library
        /// API, then reloads tc.objAlbums. The albumName argument is overwritten before use. A 429
        /// reply pauses the photo, video and migrate work; any other error is swallowed.
        /// </summary>
        private static void createPicasaAlbumNew(TokenCl tc, String albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            try
            {
                albumName = pbmFile.fullPathForUploadPicasa1;

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums/");
                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";
                webRequest.Headers.Add("Authorization", "Bearer " + tc.auth_Token);
                using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    // The anonymous object serializes to {"album":{"title":...}}, and JsonConvert
                    // escapes any quotes in the title.
                    string json = JsonConvert.SerializeObject(new { album = new { title = albumName } });

                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                // The reply is read and discarded. The new album's id is not parsed from it but
                // comes from reloading the album list below.
                var httpResponse = (HttpWebResponse)webRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();
                }

                loadPicasaAlbumClass(tc);
            }
            catch (Exception exg)
            {
                // Rate limiting is detected by the WebException message text. Setting pauseMigrate
                // also makes LoadhttpJson return without storing anything on later calls.
                if (exg.Message.Contains("The remote server returned an error: (429) Too Many Requests."))
                {
                    TraceService("The remote server returned an error: (429) Too Many Requests. >> " + DateTime.Now);
                    staticGlobalConst1.pbmUserObj.pausePhoto = true;
                    staticGlobalConst1.pbmUserObj.pauseVideo = true;
                    staticGlobalConst1.pbmUserObj.pauseMigrate = true;

                    utilityFn.sendDataToNurture("", "ERROR429");
                }
            }
        }

        /// <summary>
        /// Renders a value as a SQL integer literal, or as NULL when it does not parse as a long.
        /// For example, "00042" becomes "42" and "12a" becomes "NULL", so "WHERE pbmHttpUrlId =
        /// NULL" then matches no row.
        /// </summary>
        private static string sqlIntegerLiteral(string value)
        {
            long parsed;
            return long.TryParse(value, out parsed) ? parsed.ToString() : "NULL";
        }

        /// <summary>
        /// Escapes text for use inside single quotes: backslashes are doubled and single quotes are
        /// doubled, so it's becomes it''s. Null stays null, which concatenates as an empty string.
        /// </summary>
        private static string sqlStringLiteralBody(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Removes one duplicate photo from the default Google Photos account, but only when that
        /// account's userId equals sourceActUserId. When dedupeDeleteUpload is off, the photo is
        /// uploaded first and deleted only if the upload succeeds. Each path that reaches a result
        /// marks the pbmHttpUrl row processed and copies it into pbmHttpUrlDeduped. The finally
        /// block always stamps timing and saves the file record in the background, even after an
        /// early return.
        /// </summary>
        private static void dedupePicasa(string photoId, string sourceActUserId, string pbmHttpUrlId, string albumId, pbmFiles pbmFileTemp)
        {
            var startTime = DateTime.Now;
            try
            {
                //we got the photo to delete now. 

                //check for source account
                var tc = utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS");
                // Returning here still runs the finally block, which queues the background save.
                if (tc == null) { return; }

                //account refresh, client id, etc. 
                initializePicasaTokenReqBeforeValidateEtc(tc);

                if (tc.userId == sourceActUserId)
                {
                    if (!staticGlobalConst1.pbmUserObj.dedupeDeleteUpload)
                    {
                        // uploadPhoto sets uploadStatusPassOrFail, which is checked next, so the
                        // photo is removed only when a copy was uploaded.
                        uploadPhoto(tc, pbmFileTemp);

                        if (pbmFileTemp.uploadStatusPassOrFail == true)
                        {
                            pbmFileTemp.responseString += " > upload selected, upload successful > ";

                            //photo upload was successful. So delete 
                            dedupePicasaActual(photoId, albumId, tc);

                            pbmFileTemp.responseString += " > delete successful > ";

                            //update dedupe
                            pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1' WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId));
                            // The row is copied after the update, so the archived copy already
                            // carries deDuped = '1' and dedupeProcessed = '1'.
                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId) + "" + "");
                        }
                        else
                        {
                            pbmFileTemp.responseString += " > upload not successful > ";

                            //update comments and processed
                            pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + pbmFileTemp.responseString.Replace("'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId));
                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId));


                            // Returns without deleting. The finally block still records the
                            // timing.
                            return;
                        }
                    }
                    else
                    {
                        pbmFileTemp.responseString += " > upload not selected > ";
                        dedupePicasaActual(photoId, albumId, tc);
                        pbmFileTemp.responseString += " > delete successful > ";

                        //update dedupe
                        pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId));

                        pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId) + "" + "");
                        updateDedupeCounter(pbmFileTemp);
                    }
                }
            }
            catch (Exception exg)
            {
                //update comments and processed
                pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + exg.Message.ToString().Replace("'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId));
                
                pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlIntegerLiteral(pbmHttpUrlId) + "" + "");


                // This marker text is what the finally block checks to set the failure status.
                pbmFileTemp.responseString = pbmFileTemp.responseString + " > delete not successful " + exg.ToString();

                //Get Stack Trace.
                utilityFn.pushExeptionDataToLogentires(exg.Message.ToString() + " > " + exg.ToString() + " > " + exg.StackTrace.ToString(), exg);

            }
            finally
            {
                try
                {
                    // Only the catch path appends "delete not successful", so only exceptions flip
                    // the status to failed here.
                    if (pbmFileTemp.responseString.Contains("delete not successful"))
                    {
                        pbmFileTemp.uploadStatusPassOrFail = false;
                    }

                    // Values are appended with a "> " separator, so repeated runs on the same file
                    // accumulate in one string.
                    pbmFileTemp.uploadEndTime = pbmFileTemp.uploadEndTime + DateTime.Now.ToString() + "> ";
                    pbmFileTemp.uploadDuration = pbmFileTemp.uploadDuration + DateTime.Now.Subtract(startTime).TotalSeconds.ToString() + "> ";

                    //update file contribution db with update
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += new DoWorkEventHandler(bgwSaveChecksumInfoLocalAndRemote_DoWork);
                    bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted);
                    bgw.RunWorkerAsync(pbmFileTemp);
                }
                catch (Exception exgInner)
                {

                }
            }
        }

        /// <summary>
        /// Lists every entry of one album through the shared GData service, which must already have
        /// been set up. Each entry whose id URI has photoId as its '/'-separated segment at index
        /// 10 is deleted. An id with fewer than 11 segments throws an IndexOutOfRangeException to
        /// the caller, and several matching entries are all deleted.
        /// </summary>
        private static void dedupePicasaActual(string photoId, string albumId, TokenCl tc)
        {
            var queryA = new PhotoQuery(PicasaQuery.CreatePicasaUri(tc.userId, albumId));
            var feed = (AtomFeed)staticGlobalConst1.service.Query(queryA);

            foreach (PicasaEntry pEntry in feed.Entries)
            {
                //record count starts with 0 for photoid therefore 10
                if (pEntry.Id.AbsoluteUri.Split('/')[10] == photoId)
                {
                    //got the photo to delete

                    Console.WriteLine(pEntry.Title.Text);
                    pEntry.Delete();
                }
            }
        }

        /// <summary>
        /// Builds OAuth parameters from the application consumer key and secret plus the account's
        /// token and secret. It then replaces the global request factory and PicasaService, so
        /// later GData calls use this account. Errors are logged and rethrown.
        /// </summary>
        private static void initializePicasaTokenReqBeforeValidateEtc(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError == true)
                {
                    staticGlobalConst1.log.Info("entered picasa token initialization > " + utilityFn.getTokenDetailsToPrint(tc));
                }

                OAuthParameters parameters = new OAuthParameters
                {
                    ConsumerKey = staticGlobalConst1.Picasa_CONSUMER_KEY,
                    ConsumerSecret = staticGlobalConst1.Picasa_CONSUMER_SECRET,
                    Token = tc.auth_Token,
                    TokenSecret = tc.auth_Secret_ticket_refresh
                };

                staticGlobalConst1.requestFactory = new GOAuthRequestFactory("writely", "DravoTia", parameters);
                // The timeout is in milliseconds, so 3600000 is one hour.
                staticGlobalConst1.requestFactory.Timeout = 3600000;

                staticGlobalConst1.service = new PicasaService(staticGlobalConst1.requestFactory.ApplicationName);
                staticGlobalConst1.service.RequestFactory = staticGlobalConst1.requestFactory;
                // KeepAlive is set on the same factory object the service already holds, so it
                // takes effect for the service's requests.
                staticGlobalConst1.requestFactory.KeepAlive = false;
            }
            catch (Exception exg)
            {
                //Get Stack Trace.
                utilityFn.pushExeptionDataToLogentires(exg.Message.ToString() + " > " + exg.ToString() + " > " + exg.StackTrace.ToString(), exg);

                throw (exg);
            }
        }

        /// <summary>
        /// Rebuilds tc.objAlbums from the Photos Library album list, page by page, keeping only
        /// albums whose isWriteable value reads "true" in any case. An item that lacks a field
        /// throws inside its own try and is skipped. A failure on the first request is swallowed
        /// and leaves the list empty.
        /// </summary>
        private static void loadGooglePhotosAlbumClass(TokenCl tc)
        {
            try
            {
                tc.objAlbums.Clear();

                string albumid = string.Empty;

                // The access token travels as a query parameter rather than a header.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token);
                request.Method = "GET";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))

                {
                    var data = JObject.Parse(sr.ReadToEnd());

                    #region "1"
                    try
                    {
                        // Count() is taken again on each pass and on each progress message. The
                        // index i is zero-based, so the first message reads "0 of N".
                        for (int i = 0; i < data["albums"].Count(); i++)
                        {
                            try
                            {
                                String name = data["albums"][i]["title"].ToString();
                                String id = data["albums"][i]["id"].ToString();


                                if ((data["albums"][i]["isWriteable"].ToString()).ToUpper() == "TRUE")
                                {
                                    var jal = new pbmAlbums(name, id, "", "True", false, "");
                                    jal.albumPath.Add(name);
                                    tc.objAlbums.Add(jal);
                                    staticGlobalConst1.updateMessageForActivity("[" + jal.albumName + "] album found in Google Photos . [" + i + " of " + data["albums"].Count() + "]");
                                }
                            }
                            catch (Exception exg)
                            {
                            }
                        }
                    }
                    catch (Exception exg)
                    {
                    }
                    #endregion

                    //This loop goes through the remaining pages.
                    while (true)
                    {
                        try
                        {
                            // When a page has no nextPageToken, the indexer returns null and
                            // ToString throws; the catch below then breaks, ending the loop after
                            // the last page.
                            if (data["nextPageToken"].ToString() != "")
                            {
                                HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token + "&pageToken=" + data["nextPageToken"].ToString());
                                request1.Method = "GET";
                                using (HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse())

                                using (StreamReader sr1 = new StreamReader(response1.GetResponseStream()))

                                {
                                    // data is replaced by the new page, so the next pass reads
                                    // that page's token.
                                    data = JObject.Parse(sr1.ReadToEnd());
                                    #region "1"
                                    try
                                    {
                                        for (int i = 0; i < data["albums"].Count(); i++)
                                        {
                                            try
                                            {
                                                String name = data["albums"][i]["title"].ToString();
                                                String id = data["albums"][i]["id"].ToString();


                                                if ((data["albums"][i]["isWriteable"].ToString()).ToUpper() == "TRUE")
                                                {
                                                    var jal = new pbmAlbums(name, id, "", "True", false, "");
                                                    jal.albumPath.Add(name);
                                                    tc.objAlbums.Add(jal);
                                                    staticGlobalConst1.updateMessageForActivity("[" + jal.albumName + "] album found in Google Photos . [" + i + " of " + data["albums"].Count() + "]");
                                                }
                                            }
                                            catch (Exception exg)
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception exg)
                                    {
                                    }
                                    #endregion

                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception exg)
                        {
                            break;
                        }
                    }


                }//using httpresponse
            }
            catch (Exception exg)
            {

            }
        }

        /// <summary>
        /// Forwards unchanged to the Photos Library album loader.
        /// </summary>
        private static void loadPicasaAlbumClass(TokenCl tc)
        {
            loadGooglePhotosAlbumClass(tc);
        }

        /// <summary>
        /// Rebuilds the album lookup tables read by LoadhttpJson from every page of the Photos
        /// Library album list, with no writeable filter. Titles are de-duplicated
        /// case-insensitively, and the first one seen keeps its id. Request failures are swallowed
        /// and can leave the tables empty or partial.
        /// </summary>
        private static void loadGooglePhotosAlbumNew(TokenCl tc)
        {
            try
            {
                tc.dictlAlbums.Clear();
                tc.dictlAlbumsNonCap.Clear();

                string albumid = string.Empty;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token);
                request.Method = "GET";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))

                {
                    var data = JObject.Parse(sr.ReadToEnd());

                    #region "1"
                    try
                    {
                        for (int i = 0; i < data["albums"].Count(); i++)
                        {
                            try
                            {
                                String name = data["albums"][i]["title"].ToString();
                                String id = data["albums"][i]["id"].ToString();

                                // As in LoadJsonM, both tables gain entries together, so a title
                                // that differs only in case from an earlier one is skipped in
                                // both.
                                if (!tc.dictlAlbums.ContainsKey(name.ToUpper()))
                                {
                                    tc.dictlAlbums.Add(name.ToUpper(), id);
                                    tc.dictlAlbumsNonCap.Add(name, id);
                                }
                            }
                            catch (Exception exg)
                            {
                            }
                        }
                    }
                    catch (Exception exg)
                    {
                    }
                    #endregion

                    //This loop goes through the remaining pages.
                    while (true)
                    {
                        try
                        {
                            // The loop ends by break either on an empty token or through the catch
                            // when the token is absent.
                            if (data["nextPageToken"].ToString() != "")
                            {
                                HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token + "&pageToken=" + data["nextPageToken"].ToString());
                                request1.Method = "GET";
                                using (HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse())

                                using (StreamReader sr1 = new StreamReader(response1.GetResponseStream()))

                                {
                                    // The current page is replaced, and each loaded page is merged
                                    // into the same tables.
                                    data = JObject.Parse(sr1.ReadToEnd());
                                    #region "1"
                                    try
                                    {
                                        for (int i = 0; i < data["albums"].Count(); i++)
                                        {
                                            try
                                            {
                                                String name = data["albums"][i]["title"].ToString();
                                                String id = data["albums"][i]["id"].ToString();

                                                if (!tc.dictlAlbums.ContainsKey(name.ToUpper()))
                                                {
                                                    tc.dictlAlbums.Add(name.ToUpper(), id);
                                                    tc.dictlAlbumsNonCap.Add(name, id);
                                                }
                                            }
                                            catch (Exception exg)
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception exg)
                                    {
                                    }
                                    #endregion

                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception exg)
                        {
                            break;
                        }
                    }


                }//using httpresponse
            }
            catch (Exception exg)
            {

            }
        }

        /// <summary>
        /// Forwards unchanged to loadGooglePhotosAlbumNew.
        /// </summary>
        private static void loadPicasaAlbumNew(TokenCl tc)
        {
            loadGooglePhotosAlbumNew(tc);
        }





    }
}
