/*
 * Builds the status text for the dedupe and migrate screens, manages the macOS login item, and
 * drives one photo upload pass. The status methods count rows in the SQLite tables pbmHttpUrl and
 * pbmHttpUrlDeduped for the logged-in email held in staticGlobalConst1.pbmUserObj. They build "N
 * photos found in M albums" strings and hand them to the controllers kept in arlistFoldersDedupe
 * or arlistMigrate. Label writes go through InvokeOnMainThread, while most queries run on the
 * calling thread. The login item methods run osascript and wait for it to exit. The upload method
 * checks quota, validates each default token, then calls actualUploadPart, and sets
 * stopWaitHandlePhotoThreaded when it stops early.
 */
using System;
using System.Security.Cryptography;
using System.Linq;

using Microsoft.Win32;

using Foundation;
using AppKit;
using Mono.Data.Sqlite;

using FlickrNet;




using RestSharp;

using Facebook;
using System.Dynamic;


using Newtonsoft.Json;
using RestSharp.Authenticators;
using ExifLib;
using System.Net.Mail;
using AWSSDK;
using Amazon.Util;
using Amazon;
using Amazon.S3;
using Google.Apis.Drive.v2;

namespace DravoTia
{
    public partial class MainWindowController : NSWindowController
    {
        #region User defined functions

