/*
 * Reads a user's Google Photos albums and the media items in them, stores each item as a row in
 * local SQLite tables, uploads local image files to Google Photos, checks a token against the
 * Google userinfo endpoint, and creates SmugMug albums through OAuth 1.0 signed requests. Album
 * listing fills tc.dictlAlbums (upper-cased title to id) and tc.dictlAlbumsNonCap (original title
 * to id), and the item loader later reads both to iterate albums and name them. While item pages
 * are fetched, the pbmUserObj pause flags are checked after each page and can stop the walk.
 * insertHttpUrlInDbGooglePhotos and the caption insert are called once per item. An upload that
 * hits the storage quota sets those pause flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Foundation;
using Google.GData.Client;
using Google.GData.Photos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using AppKit;
using System.Runtime.InteropServices;
using OAuth;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DravoTia.belsaRen
{
    public static partial class pbmServiceTokenRelated
    {
        /// <summary>
        /// Fetches the Picasa Web album feed for tc with a GData-Version 2 header and hands it on
        /// to LoadJsonMigrate as JSON text. Every exception is swallowed, including any from
        /// LoadJsonMigrate, so the caller cannot tell success from failure; only the completion log
        /// line differs, because it is reached only when nothing threw.
        /// </summary>
        private static void loadPicasaAlbumNewMigrate(TokenCl tc)
        {
            String picasaAlbumXmlData = string.Empty;
            if (staticGlobalConst1.logInfoWarnError) staticGlobalConst1.log.Info("entered picasa load album > " + utilityFn.getTokenDetailsToPrint(tc));
            try
            {
                HttpWebRequest albumRequest = (HttpWebRequest)WebRequest.Create("https://picasaweb.google.com/data/feed/api/user/default?access_token=" + tc.auth_Token);
                albumRequest.Method = "GET";
                albumRequest.Headers.Add("GData-Version", "2");
                using (HttpWebResponse albumResponse = (HttpWebResponse)albumRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(albumResponse.GetResponseStream()))
                    {
                        picasaAlbumXmlData = streamReader.ReadToEnd();
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, DTD or external entity references in the response are
                        // not fetched while the feed is parsed.
                        doc.XmlResolver = null;
                        doc.LoadXml(picasaAlbumXmlData);
                        // Newtonsoft serializes an XmlDocument through its XML converter, so
                        // LoadJsonMigrate receives JSON whose property names are the feed's
                        // element and attribute names, not the XML text itself.
                        LoadJsonMigrate(JsonConvert.SerializeObject(doc), tc);
                    }
                }
                if (staticGlobalConst1.logInfoWarnError) staticGlobalConst1.log.Info("Picasa load album complete > " + utilityFn.getTokenDetailsToPrint(tc));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Has two modes chosen by migrateDedupe. "MIGRATEMAN", in any letter case, only lists
        /// albums with their item counts and returns. Any other value lists items album by album
        /// and records each one through insertHttpUrlInDbGooglePhotos. In that second mode, only
        /// the exact string "MIGRATE" selects the migrate pause flag; every other value, such as
        /// "DEDUPE" or "migrate", uses the dedupe pause flag instead. A null migrateDedupe throws
        /// here before any try block, so the caller receives the exception.
        /// </summary>
        private static void loadGooglePhotosHttpUrlsNew(TokenCl tc, string migrateDedupe)
        {
            // liPhotos is emptied in both modes, and nothing in this method adds to it again.
            tc.liPhotos.Clear();
            if (migrateDedupe.ToUpper() == "MIGRATEMAN")
            {
                try
                {
                    // This album listing passes the token as a query parameter and sends no
                    // pageSize, so each page has the server's default size.
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token);
                    httpWebRequest.Method = "GET";

                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {
                            string picasaAlbumXmlData = streamReader.ReadToEnd();
                            JObject jObject = JObject.Parse(picasaAlbumXmlData);
                            try
                            {
                                // The two dictionaries are cleared only once the first page has
                                // been read and parsed. If that first request fails, the outer
                                // catch swallows the error and the albums from an earlier call are
                                // left in place.
                                tc.dictlAlbums.Clear();
                                tc.dictlAlbumsNonCap.Clear();
                                // A response without an "albums" key makes Count() receive null
                                // and throw. The catch below only writes that exception to the
                                // console, so the pagination loop is skipped as well.
                                for (var currentalbumObjectIndex = 0; currentalbumObjectIndex < jObject["albums"].Count(); currentalbumObjectIndex++)
                                {
                                    try
                                    {
                                        var avForTitle = jObject["albums"][currentalbumObjectIndex]["title"];
                                        var avForAlbumId = jObject["albums"][currentalbumObjectIndex]["id"];
                                        var avForTotalCount = jObject["albums"][currentalbumObjectIndex]["mediaItemsCount"];

                                        // Titles are deduplicated without regard to case. With
                                        // albums "Trip" (id A) and "TRIP" (id B), only the first
                                        // one returned is kept, in all three collections. A
                                        // missing title throws here, and the album is skipped
                                        // entirely.
                                        if (!tc.dictlAlbums.ContainsKey(avForTitle.ToString().ToUpper()))
                                        {
                                            tc.dictlAlbums.Add(avForTitle.ToString().ToUpper(), avForAlbumId.ToString());
                                            tc.dictlAlbumsNonCap.Add(avForTitle.ToString(), avForAlbumId.ToString());
                                            // The two dictionary adds run before this line. An
                                            // album with no mediaItemsCount throws in ToString
                                            // here, so it ends up in both dictionaries but not in
                                            // liMigrateMan. liMigrateMan is appended to and never
                                            // cleared by this method.
                                            staticGlobalConst1.liMigrateMan.Add(new migrateManList(avForTitle.ToString().ToUpper(), Convert.ToInt32(avForTotalCount.ToString())));
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                }

                                // Follows nextPageToken until the token is empty. On the last page
                                // the token key is absent, so ToString on null throws and the
                                // catch ends the loop; that is the usual way out. A failed request
                                // on a later page ends it the same way, and the albums gathered so
                                // far are kept.
                                while (true)
                                {
                                    try
                                    {
                                        if (jObject["nextPageToken"].ToString() != "")
                                        {
                                            // The page token is appended to the query string as it
                                            // is, without escaping.
                                            httpWebRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/albums?access_token=" + tc.auth_Token + "&pageToken=" + jObject["nextPageToken"].ToString());
                                            httpWebRequest.Method = "GET";

                                            using (HttpWebResponse httpWebResponse1 = (HttpWebResponse)httpWebRequest.GetResponse())
                                            {
                                                using (StreamReader streamReader1 = new StreamReader(httpWebResponse1.GetResponseStream()))
                                                {
                                                    picasaAlbumXmlData = streamReader1.ReadToEnd();
                                                    // jObject is replaced by the new page, so the next
                                                    // iteration reads that page's nextPageToken.
                                                    jObject = JObject.Parse(picasaAlbumXmlData);
                                                    for (var currentalbumObjectIndex = 0; currentalbumObjectIndex < jObject["albums"].Count(); currentalbumObjectIndex++)
                                                    {
                                                        try
                                                        {
                                                            var avForTitle = jObject["albums"][currentalbumObjectIndex]["title"];
                                                            var avForAlbumId = jObject["albums"][currentalbumObjectIndex]["id"];
                                                            var avForTotalCount = jObject["albums"][currentalbumObjectIndex]["mediaItemsCount"];

                                                            if (!tc.dictlAlbums.ContainsKey(avForTitle.ToString().ToUpper()))
                                                            {
                                                                tc.dictlAlbums.Add(avForTitle.ToString().ToUpper(), avForAlbumId.ToString());
                                                                tc.dictlAlbumsNonCap.Add(avForTitle.ToString(), avForAlbumId.ToString());
                                                                staticGlobalConst1.liMigrateMan.Add(new migrateManList(avForTitle.ToString().ToUpper(), Convert.ToInt32(avForTotalCount.ToString())));
                                                            }
                                                        }
                                                        catch (System.Exception)
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        break;
                                    }
                                }

                            }
                            catch (System.Exception eAlbumC1)
                            {
                                System.Console.WriteLine(eAlbumC1);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                // In MIGRATEMAN mode no media items are fetched.
                return;
            }
            // loadPicasaAlbumNew runs outside any try, so its exceptions reach the caller. ToArray
            // takes a snapshot of the album ids, so the foreach is not affected if tc.dictlAlbums
            // changes while items are being recorded.
            loadPicasaAlbumNew(tc);
            foreach (string albumId in tc.dictlAlbums.Values.ToArray())
            {
                try
                {
                    // Unlike the album listing, the search endpoint gets the token in a Bearer
                    // Authorization header.
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/mediaItems:search");
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Method = "POST";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + tc.auth_Token);
                    using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        Dictionary<string, string> jsonHolder = new Dictionary<string, string>();
                        // Because a string dictionary is serialized, pageSize goes out as the JSON
                        // string "100", for example {"pageSize": "100", "albumId": "A"}.
                        jsonHolder.Add("pageSize", "100");
                        jsonHolder.Add("albumId", albumId);
                        string json = JsonConvert.SerializeObject(jsonHolder, Newtonsoft.Json.Formatting.Indented);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {
                            string picasaAlbumXmlData = streamReader.ReadToEnd();
                            JObject jObject = JObject.Parse(picasaAlbumXmlData);
                            // The pause flag is checked after each page arrives and before any of
                            // its items are recorded. The break here leaves the foreach, so no
                            // later album is read. Because nothing follows the foreach, this ends
                            // the method, just as the returns in the pagination loop do.
                            if (migrateDedupe == "MIGRATE")
                            {
                                if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                                {
                                    break;
                                }
                            }
                            // An item missing id, filename, baseUrl or mediaMetadata throws inside
                            // the per-item try and is skipped. The other items on the page are
                            // still processed.
                            for (var currentAlbumObjectIndex = 0; currentAlbumObjectIndex < jObject["mediaItems"].Count(); currentAlbumObjectIndex++)
                            {
                                try
                                {
                                    string captionForDescription = "";
                                    DateTime creationDate = Convert.ToDateTime(jObject["mediaItems"][currentAlbumObjectIndex]["mediaMetadata"]["creationTime"]);
                                    string id = jObject["mediaItems"][currentAlbumObjectIndex]["id"].ToString();
                                    string fileName = jObject["mediaItems"][currentAlbumObjectIndex]["filename"].ToString();
                                    try
                                    {
                                        // description is optional. When it is absent, ToString on
                                        // null throws, and the caption stays empty.
                                        captionForDescription = jObject["mediaItems"][currentAlbumObjectIndex]["description"].ToString();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // The title is found by substring containment, not equality:
                                    // it is the first dictlAlbumsNonCap entry whose id contains
                                    // albumId. If none matches, Key is null,
                                    // insertHttpUrlInDbGooglePhotos throws in its first Replace,
                                    // and this item is skipped along with its caption row.
                                    string albumName = tc.dictlAlbumsNonCap.FirstOrDefault(x => x.Value.Contains(albumId)).Key;
                                    // This call runs before the caption insert. If it throws,
                                    // which it does after logging, the caption row for this item
                                    // is not written.
                                    insertHttpUrlInDbGooglePhotos(jObject["mediaItems"][currentAlbumObjectIndex]["baseUrl"].ToString(), tc, id, albumId, albumName, fileName, creationDate, migrateDedupe);
                                    // There is no existence check before this insert. It runs for
                                    // every item whose call above returned, and that includes
                                    // items the call skipped because they were already recorded or
                                    // belonged to the ignored album.
                                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId,imageCaption) VALUES ('" + sqlTextLiteral(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlTextLiteral(tc.userId) + "','" + id.Replace("'", "''") + "','" + captionForDescription.Replace("'", "''") + "')");
                                }
                                catch (System.Exception)
                                {
                                }
                            }

                            // This pagination loop works like the album loop above but for one
                            // album's items. The end of the token chain or any failure breaks out
                            // to the next album.
                            while (true)
                            {
                                try
                                {
                                    if (jObject["nextPageToken"].ToString() != "")
                                    {
                                        httpWebRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/mediaItems:search");
                                        httpWebRequest.ContentType = "application/json";
                                        httpWebRequest.Method = "POST";
                                        httpWebRequest.Headers.Add("Authorization", "Bearer " + tc.auth_Token);
                                        using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                                        {
                                            Dictionary<string, string> jsonHolder = new Dictionary<string, string>();
                                            jsonHolder.Add("albumId", albumId);
                                            jsonHolder.Add("pageSize", "100");
                                            // Each later page repeats albumId and pageSize and
                                            // adds the token from the previous response.
                                            jsonHolder.Add("pageToken", jObject["nextPageToken"].ToString());
                                            string json = JsonConvert.SerializeObject(jsonHolder, Newtonsoft.Json.Formatting.Indented);
                                            streamWriter.Write(json);
                                            streamWriter.Flush();
                                            streamWriter.Close();
                                        }
                                        using (HttpWebResponse httpWebResponse1 = (HttpWebResponse)httpWebRequest.GetResponse())
                                        {
                                            using (StreamReader streamReader1 = new StreamReader(httpWebResponse1.GetResponseStream()))
                                            {
                                                picasaAlbumXmlData = streamReader1.ReadToEnd();
                                                jObject = JObject.Parse(picasaAlbumXmlData);
                                                // At this point a pause returns from the whole
                                                // method, so the current album and all later ones
                                                // are left unfinished.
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
                                                for (var currentAlbumObjectIndex = 0; currentAlbumObjectIndex < jObject["mediaItems"].Count(); currentAlbumObjectIndex++)
                                                {
                                                    try
                                                    {
                                                        string captionForDescription = "";
                                                        DateTime creationDate = Convert.ToDateTime(jObject["mediaItems"][currentAlbumObjectIndex]["mediaMetadata"]["creationTime"]);
                                                        string id = jObject["mediaItems"][currentAlbumObjectIndex]["id"].ToString();
                                                        string fileName = jObject["mediaItems"][currentAlbumObjectIndex]["filename"].ToString();
                                                        try
                                                        {
                                                            captionForDescription = jObject["mediaItems"][currentAlbumObjectIndex]["description"].ToString();
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                        string albumName = tc.dictlAlbumsNonCap.FirstOrDefault(x => x.Value.Contains(albumId)).Key;
                                                        insertHttpUrlInDbGooglePhotos(jObject["mediaItems"][currentAlbumObjectIndex]["baseUrl"].ToString(), tc, id, albumId, albumName, fileName, creationDate, migrateDedupe);
                                                        pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO SmugMugImageInfo (userEmail, sourceActId, photoId,imageCaption) VALUES ('" + sqlTextLiteral(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlTextLiteral(tc.userId) + "','" + id.Replace("'", "''") + "','" + captionForDescription.Replace("'", "''") + "')");
                                                    }
                                                    catch (System.Exception)
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                catch (System.Exception)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Records one media item in pbmHttpUrl unless a row with the same composite key already
        /// exists. Progress messages are sent only when a new row is written. Any exception is
        /// logged and rethrown, so the caller's per-item catch decides what happens next.
        /// </summary>
        private static void insertHttpUrlInDbGooglePhotos(string url, TokenCl tc, string photoId, string folderId, string albumName, string photoVideoTitle, DateTime photoVideoDate, string migrateDedupe, string extType = "", string picasaUrl = "")
        {
            try
            {
                // The URL is stored with its query string; the path-only form computed next is not
                // what gets saved.
                string urlToBeSaved = url;
                url = url.Split('?')[0];

                // These nine characters are removed from the album name. For example, "Trip: A/B?"
                // becomes "Trip AB". This happens before the ignore check and the key are built,
                // so both see the stripped name.
                albumName = albumName.Replace("\\", "");
                albumName = albumName.Replace("/", "");
                albumName = albumName.Replace(":", "");
                albumName = albumName.Replace("*", "");
                albumName = albumName.Replace("?", "");
                albumName = albumName.Replace("\"", "");
                albumName = albumName.Replace("<", "");
                albumName = albumName.Replace(">", "");
                albumName = albumName.Replace("|", "");

                // The ignored album name is compared without regard to case. Items in that album
                // are neither stored nor counted.
                if (albumName.ToUpper() == staticGlobalConst1.dedeupeIgnoreThisAlbumName.ToUpper())
                {
                    return;
                }
                string imageThumbUrlChecksum = "";
                // The key joins login id, tc.userId, photoId, folderId, albumName and accountType
                // with underscores. For example, 7, u1, p9, a3, Trip and X give
                // "7_u1_p9_a3_Trip_X". The same photo in two albums gives two distinct keys.
                imageThumbUrlChecksum = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + tc.userId + "_" + photoId + "_" + folderId + "_" + albumName + "_" + tc.accountType;
                if (pbmSqliteHelper.scalarQuery("SELECT pbmHttpUrlId from pbmHttpUrl where checksumSimple = '" + imageThumbUrlChecksum.Replace("'", "''") + "'") == null)
                {
                    string checksum = "";
                    // The photo date is stored as text in the form yyyy-MM-dd HH:mm:ss, with no
                    // time zone.
                    string dateTimeNowFr360 = String.Format("{0:yyyy-MM-dd HH:mm:ss}", photoVideoDate);

                    // The checksum column is written as an empty string. The title is cut at its
                    // first '?', after quotes have been doubled.
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrl (pbmUserEmail, sourceActUserId, url, accountType, photoId, checksum, albumName, photoVideoTitle, photoVideoDate, folderId, checksumSimple) VALUES ('" + sqlTextLiteral(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlTextLiteral(tc.userId) + "','" + urlToBeSaved.Replace("'", "''") + "','" + sqlTextLiteral(tc.accountType) + "','" + photoId.Replace("'", "''") + "','" + sqlTextLiteral(checksum) + "','" + albumName.Replace("'", "''") + "','" + photoVideoTitle.Replace("'", "''").Split('?')[0] + "','" + sqlTextLiteral(dateTimeNowFr360) + "','" + folderId.Replace("'", "''") + "','" + imageThumbUrlChecksum.Replace("'", "''") + "')");

                    // Only the exact string "MIGRATE" updates the migrate progress message. Any
                    // other mode updates the dedupe message.
                    if (migrateDedupe == "MIGRATE")
                    {
                        staticGlobalConst1.updateMigrateMessage(false, "GOOGLEPHOTOS");
                    }
                    else
                    {
                        staticGlobalConst1.updateDedupeMessage(false);
                    }
                }
            }
            catch (System.Exception exp)
            {
                utilityFn.pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);
                throw exp;
            }
        }
        /// <summary>
        /// Doubles single quotes so that a value can be placed between '...' in SQL text. For
        /// example, it's becomes it''s. A null value gives an empty string.
        /// </summary>
        private static string sqlTextLiteral(object value)
        {
            string text = Convert.ToString(value);
            return text == null ? "" : text.Replace("'", "''");
        }
        /// <summary>
        /// Forwards to loadGooglePhotosHttpUrlsNew with the same arguments.
        /// </summary>
        private static void loadPicasaPhotoHttpUrlsNew(TokenCl tc, string migrateDedupe)
        {
            loadGooglePhotosHttpUrlsNew(tc, migrateDedupe);
        }
        /// <summary>
        /// Decomposes text into base letters and combining marks, drops the marks, and recomposes
        /// it. For example, "café" becomes "cafe". Letters without a decomposition, such as "ø",
        /// are kept. A null argument throws.
        /// </summary>
        static string RemoveDiacritics(string text)
        {
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();
            foreach (var c in normalizedString)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
        /// <summary>
        /// Uploads one local file in two requests. The raw bytes go to the uploads endpoint, which
        /// returns an upload token as plain text, and that token is then attached to an album
        /// through mediaItems:batchCreate. On success it returns the batchCreate response followed
        /// by "success" and marks pbmFile as passed. On an HTTP error it returns the error body,
        /// and on any other exception it returns an empty string; in neither case does it set
        /// uploadStatusPassOrFail. pbmFile.imageName is rewritten without diacritics as a side
        /// effect.
        /// </summary>
        private static string uploadGooglePhotos(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            try
            {
                string responseData = "";
                string filepath = "";
                filepath = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
                // The whole file is read into memory at once. A length of 2^31 bytes or more wraps
                // in the int cast to a negative count, ReadBytes throws, and the final catch
                // returns an empty string.
                FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fileStream);
                reader.BaseStream.Seek(0, 0);
                byte[] imageData = reader.ReadBytes(((int)fileStream.Length));
                reader.Close();
                fileStream.Close();
                pbmFile.imageName = RemoveDiacritics(pbmFile.imageName);
                string imageCaption = "";
                string imageTitle = "";
                try
                {
                    // For a file that is not an image, the cast yields null and the next line
                    // throws, so both caption and title stay empty. If only Title is null, Comment
                    // has already been read, and RemoveDiacritics then throws, so the caption is
                    // kept and the title falls back to the file name.
                    var file = TagLib.File.Create(filepath) as TagLib.Image.File;
                    imageCaption = file.ImageTag.Comment;
                    imageTitle = file.ImageTag.Title;
                    imageTitle = RemoveDiacritics(imageTitle);
                }
                catch (System.Exception)
                {
                }
                if (imageTitle == "" || imageTitle == null)
                {
                    imageTitle = pbmFile.imageName;
                }
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/uploads");
                httpWebRequest.ContentType = "application/octet-stream";
                httpWebRequest.Headers.Add("Authorization: Bearer " + tc.auth_Token);
                // The uploaded file name is the tag title when one exists, otherwise the image
                // name, in both cases without diacritics.
                httpWebRequest.Headers.Add("X-Goog-Upload-File-Name:" + imageTitle);
                httpWebRequest.Headers.Add("X-Goog-Upload-Protocol:raw");
                httpWebRequest.Method = "POST";
                // The exact length is declared before the body is written, so the whole byte array
                // is sent with that Content-Length.
                httpWebRequest.ContentLength = imageData.Length;
                using (BinaryWriter writer = new BinaryWriter(httpWebRequest.GetRequestStream()))
                {
                    writer.Write(imageData);
                }
                using (StreamReader sr = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                {
                    string uploadToken = sr.ReadToEnd();
                    // An empty upload token skips batchCreate entirely, yet the method still
                    // reports success.
                    if (uploadToken != "")
                    {
                        HttpWebRequest httpWebRequest1 = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/mediaItems:batchCreate");
                        httpWebRequest1.ContentType = "application/json";
                        httpWebRequest1.Headers.Add("Authorization: Bearer " + tc.auth_Token);
                        httpWebRequest1.Method = "POST";
                        // The return value of getFolderIdofAlbum is placed verbatim into albumId.
                        // Any album it might create is created before the media item is attached.
                        string albumToBeCreatedIfNotSeenBefore = getFolderIdofAlbum(tc, pbmFile.fullPathForUploadPicasa1, false);
                        using (var streamWriter = new StreamWriter(httpWebRequest1.GetRequestStream()))
                        {
                            // JsonConvert.ToString quotes and escapes only the caption. albumId
                            // and uploadToken are inserted raw. An example body is {"albumId":
                            // "A1","newMediaItems": [{ "description": "", "simpleMediaItem": {
                            // "uploadToken": "T" }}]}.
                            string json = "{\"albumId\": \"" + albumToBeCreatedIfNotSeenBefore + "\",\"newMediaItems\": [{ \"description\": " + JsonConvert.ToString(imageCaption ?? "") + ", \"simpleMediaItem\": { \"uploadToken\": \"" + uploadToken + "\" }}]}";
                            streamWriter.Write(json);
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                        using (StreamReader sr1 = new StreamReader(((HttpWebResponse)httpWebRequest1.GetResponse()).GetResponseStream()))
                        {
                            responseData = sr1.ReadToEnd();
                        }
                    }
                }
                responseData = responseData + "success";
                pbmFile.uploadStatusPassOrFail = true;
                return responseData;
            }
            catch (WebException ex)
            {
                // A WebException without a response, such as a timeout or a name lookup failure,
                // has a null Response. The exception thrown here then escapes this method, and
                // uploadPicasaPhoto turns it into its message and trace.
                string responseData = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                // The quota case is recognised by substring match on the error body. It pauses
                // photo, video and migrate work before the alert is shown.
                if (responseData.ToString().Contains("The remaining storage in the user's account is not enough to perform this operation"))
                {
                    staticGlobalConst1.pbmUserObj.pausePhoto = true;
                    staticGlobalConst1.pbmUserObj.pauseVideo = true;
                    staticGlobalConst1.pbmUserObj.pauseMigrate = true;
                    utilityFn.sendDataToNurture("", "ERROR400");
                    using (NSAutoreleasePool autoreleasePool = new NSAutoreleasePool())
                    {
                        // AppKit UI has to run on the main thread. InvokeOnMainThread waits for
                        // the delegate, so this upload thread blocks until the user closes the
                        // modal alert.
                        autoreleasePool.InvokeOnMainThread(delegate
                       {
                           NSAlert nsAlert = NSAlert.WithMessage("You have exhausted your Google Photos storage quota. Please recover/buy storage and try again.", "OK", "", "", String.Empty);
                           nsAlert.RunModal();
                       });
                    }
                }
                return responseData.ToString();
            }
            catch (Exception)
            {
                System.Console.WriteLine("ERROR");
                return "";
            }
        }
        /// <summary>
        /// Wraps uploadGooglePhotos so the caller always gets a string. Any exception that escapes
        /// becomes its message, " &gt;&gt; FULL TRACE &gt;&gt; " and the stack trace.
        /// </summary>
        private static string uploadPicasaPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
        {
            try
            {
                return uploadGooglePhotos(tc, pbmFile, del1Temp);
            }
            catch (Exception exp)
            {
                return exp.Message + " >> FULL TRACE >> " + exp.StackTrace.ToString();
            }
        }
        /// <summary>
        /// Refreshes the token first, then reads the userinfo profile into tc. userName is
        /// optional, but userId is required. On success tokenExpired is false and false is
        /// returned. On any failure it sets tokenExpired to true, logs and rethrows, so this method
        /// never returns true.
        /// </summary>
        private static bool validatePicasaNew(TokenCl tc)
        {
            try
            {
                refreshPicasaAccessTokenNew(tc);
                Uri picasaApi = new Uri("https://www.googleapis.com/oauth2/v2/userinfo?access_token=" + tc.auth_Token);
                WebRequest webrequest = HttpWebRequest.Create(picasaApi);
                WebResponse webresponse = webrequest.GetResponse();

                StreamReader sReader = new StreamReader(webresponse.GetResponseStream());
                String response = sReader.ReadToEnd();
                sReader.Close();

                // Parse the JSON into Object
                var userDetails = JObject.Parse(response);
                try
                {
                    // Any double quotes in the name become spaces, and the ends are trimmed. A
                    // missing name leaves the previous userName unchanged.
                    tc.userName = userDetails["name"].ToString().Replace('"', ' ').Trim();
                }
                catch (System.Exception)
                {
                }
                // A missing id throws. The catch then marks the token expired even though userName
                // may already have been updated.
                tc.userId = userDetails["id"].ToString().Replace('"', ' ').Trim();
                tc.tokenExpired = false;
            }
            catch (System.Exception anotherErr)
            {
                utilityFn.pushExeptionDataToLogentires(anotherErr.Message.ToString() + " > " + anotherErr.ToString() + " > " + anotherErr.StackTrace.ToString(), anotherErr);
                tc.tokenExpired = true;
                throw anotherErr;
            }
            return tc.tokenExpired;
        }
        /// <summary>
        /// Creates a SmugMug album titled from pbmFile.fullPathForUploadSmugmug1; the albumName
        /// argument is overwritten and never used. The title is percent-encoded, and the request is
        /// signed with HMAC-SHA1 using the consumer key and secret plus tc.auth_Token and
        /// tc.auth_Secret_ticket_refresh. The response is read and discarded, and
        /// loadSmugmugAlbumClass then reloads tc's albums. There is no try block, so network,
        /// signing and parsing failures reach the caller.
        /// </summary>
        private static void createSmugmugRootCategory(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            albumName = pbmFile.fullPathForUploadSmugmug1;
            OAuthBase oAuth = new OAuthBase();
            // Spaces must be %20 rather than +, and parentheses and apostrophes must be
            // percent-encoded, so that the title in the request URL matches the form used when the
            // OAuth 1.0 signature is computed. For example, "A (1)" becomes "A%20%281%29".
            albumName = Google.GData.Client.HttpUtility.UrlEncode(albumName).Replace("+", "%20");
            albumName = utilityFn.UpperCaseUrlEncode(albumName);
            albumName = albumName.Replace("(", "%28");
            albumName = albumName.Replace(")", "%29");
            albumName = albumName.Replace("'", "%27");
            string nc;
            string normalizedParameters;
            string signature; //This assumes that you've already done the OAuth protocol and have a token and a token secret
            Uri url;
            // ELITE subscribers get the visibility flags from the newest lVisibility row for
            // lPathPhotoId. Everyone else, and ELITE users with no such row, get Public=False,
            // Protected=True and Searchable=False.
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                DataSet dsForLpathPhotoId = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + Convert.ToString(lPathPhotoId) + "' order by lVisibilityId desc limit 1");
                if (dsForLpathPhotoId.Tables[0].Rows.Count != 0)
                {
                    DataRow drlVisibility = dsForLpathPhotoId.Tables[0].Rows[0];
                    string flickrAlbumDesc = drlVisibility["flickrAlbumDesc"].ToString();
                    // Convert.ToBoolean accepts "True" and "False" in any case. Any other stored
                    // text throws FormatException, which stops the album creation.
                    bool smugmugAlbumIsPublic = Convert.ToBoolean(drlVisibility["smugmugAlbumIsPublic"].ToString());
                    bool smugmugAlbumIsProtected = Convert.ToBoolean(drlVisibility["smugmugAlbumIsProtected"].ToString());
                    bool smugmugAlbumIsSearchable = Convert.ToBoolean(drlVisibility["smugmugAlbumIsSearchable"].ToString());
                    url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=" + smugmugAlbumIsPublic.ToString() + "&Protected=" + smugmugAlbumIsProtected.ToString() + "&Searchable=" + smugmugAlbumIsSearchable.ToString() + "&Title=" + albumName);
                }
                else
                {
                    url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
                }
            }
            else
            {
                url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
            }
            // A fresh timestamp and nonce are generated on each call. Repeating a signed request
            // with the same values is not attempted.
            string timeStamp2 = oAuth.GenerateTimeStamp();
            string nonce2 = oAuth.GenerateNonce();
            oAuth.includeVersion = true;
            // GenerateSignature also returns the normalized base URL in nc and the sorted
            // parameter string. The request URL is rebuilt from these two values so that it
            // carries exactly the parameters that were signed.
            signature = oAuth.GenerateSignature(url, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timeStamp2, nonce2, OAuthBase.SignatureTypes.HMACSHA1, out nc, out normalizedParameters);
            WebRequest command = HttpWebRequest.Create(new Uri(nc + "?" + normalizedParameters + "&oauth_signature=" + oAuth.UrlEncode(signature)));
            StreamReader sReader = new StreamReader(command.GetResponse().GetResponseStream());
            String response = sReader.ReadToEnd();
            sReader.Close();
            // The album list is reloaded only after the create call has returned a response, so
            // the new album should appear in tc's album data.
            loadSmugmugAlbumClass(tc);
        }
        /// <summary>
        /// Sends the same smugmug.albums.create request as createSmugmugRootCategory, step for
        /// step. It takes the title from the same path field, uses the same visibility rules and
        /// the same signing, and also reloads the albums afterwards. Its albumName argument is
        /// likewise overwritten, and exceptions also reach the caller.
        /// </summary>
        private static void createSmugmugSubCategory(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
        {
            albumName = pbmFile.fullPathForUploadSmugmug1;
            OAuthBase oAuth = new OAuthBase();
            albumName = Google.GData.Client.HttpUtility.UrlEncode(albumName).Replace("+", "%20");
            albumName = utilityFn.UpperCaseUrlEncode(albumName);
            albumName = albumName.Replace("(", "%28");
            albumName = albumName.Replace(")", "%29");
            albumName = albumName.Replace("'", "%27");
            string nc; 
            string normalizedParameters;
            string signature;//This assumes that you've already done the OAuth protocol and have a token and a token secret
            Uri url;
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                DataSet dsForLpathPhotoId = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + Convert.ToString(lPathPhotoId) + "' order by lVisibilityId desc limit 1");
                if (dsForLpathPhotoId.Tables[0].Rows.Count != 0)
                {
                    DataRow drlVisibility = dsForLpathPhotoId.Tables[0].Rows[0];
                    string flickrAlbumDesc = drlVisibility["flickrAlbumDesc"].ToString();
                    bool smugmugAlbumIsPublic = Convert.ToBoolean(drlVisibility["smugmugAlbumIsPublic"].ToString());
                    bool smugmugAlbumIsProtected = Convert.ToBoolean(drlVisibility["smugmugAlbumIsProtected"].ToString());
                    bool smugmugAlbumIsSearchable = Convert.ToBoolean(drlVisibility["smugmugAlbumIsSearchable"].ToString());
                    url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=" + smugmugAlbumIsPublic.ToString() + "&Protected=" + smugmugAlbumIsProtected.ToString() + "&Searchable=" + smugmugAlbumIsSearchable.ToString() + "&Title=" + albumName);
                }
                else
                {
                    url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
                }
            }
            else
            {
                url = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
            }
            string timeStamp2 = oAuth.GenerateTimeStamp();
            string nonce2 = oAuth.GenerateNonce();
            oAuth.includeVersion = true;
            signature = oAuth.GenerateSignature(url, staticGlobalConst1.Smugmug_CONSUMER_KEY, staticGlobalConst1.Smugmug_CONSUMER_SECRET, tc.auth_Token, tc.auth_Secret_ticket_refresh, "GET", timeStamp2, nonce2, OAuthBase.SignatureTypes.HMACSHA1, out nc, out normalizedParameters);
            WebRequest command = HttpWebRequest.Create(new Uri(nc + "?" + normalizedParameters + "&oauth_signature=" + oAuth.UrlEncode(signature)));
            StreamReader sReader = new StreamReader(command.GetResponse().GetResponseStream());
            String response = sReader.ReadToEnd();
            sReader.Close();
            loadSmugmugAlbumClass(tc);
        }
    }
}
