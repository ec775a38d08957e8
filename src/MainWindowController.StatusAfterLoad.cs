/*
 * Refreshes the main window's quota and dedupe status after an item is loaded.
 * getStatusMessageAfterLoadInfo1 writes the monthly usage labels and "Go Premium" prompts on the
 * UI thread, branching on whether the account is paid. It then picks one or more per-activity
 * status refreshers from the item's migrate, dedupe and photo-or-video flags, and finally rewrites
 * the labels and builds clickable link text fields for free accounts. getDedupeStatusMessage runs
 * SQLite count queries per account type, builds one summary line per dedupe account row plus a
 * grand total, and pushes them to the UI. sqlQuote escapes every value spliced into those query
 * strings.
 */
using System;
using NLog;
using Google.GData.Client;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Foundation;
using AppKit;
using System.Drawing;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
    {
        /// <summary>
        /// Makes a value usable inside a single-quoted SQL string literal by doubling each single
        /// quote, so a quote in the value ends up as literal text in the SQL string instead of
        /// closing it. Null becomes an empty string instead of throwing.
        /// </summary>
        private static string sqlQuote(object value)
        {
            // Example: a value of a'b becomes a''b, which SQLite reads back as a'b. Any non-string
            // value is converted with ToString first.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Updates the quota area in two UI-thread passes with a dispatch step between them. A null
        /// pbmFile still gets the first pass but stops before the per-activity refresh and the
        /// second pass. Exceptions raised on the calling thread are caught at the end of the
        /// method.
        /// </summary>
        public void getStatusMessageAfterLoadInfo1(pbmFiles pbmFile)
        {
            try
            {
                // All control changes go through InvokeOnMainThread because AppKit views must only
                // be touched on the main thread, and this method can be called from background
                // worker code.
                InvokeOnMainThread(() =>
                {
                    // Paid accounts have no monthly cap, so they get plain used counts with every
                    // upgrade button and invite text hidden. Free accounts get used/max counts
                    // with the prompts shown.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
                    {
                        this.btnPhotoGoPremium.Hidden = true;
                        this.photoInvitetxt.Hidden = true;
                        // Example: photoUsed of 42 gives "42 photos backed up this month." with no
                        // maximum shown.
                        this.nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + " photos backed up this month.";

                        this.btnVideoup.Hidden = true;
                        this.videoinvitetxt.Hidden = true;
                        this.nslblVideoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + " videos backed up this month. ";

                        this.btnmigrateUpgrade.Hidden = true;
                        this.migrateinvitetxt.Hidden = true;
                        this.nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + " photos or videos migrated this month.";

                        this.btnDedupeup.Hidden = true;
                        this.dedupeinvitetxt.Hidden = true;
                        this.nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + " photos deduped this month.";
                    }
                    else
                    {
                        // Example: photoUsed 42 and photoMax 100 give "42/100 photos backed up
                        // this month." Each of the four activities repeats the same label, show
                        // and restyle pattern with its own quota pair and controls.
                        this.nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax + " photos backed up this month.";
                        this.btnPhotoGoPremium.Hidden = false;
                        this.photoInvitetxt.Hidden = false;
                        // The button title is rebuilt as an attributed string because a colour can
                        // only be applied to an NSButton title that way.
                        var textAttributesPhoto = new NSMutableAttributedString("Go Premium");
                        // The range spans the whole string, so the colour and the font both cover
                        // every character of the title.
                        var rangesPhoto = new NSRange(0, textAttributesPhoto.Length);
                        var fontPhoto = this.btnPhotoGoPremium.Font;
                        // BeginEditing and EndEditing group the attribute changes so the string
                        // handles them as one edit.
                        textAttributesPhoto.BeginEditing();
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesPhoto);
                        // The button's own font is copied onto the title so the restyled text
                        // keeps the size and face set on the control, rather than the attributed
                        // string's default.
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.Font, fontPhoto, new NSRange(0, textAttributesPhoto.Length));
                        textAttributesPhoto.EndEditing();
                        // Assigning AttributedTitle replaces the plain title entirely, so the
                        // colour and font must already be on the string at this point.
                        this.btnPhotoGoPremium.AttributedTitle = textAttributesPhoto;


                        this.nslblVideoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax + " videos backed up this month.";
                        this.btnVideoup.Hidden = false;
                        this.videoinvitetxt.Hidden = false;
                        var textAttributesVideo = new NSMutableAttributedString("Go Premium");
                        var rangesVideo = new NSRange(0, textAttributesVideo.Length);
                        var fontVideo = this.btnVideoup.Font;
                        textAttributesVideo.BeginEditing();
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesVideo);
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.Font, fontVideo, new NSRange(0, textAttributesVideo.Length));
                        textAttributesVideo.EndEditing();
                        this.btnVideoup.AttributedTitle = textAttributesVideo;

                        this.nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax + " photos or videos migrated this month.";
                        this.btnmigrateUpgrade.Hidden = false;
                        this.migrateinvitetxt.Hidden = false;
                        var textAttributesMigrate = new NSMutableAttributedString("Go Premium");
                        var rangesMigrate = new NSRange(0, textAttributesVideo.Length);
                        var fontMigrate = this.btnmigrateUpgrade.Font;
                        textAttributesMigrate.BeginEditing();
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesMigrate);
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.Font, fontMigrate, new NSRange(0, textAttributesMigrate.Length));
                        textAttributesMigrate.EndEditing();
                        this.btnmigrateUpgrade.AttributedTitle = textAttributesMigrate;



                        this.nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax + " photos deduped this month.";
                        this.btnDedupeup.Hidden = false;
                        this.dedupeinvitetxt.Hidden = false;
                        var textAttributesDedupe = new NSMutableAttributedString("Go Premium");
                        var rangesDedupe = new NSRange(0, textAttributesVideo.Length);
                        var fontDedupe = this.btnDedupeup.Font;
                        textAttributesDedupe.BeginEditing();
                        textAttributesDedupe.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesDedupe);
                        textAttributesDedupe.AddAttribute(NSStringAttributeKey.Font, fontDedupe, new NSRange(0, textAttributesDedupe.Length));
                        textAttributesDedupe.EndEditing();
                        this.btnDedupeup.AttributedTitle = textAttributesDedupe;
                    }
                });
                // With no loaded item there is no activity to route to, so the per-activity
                // refresh and the second label pass are skipped.
                if (pbmFile == null)
                {
                    return;
                }
                // Plain photo and video uploads are told apart by photoOrVideo, true for photo,
                // and only when the item is neither a migrate nor a dedupe item. These first two
                // branches therefore never both run.
                if (pbmFile.isMigrate == false && pbmFile.isDedupe == false && pbmFile.photoOrVideo == true)
                {
                    // The first argument is true when the photo upload worker is idle. The same
                    // idle check is passed to each of the other three refreshers for its own
                    // worker.
                    getPhotoStatusMessage(!bgwUploadPhoto.IsBusy, true);
                }
                if (pbmFile.isMigrate == false && pbmFile.isDedupe == false && pbmFile.photoOrVideo == false)
                {
                    getVideoStatusMessage(!bgwUploadVideo.IsBusy, false);
                }
                // The migrate and dedupe checks are independent ifs, so an item flagged for both
                // triggers both refreshes.
                if (pbmFile.isMigrate == true)
                {
                    getMigrateStatusMessage(!bgwMigrate.IsBusy);
                }
                if (pbmFile.isDedupe == true)
                {
                    // getDedupeStatusMessage below receives true when bgwDedupe is not running,
                    // which also refreshes the count of accounts added.
                    getDedupeStatusMessage(!bgwDedupe.IsBusy);
                }
                // The second pass runs after the per-activity refreshers, so these labels are the
                // last values written during this call.
                InvokeOnMainThread(() =>
                {
                    // In the paid branch only the label text is rewritten. The link fields below
                    // are left as they were.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
                    {
                        this.nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + " photos backed up this month.";
                        this.nslblVideoStatus.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + " videos backed up this month. ";
                        this.nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + " photos or videos migrated this month.";
                        this.nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + " photos deduped this month.";
                    }
                    else
                    {
                        this.nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax + " photos backed up this month.";
                        // These are text fields, not buttons. Each free-account field is turned
                        // into a clickable link styled to match its own settings.
                        this.photoGoPremium.Hidden = false;
                        this.photoInvitetxt.Hidden = false;
                        var textAttributesPhoto = new NSMutableAttributedString("Go Premium");
                        var rangesPhoto = new NSRange(0, textAttributesPhoto.Length);
                        // The same NSUrl is attached as the link target for all four prompts.
                        var urlPhoto = new NSUrl("http://google.com/");
                        var fontPhoto = this.photoGoPremium.Font;
                        // The paragraph style copies the field's line break mode and alignment,
                        // because assigning an attributed value would otherwise drop the layout
                        // set on the control.
                        var paragraphStylePhoto = new NSMutableParagraphStyle();
                        paragraphStylePhoto.LineBreakMode = this.photoGoPremium.Cell.LineBreakMode;
                        paragraphStylePhoto.Alignment = this.photoGoPremium.Alignment;
                        textAttributesPhoto.BeginEditing();
                        // The Link attribute marks the whole text as a hyperlink, and the explicit
                        // blue colour keeps the link look across the full range.
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.Link, urlPhoto, rangesPhoto);
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesPhoto);
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.Font, fontPhoto, new NSRange(0, textAttributesPhoto.Length));
                        textAttributesPhoto.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStylePhoto, new NSRange(0, textAttributesPhoto.Length));
                        textAttributesPhoto.EndEditing();
                        this.photoGoPremium.AttributedStringValue = textAttributesPhoto;
                        // An NSTextField only responds to clicks on embedded links when it is
                        // selectable and allows editing text attributes, so both flags are set
                        // after the value is assigned.
                        this.photoGoPremium.Selectable = true;
                        this.photoGoPremium.AllowsEditingTextAttributes = true;


                        this.nslblVideoStatus.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax + " videos backed up this month.";
                        this.videoGoPremium.Hidden = false;
                        this.videoinvitetxt.Hidden = false;
                        var textAttributesVideo = new NSMutableAttributedString("Go Premium");
                        var rangesVideo = new NSRange(0, textAttributesVideo.Length);
                        var urlVideo = new NSUrl("http://google.com/");
                        var fontVideo = this.videoGoPremium.Font;
                        var paragraphStyleVideo = new NSMutableParagraphStyle();
                        paragraphStyleVideo.LineBreakMode = this.videoGoPremium.Cell.LineBreakMode;
                        paragraphStyleVideo.Alignment = this.videoGoPremium.Alignment;
                        textAttributesVideo.BeginEditing();
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.Link, urlVideo, rangesVideo);
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesVideo);
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.Font, fontPhoto, new NSRange(0, textAttributesVideo.Length));
                        textAttributesVideo.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyleVideo, new NSRange(0, textAttributesVideo.Length));
                        textAttributesVideo.EndEditing();
                        this.videoGoPremium.AttributedStringValue = textAttributesVideo;
                        this.videoGoPremium.Selectable = true;
                        this.videoGoPremium.AllowsEditingTextAttributes = true;


                        this.nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax + " photos or videos migrated this month.";
                        this.migrateGoPremium.Hidden = false;
                        this.migrateinvitetxt.Hidden = false;
                        var textAttributesMigrate = new NSMutableAttributedString("Go Premium");
                        var rangesMigrate = new NSRange(0, textAttributesMigrate.Length);
                        var urlMigrate = new NSUrl("http://google.com/");
                        var fontMigrate = this.migrateGoPremium.Font;
                        var paragraphStyleMigrate = new NSMutableParagraphStyle();
                        paragraphStyleMigrate.LineBreakMode = this.migrateGoPremium.Cell.LineBreakMode;
                        paragraphStyleMigrate.Alignment = this.migrateGoPremium.Alignment;
                        textAttributesMigrate.BeginEditing();
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.Link, urlMigrate, rangesMigrate);
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesMigrate);
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.Font, fontMigrate, new NSRange(0, textAttributesMigrate.Length));
                        textAttributesMigrate.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyleMigrate, new NSRange(0, textAttributesMigrate.Length));
                        textAttributesMigrate.EndEditing();
                        this.migrateGoPremium.AttributedStringValue = textAttributesMigrate;
                        this.migrateGoPremium.Selectable = true;
                        this.migrateGoPremium.AllowsEditingTextAttributes = true;

                        this.nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax + " photos deduped this month.";
                        this.dedupeGopremium.Hidden = false;
                        this.dedupeinvitetxt.Hidden = false;
                        // This prompt text ends with a period. Because its range is taken from its
                        // own Length, the link and styling still cover all of its characters.
                        var textAttributesdedupe = new NSMutableAttributedString("Go Premium.");
                        var rangesdedupe = new NSRange(0, textAttributesdedupe.Length);
                        var urldedupe = new NSUrl("http://google.com/");
                        var fontdedupe = this.dedupeGopremium.Font;
                        var paragraphStylededupe = new NSMutableParagraphStyle();
                        paragraphStylededupe.LineBreakMode = this.dedupeGopremium.Cell.LineBreakMode;
                        paragraphStylededupe.Alignment = this.dedupeGopremium.Alignment;
                        textAttributesdedupe.BeginEditing();
                        textAttributesdedupe.AddAttribute(NSStringAttributeKey.Link, urldedupe, rangesdedupe);
                        textAttributesdedupe.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, rangesdedupe);
                        textAttributesdedupe.AddAttribute(NSStringAttributeKey.Font, fontdedupe, new NSRange(0, textAttributesdedupe.Length));
                        textAttributesdedupe.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStylededupe, new NSRange(0, textAttributesdedupe.Length));
                        textAttributesdedupe.EndEditing();
                        this.dedupeGopremium.AttributedStringValue = textAttributesdedupe;
                        this.dedupeGopremium.Selectable = true;
                        this.dedupeGopremium.AllowsEditingTextAttributes = true;
                    }
                });
            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// Builds the dedupe summary text. It optionally shows the number of accounts added, runs a
        /// set of scalar count queries on the calling thread for each remote account type plus one
        /// total, then updates the per-account rows and the total line on the UI thread. Any
        /// exception is logged through utilityFn.
        /// </summary>
        public void getDedupeStatusMessage(bool beforeUpload)
        {
            try
            {
                // When beforeUpload is true, which the caller passes while the dedupe worker is
                // idle, the first status line shows how many accounts or folders are set up for
                // dedupe.
                if (beforeUpload)
                {
                    this.InvokeOnMainThread(() =>
                    {
                        this.nslblDedupeStatusLine1.StringValue = utilityFn.getDedupeStatusAccountsAdded() + " accounts or folders added for dedupe.";
                    });
                }
                // DedupeText
                string flickrText = "";
                string picasaText = "";
                string smugmugText = "";
                string facebookText = "";
                string totDedupeText = "";
                string folderText = "";

                // accounts count all
                // for each account get photocount from photourl for account and deduped count from both photourl and photourl_deduped
                string query = "";
                string photoCount = "";
                string folderCount = "";
                string photosDedupedCount = "";

                // The login email is escaped once and reused in every query below, including those
                // built inside the UI-thread loop.
                string loginEmail = sqlQuote(staticGlobalConst1.pbmUserObj.pbmLoginEmail);

                // Photos found counts every pbmHttpUrl row for this user, account type and that
                // type's default source user id, as returned by utilityFn.getDefaultUserId.
                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FLICKR")) + "'";
                // scalarQuery returns a single value that is turned into text for display. If it
                // returned null, ToString would throw and the catch at the end would log the
                // error.
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();
                // Album count is the number of distinct folderId values among the same rows.
                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FLICKR' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FLICKR")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();
                // Deduped photos come from the separate pbmHttpUrlDeduped table and count only
                // rows whose deDuped column is '1'.
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND accountType ='FLICKR' AND deDuped = '1' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FLICKR")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                // Example: 120 rows, 3 distinct folders and 15 deduped rows give "120 photos found
                // in 3 albums. 15 photos deduped." The same three queries and text pattern repeat
                // for each remote account type below.
                flickrText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";

                // The working variables are overwritten for each account type, so each type's text
                // must be built before the next block runs.
                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='GOOGLEPHOTOS' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND accountType ='GOOGLEPHOTOS' AND deDuped = '1' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("GOOGLEPHOTOS")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                picasaText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";

                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='SMUGMUG' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND accountType ='SMUGMUG' AND deDuped = '1' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("SMUGMUG")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                smugmugText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";

                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FACEBOOK' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND accountType ='FACEBOOK' AND deDuped = '1' AND sourceActUserId = '" + sqlQuote(utilityFn.getDefaultUserId("FACEBOOK")) + "'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                facebookText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";


                
                // The total has no account type or source user filter, so it counts deduped rows
                // across every account and folder for this user.
                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND deDuped = '1'";
                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                totDedupeText = photosDedupedCount + " photos deduped so far.";
                

                // The row controls must be updated on the main thread. Queries for local folders
                // run inside this block, because they need each row's accountName.
                this.InvokeOnMainThread(() =>
                {
                    // arlistFoldersDedupe may hold other objects, so each element is checked by
                    // its runtime type name. An exact name match means a subclass with another
                    // name would be skipped.
                    foreach (System.Object childControl in arlistFoldersDedupe)
                    {
                        if (childControl.GetType().Name == "NSUcPbmDedupeController")
                        {
                            NSUcPbmDedupeController accountDedupeObject = (NSUcPbmDedupeController)childControl;
                            // Set text here
                            if (accountDedupeObject.accountType == "FLICKR")
                            {
                                accountDedupeObject.setLblUserName(flickrText);
                            }
                            else if (accountDedupeObject.accountType == "GOOGLEPHOTOS")
                            {
                                accountDedupeObject.setLblUserName(picasaText);
                            }
                            else if (accountDedupeObject.accountType == "SMUGMUG")
                            {
                                accountDedupeObject.setLblUserName(smugmugText);
                            }
                            else if (accountDedupeObject.accountType == "FACEBOOK")
                            {
                                accountDedupeObject.setLblUserName(facebookText);
                            }
                            else
                            {
                                // local folders
                                query = "SELECT count(*) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FOLDER' AND sourceActUserId = '" + sqlQuote(accountDedupeObject.accountName) + "'";
                                // These assignments reuse the outer locals captured by the lambda,
                                // overwriting the values left by the last remote account block.
                                photoCount = pbmSqliteHelper.scalarQuery(query).ToString();
                                query = "SELECT count(distinct(folderId)) from pbmHttpUrl where pbmUserEmail = '" + loginEmail + "' AND accountType ='FOLDER' AND sourceActUserId = '" + sqlQuote(accountDedupeObject.accountName) + "'";
                                folderCount = pbmSqliteHelper.scalarQuery(query).ToString();
                                query = "SELECT count(*) from pbmHttpUrlDeduped where pbmUserEmail = '" + loginEmail + "' AND accountType ='FOLDER' AND deDuped = '1' AND sourceActUserId = '" + sqlQuote(accountDedupeObject.accountName) + "'";
                                photosDedupedCount = pbmSqliteHelper.scalarQuery(query).ToString();
                                // Each folder row gets its own counts, using the same message
                                // format as the remote account rows.
                                folderText = photoCount + " photos found in " + folderCount + " albums. " + photosDedupedCount + " photos deduped.";
                                accountDedupeObject.setLblUserName(folderText);
                            }
                    }
                }
                // The grand total is written after every row is updated, inside the same UI-thread
                // block.
                this.nslblDedupeStatusLine2.StringValue = totDedupeText;
            });
            }
            catch (Exception err)
            {
                // The log entry joins the message, the full exception text and the stack trace,
                // separated by " > ", and also passes the exception object itself.
                utilityFn.pushExeptionDataToLogentires(err.Message.ToString() + " > " + err.ToString()+ " > "+err.StackTrace.ToString(), err);
            }           
        }
    }
}
