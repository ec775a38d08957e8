/*
 * Refreshes OAuth access tokens for OneDrive and YouTube accounts held in a TokenCl, writes the
 * new tokens back through the remote database update API, and creates and indexes OneDrive folders
 * ("albums"). Album creation walks a slash-separated path, checks each prefix, and creates any
 * missing folder either at the drive root or under its parent folder's id, then reloads albums.
 * The indexing methods list folders through the Live API or Microsoft Graph and recurse into
 * subfolders. They fill either tc.dictlAlbums and tc.SkyId under upper-cased "PARENT/CHILD" keys,
 * or tc.objAlbums with pbmAlbums entries. The Graph listings follow @odata.nextLink pages and pass
 * leaf folders to getSkeydriveAlbumPhoto. Several methods lock on the class type so that folder
 * creation and listing do not interleave across threads; the token methods log and rethrow errors,
 * while the listing methods print them to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.IO;
using System.Collections;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using System.Net.Security;
using System.Net.Sockets;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {

        #region 1. Token related methods (Refresh token etc)


        /// <summary>
        /// To refresh skydrive access token
        /// </summary>
        /// <param name="tc"></param>
        public static void refreshSkydriveAccessToken(TokenCl tc)
        {
            // A failure in the request, the JSON parse or the database update is logged and then
            // rethrown, so the caller still sees it.
            try
            {
                // The old token pair is captured before tc is overwritten because it is what
                // identifies the stored row in the WHERE clause below.
                string oldAuthToken = tc.auth_Token;

                string oldRefreshToken = tc.auth_Secret_ticket_refresh;

                string url = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
                // Form body for a refresh_token grant: the client id comes from static
                // configuration and the refresh token is the one currently held in tc.
                string postData = "client_id="+staticGlobalConst1.skydrive_client_id+"&refresh_token="+oldRefreshToken+"&redirect_uri =https://login.live.com/oauth20_desktop.srf&grant_type=refresh_token";
                // The reply body comes back as a string and is parsed as JSON next.
                string response1 = pbmWebServiceNew.SendPost(url, postData);
                
                JObject json = JObject.Parse(response1);

                // If access_token is absent, the indexer yields null and ToString throws. If only
                // refresh_token is absent, tc.auth_Token has already been replaced when the
                // exception reaches the catch.
                tc.auth_Token = json["access_token"].ToString();
                tc.auth_Secret_ticket_refresh = json["refresh_token"].ToString();



                Dictionary<string, string> jsonformation = new Dictionary<string, string>();
                // Builds an assignment-and-condition fragment for the update service. Example:
                // with accountType "X", old tokens "a"/"r" and new tokens "b"/"s", it reads
                // auth_token ='b', auth_secret_ticket_refresh='s' WHERE account_type='X' AND
                // auth_token='a' AND auth_secret_ticket_refresh='r'. Only a row still holding both
                // old tokens is changed.
                string conditionalStringDelete = "auth_token ='" + tc.auth_Token + "', "
                    + "auth_secret_ticket_refresh='" + tc.auth_Secret_ticket_refresh + "' "
                    + "WHERE account_type='" + tc.accountType + "' "
                    + "AND auth_token='" + oldAuthToken + "' "
                    + "AND auth_secret_ticket_refresh='" + oldRefreshToken + "'";



                // The fragment is wrapped under the single key "jsonformation" and serialized as
                // indented JSON, e.g. {"jsonformation": "auth_token ='b', ..."}.
                jsonformation.Add("jsonformation", conditionalStringDelete);
                string jsonString1 = JsonConvert.SerializeObject(jsonformation, Formatting.Indented);

                // Sent as a PUT to the MultiAccountConditionalPutDelete endpoint; this method does
                // not inspect the reply.
                pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonString1);
            }
            catch (Exception ex)
            {
                // Message, full exception text and stack trace are joined with " > " into a single
                // log entry.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }

        /// <summary>
        /// To refresh skydrive access token
        /// </summary>
        /// <param name="tc"></param>
        public static void refreshSkydriveAccessTokenDuringUpload(TokenCl tc)
        {
            try
            {
                // Logs entry together with the token summary produced by
                // utilityFn.getTokenDetailsToPrint.
                staticGlobalConst1.log.Info("entered refreshskydriveAccessTokenDuringUplaod > " + utilityFn.getTokenDetailsToPrint(tc));

                string oldAuthToken = tc.auth_Token;

                string oldRefreshToken = tc.auth_Secret_ticket_refresh;

                // Only whether each token is empty or set is written to the log, never the token
                // text itself.
                staticGlobalConst1.log.Info("Old_auth_Token > " + (string.IsNullOrEmpty(tc.auth_Token) ? "empty" : "set"));
                staticGlobalConst1.log.Info("Old_auth_Secret_ticket_refresh > " + (string.IsNullOrEmpty(tc.auth_Secret_ticket_refresh) ? "empty" : "set"));

                // Refresh request to the Live token endpoint as a GET, with client id, client
                // secret and the current refresh token all in the query string. A non-success
                // status makes GetResponse throw and control goes to the catch.
                using (var response = (HttpWebResponse)(WebRequest.Create("https://login.live.com/oauth20_token.srf?client_id=" + staticGlobalConst1.skydrive_client_id + "&client_secret=" + staticGlobalConst1.skydrive_client_secret + "&redirect_uri=https://oauth.live.com/desktop&grant_type=refresh_token&refresh_token=" + tc.auth_Secret_ticket_refresh) as HttpWebRequest).GetResponse())
                {
                    string responseText;
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseText = reader.ReadToEnd();
                        JObject json = JObject.Parse(responseText);

                        staticGlobalConst1.log.Info("token response received, length " + responseText.Length);

                        // Pulls the first and third comma-separated fields of the raw reply by
                        // splitting on ':' and trimming quotes. The JSON lookups just below run
                        // afterwards and set the final values. A reply with fewer than three comma
                        // fields throws here, before those lookups run.
                        tc.auth_Token = System.Text.RegularExpressions.Regex.Split(responseText, ",")[0].Split(':')[1].Trim('"');
                        tc.auth_Secret_ticket_refresh = System.Text.RegularExpressions.Regex.Split(responseText, ",")[2].Split(':')[1].Trim('"');

                        tc.auth_Token = json["access_token"].ToString();
                        tc.auth_Secret_ticket_refresh = json["refresh_token"].ToString();
                    }

                    // Unlike refreshSkydriveAccessToken, this update matches the row by account
                    // type and tc.userId rather than by the old tokens, so it applies even if the
                    // stored tokens differ from those held in tc.
                    Dictionary<string, string> jsonformation = new Dictionary<string, string>();
                    string conditionalStringDelete = "auth_token ='" + tc.auth_Token + "', "
                        + "auth_secret_ticket_refresh='" + tc.auth_Secret_ticket_refresh + "' "
                        + "WHERE account_type='" + tc.accountType + "' "
                        + "AND user_id='" + tc.userId + "'";

                    jsonformation.Add("jsonformation", conditionalStringDelete);
                    string jsonString1 = JsonConvert.SerializeObject(jsonformation, Formatting.Indented);

                    // The service reply is parsed as JSON. A non-JSON reply throws, and the token
                    // reload below is then skipped.
                    string postResponse = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonString1);

                    JObject json1 = JObject.Parse(postResponse);

                    // The raw server reply is logged in full, while the tokens below are only
                    // logged as empty or set.
                    staticGlobalConst1.log.Info("refresh token updated on server, " + postResponse);

                    staticGlobalConst1.log.Info("new userId "+ tc.userId);
                    staticGlobalConst1.log.Info("new auth_Token " + (string.IsNullOrEmpty(tc.auth_Token) ? "empty" : "set"));
                    staticGlobalConst1.log.Info("new auth_Secret_ticket_refresh " + (string.IsNullOrEmpty(tc.auth_Secret_ticket_refresh) ? "empty" : "set"));
                }

                // Reached only when the refresh and the server update both succeeded; it hands the
                // updated tc to the user object's loadSkydriveTokens.
                staticGlobalConst1.pbmUserObj.loadSkydriveTokens(tc);

                staticGlobalConst1.log.Info(" refreshskydriveAccessTokenDuringUplaod complete> " + utilityFn.getTokenDetailsToPrint(tc));
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }


        /// <summary>
        /// To refresh youtube token
        /// </summary>
        /// <param name="tc"></param>
        public static void refreshYoutubeAccessToken(TokenCl tc)
        {
            try
            {
                // Resets the process-wide HttpEncoder to the default one before any UrlEncode call
                // in this method.
                System.Web.Util.HttpEncoder.Current = System.Web.Util.HttpEncoder.Default;
                string oldAuthToken = tc.auth_Token;

                string oldRefreshToken = tc.auth_Secret_ticket_refresh;

                String myConsumerKey = HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_KEY);
                String myConsumerSecret = HttpUtility.UrlEncode(staticGlobalConst1.Youtube_CONSUMER_SECRET);
                String oldtoken = HttpUtility.UrlEncode(tc.auth_Secret_ticket_refresh);

                // Form-encoded refresh_token grant. The body starts with '&', which gives an empty
                // first field before client_id.
                string myData = "&client_id=" + staticGlobalConst1.Youtube_CONSUMER_KEY + "&client_secret=" + staticGlobalConst1.Youtube_CONSUMER_SECRET + "&refresh_token=" + tc.auth_Secret_ticket_refresh + "&grant_type=refresh_token";
                // Opens a raw TLS connection to Google's accounts host on port 443 and speaks
                // HTTP/1.1 by hand over the SslStream, instead of using a web request class.
                // AuthenticateAsClient must finish before anything is written.
                TcpClient client = new TcpClient("accounts.google.com", 443);
                SslStream ssl_stream = new SslStream(client.GetStream());
                ssl_stream.AuthenticateAsClient("accounts.google.com");

                Byte[] cl = Encoding.ASCII.GetBytes(myData);
                byte[] bytes;
                StringBuilder sb = new StringBuilder();
                // Request line and headers. AppendLine ends each line with Environment.NewLine,
                // and the empty AppendLine at the end marks the end of the headers.
                sb.AppendLine("POST /o/oauth2/token HTTP/1.1");
                sb.AppendLine("Host: accounts.google.com");
                sb.AppendLine("Content-Type: application/x-www-form-urlencoded");
                sb.AppendLine("Connection: close");
                // Content-Length is the ASCII byte count of the body, which is written separately
                // right after the headers.
                sb.AppendLine("Content-Length: " + cl.Length);
                sb.AppendLine();
                bytes = Encoding.ASCII.GetBytes(sb.ToString());
                ssl_stream.Write(bytes);
                ssl_stream.Write(cl);

                StreamReader sr = new StreamReader(ssl_stream);

                string resultToken = "";
                string line;

                // Reads the whole response line by line, status line and headers included.
                // "Connection: close" makes the server end the stream, so ReadLine eventually
                // returns null.
                while ((line = sr.ReadLine()) != null)
                {

                    if (line.Contains("access_token"))
                    {
                        // Captures the quoted value after "access_token". Example: the line
                        // "access_token": "abc123", gives group 1 = abc123. With no match, Value
                        // is "", and a later matching line can still set it.
                        resultToken = Regex.Match(line, "\"access_token\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
                        resultToken = resultToken.Replace("\"", "");
                        resultToken = resultToken.Replace(",", "");
                    }

                    // A line that is exactly "0" is the closing chunk-size line of a chunked HTTP
                    // body, so reading stops there without waiting for the socket to close.
                    if (line == "0")
                    {
                        break;
                    }
                }

                // If no line carried a token, this throws into the catch; tc.auth_Token is then
                // left unchanged.
                if (resultToken.Trim() == "")
                    throw new Exception("No access_token in token response.");
                // Only the access token is replaced; the refresh token in tc stays the same.
                tc.auth_Token = resultToken.Trim();


                Dictionary<string, string> jsonformation = new Dictionary<string, string>();
                // Updates just auth_token, on the row that matches the account type and both old
                // tokens captured at the start.
                string conditionalStringDelete = "auth_token ='" + tc.auth_Token + "' "
                    + "WHERE account_type='" + tc.accountType + "' "
                    + "AND auth_token='" + oldAuthToken + "' "
                    + "AND auth_secret_ticket_refresh='" + oldRefreshToken + "'";



                jsonformation.Add("jsonformation", conditionalStringDelete);
                string jsonString1 = JsonConvert.SerializeObject(jsonformation, Formatting.Indented);

                // The reply is parsed as JSON, so a non-JSON reply throws into the catch.
                string results = JObject.Parse(pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonString1)).ToString();

            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                throw ex;
            }
        }



        private static void client_UploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
        {
        }

        private static void client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
        }

        #endregion

        #region 2. Group - 2 : Picasa Related methods

        #endregion

        #region 3. Group - 3 : Skydrive Related methods

        #region 3.2 Skydrive album creation

        /// <summary>
        /// Create skydrive album of root album
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="albumName"></param>
        /// <param name="lPathPhotoId"></param>
        private static void createSkyDriveAlbumClassRoot(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {

            // Locks on the class's Type object. Only one thread at a time can run the create and
            // list methods that take this lock. The lock is reentrant, so createSkydriveAlbumNew
            // can call this method while already holding it.
            lock (typeof(pbmServiceTokenRelated))
            {
                string description = "";
                string postData;

                // ELITE subscribers get a description taken from the latest lVisibility row
                // (highest lVisibilityId) for lPathPhotoId, or "" if no row exists. All other
                // subscribers use "".
                if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
                {
                    DataSet ds = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId + "' order by lVisibilityId desc limit 1");
                    description = ds.Tables[0].Rows.Count != 0 ? ds.Tables[0].Rows[0]["skydriveAlbumDesc"].ToString() : "";

                    // The description text is placed inside the "folder" braces. Example:
                    // albumName "Trips" with an empty description gives {"name": "Trips",
                    // "folder": {}}.
                    postData = "{\r\n  \"name\": \"" + albumName + "\",\r\n  \"folder\": {" + description + "}\r\n}";
                }
                else
                {
                    postData = "{\r\n  \"name\": \"" + albumName + "\",\r\n  \"folder\": {" + description + "}\r\n}";
                }
                // Encoded as UTF-8 so that ContentLength counts bytes correctly for non-ASCII
                // folder names.
                byte[] data = Encoding.UTF8.GetBytes(postData);
                #region service call
                // A POST of a folder item to the Microsoft Graph children collection of the drive
                // root creates the folder at the top level.
                HttpWebRequest request = WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/root/children") as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // The response body is read and discarded. A non-success status makes GetResponse
                // throw, which leaves the method before loadAlbumNew runs.
                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                    }
                }
                #endregion
                // Album data is reloaded only after the folder was created, and still inside the
                // lock.
                loadAlbumNew(tc);
            }
        }

        /// <summary>
        /// Create skydrive album of class sub-folder
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="childName"></param>
        /// <param name="parentAlbumId"></param>
        /// <param name="lPathPhotoId"></param>
        private static void createSkydriveAlbumClassSubfolder(TokenCl tc, string childName, string parentAlbumId, int lPathPhotoId, pbmFiles pbmFile)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                // Subfolders are created with just a name and an empty folder facet; no
                // description is looked up.
                string postData = "{\r\n  \"name\": \"" + childName + "\",\r\n  \"folder\": {} \r\n}";
                byte[] data = Encoding.UTF8.GetBytes(postData);
                #region service call
                // Posting to the children collection of item parentAlbumId places the new folder
                // directly under that parent.
                HttpWebRequest request = WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + parentAlbumId + "/children") as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                    }
                }
                #endregion
                loadAlbumNew(tc);
            }
        }

        /// <summary>
        ///create skydrive album
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="albumName"></param>
        /// <param name="lPathPhotoId"></param>
        private static void createSkydriveAlbumNew(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            lock (typeof(pbmServiceTokenRelated))
            {

                try
                {
                    // The albumName parameter is replaced by pbmFile.fullPathForUploadSkydrive1,
                    // so the folder path always comes from pbmFile.
                    albumName = pbmFile.fullPathForUploadSkydrive1;
                    // Worked trace for "A/B/C": the parts are A, B, C, and the prefixes checked
                    // are "A", "A/B" and "A/B/C". A missing "A" is created at the root. A missing
                    // "B" is created under the id of "A". A missing "C" is created under the id of
                    // "A/B".
                    string[] albumArray = albumName.Split('/');
                    string pathFolder = "";
                    for (int i = 0; i < albumArray.Count(); i++)
                    {
                        pathFolder = pathFolder + albumArray[i] + "/";
                        // Each prefix is checked with the trailing slash removed; only prefixes
                        // reported as missing lead to a create call.
                        if (!checkFolderExistsNewWOPbmFile(tc, pathFolder.TrimEnd('/'), true, false))
                        {
                            if (i == 0)
                            {
                                createSkyDriveAlbumClassRoot(tc, pathFolder.TrimEnd('/'), lPathPhotoId, pbmFile);
                            }
                            else
                            {
                                // The parent path is everything before the last '/' of the current
                                // prefix. For "A/B/" that is "A", and its folder id is looked up
                                // by getFolderIdofAlbum.
                                string parentId = getFolderIdofAlbum(tc,pathFolder.Substring(0, pathFolder.TrimEnd('/').LastIndexOf('/')),false);
                                createSkydriveAlbumClassSubfolder(tc, albumArray[i], parentId, lPathPhotoId, pbmFile);

                            }

                        }


                    }

                }
                catch (Exception ex)
                {
                    // Exceptions are printed and swallowed. Folders created before the failure
                    // stay in place, and the caller gets no signal.
                    System.Console.WriteLine(ex.ToString());
                }
            }


        }
        #endregion

        #region 3.3 Skydrive - Find Albums and its children

        /// <summary>
        /// To find skydrive child album
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="album"></param>
        /// <param name="parent"></param>
        private static void FindSkydriveChildAlbum(TokenCl tc, JObject album, string parent)
        {
            // Takes the class lock; the recursive calls below re-enter it on the same thread.
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    string id = album["id"].ToString();

                    // Lists the items of folder id through the Live API, passing the access token
                    // as a query parameter.
                    using (var response = (HttpWebResponse)(WebRequest.Create("https://apis.live.net/v5.0/" + id + "/files?access_token=" + tc.auth_Token) as HttpWebRequest).GetResponse())
                    {
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            JObject albumFiles = JObject.Parse(reader.ReadToEnd());
                            foreach (JObject file in albumFiles["data"])
                            {
                                // Only entries typed "folder" or "album" are indexed; files are
                                // skipped.
                                if (file["type"].ToString() == "folder" || file["type"].ToString() == "album")
                                {
                                    // The check tests the bare upper-cased name, but entries are
                                    // stored under "PARENT/NAME". A duplicate "PARENT/NAME" key
                                    // makes Add throw, which ends the whole listing in the catch.
                                    if (!tc.dictlAlbums.ContainsKey(file["name"].ToString().Trim('"').ToUpper()))
                                    {
                                        string name = file["name"].ToString().Trim('"').ToUpper();
                                        // Example: parent "Photos" and child "Summer" give the key
                                        // "PHOTOS/SUMMER". dictlAlbums maps it to the
                                        // upload_location, and SkyId maps it to the item id.
                                        tc.dictlAlbums.Add(parent.ToUpper() + "/" + name.ToUpper(), file["upload_location"].ToString().Trim('"'));
                                        tc.SkyId.Add(parent.ToUpper() + "/" + name.ToUpper(), file["id"].ToString().Trim('"'));
                                        // Recurses depth-first with the extended path as the new
                                        // parent, so keys grow one segment per level.
                                        FindSkydriveChildAlbum(tc, (JObject)file, parent.ToUpper() + "/" + name.ToUpper());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// To find skydrive child album - using album path string collection
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="id"></param>
        /// <param name="albumPath"></param>
        private static void FindSkydriveChildAlbumClass(TokenCl tc, string id, ArrayList albumPath)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    using (var response = (HttpWebResponse)(WebRequest.Create("https://apis.live.net/v5.0/" + id + "/files?access_token=" + tc.auth_Token) as HttpWebRequest).GetResponse())
                    {
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            JObject albumFiles = JObject.Parse(reader.ReadToEnd());

                            ArrayList albumPathTemp;
                            // count is the 1-based position shown in the progress message. count1
                            // counts every entry in data, files included, so the last value shown
                            // can stay below the total.
                            int count = 1;
                            int count1 = albumFiles["data"].Count();

                            foreach (JObject file in albumFiles["data"])
                            {
                                // Each entry gets its own copy of the parent path, so adding a
                                // name for one sibling does not leak into the next.
                                albumPathTemp = new ArrayList(albumPath);
                                if (file["type"].ToString() == "folder" || file["type"].ToString() == "album")
                                {
                                    #region Create album's strict

                                    id = file["id"].ToString();

                                    pbmAlbums objAlbums = new pbmAlbums(file["name"].ToString(), file["id"].ToString(), "", "False", file["upload_location"].ToString(), false);

                                    foreach (string str in albumPathTemp)
                                    {
                                        objAlbums.albumPath.Add(str);
                                    }
                                    // albumPath ends with this folder's own name. Example: the
                                    // root has an empty path, a top folder "Photos" gets [Photos],
                                    // and its child "Summer" gets [Photos, Summer].
                                    objAlbums.albumPath.Add(file["name"].ToString());

                                    tc.objAlbums.Add(objAlbums);
                                    // Progress text reports the folder name, account type and the
                                    // count/count1 position.
                                    staticGlobalConst1.updateMessageForActivity("[" + objAlbums.albumName + "] album found in " + tc.accountType + ". [" + count + " of " + count1 + "]");
                                    count++;

                                    // A fresh copy is passed down so deeper levels cannot change
                                    // this album's stored path.
                                    ArrayList albumPathNew = new ArrayList(objAlbums.albumPath);
                                    FindSkydriveChildAlbumClass(tc, id, albumPathNew);

                                    #endregion
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Rebuilds tc.objAlbums from the whole OneDrive folder tree, starting at the root.
        /// </summary>
        private static void loadSkydriveAlbumClass(TokenCl tc)
        {
            // Starts at the Live API root alias with an empty path. Results are appended to
            // tc.objAlbums, so anything already in it stays there.
            FindSkydriveChildAlbumClass(tc, "me/skydrive", new ArrayList());
        }

        /// <summary>
        /// Records each OneDrive root folder in dictlAlbums and SkyId by its upper-case name, then
        /// its child folders under "PARENT/CHILD" keys.
        /// </summary>
        private static void loadSkydriveAlbumNewMigrate(TokenCl tc)
        {
            try
            {
                // Lists the drive root through the Live API. There is no lock here, although the
                // deeper levels go through the locking FindSkydriveChildAlbum.
                using (var response = (HttpWebResponse)(WebRequest.Create("https://apis.live.net/v5.0/me/skydrive/files?access_token=" + tc.auth_Token) as HttpWebRequest).GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        JObject albumFiles = JObject.Parse(reader.ReadToEnd());
                        foreach (JObject file in albumFiles["data"])
                        {
                            string name = file["name"].ToString().Trim('"').ToUpper();
                            // Top-level folders are keyed by their bare upper-cased name. A name
                            // that is already present is skipped, along with its whole subtree.
                            if ((file["type"].ToString() == "folder" || file["type"].ToString() == "album") && !tc.dictlAlbums.ContainsKey(name))
                            {
                                tc.dictlAlbums.Add(name, file["upload_location"].ToString().Trim('"'));
                                tc.SkyId.Add(name, file["id"].ToString().Trim('"'));
                                // Second level goes through FindSkydriveChildAlbumMigrate, which
                                // hands deeper levels to FindSkydriveChildAlbum.
                                FindSkydriveChildAlbumMigrate(tc, file, name);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// To find child albums of skydrive for migration
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="album"></param>
        /// <param name="parent"></param>
        private static void FindSkydriveChildAlbumMigrate(TokenCl tc, JObject album, string parent)
        {
            try
            {
                // Uses the same listing request and key scheme as FindSkydriveChildAlbum, but
                // without the class lock at this level.
                string id = album["id"].ToString();

                using (var response = (HttpWebResponse)(WebRequest.Create("https://apis.live.net/v5.0/" + id + "/files?access_token=" + tc.auth_Token) as HttpWebRequest).GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        JObject albumFiles = JObject.Parse(reader.ReadToEnd());
                        foreach (JObject file in albumFiles["data"])
                        {
                            if (file["type"].ToString() == "folder" || file["type"].ToString() == "album")
                            {
                                if (!tc.dictlAlbums.ContainsKey(file["name"].ToString().Trim('"').ToUpper()))
                                {
                                    string name = file["name"].ToString().Trim('"').ToUpper();
                                    tc.dictlAlbums.Add(parent.ToUpper() + "/" + name.ToUpper(), file["upload_location"].ToString().Trim('"'));
                                    tc.SkyId.Add(parent.ToUpper() + "/" + name.ToUpper(), file["id"].ToString().Trim('"'));
                                    // From the third level down, indexing continues in
                                    // FindSkydriveChildAlbum, which takes the class lock.
                                    FindSkydriveChildAlbum(tc, (JObject)file, parent.ToUpper() + "/" + name.ToUpper());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// To find skydrive child album for migration and delete duplicate
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="id"></param>
        /// <param name="parent"></param>
        /// <param name="migrateDedupe"></param>
        private static void FindSkydriveChildAlbumNew(TokenCl tc, string id, string parent, string migrateDedupe)
        {
            // list of item of selected folder ID
            //https://graph.microsoft.com/v1.0/me/drive/items/disk_idfolderA/children?filter=folder%20ne%20null

            // next 200 item from same selected folder ID
            //https://graph.microsoft.com/v1.0/me/drive/items/disk_idfolderA/children?filter=folder%20ne%20null&skipToken=789xyz // next 200
            try
            {

                JObject who = null;
                #region service call
                // The filter asks Graph for folder items only. This request returns the first
                // page, and further pages are reached through @odata.nextLink.
                HttpWebRequest requestSkydriveAlbumChild = WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + id + "/children?filter=folder%20ne%20null") as HttpWebRequest;
                requestSkydriveAlbumChild.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
                requestSkydriveAlbumChild.Method = "GET";
                // Sets the process-wide protocol to TLS 1.2. Because it is assigned after the
                // request object is created, it still applies to this connection.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (HttpWebResponse responseSkydriveAlbumChild = requestSkydriveAlbumChild.GetResponse() as HttpWebResponse)
                {
                    who = JObject.Parse(new StreamReader(responseSkydriveAlbumChild.GetResponseStream()).ReadToEnd());
                    #endregion
                    // An empty page skips the loop, but the photo fetch for the folder itself
                    // still runs.
                    if (who["value"].Count() > 0)
                    {
                        for (int i = 0; i < who["value"].Count(); i++)
                        {
                            // Each entry has its own try with an empty catch. An entry that fails,
                            // for example one without folder.childCount or with a duplicate key,
                            // is skipped and the loop goes on.
                            try
                            {
                                // Pause checks run before each entry. pauseUpload stops the loop
                                // in any mode. pauseMigrate and pauseDedupe stop it only when
                                // migrateDedupe is "MIGRATE". A break ends only this page; paging
                                // and the photo fetch below still run.
                                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                                {
                                    break;
                                }

                                if (migrateDedupe == "MIGRATE")
                                {
                                    if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                    {
                                        break;
                                    }
                                    if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                    {
                                        break;
                                    }
                                }
                                // Folders with children are indexed and recursed into. A folder
                                // with childCount 0 is treated as an album whose photos are
                                // fetched.
                                if (int.Parse(who["value"][i]["folder"]["childCount"].ToString()) > 0)
                                {
                                    #region Condition for folder and album

                                    if (!tc.dictlAlbums.ContainsKey(who["value"][i]["name"].ToString().Trim('"').ToUpper()))
                                    {
                                        string name = who["value"][i]["name"].ToString().Trim('"');
                                        // Here the stored value is parentReference.path, not an
                                        // upload location as in the Live API methods. Keys are
                                        // upper-cased when inserted.
                                        tc.dictlAlbums.Add(parent.ToUpper() + "/" + name.ToUpper(), who["value"][i]["parentReference"]["path"].ToString().Trim('"'));
                                        tc.SkyId.Add(parent.ToUpper() + "/" + name.ToUpper(), who["value"][i]["id"].ToString().Trim('"'));
                                        // Recursion passes the original-case path parent + "/" +
                                        // name; upper-casing happens only when keys are built.
                                        FindSkydriveChildAlbumNew(tc, who["value"][i]["id"].ToString(), parent + "/" + name, migrateDedupe);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Get photos of album

                                    // Leaf folders are passed to getSkeydriveAlbumPhoto with their
                                    // own id and name.
                                    getSkeydriveAlbumPhoto(tc, who["value"][i]["id"].ToString(), who["value"][i]["name"].ToString(), migrateDedupe);

                                    #endregion


                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // Further pages are handled by gotoanotherfolderpage, which keys its
                        // folders by bare name rather than under this parent.
                        if (who["@odata.nextLink"] != null)
                        {
                            gotoanotherfolderpage(who["@odata.nextLink"].ToString(), tc, migrateDedupe);
                        }

                    }
                }

                // Photos of the listed folder itself are fetched last, with its path as the name,
                // whether or not it had subfolders.
                getSkeydriveAlbumPhoto(tc, id, parent, migrateDedupe);


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        private static void gotoanotherfolderpage(string url, TokenCl tc, string migrateDedupe)
        {
            #region service call
            try
            {
                // Quotes are stripped from the link before use, in case the value arrives wrapped
                // in them.
                url = url.Replace("\"", "");
                JObject who = null;
                HttpWebRequest requestSkydriveAlbumChild = WebRequest.Create(url) as HttpWebRequest;
                requestSkydriveAlbumChild.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
                requestSkydriveAlbumChild.Method = "GET";
                // Same process-wide TLS 1.2 setting as the first-page request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                using (HttpWebResponse responseSkydriveAlbumChild = requestSkydriveAlbumChild.GetResponse() as HttpWebResponse)
                {
                    who = JObject.Parse(new StreamReader(responseSkydriveAlbumChild.GetResponseStream()).ReadToEnd());
                    #endregion
                    if (who["value"].Count() > 0)
                    {
                        for (int i = 0; i < who["value"].Count(); i++)
                        {

                            try
                            {
                                string name = who["value"][i]["name"].ToString();
                                // The pause checks work the same way as in
                                // FindSkydriveChildAlbumNew: pauseUpload always stops the loop,
                                // and the migrate and dedupe flags stop it only in "MIGRATE" mode.
                                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                                {
                                    break;
                                }

                                if (migrateDedupe == "MIGRATE")
                                {
                                    if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                    {
                                        break;
                                    }
                                    if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                    {
                                        break;
                                    }
                                }

                                if (int.Parse(who["value"][i]["folder"]["childCount"].ToString()) > 0)
                                {
                                    #region Condition for folder and album

                                    if (!tc.dictlAlbums.ContainsKey(who["value"][i]["name"].ToString().Trim('"').ToUpper()))
                                    {
                                        // Folders on a follow-up page are keyed by their bare
                                        // upper-cased name, with the same path and id values as on
                                        // the first page.
                                        tc.dictlAlbums.Add(who["value"][i]["name"].ToString().Trim('"').ToUpper(), who["value"][i]["parentReference"]["path"].ToString().Trim('"'));
                                        tc.SkyId.Add(who["value"][i]["name"].ToString().Trim('"').ToUpper(), who["value"][i]["id"].ToString().Trim('"'));
                                        // Subtrees from follow-up pages are walked by
                                        // FindSkydriveChildAlbumNewInChild, with the trimmed
                                        // folder name as the parent.
                                        FindSkydriveChildAlbumNewInChild(tc, who["value"][i]["id"].ToString(), who["value"][i]["name"].ToString().ToString().Trim('"'), migrateDedupe);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Get photos of album

                                    getSkeydriveAlbumPhoto(tc, who["value"][i]["id"].ToString(), who["value"][i]["name"].ToString(), migrateDedupe);

                                    #endregion


                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    // Calls itself for each further page until a page has no @odata.nextLink.
                    if (who["@odata.nextLink"] != null)
                    {
                        gotoanotherfolderpage(who["@odata.nextLink"].ToString(), tc, migrateDedupe);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        private static void FindSkydriveChildAlbumNewInChild(TokenCl tc, string id, string parent, string migrateDedupe)
        {
            // list of item of selected folder ID
            //https://graph.microsoft.com/v1.0/me/drive/items/disk_idfolderA/children?filter=folder%20ne%20null

            // next 200 item from same selected folder ID
            //https://graph.microsoft.com/v1.0/me/drive/items/disk_idfolderA/children?filter=folder%20ne%20null&skipToken=789xyz // next 200
            try
            {
                JObject who = null;
                #region service call
                // Lists only folder children of item id through Graph, with the bearer token in
                // the Authorization header.
                HttpWebRequest requestSkydriveAlbumChild = WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + id + "/children?filter=folder%20ne%20null") as HttpWebRequest;
                requestSkydriveAlbumChild.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
                requestSkydriveAlbumChild.Method = "GET";
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (HttpWebResponse responseSkydriveAlbumChild = requestSkydriveAlbumChild.GetResponse() as HttpWebResponse)
                {
                    who = JObject.Parse(new StreamReader(responseSkydriveAlbumChild.GetResponseStream()).ReadToEnd());
                    #endregion
                    if (who["value"].Count() > 0)
                    {
                        foreach (JObject file in who["value"])
                        {
                            for (int i = 0; i < who["value"].Count(); i++)
                            {
                                try
                                {
                                    string name = who["value"][i]["name"].ToString();
                                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                                    {
                                        break;
                                    }
                                    if (migrateDedupe == "MIGRATE")
                                    {
                                        if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                        {
                                            break;
                                        }
                                        if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                        {
                                            break;
                                        }
                                    }
                                    if (int.Parse(who["value"][i]["folder"]["childCount"].ToString()) > 0)
                                    {
                                        #region Condition for folder and album

                                        if (!tc.dictlAlbums.ContainsKey(who["value"][i]["name"].ToString().Trim('"').ToUpper()))
                                        {
                                            string name1 = who["value"][i]["name"].ToString().Trim('"');
                                            // Keys combine the given parent and the child name.
                                            // The recursion passes only the child's own name as
                                            // the next parent, so for A containing B containing C
                                            // the keys are "A/B" and then "B/C".
                                            tc.dictlAlbums.Add(parent.ToUpper() + "/" + name1.ToUpper(), who["value"][i]["parentReference"]["path"].ToString().Trim('"'));
                                            tc.SkyId.Add(parent.ToUpper() + "/" + name1.ToUpper(), who["value"][i]["id"].ToString().Trim('"'));

                                            FindSkydriveChildAlbumNewInChild(tc, who["value"][i]["id"].ToString(), who["value"][i]["name"].ToString(), migrateDedupe);
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region Get photos of album

                                        // Leaf folders (childCount 0) are passed to
                                        // getSkeydriveAlbumPhoto, as in FindSkydriveChildAlbumNew.
                                        getSkeydriveAlbumPhoto(tc, who["value"][i]["id"].ToString(), who["value"][i]["name"].ToString(), migrateDedupe);

                                        #endregion


                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
                // Photos of this folder are fetched before any further page of its children is
                // followed.
                getSkeydriveAlbumPhoto(tc, id, parent, migrateDedupe);

                // A next page of this folder's children is handed to gotoanotherfolderpage.
                if (who["@odata.nextLink"] != null)
                {
                    gotoanotherfolderpage(who["@odata.nextLink"].ToString(), tc, migrateDedupe);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        private static void initializeSkydriveTokenReqBeforeValidateEtc(TokenCl tc)
        {

        }


        #endregion
        #endregion
    }
}