        /// <summary>
        /// Refreshes every dedupe card and the two summary labels. The four hosted types are
        /// filtered by utilityFn.getDefaultUserId for that type, and local folders by each
        /// controller's accountName. For example, 120 matching rows in pbmHttpUrl with 5 distinct
        /// folderId values, and 30 rows marked deDuped in pbmHttpUrlDeduped, give "120 photos found
        /// in 5 albums. 30 photos deduped."
        /// </summary>
        public void getDedupeStatusMessageReplaced(bool beforeUpload)
        {
            DateTime start = DateTime.Now;
            try
            {
                #region "Dedupe"
                // The first summary line is rewritten only before an upload; otherwise it keeps
                // whatever text it last had.
                if (beforeUpload)
                {
                    // AppKit controls are touched only inside InvokeOnMainThread, so this method
                    // can be called from a worker thread while the queries below still run on that
                    // thread.
                    InvokeOnMainThread(() =>
                    {						
						nslblDedupeStatusLine1.StringValue = utilityFn.getDedupeStatusAccountsAdded() + " accounts or folders added for dedupe.";
                    });
                }
                // Each account section overwrites photoCount, folderCount and photosDedupedCount
                // before building its own text. The sections therefore must run in sequence, and
                // each text must be built before the next section reuses the variables.
                string flickrText = "";
                string picasaText = "";
				string smugmugText = "";
				string facebookText = "";
                string totDedupeText = "";
                string folderText = "";

                string photoCount = "";
                string folderCount = "";
                string photosDedupedCount = "";

                // Every value placed between single quotes passes through sqlEscape first. The
                // same three filters (login email, account type, source user id) are repeated in
                // all three queries of a section, so the three counts describe the same set of
                // photos.
                string query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FLICKR")) + "'";
                // scalarQuery returns an object that is turned into its digits with ToString. If
                // any call here throws, the catch below skips all the remaining label updates, and
                // labels set earlier keep their new text.
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();

                // The album figure is the number of distinct folderId values among the same rows.
                // SQLite does not count NULL in count(distinct), so photos without a folder add to
                // the photo total but not to the album total.
                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FLICKR")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();

                // Deduped photos come from the separate table pbmHttpUrlDeduped, where deDuped is
                // compared with the text literal '1'.
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FLICKR' AND deDuped = '1' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FLICKR")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                flickrText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";

                #region "Picasa"
                // The region label says Picasa, but the rows are selected by the account type
                // string GOOGLEPHOTOS, and picasaText is what the GOOGLEPHOTOS cards receive.
                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='GOOGLEPHOTOS' AND deDuped = '1' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                picasaText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";
                #endregion
                #region "Smugmug"
                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
				photoCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SMUGMUG' AND deDuped = '1' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                smugmugText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";
                #endregion
                #region "Facebook"
                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
				photoCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();

                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FACEBOOK' AND deDuped = '1' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                facebookText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";
                #endregion
                // The grand total drops both the account type and sourceActUserId filters. It
                // counts deduped rows for every account of this email, including non-default
                // users, so it can be larger than the per-card figures added together. For
                // example, cards showing 30 and 10 deduped can sit beside a total of 55.
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND deDuped = '1'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                totDedupeText = photosDedupedCount + " photos deduped so far.";

                // The whole card loop runs on the main thread, including the folder queries in the
                // else branch. Large folder tables therefore delay the UI for as long as those
                // queries take.
                InvokeOnMainThread(() =>
                {
                    foreach (NSUcPbmDedupeController obj1112 in arlistFoldersDedupe)
                    {
                        // The check compares the exact runtime type name, so an instance of a
                        // subclass would fail it and its card would not be updated.
                        if (obj1112.GetType().Name == "NSUcPbmDedupeController")
                        {
                            NSUcPbmDedupeController ncPbmDedupe = obj1112;
                            // Cards are matched by their accountType string. Any value other than
                            // the four listed is treated as a local folder and queried
                            // individually.
                            if (ncPbmDedupe.accountType == "FLICKR")
                            {
                                ncPbmDedupe.setLblUserName(flickrText);
                            }
                            else if (ncPbmDedupe.accountType == "GOOGLEPHOTOS")
                            {
                                ncPbmDedupe.setLblUserName(picasaText);
                            }
                            else if (ncPbmDedupe.accountType == "SMUGMUG")
                            {
                                ncPbmDedupe.setLblUserName(smugmugText);
                            }
                            else if (ncPbmDedupe.accountType == "FACEBOOK")
                            {
                                ncPbmDedupe.setLblUserName(facebookText);
                            }
                            else
                            {
                                // Folder rows use accountType 'FOLDER', with the card's
                                // accountName in place of a default user id, so each folder card
                                // gets counts for its own folder only.
                                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FOLDER' AND sourceActUserId = '" + sqlEscape(ncPbmDedupe.accountName) + "'";
                                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();

                                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FOLDER' AND sourceActUserId = '" + sqlEscape(ncPbmDedupe.accountName) + "'";
                                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();

                                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FOLDER' AND deDuped = '1' AND sourceActUserId = '" + sqlEscape(ncPbmDedupe.accountName) + "'";
                                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();

                                folderText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";

								// Folder cards receive their text through SetnsLabel, while
								// account cards use setLblUserName.
								ncPbmDedupe.SetnsLabel(folderText);
							}
						}
					}

                    // The second summary line always shows the email-wide total from the query
                    // above, whatever cards exist.
                    nslblDedupeStatusLine2.StringValue=totDedupeText;
                });
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged twice, once as message, full text and stack to the
                // remote log and once to utilityFn.errorLogging, and then swallowed. Callers never
                // learn that the refresh failed.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }


        /// <summary>
        /// Queries only the one account named by account and writes the result to matching migrate
        /// cards. For example, "DROPBOX" with 40 rows across 3 folder ids yields "40 photos (or
        /// videos) found in 3 albums." on the card whose path is DROPBOX.
        /// </summary>
        public void getMigrateStatusMessage(bool beforeUpload, string account)
        {
            DateTime start = DateTime.Now;
            try
            {
                #region "Migrate"
                string accountText = "";
                string picasaText = "";
                string smugmugText = "";
                string facebookText = "";
                string instagramText = "";
                string foursquareText = "";
                string dropboxText = "";
                string skydriveText = "";
                string pcloudText = "";

                string photoCount = "";
                string folderCount = "";
                // The switch matches exact uppercase strings. A value such as "flickr", or an
                // account with no case here, leaves accountText empty, and any card that still
                // matches below gets an empty label.
                switch (account)
                {
                    case "FLICKR":
                        {
                            #region "Flickr"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FLICKR")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FLICKR")) + "'").ToString();

                            accountText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            #endregion
                            break;
                        }
                    case "PHOTOBUCKET":
                        {
                            #region "Photobucket"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='PHOTOBUCKET' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("PHOTOBUCKET")) + "'").ToString();

                            // Only this account counts distinct albumName instead of folderId. Its
                            // album figure therefore depends on album names being filled in.
                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(albumName)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='PHOTOBUCKET' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("PHOTOBUCKET")) + "'").ToString();

                            accountText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            #endregion
                            break;
                        }
                    case "GOOGLEPHOTOS":
                        {
                            #region "Picasa"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'").ToString();

                            // The per-account text variables only feed accountText. The card
                            // update below reads accountText alone.
                            picasaText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = picasaText;
                            #endregion
                            break;
                        }
                    case "SMUGMUG":
                        {
                            #region "Smugmug"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SMUGMUG")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SMUGMUG")) + "'").ToString();

                            smugmugText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = smugmugText;
                            #endregion
                            break;
                        }
                    case "FACEBOOK":
                        {
                            #region "Facebook"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FACEBOOK")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FACEBOOK")) + "'").ToString();

                            facebookText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = facebookText;
                            #endregion
                            break;
                        }
                    case "FOURSQUARE":
                        {
                            #region "Foursquare"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FOURSQUARE' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FOURSQUARE")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='FOURSQUARE' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("FOURSQUARE")) + "'").ToString();

                            foursquareText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = foursquareText;
                            #endregion
                            break;
                        }
                    case "INSTAGRAM":
                        {
                            #region "Instagram"
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='INSTAGRAM' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("INSTAGRAM")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='INSTAGRAM' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("INSTAGRAM")) + "'").ToString();

                            instagramText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = instagramText;
                            #endregion
                            break;
                        }
                    // For this case and the next two, the region directive sits between the case
                    // label and its block. It has no effect on the compiled code, and break still
                    // ends the case.
                    case "DROPBOX":
                        #region "Dropbox"
                        {
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='DROPBOX' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("DROPBOX")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='DROPBOX' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("DROPBOX")) + "'").ToString();

