/*
 * Creates SmugMug albums and folder trees, deletes images during deduplication, and sends OAuth
 * 1.0 signed requests to the SmugMug 1.3.0 REST API and the v2 API. Most calls sign a GET URL with
 * OAuthBase HMAC-SHA1, using the consumer key and secret from staticGlobalConst1 and the token
 * pair on the TokenCl, then rebuild the URL from the normalized pieces with the signature
 * appended. Hierarchy creation walks the slash-separated upload path one segment at a time. For
 * each segment it checks whether the segment exists, resolves the parent node id, and POSTs a JSON
 * node through createSmugmugAlbumFolder, which signs with DotNetOpenAuth instead. Deduplication
 * deletes the image through the 1.3.0 delete method and records the outcome in the pbmHttpUrl and
 * pbmHttpUrlDeduped SQLite tables.
 */
using Google.Apis.Drive.v2;
using Google.GData.Client;
using Google.GData.Photos;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        //smugmug code
        private static void createSmugmugAlbumByNode(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            // The title always comes from pbmFile.fullPathForUploadSmugmug1, whatever albumName is
            // passed in. The method creates one album through smugmug.albums.create and then calls
            // loadSmugmugAlbumClass for the same token.
            string NormalizedUrl;
            string NormalizedRequestParameters;
            string signature;

            albumName = pbmFile.fullPathForUploadSmugmug1;

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            // HttpUtility.UrlEncode turns spaces into "+", so they are swapped for %20, and the
            // result goes through utilityFn.UpperCaseUrlEncode. UrlEncode leaves parentheses and
            // apostrophes as they are, so those are percent-encoded by hand. Example: "My Album
            // (2)" becomes "My+Album+(2)", then "My%20Album%20(2)", then "My%20Album%20%282%29".
            albumName = utilityFn.UpperCaseUrlEncode(HttpUtility.UrlEncode(albumName).Replace("+", "%20"));
            albumName = albumName.Replace("(", "%28");
            albumName = albumName.Replace(")", "%29");
            albumName = albumName.Replace("'", "%27");

            System.Uri RequestUri;

            // Only ELITE users read visibility from the database. Everyone else, and ELITE users
            // with no lVisibility row for this path, get Public=False, Protected=True and
            // Searchable=False.
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                // Sorting by lVisibilityId descending with limit 1 picks the most recently
                // inserted visibility row for the path.
                DataSet dsVisibility = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId.ToString() + "' order by lVisibilityId desc limit 1");
                if (dsVisibility.Tables[0].Rows.Count != 0)
                {
                    DataRow drVisibility = dsVisibility.Tables[0].Rows[0];
                    string smugmugAlbumDesc = drVisibility["flickrAlbumDesc"].ToString();
                    // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case
                    // and surrounding whitespace. A stored value such as "1" or an empty string
                    // throws FormatException, and this method has no catch for it.
                    bool smugmugAlbumIsPublic = Convert.ToBoolean(drVisibility["smugmugAlbumIsPublic"].ToString());
                    bool smugmugAlbumIsProtected = Convert.ToBoolean(drVisibility["smugmugAlbumIsProtected"].ToString());
                    bool smugmugAlbumIsSearchable = Convert.ToBoolean(drVisibility["smugmugAlbumIsSearchable"].ToString());

                    // bool.ToString yields "True" or "False", and these are sent as the literal
                    // query values.
                    RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=" + smugmugAlbumIsPublic.ToString() + "&Protected=" + smugmugAlbumIsProtected.ToString() + "&Searchable=" + smugmugAlbumIsSearchable.ToString() + "&Title=" + albumName);
                }
                else
                {
                    RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
                }
            }
            else
            {
                // This branch is the only one in the file that adds a fixed CategoryID to the
                // create request.
                RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName + "&CategoryID=586239940");//* make it private for free version
            }

            // GenerateSignature returns the normalized URL without its query and the sorted
            // normalized parameters, including the oauth_* ones. The request below is rebuilt from
            // exactly these pieces, so the URL that is sent matches the string that was signed.
            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            // The HMAC-SHA1 key is built from the consumer secret and
            // tc.auth_Secret_ticket_refresh as the token secret. "GET" must match the method
            // actually used, and WebRequest.Create defaults to GET for HTTP URLs.
            string sig = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);
            signature = sig;

            // The signature is URL-encoded again because Base64 output can contain '+', '/' and
            // '='. The response body is read and not inspected. Only an HTTP error status, which
            // GetResponse raises as a WebException, stops the method before the reload.
            StreamReader srAlbumNew = new StreamReader(((HttpWebResponse)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature))).GetResponse()).GetResponseStream());
            string rspAlbumNewOutput = srAlbumNew.ReadToEnd();
            srAlbumNew.Close();

            // Runs only after the create request returns, so the album data loaded for tc is read
            // after the new album exists.
            loadSmugmugAlbumClass(tc);
        }

        /// <summary>
        /// Same steps as createSmugmugAlbumByNode. The only difference is that requests from
        /// non-ELITE users carry no CategoryID.
        /// </summary>
        private static void createSmugmugAlbum(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            string NormalizedUrl;
            string NormalizedRequestParameters;
            string signature;

            albumName = pbmFile.fullPathForUploadSmugmug1;

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            albumName = utilityFn.UpperCaseUrlEncode(HttpUtility.UrlEncode(albumName).Replace("+", "%20"));
            albumName = albumName.Replace("(", "%28");
            albumName = albumName.Replace(")", "%29");
            albumName = albumName.Replace("'", "%27");

            System.Uri RequestUri;

            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                DataSet dsVisibility = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId.ToString() + "' order by lVisibilityId desc limit 1");
                if (dsVisibility.Tables[0].Rows.Count != 0)
                {
                    DataRow drVisibility = dsVisibility.Tables[0].Rows[0];
                    string smugmugAlbumDesc = drVisibility["flickrAlbumDesc"].ToString();
                    bool smugmugAlbumIsPublic = Convert.ToBoolean(drVisibility["smugmugAlbumIsPublic"].ToString());
                    bool smugmugAlbumIsProtected = Convert.ToBoolean(drVisibility["smugmugAlbumIsProtected"].ToString());
                    bool smugmugAlbumIsSearchable = Convert.ToBoolean(drVisibility["smugmugAlbumIsSearchable"].ToString());

                    RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=" + smugmugAlbumIsPublic.ToString() + "&Protected=" + smugmugAlbumIsProtected.ToString() + "&Searchable=" + smugmugAlbumIsSearchable.ToString() + "&Title=" + albumName);
                }
                else
                {
                    RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
                }
            }
            else
            {
                // For non-ELITE users the query is identical to the ELITE fallback above: a
                // private, protected, non-searchable album.
                RequestUri = new System.Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);//* make it private for free version
            }

            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            string sig = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);
            signature = sig;

            StreamReader srAlbumNew = new StreamReader(((HttpWebResponse)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature))).GetResponse()).GetResponseStream());
            string rspAlbumNewOutput = srAlbumNew.ReadToEnd();
            srAlbumNew.Close();

            loadSmugmugAlbumClass(tc);
        }

        /// <summary>
        /// Builds the v2 folder tree for the upload path. Example: "Trips/Italy/Rome" is walked as
        /// "Trips", "Trips/Italy" and "Trips/Italy/Rome". Each missing prefix is created under its
        /// parent: Trips and Italy as Folder nodes, Rome as an Album node. Prefixes that already
        /// exist are skipped.
        /// </summary>
        private static void createSmugmugAlbumActualHeirarchy(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            // Locking on the class type serializes every hierarchy build in this class, including
            // the Old variant. Without it, two uploads could both see a segment as missing and
            // create it twice.
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    string nodeIdGet = "";

                    albumName = pbmFile.fullPathForUploadSmugmug1;
                    string[] strArray = albumName.Split('/');
                    string strtemp = "";
                    bool lastpart = false;
                    bool addNewNodeOrAlbum = false;

                    // A path ending in '/' splits with an empty last element. That empty element
                    // is then checked and, if reported missing, created as the Album.
                    for (int j = 0; j < strArray.Count<string>(); j++)
                    {
                        // Only the final segment is passed with lastpart true and
                        // addNewNodeOrAlbum false; every earlier segment gets the opposite pair.
                        if (j == strArray.Count<string>() - 1) { lastpart = true; } else { lastpart = false; }
                        if (j == strArray.Count<string>() - 1) { addNewNodeOrAlbum = false; } else { addNewNodeOrAlbum = true; }

                        strtemp += strArray[j] + "/";
                        // The existence check receives the accumulated prefix without its trailing
                        // slash, e.g. "Trips/Italy".
                        if (!checkFolderExistsNewWOPbmFile(tc, strtemp.TrimEnd('/'), lastpart, addNewNodeOrAlbum))
                        {
                            string strPath = "";
                            string endPoint = "";

                            if (j == strArray.Count<string>() - 1)
                            {
                                strPath = "Album";
                            }
                            else
                            {
                                strPath = "Folder";
                            }

                            // For a top-level segment, getUniqueIdForSmugmug1 looks for a root
                            // child named after the segment. If none is found, it falls back to
                            // the user's root node, which then becomes the parent.
                            if (j == 0)
                            {
                                endPoint = "/api/v2/node/" + getUniqueIdForSmugmug1(tc, strtemp) + "!children";
                            }
                            else
                            {
                                if (strPath == "Folder")
                                {
                                    // The parent prefix keeps its trailing slash. For
                                    // "Trips/Italy/", TrimEnd gives "Trips/Italy",
                                    // LastIndexOf('/') is 5, and Substring(0, 6) yields "Trips/".
                                    endPoint = "/api/v2/node/" + getNodeIdofAlbumSmugmug(tc, strtemp.Substring(0, strtemp.TrimEnd('/').LastIndexOf('/') + 1), false, false, true) + "!children";
                                }
                                else
                                {
                                    // An Album first looks up a node id for its own full prefix.
                                    // Only when that lookup returns "" or "node" does it fall back
                                    // to the parent prefix, the same way folders do.
                                    nodeIdGet = getNodeIdofAlbumSmugmug(tc, strtemp, false, false, true);
                                    if (nodeIdGet != "" && nodeIdGet != "node")
                                    {
                                        endPoint = "/api/v2/node/" + nodeIdGet + "!children";
                                    }
                                    else
                                    {
                                        endPoint = "/api/v2/node/" + getNodeIdofAlbumSmugmug(tc, strtemp.Substring(0, strtemp.TrimEnd('/').LastIndexOf('/') + 1), false, false, true) + "!children";
                                    }
                                }
                            }

                            // The returned object is not read here. A failed POST throws from
                            // EnsureSuccessStatusCode inside the call, and the reload below then
                            // runs before the next segment's parent lookup.
                            object output = createSmugmugAlbumFolder(tc, strArray[j], lPathPhotoId, pbmFile, strPath, endPoint);

                            loadSmugmugAlbumClass(tc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the walk at the current segment. It is only written to
                    // the console, so the caller returns normally with the deeper segments never
                    // created.
                    Console.WriteLine(((object)ex).ToString());
                }
            }
        }

        /// <summary>
        /// Returns the node id for a top-level child of the authenticated user's root node whose
        /// name equals albumpath. If no child matches, it returns the root node id itself.
        /// </summary>
        private static string getUniqueIdForSmugmug1(TokenCl tc, string albumpath)
        {
            string NormalizedUrl;
            string NormalizedRequestParameters;
            Uri RequestUri = new Uri("https://www.smugmug.com/api/v2!authuser");

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            string signature = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);

            // Asking for application/json makes the v2 API answer with JSON, which JObject.Parse
            // below requires.
            HttpWebRequest requestUseridFromOAuthReq = (HttpWebRequest)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature)));
            requestUseridFromOAuthReq.Accept = "application/json";

            StreamReader sr1 = new StreamReader(((HttpWebResponse)requestUseridFromOAuthReq.GetResponse()).GetResponseStream());
            string responseUseridFromOAuthReq = sr1.ReadToEnd();
            sr1.Close();

            JObject jObj = JObject.Parse(responseUseridFromOAuthReq);

            // If the response lacks any step of this path, the indexer returns null and the next
            // access throws a NullReferenceException, which reaches the caller.
            string url = jObj["Response"]["User"]["Uris"]["Node"]["Uri"].ToString();

            //find the child node id or fall back to the root node id
            string nodeId = getUniqueIdForSmugmugchildren(tc, url, albumpath);
            if (nodeId != null)
            {
                return nodeId;
            }
            else
            {
                // The id is the text after the last '/'. For a Uri of "/api/v2/node/XYZ", Split
                // gives ["", "api", "v2", "node", "XYZ"] and the element at Count - 1 is "XYZ".
                return (jObj["Response"]["User"]["Uris"]["Node"]["Uri"])
                    .ToString().Split('/')[
                    (jObj["Response"]["User"]["Uris"]["Node"]["Uri"])
                    .ToString().Split('/').Count() - 1];
            }
        }

        /// <summary>
        /// Fetches the direct children of RootUrl and returns the id of the first child whose Name
        /// equals albumpath exactly, or null. Because whole names are compared, only a single
        /// segment such as "Trips" can match.
        /// </summary>
        private static string getUniqueIdForSmugmugchildren(TokenCl tc, string RootUrl, string albumpath)
        {
            // Callers pass prefixes such as "Trips/", so the trailing slash is removed before
            // comparing against child names.
            albumpath = albumpath.TrimEnd('/');

            string url = "https://www.smugmug.com" + RootUrl + "!children";

            string NormalizedUrl;
            string NormalizedRequestParameters;
            Uri RequestUri = new Uri(@url);

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            string signature = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);

            HttpWebRequest requestUseridFromOAuthReq = (HttpWebRequest)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature)));
            requestUseridFromOAuthReq.Accept = "application/json";

            StreamReader sr1 = new StreamReader(((HttpWebResponse)requestUseridFromOAuthReq.GetResponse()).GetResponseStream());
            string responseUseridFromOAuthReq = sr1.ReadToEnd();
            sr1.Close();

            JObject jObj = JObject.Parse(responseUseridFromOAuthReq);

            // When the response has no Node element, the method skips the scan and returns null,
            // and the caller falls back to the root node id.
            if (jObj["Response"]["Node"] != null)
            {
                // Count on the Node token is the number of child entries returned. The scan stops
                // at the first match, so with duplicate names the earliest child wins.
                int totalCount = jObj["Response"]["Node"].Count();
                for (int counter = 0; counter < totalCount; counter++)
                {
                    if ((jObj["Response"]["Node"][counter]["Name"]).ToString() == albumpath)
                    {
                        return (jObj["Response"]["Node"][counter]["Uri"])
                        .ToString().Split('/')[
                        (jObj["Response"]["Node"][counter]["Uri"])
                        .ToString().Split('/').Count() - 1];
                    }
                }
            }

            // Returned both when no child matches and when the children list is absent.
            return null;
        }

        /// <summary>
        /// The same segment walk as createSmugmugAlbumActualHeirarchy, with two differences. A
        /// top-level segment is always created under the root node. Instead of reloading albums, it
        /// builds a pbmAlbums entry from each POST response and appends it to tc.objAlbums.
        /// </summary>
        private static void createSmugmugAlbumActualHeirarchyOld(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            lock (typeof(pbmServiceTokenRelated))
            {
                try
                {
                    albumName = pbmFile.fullPathForUploadSmugmug1;
                    string[] strArray = albumName.Split('/');
                    string strtemp = "";
                    bool lastpart = false;
                    bool addNewNodeOrAlbum = false;

                    for (int j = 0; j < strArray.Count<string>(); j++)
                    {
                        if (j == strArray.Count<string>() - 1) { lastpart = true; } else { lastpart = false; }
                        if (j == strArray.Count<string>() - 1) { addNewNodeOrAlbum = false; } else { addNewNodeOrAlbum = true; }

                        strtemp += strArray[j] + "/";
                        if (!checkFolderExistsNewWOPbmFile(tc, strtemp.TrimEnd('/'), lastpart, addNewNodeOrAlbum))
                        {
                            string strPath = "";
                            string endPoint = "";

                            if (j == strArray.Count<string>() - 1)
                            {
                                strPath = "Album";
                            }
                            else
                            {
                                strPath = "Folder";
                            }

                            if (j == 0)
                            {
                                endPoint = "/api/v2/node/" + getUniqueIdForSmugmug(tc) + "!children";
                            }
                            else
                            {
                                endPoint = "/api/v2/node/" + getNodeIdofAlbumSmugmug(tc, strtemp.Substring(0, strtemp.TrimEnd('/').LastIndexOf('/') + 1), false, false, true) + "!children";
                            }

                            object output = createSmugmugAlbumFolder(tc, strArray[j], lPathPhotoId, pbmFile, strPath, endPoint);

                            // createSmugmugAlbumFolder returns the ReadAsStringAsync task typed as
                            // object. It is cast back and Result blocks until the JSON body is
                            // available.
                            JObject jo = JObject.Parse(((string)((Task<string>)output).Result).ToString());
                            pbmAlbums temp;
                            string preSelected = "False";
                            // Only an item created for the first segment is marked preSelected
                            // "True"; every deeper one gets "False".
                            if (j == 0)
                            {
                                preSelected = "True";
                            }
                            else
                            {
                                preSelected = "False";
                            }

                            // Folders record the node Uri from Response.Uri. Albums record the
                            // album Uri from Response.Node.Uris.Album.Uri. Both store the NodeID,
                            // and the boolean argument is true only for folders.
                            if (strPath == "Folder")
                            {
                                temp = new pbmAlbums((strArray[j]).ToString(), (jo["Response"]["Uri"]).ToString(), "", preSelected, true, (jo["Response"]["Node"]["NodeID"]).ToString());
                            }
                            else
                            {
                                temp = new pbmAlbums((strArray[j]).ToString(), (jo["Response"]["Node"]["Uris"]["Album"]["Uri"]).ToString(), "", preSelected, false, (jo["Response"]["Node"]["NodeID"]).ToString());
                            }

                            // The non-empty pieces of the prefix become albumPath. For
                            // "Trips/Italy/", this gives ["Trips", "Italy"], and the empty piece
                            // after the trailing slash is dropped.
                            foreach (string item in strtemp.Split('/'))
                            {
                                if (item.Length > 0)
                                {
                                    temp.albumPath.Add(item);
                                }
                            }

                            // The new entry is appended without a reload, so tc.objAlbums grows by
                            // one entry for each segment created.
                            tc.objAlbums.Add(temp);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(((object)ex).ToString());
                }
            }
        }
        /// <summary>
        /// Builds the JSON body for a v2 node by string concatenation: Name, UrlName, Privacy, then
        /// one string property per extra argument. Privacy is Public if the public flag is set,
        /// otherwise Private if the protected flag is set, otherwise Unlisted. Non-ELITE users, and
        /// ELITE users with no visibility row, therefore always get Unlisted.
        /// </summary>
        private static string GenerateNodeJson(string name, int lPathPhotoId, Dictionary<string, string> arguments = null)
        {
            bool smugmugAlbumIsPublic = false;
            bool smugmugAlbumIsProtected = false;
            bool smugmugAlbumIsSearchable = false;

            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                DataSet dsVisibility = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId.ToString() + "' order by lVisibilityId desc limit 1");
                if (dsVisibility.Tables[0].Rows.Count != 0)
                {
                    DataRow drVisibility = dsVisibility.Tables[0].Rows[0];
                    string smugmugAlbumDesc = drVisibility["flickrAlbumDesc"].ToString();
                    smugmugAlbumIsPublic = Convert.ToBoolean(drVisibility["smugmugAlbumIsPublic"].ToString());
                    smugmugAlbumIsProtected = Convert.ToBoolean(drVisibility["smugmugAlbumIsProtected"].ToString());
                    smugmugAlbumIsSearchable = Convert.ToBoolean(drVisibility["smugmugAlbumIsSearchable"].ToString());
                }
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");


            string nameTemp1 = name;
            // nameUrl[0] is read directly below, so an empty name throws IndexOutOfRangeException.
            string nameUrl = nameTemp1;

            //ensure url name starts with capital letter
            if (!((nameUrl[0] >= 'a' && nameUrl[0] <= 'z') || (nameUrl[0] >= 'A' && nameUrl[0] <= 'Z'))) { nameUrl = "A" + nameUrl; }
            // A name that did not start with an ASCII letter was prefixed with "A" just above, and
            // the first character is now upper-cased. Example: "2nd set" becomes "A2nd set", and
            // "rome" becomes "Rome".
            nameUrl = Char.ToUpper(nameUrl[0]) + nameUrl.Substring(1);

            // Every character other than an ASCII letter, digit, space or hyphen becomes '-', and
            // then spaces become '-'. Example: "My trip (rome)" becomes "My trip -rome-", then
            // "My-trip--rome-".
            Regex rgx = new Regex("[^a-zA-Z0-9 -]");
            nameUrl = rgx.Replace(nameUrl, "-");
            nameUrl = nameUrl.Replace(" ", "-");
            // A UrlName longer than 28 characters is cut to its first 28.
            if (nameUrl.Length > 28)
            {
                nameUrl = nameUrl.Substring(0, 28);
            }

            if (smugmugAlbumIsPublic)
            {
                sb.Append("\"Name\":\"" + nameTemp1 + "\", \"UrlName\":\"" + nameUrl + "\", \"Privacy\":\"Public\"");
            }
            else
            {
                if (smugmugAlbumIsProtected)
                {
                    sb.Append("\"Name\":\"" + nameTemp1 + "\", \"UrlName\":\"" + nameUrl + "\", \"Privacy\":\"Private\"");
                }
                else
                {
                    sb.Append("\"Name\":\"" + nameTemp1 + "\", \"UrlName\":\"" + nameUrl + "\", \"Privacy\":\"Unlisted\"");
                }
            }

            //albums folders
            if (arguments != null)
            {
                // Each argument is emitted as a string property. createSmugmugAlbumFolder uses
                // this to add "Type" set to "Folder" or "Album".
                foreach (KeyValuePair<string, string> arg in arguments)
                {
                    sb.Append(string.Format(", \"{0}\":\"{1}\"", arg.Key, arg.Value));
                }
            }

            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// POSTs a node JSON body to a relative v2 endpoint such as "/api/v2/node/XYZ!children". It
        /// returns the pending ReadAsStringAsync task typed as object, so callers must cast it to
        /// Task&lt;string&gt; to read the body.
        /// </summary>
        private static object createSmugmugAlbumFolder(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile, string nodeType, string endpoint)
        {
            Dictionary<string, string> extraArgs = new Dictionary<string, string>();

            using (var client = new HttpClient())
            {
                var baseAddress = "https://www.smugmug.com";
                client.BaseAddress = new Uri(baseAddress);
                client.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("application/json"));

                // nodeType is passed through as the node's Type property; the callers in this file
                // send "Folder" or "Album".
                extraArgs.Add("Type", nodeType.ToString());

                var json = GenerateNodeJson(albumName, lPathPhotoId, extraArgs);


                // this code is needed to manually generate the parameter and 
                // authorization headers used in the request below. 
                var tokenManager = new InMemoryTokenManager();
                tokenManager.AccessToken = tc.auth_Token;
                tokenManager.ConsumerKey = staticGlobalConst1.Smugmug_CONSUMER_KEY;
                tokenManager.ConsumerSecret = staticGlobalConst1.Smugmug_CONSUMER_SECRET;
                // The token manager is given the same token and token secret used by the OAuthBase
                // calls, so both signing paths act as the same user.
                tokenManager.StoreNewAccessToken(tc.auth_Token, tc.auth_Secret_ticket_refresh);

                var descr = smugmugServiceDescription;
                var consumer = new DotNetOpenAuth.OAuth.DesktopConsumer(descr, tokenManager);
                // AuthorizationHeaderRequest puts the OAuth parameters in the Authorization header
                // instead of the query or body. Under OAuth 1.0 a JSON body is not part of the
                // signature, so the body can be added afterwards without invalidating it.
                var method = DotNetOpenAuth.Messaging.HttpDeliveryMethods.PostRequest |
                    DotNetOpenAuth.Messaging.HttpDeliveryMethods.AuthorizationHeaderRequest;
                var endpointd = new DotNetOpenAuth.Messaging.MessageReceivingEndpoint(baseAddress + endpoint, method);
                // The HttpWebRequest returned here is never sent. Only its signed Authorization
                // header is copied, and the URL it signed, baseAddress + endpoint, must match the
                // URL HttpClient posts to.
                var httpRequest = consumer.PrepareAuthorizedRequest(endpointd, tc.auth_Token);

                //  json data, must use request.ContentType to manually specify as
                //  PrepareAuthorizedRequest() doesn't supply default way
                httpRequest.ContentType = "application / json";

                // AuthenticationHeaderValue takes the scheme and the parameters separately. The
                // "OAuth " prefix is stripped so the header does not read "OAuth OAuth ...".
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "OAuth",
                    httpRequest.Headers["Authorization"].Substring("OAuth ".Length)
                );

                // The relative endpoint resolves against BaseAddress to the same absolute URL that
                // was signed. Result blocks the calling thread until the POST completes.
                var response = client.PostAsync(endpoint, new StringContent(json)).Result;
                Console.WriteLine(string.Format("POST {0}: {1}", response.RequestMessage.RequestUri, json));
                // A non-success status throws HttpRequestException, which propagates to the
                // hierarchy builders' catch blocks.
                response.EnsureSuccessStatusCode();

                return response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Acts only when the default SMUGMUG token belongs to sourceActUserId. If
        /// dedupeDeleteUpload is false, the file is uploaded first and the SmugMug image is deleted
        /// only if the upload passed. Otherwise the image is deleted without an upload. Each
        /// outcome updates the pbmHttpUrl row and copies it into pbmHttpUrlDeduped. The finally
        /// block always records timing and starts the checksum save.
        /// </summary>
        private static void dedupeSmugmug(string photoId, string sourceActUserId, string pbmHttpUrlId, pbmFiles pbmFileTemp)
        {
            DateTime foo = DateTime.Now;
            // The id is turned into a quoted SQL literal with embedded quotes doubled, e.g. ab'c
            // becomes 'ab''c'. A null id becomes ''.
            string pbmHttpUrlIdSql = "'" + (pbmHttpUrlId ?? "").Replace("'", "''") + "'";
            try
            {
                TokenCl tc = utilityFn.liDefaultTokenSearch("SMUGMUG");
                // Returning here still runs the finally block, so timing is appended and the
                // background checksum save starts even when no token exists or the user ids
                // differ.
                if (tc == null)
                {
                    return;
                }


                if (tc.userId == sourceActUserId)
                {
                    if (staticGlobalConst1.pbmUserObj.dedupeDeleteUpload == false)
                    {
                        uploadPhoto(tc, pbmFileTemp);
                        if (pbmFileTemp.uploadStatusPassOrFail)
                        {
                            pbmFileTemp.responseString += " > upload selected, upload successful > ";
                            dedupeSmugmugActual(photoId, tc);
                            pbmFileTemp.responseString += " > delete successful > ";
                            // The row is updated before it is copied, so the row in
                            // pbmHttpUrlDeduped already carries deDuped='1' and
                            // dedupeProcessed='1'.
                            pbmSqliteHelper.insertDeleteUpdateQuery(@"UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1' WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql);
                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql + "");
                        }
                        else
                        {
                            pbmFileTemp.responseString += " > upload not successful > ";
                            // A failed upload skips the delete. The accumulated responseString is
                            // stored as the comment, with its quotes doubled for the SQL literal.
                            pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + pbmFileTemp.responseString.Replace("'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql);
                            pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql + "");
                            return;
                        }
                    }
                    else
                    {
                        pbmFileTemp.responseString += " > upload not selected > ";
                        dedupeSmugmugActual(photoId, tc);
                        pbmFileTemp.responseString += " > delete successful > ";
                        pbmSqliteHelper.insertDeleteUpdateQuery(@"UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql);
                        pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql + "");
                        // Of the three outcomes, only the delete-without-upload branch calls
                        // updateDedupeCounter.
                        updateDedupeCounter(pbmFileTemp);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the upload, the delete or a query lands here. The row is
                // marked processed with the exception message as its comment and copied like the
                // other outcomes.
                pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + ((object)ex.Message).ToString().Replace("'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql);
                pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + pbmHttpUrlIdSql + "");
                // The finally block searches for this exact marker text, so changing it changes
                // how uploadStatusPassOrFail is set.
                pbmFileTemp.responseString = pbmFileTemp.responseString + " > delete not successful " + ((object)ex).ToString();
                utilityFn.pushExeptionDataToLogentires(((object)ex.Message).ToString() + " > " + ((object)ex).ToString() + " > " + ((object)ex.StackTrace).ToString(), ex);
            }
            finally
            {
                try
                {
                    // If responseString is null, Contains throws, and the empty catch below skips
                    // the rest of this block, including the background save.
                    if (pbmFileTemp.responseString.Contains("delete not successful"))
                    {
                        pbmFileTemp.uploadStatusPassOrFail = false;
                    }

                    // Both fields are appended to with a "> " separator rather than replaced, so
                    // repeated runs on the same pbmFiles accumulate entries.
                    pbmFileTemp.uploadEndTime = pbmFileTemp.uploadEndTime + DateTime.Now.ToString() + "> ";
                    // Seconds elapsed since foo was captured at method entry. For example, a
                    // 2.5-second run appends "2.5> ".
                    pbmFileTemp.uploadDuration = pbmFileTemp.uploadDuration + DateTime.Now.Subtract(foo).TotalSeconds.ToString() + "> ";

                    // The checksum save runs on a BackgroundWorker with pbmFileTemp as its
                    // argument, and this method returns without waiting for it.
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += new DoWorkEventHandler(bgwSaveChecksumInfoLocalAndRemote_DoWork);
                    bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted);
                    bgw.RunWorkerAsync(pbmFileTemp);
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Deletes one image through smugmug.images.delete and throws an Exception carrying the raw
        /// response unless the reply reports success for that method. dedupeSmugmug's catch stores
        /// the message on the row.
        /// </summary>
        private static void dedupeSmugmugActual(string photoId, TokenCl tc)
        {
            string NormalizedUrl;
            string NormalizedRequestParameters;
            // photoId is appended unencoded and becomes part of the signed URL.
            Uri RequestUri = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.images.delete&ImageID=" + photoId);

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            string signature = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);

            StreamReader srAlbum = new StreamReader(((HttpWebResponse)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature))).GetResponse()).GetResponseStream());
            string strSmugAlbumOutput = srAlbum.ReadToEnd();
            srAlbum.Close();

            // The body is treated as XML and converted to JSON so the rsp/stat and rsp/method
            // values can be read by path.
            JObject jObj = JObject.Parse(utilityFn.XmlToJSON(strSmugAlbumOutput.ToString()));

            // Both comparisons are case-insensitive through ToUpper. A reply missing rsp, stat or
            // method also throws, through a null reference rather than this exception.
            if ((((string)jObj["rsp"]["stat"]).ToString().ToUpper() != "OK") || ((string)jObj["rsp"]["method"]).ToString().ToUpper() != "SMUGMUG.IMAGES.DELETE")
            {
                Exception varServicefailed = new Exception(strSmugAlbumOutput);
                throw varServicefailed;
            }
        }
        /// <summary>
        /// Sends a signed GET to any 1.3.0-style URL and returns the raw body. On any failure it
        /// logs the exception and returns "", so callers cannot tell an error from an empty body.
        /// </summary>
        private static string getSmugmugResponse(string StrUri, TokenCl tc)
        {
            string strSmugAlbumOutput = "";
            try
            {
                string NormalizedUrl;
                string NormalizedRequestParameters;
                Uri RequestUri = new Uri(@StrUri);

                OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
                string Timestamp = oauthBase.GenerateTimeStamp();
                string Nonce = oauthBase.GenerateNonce();
                oauthBase.includeVersion = true;
                string signature = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);

                StreamReader srAlbum = new StreamReader(((HttpWebResponse)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature))).GetResponse()).GetResponseStream());
                strSmugAlbumOutput = srAlbum.ReadToEnd();
                srAlbum.Close();

                return strSmugAlbumOutput;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(((object)ex.Message).ToString() + " > " + ((object)ex).ToString() + " > " + ((object)ex.StackTrace).ToString(), ex);
                return strSmugAlbumOutput;
            }
        }
        /// <summary>
        /// Replaces the shared smugmugTokenManager and smugmugConsumer in staticGlobalConst1 with
        /// ones built from tc. Anything reading these globals afterwards uses the token from the
        /// most recent call.
        /// </summary>
        private static void initializeSmugmugTokenReqBeforeValidateEtc(TokenCl tc)
        {
            staticGlobalConst1.smugmugTokenManager = new InMemoryTokenManager();
            staticGlobalConst1.smugmugTokenManager.AccessToken = tc.auth_Token;
            staticGlobalConst1.smugmugTokenManager.ConsumerKey = staticGlobalConst1.Smugmug_CONSUMER_KEY;
            staticGlobalConst1.smugmugTokenManager.ConsumerSecret = staticGlobalConst1.Smugmug_CONSUMER_SECRET;
            staticGlobalConst1.smugmugTokenManager.StoreNewAccessToken(tc.auth_Token, tc.auth_Secret_ticket_refresh);
            // The consumer is created after the token manager is fully populated, so it is bound
            // to the manager holding tc's token pair.
            staticGlobalConst1.smugmugConsumer = new DotNetOpenAuth.OAuth.DesktopConsumer(smugmugServiceDescription, staticGlobalConst1.smugmugTokenManager);
        }

        /// <summary>
        /// Returns only the authenticated user's root node id, the last '/' segment of the user's
        /// Node Uri. Unlike getUniqueIdForSmugmug1, it does not search the root's children.
        /// </summary>
        private static string getUniqueIdForSmugmug(TokenCl tc)
        {
            string NormalizedUrl;
            string NormalizedRequestParameters;
            Uri RequestUri = new Uri("https://www.smugmug.com/api/v2!authuser");

            OAuth.OAuthBase oauthBase = new OAuth.OAuthBase();
            string Timestamp = oauthBase.GenerateTimeStamp();
            string Nonce = oauthBase.GenerateNonce();
            oauthBase.includeVersion = true;
            string signature = oauthBase.GenerateSignature(RequestUri, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", Timestamp, Nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out NormalizedUrl, out NormalizedRequestParameters);

            HttpWebRequest requestUseridFromOAuthReq = (HttpWebRequest)WebRequest.Create(new Uri(NormalizedUrl + "?" + NormalizedRequestParameters + "&oauth_signature=" + oauthBase.UrlEncode(signature)));
            requestUseridFromOAuthReq.Accept = "application/json";

            StreamReader sr1 = new StreamReader(((HttpWebResponse)requestUseridFromOAuthReq.GetResponse()).GetResponseStream());
            string responseUseridFromOAuthReq = sr1.ReadToEnd();
            sr1.Close();

            JObject jObj = JObject.Parse(responseUseridFromOAuthReq);

            return(jObj["Response"]["User"]["Uris"]["Node"]["Uri"])
                .ToString().Split('/')[
                (jObj["Response"]["User"]["Uris"]["Node"]["Uri"])
                .ToString().Split('/').Count() - 1];
        }
    }
}
