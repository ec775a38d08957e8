/*
 * Talks to SmugMug for one stored account token: it walks the account's node tree into an album
 * list, lists albums with photo counts, gathers image URLs and metadata, uploads a file, checks
 * the token, and stores refreshed tokens. Each request built here is signed with OAuth 1.0
 * HMAC-SHA1 from the app's consumer key and secret plus the TokenCl's token and secret. GET
 * requests carry the signature in the query string; the upload carries it in an Authorization
 * header. Results land on the TokenCl itself (objAlbums, dictlAlbumsMigrate, liPhotos, user name
 * and id, expired flag) or go to the SmugMugImageInfo table and insertHttpUrlInDb.
 * loadSmugmugAlbumClass starts the tree walk that the recursive method carries through pages and
 * folders, and uploadSmugmugPhoto resolves the target album before RestSmugmugUpload sends the
 * bytes.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using DravoTia.belsaRen;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading;
using OAuth;
using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;
using Dropbox.Api;
using Dropbox.Api.Files;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        #region smugmug related

        /// <summary>
        /// Appends every node under uri to tc.objAlbums, following the paged v2 listing and
        /// recursing into each folder, so a parent always sits in the list before its children.
        /// albumPath is the chain of ancestor names, or null at the top level, and each entry gets
        /// that chain plus its own name.
        /// </summary>
        private static void loadSmugmugAlbumActualHeirarchRecursive(TokenCl tc, Uri uri, ArrayList albumPath)
        {
            // Null only on the first pass; after that it holds the previous page, whose Pages
            // block decides whether another request is made.
            JObject jom = null;
            do
            {
                if (jom is not null)
                {
                    // A Pages block without NextPage means the last page has been read, so the
                    // loop ends here rather than at the while test.
                    if (jom["Response"]["Pages"]["NextPage"] is null)
                    {
                        break;
                    }
                    else
                    {
                        // NextPage is a site-relative path, so the host is prefixed to it; the new
                        // uri must be set before signing because the signature covers it.
                        uri = new Uri("https://www.smugmug.com" + jom["Response"]["Pages"]["NextPage"].ToString());
                    }
                }

                // A fresh timestamp and nonce are made for every page, because each signed request
                // needs its own pair.
                OAuthBase o2 = new OAuthBase();
                string normalizedUrl1, normalizedRequestParameters1;
                string timestamp1 = o2.GenerateTimeStamp();
                string nonce1 = o2.GenerateNonce();
                o2.includeVersion = true;
                string signature1 = o2.GenerateSignature(uri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timestamp1, nonce1, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl1, out normalizedRequestParameters1);
                // The request URL is rebuilt from the normalized URL and parameters that were
                // signed, with the signature appended; sending the original uri instead would not
                // match what was signed.
                HttpWebRequest request1 = (HttpWebRequest)HttpWebRequest.Create(new Uri(normalizedUrl1 + "?" + normalizedRequestParameters1 + "&oauth_signature=" + o2.UrlEncode(signature1)));
                request1.Accept = "application/json";
                StreamReader sr = new StreamReader(((HttpWebResponse)request1.GetResponse()).GetResponseStream());
                string responseString = sr.ReadToEnd();
                sr.Close();

                jom = JObject.Parse(responseString);
                // A failure while reading a page's nodes is logged and skips the rest of that
                // page, but the while test still runs, so paging can go on.
                try
                {
                    if (jom["Response"]["Node"] is not null)
                    {

                        int i = 1;
                        // total is only used for the "i of total" progress message and counts the
                        // nodes on this page, not in the whole tree.
                        int total = jom["Response"]["Node"].Count();
                        foreach (JToken jt in jom["Response"]["Node"])
                        {
                            ArrayList al2;
                            // At the top level there is no prefix, so the new entry's path starts
                            // empty.
                            if (albumPath is null)
                            {
                                al2 = new ArrayList();
                            }
                            else
                            {
                                al2 = new ArrayList(albumPath);
                            }

                            bool isFolder = false;
                            // Only a Type of exactly "Folder" counts as a folder; every other type
                            // is stored as an album.
                            if (jt["Type"].ToString() == "Folder")
                            {
                                isFolder = true;
                            }
                            else
                            {
                                isFolder = false;
                            }
                            pbmAlbums pbmAlbum;
                            // A folder keeps its own node Uri as its identifier, while any other
                            // node uses the Uri of its linked Album, which is what the upload path
                            // later needs.
                            if (isFolder)
                            {
                                pbmAlbum = new pbmAlbums(jt["Name"].ToString(), jt["Uri"].ToString(), "", "True", isFolder, jt["NodeID"].ToString());
                            }
                            else
                            {
                                pbmAlbum = new pbmAlbums(jt["Name"].ToString(), jt["Uris"]["Album"]["Uri"].ToString(), "", "True", isFolder, jt["NodeID"].ToString());
                            }
                            foreach (string s in al2)
                            {
                                pbmAlbum.albumPath.Add(s);
                            }
                            // Example: album "Rome" inside folder "Trips" ends with albumPath
                            // ["Trips", "Rome"].
                            pbmAlbum.albumPath.Add(jt["Name"].ToString());
                            tc.objAlbums.Add(pbmAlbum);
                            staticGlobalConst1.updateMessageForActivity("[" + pbmAlbum.albumName + "] album found in " + tc.accountType + ". [" + i + " of " + total + "]");
                            i++;
                            if (isFolder)
                            {
                                // A copy of the path is passed down, so the child calls build on
                                // it without touching this entry's list.
                                ArrayList al = new ArrayList(pbmAlbum.albumPath);
                                // The recursion runs before the next sibling is handled, so the
                                // walk is depth first; any failure inside it is caught and logged
                                // by the child call's own handler.
                                loadSmugmugAlbumActualHeirarchRecursive(tc, new Uri("https://www.smugmug.com" + jt["Uris"]["ChildNodes"]["Uri"].ToString()), al);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                }
            } while (jom["Response"]["Pages"] is not null);
        }

        /// <summary>
        /// Rebuilds tc.objAlbums from scratch by fetching the account's root node and walking its
        /// children. The root node itself is never added, only what lies below it.
        /// </summary>
        private static void loadSmugmugAlbumClass(TokenCl tc)
        {
            try
            {
                // The node id is fetched before the list is cleared, so if this call throws,
                // objAlbums keeps its old contents.
                string nodeId = getUniqueIdForSmugmug(tc);
                Uri uri1 = new Uri("https://www.smugmug.com/api/v2/node/" + nodeId);
                tc.objAlbums.Clear();

                OAuthBase o2 = new OAuthBase();
                string normalizedUrl2, normalizedRequestParameters2;
                string timestamp1 = o2.GenerateTimeStamp();
                string nonce1 = o2.GenerateNonce();
                o2.includeVersion = true;
                string signature1 = o2.GenerateSignature(uri1, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timestamp1, nonce1, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl2, out normalizedRequestParameters2);
                HttpWebRequest request1 = (HttpWebRequest)HttpWebRequest.Create(new Uri(normalizedUrl2 + "?" + normalizedRequestParameters2 + "&oauth_signature=" + o2.UrlEncode(signature1)));
                request1.Accept = "application/json";
                StreamReader sr = new StreamReader(((HttpWebResponse)request1.GetResponse()).GetResponseStream());
                string responseString = sr.ReadToEnd();
                sr.Close();

                JObject jom = JObject.Parse(responseString);
                // The walk starts at the root's ChildNodes link with a null path, so top-level
                // albums get a one-name path.
                loadSmugmugAlbumActualHeirarchRecursive(tc, new Uri("https://www.smugmug.com" + jom["Response"]["Node"]["Uris"]["ChildNodes"]["Uri"].ToString()), null);

            }
            catch (Exception e)
            {
                // The error is reported to the web service and then rethrown, so callers still see
                // the failure.
                pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                throw;
            }
        }

        /// <summary>
        /// Fills tc.dictlAlbumsMigrate with album title mapped to a photo count text, using the
        /// 1.3.0 albums.get call with Heavy=true. Nothing here catches exceptions, so a failed
        /// request or parse reaches the caller with the dictionary already cleared.
        /// </summary>
        private static void loadSmugmugAlbumMigrate(TokenCl tc)
        {
            //smugmug.albums.get
            tc.dictlAlbumsMigrate.Clear();
            OAuthBase o2 = new OAuthBase();
            string normalizedUrl2, normalizedRequestParameters2;
            Uri uri = new Uri("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.albums.get&Heavy=true");
            string timestamp1 = o2.GenerateTimeStamp();
            string nonce1 = o2.GenerateNonce();
            o2.includeVersion = true;
            string signature1 = o2.GenerateSignature(uri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timestamp1, nonce1, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl2, out normalizedRequestParameters2);
            HttpWebRequest request1 = (HttpWebRequest)HttpWebRequest.Create(new Uri(normalizedUrl2 + "?" + normalizedRequestParameters2 + "&oauth_signature=" + o2.UrlEncode(signature1)));
            HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse();

            StreamReader sr = new StreamReader(response1.GetResponseStream());
            string responseString = sr.ReadToEnd();
            sr.Close();

            JObject jom = JObject.Parse(responseString);
            if (jom["Albums"] is not null)
            {
                foreach (JObject jo in jom["Albums"])
                {
                    // Titles are compared after stripping surrounding double quotes; when two
                    // albums share a title only the first one seen is kept.
                    if (!tc.dictlAlbumsMigrate.ContainsKey(((JObject)jo)["Title"].ToString().Trim(Convert.ToChar("\""))))
                    {
                        // Example: Title "Rome" with ImageCount 42 stores the entry "Rome" → "42
                        // photos".
                        tc.dictlAlbumsMigrate.Add(((JObject)jo)["Title"].ToString().Trim(Convert.ToChar("\"")), ((JObject)jo)["ImageCount"].ToString().Trim(Convert.ToChar("\"")) + " photos");
                    }

                }
            }


        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and string concatenation then turns it into an empty
        /// literal ''.
        /// </summary>
        private static string escapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Walks every album and every image of the account through the 1.3.0 API and hands each
        /// image's best download URL to insertHttpUrlInDb, also recording title, caption and
        /// keywords in SmugMugImageInfo. migrateDedupe selects the mode: "MIGRATE" adds the migrate
        /// and dedupe pause checks, and "MIGRATEMAN" only counts images per album.
        /// </summary>
        private static void loadSmugmugPhotoHttpUrls(TokenCl tc, string migrateDedupe)
        {
            try
            {
                // The photo list is cleared before any request, so on an early pause or failure it
                // holds only what was gathered so far.
                tc.liPhotos.Clear();
                JObject albums = JObject.Parse(getSmugmugResponse("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.albums.get", tc));
                if (albums["Albums"] is not null)
                {
                    foreach (JToken jt in albums["Albums"])
                    {
                        try
                        {
                            //check if user wants to pause during looping
                            if (staticGlobalConst1.pbmUserObj.pauseUpload) { return; }
                            // A pause flag returns from the whole method, not just the current
                            // album. The "MIGRATE" test is case sensitive, unlike the "MIGRATEMAN"
                            // test below.
                            if (migrateDedupe == "MIGRATE")
                            {
                                if (staticGlobalConst1.pbmUserObj.pauseMigrate) { return; }
                                if (staticGlobalConst1.pbmUserObj.pauseDedupe) { return; }
                            }
                            // The album's id and Key are both required by images.get to list the
                            // album's images.
                            JObject photoJson = JObject.Parse(getSmugmugResponse("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.images.get&AlbumID=" + jt["id"].ToString() + "&AlbumKey=" + jt["Key"].ToString(), tc));

                            foreach (JToken jtphoto in photoJson["Album"]["Images"])
                            {
                                try
                                {
                                    // In "MIGRATEMAN" mode (any letter case) no image is fetched;
                                    // the album's name and image count are recorded instead.
                                    if (migrateDedupe.ToUpper() == "MIGRATEMAN")
                                    {
                                        staticGlobalConst1.liMigrateMan.Add(new migrateManList(jt["Title"].ToString(), photoJson["Album"]["Images"].Count()));
                                        // Breaking after the first image gives one count entry per
                                        // album, and an album with no images adds no entry at all
                                        // because this loop never runs.
                                        break;
                                    }
                                    //check if user wants to pause during looping
                                    if (staticGlobalConst1.pbmUserObj.pauseUpload) { return; }
                                    if (migrateDedupe == "MIGRATE")
                                    {
                                        if (staticGlobalConst1.pbmUserObj.pauseMigrate) { return; }
                                        if (staticGlobalConst1.pbmUserObj.pauseDedupe) { return; }
                                    }

                                    // getInfo supplies the video and original URLs, file name and
                                    // date used further down.
                                    JObject photo = JObject.Parse(getSmugmugResponse("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.images.getInfo&ImageID=" + jtphoto["id"].ToString() + "&ImageKey=" + jtphoto["Key"].ToString(), tc));
                                    string imageTitle = "", imageCaption = "", imageKeywords = "";
                                    try
                                    {
                                        // getSmugmugResponseNEW returns an empty string on
                                        // failure, which JObject.Parse rejects, so a failed v2
                                        // call also ends in the catch below.
                                        JObject jsonrespnew = JObject.Parse(getSmugmugResponseNEW(tc, jt["Key"].ToString(), jtphoto["Key"].ToString()));
                                        imageTitle = jsonrespnew["Response"]["AlbumImage"]["Title"].ToString();
                                        imageCaption = jsonrespnew["Response"]["AlbumImage"]["Caption"].ToString();
                                        imageKeywords = jsonrespnew["Response"]["AlbumImage"]["Keywords"].ToString();
                                        // Semicolon-separated keywords become a quoted,
                                        // comma-separated list, e.g. a;b;c becomes "a","b","c".
                                        imageKeywords = "\"" + imageKeywords.Replace(";", "\",\"") + "\"";
                                        // Every value is passed through escapeSqlText because the
                                        // row is built as literal SQL text.
                                        pbmSqliteHelper.insertDeleteUpdateQuery(@"INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId, imageTitle, imageCaption, imageKeywords,photokey) VALUES ('" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + escapeSqlText(tc.userId) + "','" + escapeSqlText(jtphoto["id"].ToString()) + "','" + escapeSqlText(imageTitle) + "','" + escapeSqlText(imageCaption) + "','" + escapeSqlText(imageKeywords) + "','" + escapeSqlText(jtphoto["Key"].ToString()) + "')");
                                    }
                                    catch (Exception f)
                                    {
                                        // The row is still written on failure; caption and
                                        // keywords are emptied, but imageTitle keeps any value
                                        // read before the failure.
                                        imageCaption = "";
                                        imageKeywords = "";
                                        pbmSqliteHelper.insertDeleteUpdateQuery(@"INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId, imageTitle, imageCaption, imageKeywords,photokey) VALUES ('" + escapeSqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + escapeSqlText(tc.userId) + "','" + escapeSqlText(jtphoto["id"].ToString()) + "','" + escapeSqlText(imageTitle) + "','" + escapeSqlText(imageCaption) + "','" + escapeSqlText(imageKeywords) + "','" + escapeSqlText(jtphoto["Key"].ToString()) + "')");
                                    }


                                    // The largest video rendition present wins (1920, then 1280,
                                    // 960, 640, 320), then the original; a plain photo has no
                                    // video keys and gets OriginalURL, and with none of them the
                                    // URL stays empty.
                                    string urlOriginal = "";
                                    if (photo["Image"]["Video1920URL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["Video1920URL"].ToString();
                                    }
                                    else if (photo["Image"]["Video1280URL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["Video1280URL"].ToString();
                                    }
                                    else if (photo["Image"]["Video960URL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["Video960URL"].ToString();
                                    }
                                    else if (photo["Image"]["Video640URL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["Video640URL"].ToString();
                                    }
                                    else if (photo["Image"]["Video320URL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["Video320URL"].ToString();
                                    }
                                    else if (photo["Image"]["OriginalURL"] is not null)
                                    {
                                        urlOriginal = photo["Image"]["OriginalURL"].ToString();
                                    }
                                    string actSubName = "";
                                    string actSubSubName = "";
                                    string prefixActSubName = "";
                                    // The destination path joins category and album title with
                                    // ">", leaving out a "Homepage" category (any letter case) or
                                    // an empty one.
                                    actSubName = jt["Category"]["Name"].ToString();
                                    if (actSubName.ToUpper() != "HOMEPAGE" && actSubName.ToUpper() != "")
                                    {
                                        prefixActSubName = actSubName + ">" + jt["Title"].ToString();
                                    }
                                    else
                                    {
                                        prefixActSubName = jt["Title"].ToString();
                                    }
                                    // A subcategory always gives a three-part path, even under
                                    // Homepage, e.g. "Travel>Italy>Rome"; with Homepage it becomes
                                    // "Homepage>Italy>Rome".
                                    if (jt["SubCategory"] is not null)
                                    {
                                        actSubSubName = jt["SubCategory"]["Name"].ToString();
                                        prefixActSubName = actSubName + ">" + actSubSubName + ">" + jt["Title"].ToString();
                                    }

                                    // A Date that Convert.ToDateTime cannot parse throws here, so
                                    // that image is logged and skipped.
                                    insertHttpUrlInDb(urlOriginal, tc, photo["Image"]["id"].ToString(), jt["id"].ToString(), prefixActSubName, photo["Image"]["FileName"].ToString(), Convert.ToDateTime(photo["Image"]["Date"].ToString()), migrateDedupe, "", "");
                                }
                                catch (Exception e1)
                                {
                                    // Per-image errors are logged and the loop moves on to the
                                    // next image of the same album.
                                    utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString(), e1);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-album errors, such as a failed images.get call, are logged and
                            // the next album is tried.
                            utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only failures outside the album loop, mainly the first albums.get call, reach
                // here; they are logged and reported but not rethrown.
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Fetches one album image from the v2 API as JSON and returns the body, or an empty string
        /// after logging when anything fails, so callers must cope with "".
        /// </summary>
        private static string getSmugmugResponseNEW(TokenCl tc, string albumKey, string photoKey)
        {

            string responseInString = "";
            OAuthBase o2 = new OAuthBase();
            try
            {

                // The image key is sent with a "-0" suffix appended to it.
                Uri uriUrl = new Uri("https://api.smugmug.com/api/v2/album/" + albumKey + "/image/" + photoKey + "-0");
                string timestamp = o2.GenerateTimeStamp();
                string nonce = o2.GenerateNonce();
                o2.includeVersion = true;
                string normalizedUrl1, normalizedRequestParameters1;
                string signature = o2.GenerateSignature(uriUrl, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timestamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl1, out normalizedRequestParameters1);
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(new Uri(normalizedUrl1 + "?" + normalizedRequestParameters1 + "&oauth_signature=" + o2.UrlEncode(signature)));
                request.Accept = "application/json";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                responseInString = sr.ReadToEnd();
                return responseInString;
            }
            catch (Exception e1)
            {
                utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString(), e1);
                // Still empty here unless the failure came after the body was read.
                return responseInString;
            }


        }

        /// <summary>
        /// Sends a whole file to the upload endpoint in one POST and returns the raw JSON reply,
        /// also appending it to pbmfile.responseString and setting pbmfile.uploadStatusPassOrFail
        /// from the reply. del1Temp, when given, is called after each written chunk with total
        /// size, bytes counted so far, start time and true.
        /// </summary>
        private static string RestSmugmugUpload(TokenCl tc, string path, string albumId, bool photoOrVideo, pbmFiles pbmfile, Action<long, long, System.DateTime, bool> del1Temp)
        {
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Stream reqStream = null;
            string fullResponse = "";

            StreamReader reader = null;
            DateTime dt = DateTime.Now;
            OAuthBase o2 = new OAuthBase();
            string normalizedUrl2, normalizedRequestParameters2;
            // Only the bare endpoint is signed with "POST" and no query parameters; the signature
            // travels in the Authorization header below instead of the URL.
            Uri uri2 = new Uri(@"https://upload.smugmug.com/");
            string timestamp = o2.GenerateTimeStamp();
            string nonce = o2.GenerateNonce();
            o2.includeVersion = true;

            string signature = o2.GenerateSignature(uri2, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "POST", timestamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl2, out normalizedRequestParameters2);
            // The whole file is read into memory, so memory use grows with file size.
            byte[] fileContents = System.IO.File.ReadAllBytes(path);
            string md5Hash = utilityFn.calculateMD5Hash(fileContents);
            int sizeBuffer = fileContents.Length;
            request = (HttpWebRequest)HttpWebRequest.Create("https://upload.smugmug.com/");
            // ContentLength is fixed to the file size and write buffering is off, so the body is
            // streamed directly and the bytes written must add up to exactly this length.
            request.ContentLength = sizeBuffer;
            request.Method = "POST";
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = false;

            // Both the overall and the read/write timeouts are one hour, so a slow upload is not
            // cut off by the shorter defaults.
            request.Timeout = 3600000; //60 minutes in miliseconds
            request.ReadWriteTimeout = 3600000; //60 minutes in miliseconds

            // The header repeats the same timestamp and nonce used to build the signature;
            // changing either one here without re-signing breaks the check.
            request.Headers.Add("Authorization", "OAuth oauth_consumer_key=\"" + staticGlobalConst1.Smugmug_CONSUMER_KEY + "\",oauth_token=\"" + tc.auth_Token + "\",oauth_signature_method=\"HMAC-SHA1\",oauth_signature=\"" + Google.GData.Client.HttpUtility.UrlEncode(signature) + "\",oauth_timestamp=\"" + timestamp + "\",oauth_nonce=\"" + nonce + "\", oauth_version=\"1.0\"");
            request.Headers.Add("X-Smug-Version", "v2");
            request.Headers.Add("X-Smug-ResponseType", "JSON");
            // albumId is the album URI resolved by uploadSmugmugPhoto and tells the service which
            // album receives the file.
            request.Headers.Add("X-Smug-AlbumUri", albumId);
            request.Headers.Add("X-Smug-FileName", Google.GData.Client.HttpUtility.UrlEncode(Path.GetFileName(path)));

            // The timer restarts here, so the logged duration covers sending and the reply but not
            // reading the file or signing.
            dt = System.DateTime.Now;

            reqStream = request.GetRequestStream();
            int sendBytes = 0;
            int buffersize = 1024 * 4;
            DateTime dt3 = DateTime.Now;
            // Writes 4096-byte chunks, clipping the last one. Example: a 10000-byte file is
            // written as 4096, 4096 and 1808 bytes, with sendBytes ending at 12288 so the loop
            // stops. When the size is an exact multiple of 4096 the last pass writes zero bytes.
            while (sendBytes <= sizeBuffer)
            {
                if (sendBytes + buffersize > sizeBuffer) { reqStream.Write(fileContents, sendBytes, sizeBuffer - sendBytes); }
                else { reqStream.Write(fileContents, sendBytes, buffersize); }
                sendBytes = sendBytes + buffersize;

                // Based on the running counter, which moves in 4096 steps, so the last value shown
                // can pass 100, e.g. 12288 of 10000 gives 123.
                double per = (sendBytes * 1.0 / (sizeBuffer * 1.0)) * 100;
                Console.WriteLine(DateTime.Now.ToString() + " > smugmug uploading: " + Math.Round(per, 0) + "%");

                //callback
                if (del1Temp is not null)
                {
                    // The counter passed is the same 4096-step value used for the percentage, not
                    // the exact number of bytes written.
                    del1Temp((long)sizeBuffer, (long)sendBytes, dt3, true);
                }
            }

            response = (HttpWebResponse)request.GetResponse();
            reader = new StreamReader(response.GetResponseStream());
            string responseStringTemp = reader.ReadToEnd();
            JObject jasonResponse = JObject.Parse(responseStringTemp);
            // Success needs stat "OK" and method "smugmug.images.upload", compared without regard
            // to case; a reply missing either field throws here, before the streams are closed.
            if (((JObject)jasonResponse)["stat"].ToString().ToUpper() == "OK" && ((JObject)jasonResponse)["method"].ToString().ToUpper() == "SMUGMUG.IMAGES.UPLOAD")
            {
                pbmfile.responseString += responseStringTemp;
                pbmfile.uploadStatusPassOrFail = true;
            }
            else
            {
                pbmfile.responseString += responseStringTemp;
                pbmfile.uploadStatusPassOrFail = false;
            }
            // The returned text is just this one reply, since fullResponse starts empty.
            fullResponse += responseStringTemp;
            staticGlobalConst1.log.Info("smugmug UPLOAD in seconds " + DateTime.Now.Subtract(dt).TotalSeconds.ToString());
            if (reader is not null) reader.Close();
            if (reqStream is not null) reqStream.Close();
            if (response is not null) response.Close();
            return fullResponse;
        }

        /// <summary>
        /// Uploads one pbmFiles entry: picks the local path, resolves the target album for the
        /// file's upload path, sends it, and appends a timestamped copy of the reply to
        /// pbmFile.responseString.
        /// </summary>
        private static string uploadSmugmugPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            string responseString = "";
            // fileOrUrl true means fullPath is used; otherwise the file is read from
            // fullPathIfUrl.
            string path = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
            // The returned identifier is what RestSmugmugUpload sends as the X-Smug-AlbumUri
            // header.
            string folderId = getFolderIdofAlbum(tc, pbmFile.fullPathForUploadSmugmug1, true);
            bool photoOrVideo = pbmFile.photoOrVideo ? true : false;
            responseString = RestSmugmugUpload(tc, path, folderId, photoOrVideo, pbmFile, del1Temp);
            // RestSmugmugUpload has already appended the raw reply, so after this line
            // responseString holds it twice: once bare and once after a date and " > ".
            pbmFile.responseString = pbmFile.responseString + DateTime.Now.ToString() + " > " + responseString;
            return responseString;

        }

        /// <summary>
        /// Checks the token with the 1.3.0 checkAccessToken call and, on success, stores the
        /// account's name and id on tc and clears tokenExpired.
        /// </summary>
        private static bool validateSmugmug(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError) staticGlobalConst1.log.Info("entered smugmug validation > " + utilityFn.getTokenDetailsToPrint(tc));
                OAuthBase oAuthBase = new OAuthBase();
                string normalizedUrl2, normalizedRequestParameters2;
                Uri uri = new Uri("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.auth.checkAccessToken");
                string timestamp1 = oAuthBase.GenerateTimeStamp();
                string nonce1 = oAuthBase.GenerateNonce();
                oAuthBase.includeVersion = true;
                string signature1 = oAuthBase.GenerateSignature(uri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timestamp1, nonce1, OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl2, out normalizedRequestParameters2);
                HttpWebRequest request1 = (HttpWebRequest)HttpWebRequest.Create(new Uri(normalizedUrl2 + "?" + normalizedRequestParameters2 + "&oauth_signature=" + oAuthBase.UrlEncode(signature1)));
                HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse();
                StreamReader sr = new StreamReader(response1.GetResponseStream());
                string responseString = sr.ReadToEnd();
                sr.Close();
                staticGlobalConst1.log.Info("smugmug validate response received");

                JObject jo = JObject.Parse(responseString);
                // Surrounding double quotes are stripped from the name and id before they are
                // stored.
                tc.userName = jo["Auth"]["User"]["Name"].ToString().Trim('"');
                tc.userId = jo["Auth"]["User"]["id"].ToString().Trim('"');
                tc.tokenExpired = false;
                if (staticGlobalConst1.logInfoWarnError) staticGlobalConst1.log.Info("smugmug validation complete> " + utilityFn.getTokenDetailsToPrint(tc));
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString(), e);
                // Marks the token expired before rethrowing, so the flag is set even though the
                // caller only sees the exception.
                tc.tokenExpired = true;
                throw e;
            }
            // Reached only after success, because the catch always throws, so this returns true
            // whenever it returns.
            return !tc.tokenExpired;
        }


        #endregion

        /// <summary>
        /// Refreshes tc through refreshPicasaAccessTokenNew, stores the token values of tc through
        /// the web service's multi-account PUT, then copies them into every matching token in the
        /// user's five in-memory token lists. Any exception is rethrown to the caller.
        /// </summary>
        public static void refreshPicasaAccessTokenDuringUpload(TokenCl tc)
        {
            try
            {
                TokenCl objNew = new TokenCl(tc.accountType, tc.defaultAccount, tc.userId, tc.auth_Token, tc.auth_Secret_ticket_refresh, tc.auth_authorizationCode, tc.userName, tc.auth_subdomain, tc.auth_userHomeUrl);
                refreshPicasaAccessTokenNew(tc);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Builds an SQL fragment of the form auth_token='…',
                // auth_secret_ticket_refresh='…' WHERE account_type='…' AND user_id='…', with
                // quotes in each value doubled by escapeSqlText.
                string jsonformation = "auth_token ='"
                                                + escapeSqlText(tc.auth_Token)
                                                + "', auth_secret_ticket_refresh='"
                                                + escapeSqlText(tc.auth_Secret_ticket_refresh)
                                                + "' WHERE account_type='" + escapeSqlText(tc.accountType) + "' AND user_id='"
                                                + escapeSqlText(tc.userId) + "'";

                dict.Add("jsonformation", jsonformation);
                // The fragment is sent as the single "jsonformation" field of a JSON object.
                string jsonparams = JsonConvert.SerializeObject(dict, Newtonsoft.Json.Formatting.Indented);
                // The reply is parsed as JSON, so a reply that is not JSON throws and the
                // in-memory lists below are not updated.
                JObject jom = JObject.Parse(pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonparams));

                List<TokenCl> liNew = new List<TokenCl>();
                List<TokenCl> liVideoNew = new List<TokenCl>();
                List<TokenCl> liMigrateNew = new List<TokenCl>();
                List<TokenCl> liDedupeNew = new List<TokenCl>();
                List<TokenCl> liLoadUrlNew = new List<TokenCl>();

                foreach (TokenCl t1 in staticGlobalConst1.pbmUserObj.liTokens) { liNew.Add(t1); }
                foreach (TokenCl t2 in staticGlobalConst1.pbmUserObj.liTokensVideo) { liVideoNew.Add(t2); }
                foreach (TokenCl t3 in staticGlobalConst1.pbmUserObj.liTokensMigrate) { liMigrateNew.Add(t3); }
                foreach (TokenCl t4 in staticGlobalConst1.pbmUserObj.liTokensDedupe) { liDedupeNew.Add(t4); }
                foreach (TokenCl t5 in staticGlobalConst1.pbmUserObj.liTokensLoadUrl) { liLoadUrlNew.Add(t5); }

                // A token matches when both accountType and userId equal those of tc; each match
                // gets the new token, refresh secret and authorization code, so later uploads from
                // any list use the refreshed values.
                for (int i = staticGlobalConst1.pbmUserObj.liTokens.Count - 1; i >= 0; i--)
                {
                    if (staticGlobalConst1.pbmUserObj.liTokens[i].accountType == tc.accountType && staticGlobalConst1.pbmUserObj.liTokens[i].userId == tc.userId)
                    {
                        staticGlobalConst1.pbmUserObj.liTokens[i].auth_Secret_ticket_refresh = tc.auth_Secret_ticket_refresh;
                        staticGlobalConst1.pbmUserObj.liTokens[i].auth_authorizationCode = tc.auth_authorizationCode;
                        staticGlobalConst1.pbmUserObj.liTokens[i].auth_Token = tc.auth_Token;
                    }
                }

                // Same update for the video token list.
                for (int i = staticGlobalConst1.pbmUserObj.liTokensVideo.Count - 1; i >= 0; i--)
                {
                    if (staticGlobalConst1.pbmUserObj.liTokensVideo[i].accountType == tc.accountType && staticGlobalConst1.pbmUserObj.liTokensVideo[i].userId == tc.userId)
                    {
                        staticGlobalConst1.pbmUserObj.liTokensVideo[i].auth_Secret_ticket_refresh = tc.auth_Secret_ticket_refresh;
                        staticGlobalConst1.pbmUserObj.liTokensVideo[i].auth_authorizationCode = tc.auth_authorizationCode;
                        staticGlobalConst1.pbmUserObj.liTokensVideo[i].auth_Token = tc.auth_Token;
                    }
                }

                // Same update for the migrate token list.
                for (int i = staticGlobalConst1.pbmUserObj.liTokensMigrate.Count - 1; i >= 0; i--)
                {
                    if (staticGlobalConst1.pbmUserObj.liTokensMigrate[i].accountType == tc.accountType && staticGlobalConst1.pbmUserObj.liTokensMigrate[i].userId == tc.userId)
                    {
                        staticGlobalConst1.pbmUserObj.liTokensMigrate[i].auth_Secret_ticket_refresh = tc.auth_Secret_ticket_refresh;
                        staticGlobalConst1.pbmUserObj.liTokensMigrate[i].auth_authorizationCode = tc.auth_authorizationCode;
                        staticGlobalConst1.pbmUserObj.liTokensMigrate[i].auth_Token = tc.auth_Token;
                    }
                }

                // Same update for the dedupe token list.
                for (int i = staticGlobalConst1.pbmUserObj.liTokensDedupe.Count - 1; i >= 0; i--)
                {
                    if (staticGlobalConst1.pbmUserObj.liTokensDedupe[i].accountType == tc.accountType && staticGlobalConst1.pbmUserObj.liTokensDedupe[i].userId == tc.userId)
                    {
                        staticGlobalConst1.pbmUserObj.liTokensDedupe[i].auth_Secret_ticket_refresh = tc.auth_Secret_ticket_refresh;
                        staticGlobalConst1.pbmUserObj.liTokensDedupe[i].auth_authorizationCode = tc.auth_authorizationCode;
                        staticGlobalConst1.pbmUserObj.liTokensDedupe[i].auth_Token = tc.auth_Token;
                    }
                }

                // Same update for the load-URL token list.
                for (int i = staticGlobalConst1.pbmUserObj.liTokensLoadUrl.Count - 1; i >= 0; i--)
                {
                    if (staticGlobalConst1.pbmUserObj.liTokensLoadUrl[i].accountType == tc.accountType && staticGlobalConst1.pbmUserObj.liTokensLoadUrl[i].userId == tc.userId)
                    {
                        staticGlobalConst1.pbmUserObj.liTokensLoadUrl[i].auth_Secret_ticket_refresh = tc.auth_Secret_ticket_refresh;
                        staticGlobalConst1.pbmUserObj.liTokensLoadUrl[i].auth_authorizationCode = tc.auth_authorizationCode;
                        staticGlobalConst1.pbmUserObj.liTokensLoadUrl[i].auth_Token = tc.auth_Token;
                    }
                }

            }
            catch (Exception e1) { throw e1; }
        }

        /// <summary>
        /// Refreshes tc through refreshPicasaAccessTokenNew and stores the token values of tc
        /// through the same multi-account PUT as above, without touching the in-memory token lists.
        /// Failures are logged and then rethrown.
        /// </summary>
        public static void refreshGoogleDriveAccessToken(TokenCl tc)
        {
            try
            {

                refreshPicasaAccessTokenNew(tc);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                string jsonformation = "auth_token ='"
                                                + escapeSqlText(tc.auth_Token)
                                                + "', auth_secret_ticket_refresh='"
                                                + escapeSqlText(tc.auth_Secret_ticket_refresh)
                                                + "' WHERE account_type='" + escapeSqlText(tc.accountType) + "' AND user_id='"
                                                + escapeSqlText(tc.userId) + "'";
                dict.Add("jsonformation", jsonformation);
                string jsonparams = JsonConvert.SerializeObject(dict, Newtonsoft.Json.Formatting.Indented);
                // The reply must parse as JSON, otherwise the method logs and throws even though
                // the refresh itself has already been done.
                JObject jom = JObject.Parse(pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonparams));

            }
            catch (Exception e1)
            {
                utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString(), e1);
                throw e1;
            }
        }
    }
}