                            dropboxText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = dropboxText;
                            break;
                            #endregion
                        }

                    case "SKYDRIVE":
                        #region "SkyDrive"
                        {
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SKYDRIVE' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SKYDRIVE")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='SKYDRIVE' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("SKYDRIVE")) + "'").ToString();

                            skydriveText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = skydriveText;
                            break;
                            #endregion
                        }
                    case "PCLOUD":
                        #region "pCloud"
                        {
                            photoCount = pbmSqliteHelper.scalarQuery("SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='PCLOUD' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("PCLOUD")) + "'").ToString();

                            folderCount = pbmSqliteHelper.scalarQuery("SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType ='PCLOUD' AND sourceActUserId = '" + sqlEscape(utilityFn.getDefaultUserId("PCLOUD")) + "'").ToString();

                            pcloudText = photoCount + " photos (or videos) found in " + folderCount + " albums.";
                            accountText = pcloudText;
                            break;
                            #endregion
                        }
                }

                // Card labels change on the main thread. The queries above have already run on the
                // caller's thread.
                InvokeOnMainThread(() =>
                {
                    foreach (TempOneNSfolderUcController item111 in arlistMigrate)
                    {
                        if (item111.GetType().Name == "TempOneNSfolderUcController")
                        {
                            TempOneNSfolderUcController ncPbmUpload = item111;
                            // A card matches when its path's fullPath, upper-cased, equals account
                            // exactly. This works only because account is compared in its
                            // uppercase form, as in the switch.
                            if (ncPbmUpload.path.fullPath.ToUpper() == account)
                            {
                                ncPbmUpload.changeNSlblName(accountText);
                            }
                        }
                    }
                });
                #endregion
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }


        /// <summary>
        /// Registers the app bundle at /Applications/DravoTia.app as a visible login item through
        /// osascript and System Events. If the app runs from any other location, the login item
        /// points at that fixed path.
        /// </summary>
        public void addPbmToStartUp()
        {
            try
            {
                // The doubled braces are String.Format escapes that leave a literal AppleScript
                // record, {path:"...", hidden:false}, in the final argument.
                var script = String.Format("-e 'tell application \"System Events\" to make login item at end with properties {{path:\"{0}\", hidden:false}}'", "/Applications/DravoTia.app");
                // WaitForExit blocks the calling thread until osascript finishes. Output streams
                // are redirected, and nothing here reads them.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = "/usr/bin/osascript", Arguments = script, CreateNoWindow = false, UseShellExecute = false, ErrorDialog = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal, RedirectStandardError = true, RedirectStandardInput = true, RedirectStandardOutput = true }).WaitForExit();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }
        }

        /// <summary>
        /// Deletes the login item by its display name "DravoTia". Unlike add, there is no try/catch
        /// here, so a failure to start osascript propagates to the caller.
        /// </summary>
        public void removePbmFromStartUp()
        {
            // The item is removed by its display name, not by path. It therefore finds the entry
            // only if System Events lists it under that exact name.
            var script = String.Format("-e 'tell application \"System Events\" to delete login item \"{0}\"'", "DravoTia");
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = "/usr/bin/osascript", Arguments = script, CreateNoWindow = false, UseShellExecute = false, ErrorDialog = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal, RedirectStandardError = true, RedirectStandardInput = true, RedirectStandardOutput = true }).WaitForExit();
        }


        /// <summary>
        /// Maps the checkbox state to adding or removing the login item. A mixed state matches
        /// neither branch and changes nothing. This try also catches failures from
        /// removePbmFromStartUp, which has no handler of its own.
        /// </summary>
        public void updateMacLoginItems(NSButton cb)
        {
            try
            {
                if (cb.State == NSCellStateValue.On)
                {
                    addPbmToStartUp();
                }
                if (cb.State == NSCellStateValue.Off)
                {
                    removePbmFromStartUp();
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }
        }

        #region "Test Api Related function"

        /// <summary>
        /// Runs one photo upload pass for the current user. It reloads quota, stops with
        /// pbmQuotaExpiredException when the free or monthly limit is reached, validates each
        /// default token that needs it, and then calls actualUploadPart.
        /// </summary>
        private void uploadPhoto(object value)
        {
            try
            {
                bool alreadyValidated = true;
                if (staticGlobalConst1.pbmUserObj == null)
                {
                    return;
                }


                //validate if user has a valid account

                try
                {
                    // Quota is reloaded before each pass, so the limit checks below use current
                    // figures for photoUsed and the maximums.
                    staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

                    // Free-account limit: the pass stops when photoUsed has reached photoMax,
                    // unless photoMax is -1. For example, photoMax 500 and photoUsed 500 throws,
                    // while photoUsed 499 continues. The nurture call happens only on this
                    // free-limit path.
                    if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax != -1 && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax)
                    {
                        utilityFn.sendDataToNurture("", "Free Photo Limit");
                        throw new belsaRen.pbmQuotaExpiredException("photoLimit");
                    }

                    // Paid accounts are checked against photoMax_monthly instead, and only when
                    // annualMonthlyTypeObj casts to 0 and photoMax is not -1. Any other plan type
                    // skips this limit.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax != -1 && (int)staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == 0 && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax_monthly)
                    {
                        throw new belsaRen.pbmQuotaExpiredException("photoLimit");
                    }


                    //let us get the tokens
                    var liTokens = staticGlobalConst1.pbmUserObj.liTokens;


                    #region for validating accounts and load albums

                    // The status label is set before validation begins because the token loop can
                    // take a long time.
                    InvokeOnMainThread(() =>
                    {
                        nslblPhotoStatusLine1.StringValue = "Initializing accounts.. plz wait.. it may take few minutes...";
                    });

                    // Each token has its own try, so a failure on one token is logged and the loop
                    // moves on to the next. A null user or a pause still ends the whole method,
                    // after setting stopWaitHandlePhotoThreaded so a waiting thread is released.
                    foreach (var item1 in liTokens)
                    {
                        try
                        {
                            if (staticGlobalConst1.pbmUserObj == null)
                            {
                                stopWaitHandlePhotoThreaded.Set();
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pauseUpload)
                            {
                                stopWaitHandlePhotoThreaded.Set();
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pausePhoto)
                            {
                                stopWaitHandlePhotoThreaded.Set();
                                return;
                            }
                            // Only default accounts that utilityFn.validationRequired reports as
                            // needing work get the three calls. These must run in the order shown:
                            // initialize the token request, validate, then load albums.
                            if (item1.defaultAccount && utilityFn.validationRequired(true, item1, staticGlobalConst1.pbmUserObj.liFilesPhoto))
                            {
                                belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(item1);
                                belsaRen.pbmServiceTokenRelated.validateAccount(item1);
                                belsaRen.pbmServiceTokenRelated.loadAlbumNew(item1);
                            }
                        }
                        catch (Exception exp)
                        {
                            utilityFn.pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString());
                            utilityFn.errorLogging(exp);
                        }
                    }
                    #endregion

                    // The counters start at zero and are passed by ref so that actualUploadPart
                    // can fill them. This method does not read them after the call returns.
                    int photoUploaded = 0;
                    int photoPartial = 0;
                    int photoCount = 0;
                    int photoSkippedCount = 0;
                    int photoFailCount = 0;


                    // The pause flags are checked again because a pause set while the last token
                    // was being validated would otherwise let the upload start.
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        stopWaitHandlePhotoThreaded.Set();
                        return;
                    }

                    if (staticGlobalConst1.pbmUserObj.pausePhoto)
                    {
                        stopWaitHandlePhotoThreaded.Set();
                        return;
                    }

                    // alreadyValidated stays true from its declaration and is passed by ref along
                    // with the counters and tokens.
                    actualUploadPart(ref alreadyValidated, liTokens, ref photoUploaded, ref photoPartial, ref photoCount, ref photoSkippedCount, ref photoFailCount);


                }
                catch (Exception exp1)
                {
                    // Quota exceptions land here. handleGeneralException receives them, and the
                    // stop handle is set so the waiting side does not block after a failed pass.
                    utilityFn.pushExeptionDataToLogentires(exp1.Message.ToString() + " > " + exp1.ToString() + " > " + exp1.StackTrace.ToString());
                    utilityFn.errorLogging(exp1);
                    belsaRen.pbmExceptionHandler.handleGeneralException(exp1);
                    stopWaitHandlePhotoThreaded.Set();
                }


            }
            catch (Exception exp)
            {
                utilityFn.pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString());
                utilityFn.errorLogging(exp);
            }

        }

        /// <summary>
        /// Records one timing row only when flickrUploaded is 2, and ignores every other value. The
        /// duration uses invariant culture so 12.5 is written as "12.5"; a comma decimal such as
        /// "12,5" would split into an extra value in the VALUES list. Any failure is silently
        /// ignored.
        /// </summary>
        private void pbmTestRecordInsert(int flickrUploaded, string accountType, double duration)
        {
            try
            {
                if (flickrUploaded == 2)
                {
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmTestRecord(accountType,timeTaken) values ('" + sqlEscape(accountType) + "'," + duration.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the smallest recorded timeTaken for the account type as text. Any exception
        /// returns an empty string instead of a number.
        /// </summary>
        private string pbmTestRecordInsertGetBest(string accountType)
        {
            try
            {
                return pbmSqliteHelper.scalarQuery("select min(timeTaken) from pbmTestRecord where accountType = '" + sqlEscape(accountType) + "'").ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        #endregion
        #endregion

    }
}
