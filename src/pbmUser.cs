/*
 * Holds one signed-in user's state: local settings from the SQLite table pbmIndividualSetting,
 * plan and quota figures fetched from the web service, and the lists of linked cloud-account
 * tokens. The constructor sets defaults, loads the settings row and only then loads quotas,
 * because the quota load reads the email and the FirstPaid flag that the settings load sets.
 * loadTokens fills the token lists and puts each TokenCl object into all five of them; the
 * per-service loaders only copy fresh secrets onto entries already there. Adding, removing or
 * re-defaulting an account goes to the server first, then rewrites the local lMigrate row and
 * reloads the tokens. Many methods read or write the shared staticGlobalConst1.pbmUserObj instead
 * of this, so they act on whichever user is stored there. Most methods catch exceptions, log them
 * through utilityFn and return an empty string, null or false, or leave fields as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using NLog;
using Dropbox.Api;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using DravoTia;
using FlickrNet;
using System.Collections;
using Facebook;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Amazon.S3;
using Amazon.S3.Transfer;
using Google.GData.Client;
using Google.GData.Photos;
using RestSharp;
using System.Net.Http;
using PhotobucketNet;
namespace DravoTia
{    
    /// <summary>
    /// Construction does the first database and network reads itself. Exceptions raised inside the
    /// constructor are logged rather than passed to the caller, so a new instance can come back
    /// with only some of its fields set.
    /// </summary>
    public class pbmUser
    {
         /// <summary>
         /// Plan level. loadQuotaInfo and loadQuotaInfoNoLoad set STARTER when the payment lookup
         /// returns no data, and ELITE for every plan name their switch recognises.
         /// </summary>
         public enum subscriberType { STARTER, STANDARD, ADVANCED, ELITE };
         /// <summary>
         /// Billing period, taken from the payment record's subscription_type: "0" gives MONTHLY,
         /// "1" gives YEARLY and any other text gives LIFETIME. It is set only for paid accounts;
         /// otherwise it keeps the enum default, which is MONTHLY because that is the first member.
         /// </summary>
         public enum annualMonthlyType { MONTHLY, YEARLY, LIFETIME };
             
        public subscriberType subscriberTypeObj;
        public annualMonthlyType annualMonthlyTypeObj;
        public DateTime dtMigrateUploadStart;
        public DateTime dtPhotoUploadStart;
        public DateTime dtVideoUploadStart;
        /// <summary>
        /// The per-activity file and path lists are created empty in the constructor, so appending
        /// to them never meets a null list.
        /// </summary>
        public List<pbmFiles> liFilesMigrate;
        public List<pbmFiles> liFilesPhoto;
        public List<pbmFiles> liFilesVideo;
        public List<pbmPath> lipathDedupe;
        public List<pbmPath> lipathMigrate;
        public List<pbmPath> lipathPhoto;
        public List<pbmPath> lipathVideo;
        /// <summary>
        /// The capacities passed in the constructor, 5 for the main queues and 3 for the temp ones,
        /// only pre-size each queue's buffer. Queue&lt;T&gt; still grows when more items are
        /// enqueued.
        /// </summary>
        public Queue<string> migrateQueue;
        public Queue<string> migrateQueueTemp;
        public Queue<string> photoQueue;
        public Queue<string> photoQueueTemp;
        public Queue<string> videoQueue;
        public Queue<string> videoQueueTemp;
        /// <summary>
        /// Created on demand by either quota loader when null. loadQuotaInfo overwrites the max
        /// figures on every successful call but only ever raises the four Used counters.
        /// </summary>
        public pbmQuotaInfo pbmQuotaInfoObj;
        public belsaRen.pbmSpecialActivity pbmSpecialActDedupe;
        public belsaRen.pbmSpecialActivity pbmSpecialActMigrate;
        public belsaRen.pbmSpecialActivity pbmSpecialActPhotoUpload;
        public belsaRen.pbmSpecialActivity pbmSpecialActVideoUpload;
        /// <summary>
        /// Built in the constructor after frmDravotia1 is assigned, because the window controller
        /// is passed to it.
        /// </summary>
        public belsaRen.pbmTimer pbmUserTimer;
        /// <summary>
        /// Copied from the settings row. A freshly inserted row stores 1800000.
        /// </summary>
        public long uploadDuration { get; set; }
        /// <summary>
        /// Copied from the settings row. A freshly inserted row stores 5000.
        /// </summary>
        public int maxUploadCount { get; set; }
        /// <summary>
        /// The window controller given at construction. This class only hands it to pbmUserTimer.
        /// </summary>
        private MainWindowController frmDravotia1;
        /// <summary>
        /// Step order: create the lists, set default settings, make the temp folder, overwrite the
        /// defaults from the stored row, load plan and quota data, then build the timer and queues
        /// and clear the pause flags. If a step throws, for example CreateDirectory on a path it
        /// cannot create, the catch logs it and every later step is skipped, so the timer and
        /// queues stay null.
        /// </summary>
        public pbmUser(int loginId, string loginEmail, string affiliateCode, string pwd, MainWindowController frmDravotiaLL )
        {
            try
            {                

                // The token lists are created first because loadTokens and the per-service loaders
                // clear, read and append to them and would throw on null.
                liTokens = new List<TokenCl>();
                liTokensMigrate = new List<TokenCl>();
                liTokensVideo = new List<TokenCl>();
                liTokensDedupe = new List<TokenCl>();
                liTokensLoadUrl = new List<TokenCl>();
                liDemoToken = new List<TokenCl>();
                lipathPhoto = new List<pbmPath>();
                lipathVideo = new List<pbmPath>();
                liFilesPhoto = new List<pbmFiles>();
                liFilesVideo = new List<pbmFiles>();
                lipathMigrate = new List<pbmPath>();
                lipathDedupe = new List<pbmPath>();
                liFilesMigrate = new List<pbmFiles>();
                // These values are only defaults. When a stored row exists, loadUserDetails
                // replaces showHelpOnStart, uploadOnIdle, allowDuplicate, pauseUpload,
                // loadOnStartup and the save path, and defaultLanguage is taken from
                // MainWindowController.lang.
                showHelpOnStart = true;
                pbmLoginId = loginId;
                pbmLoginEmail = loginEmail;
               
                pbmAffiliateCode = affiliateCode;
                uploadOnIdle = false;
                defaultLanguage = "ENGLISH";
                allowDuplicate = false;
                pauseUpload = false;
                pbmLoginPwd = pwd;
                loadOnStartup = true;
                // Starts from the global save path. A stored settings row then supplies its own
                // myComputerSavePath.
                myComputerSavePath = staticGlobalConst1.myComputerSavePath;
                // Path.GetTempPath already ends with a directory separator, so the name is
                // appended directly. For example, a temp path of /tmp/ gives /tmp/dravotia.
                myComputerSavePathTemp = Path.GetTempPath() + "dravotia";
                // Directory.CreateDirectory does nothing for a folder that already exists. The
                // Exists test only skips that call.
                if (!Directory.Exists(myComputerSavePathTemp))
                {
                    Directory.CreateDirectory(myComputerSavePathTemp);
                }

                // Settings must load before quotas. loadQuotaInfo checks FirstPaid, which comes
                // from this row, to decide whether to send the one-time paid-plan event and write
                // firstPaid back.
                loadUserDetails(pwd);
                // The affiliate code is the key for both web-service requests inside
                // loadQuotaInfo. pbmQuotaInfoObj is created there, so it exists after this line
                // even when those requests fail.
                loadQuotaInfo(pbmAffiliateCode);
                // Assigned only after the network loads, so nothing called above can see the
                // window controller yet.
                frmDravotia1 = frmDravotiaLL;
                pbmUserTimer = new belsaRen.pbmTimer(frmDravotia1);
                // The queues are created after the settings and quota loads, so they are still
                // null while those loads run.
                photoQueue = new Queue<string>(5);
                videoQueue = new Queue<string>(5);
                migrateQueue = new Queue<string>(5);
                photoQueueTemp = new Queue<string>(3);
                videoQueueTemp = new Queue<string>(3);
                migrateQueueTemp = new Queue<string>(3);
                // The per-activity pause flags start cleared on every construction. Unlike
                // pauseUpload, they are not read from the settings row.
                pausePhoto = false;
                pauseVideo = false;
                pauseMigrate = false;
            }
            catch (Exception ex)
            {
                // The message, the full exception text and the stack trace are joined with " > "
                // into one log entry. The object is still returned with whatever was set before
                // the failure.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);                
            }
        }
        
        /// <summary>
        /// Settings mirrored from pbmIndividualSetting. Most are copied in loadUserDetails, and
        /// several also get a default in the constructor.
        /// </summary>
        public bool allowDuplicate { get; set; }
        public string createdDateTime { get; set; }
        public bool dedupeDeleteUpload { get; set; }
        public string defaultLanguage { get; set; }
        /// <summary>
        /// The four service dedupe flags are not stored columns. loadUserDetails sets each one true
        /// exactly when lDedupe has a row for that service name and this user id.
        /// </summary>
        public bool facebookDedupe { get; set; }
        public bool flickrDedupe { get; set; }
        public string installedPbmVersion { get; set; }
        public string lastDedupeFolder { get; set; }
        public string lastLogin { get; set; }
        public string lastPhotoFolder { get; set; }
        public string lastVideoFolder { get; set; }
        public bool loadOnStartup { get; set; }
        public string myComputerSavePath { get; set; }
        /// <summary>
        /// The per-machine temp folder built in the constructor. It is not read from the settings
        /// row.
        /// </summary>
        public string myComputerSavePathTemp { get; set; }
        public bool pauseDedupe { get; set; }
        public bool pauseMigrate { get; set; }
        public bool pausePhoto { get; set; }
        public bool pauseUpload { get; set; }
        public bool pauseVideo { get; set; }
        public string pbmAffiliateCode { get; set; }
        public string pbmLoginEmail { get; set; }
        public int pbmLoginId { get; set; }
        public string pbmLoginPwd { get; set; }
        public bool picasaDedupe { get; set; }
        public bool retryFailedUpload { get; set; }
        public bool showHelpOnStart { get; set; }
        public bool smugmugDedupe { get; set; }
        /// <summary>
        /// Paired with uploadSpeed and uploadSpeedKbMb. A new settings row stores throttling off,
        /// 50 and "Kbps".
        /// </summary>
        public bool throttleSpeed { get; set; }
        public string totalDedupes { get; set; }
        public string totalMigration { get; set; }
        public string totalPhotos { get; set; }
        public string totalVideos { get; set; }
        public bool uploadOnIdle { get; set; }
        /// <summary>
        /// The numeric part of the speed setting. It is parsed from the row's text with
        /// Convert.ToInt32, so a non-numeric value throws inside loadUserDetails.
        /// </summary>
        public int uploadSpeed { get; set; }
        public string uploadSpeedKbMb { get; set; }

        /// <summary>
        /// Read from the settings row on a normal load. For a row just inserted by loadUserDetails
        /// they keep their default false, which matches the '0' values written into that row.
        /// </summary>
        public bool FirstLogin { get; set; }
        public bool FirstUpload { get; set; }
        /// <summary>
        /// Gates the one-time PREMIUM tracking event. Both quota loaders set it true and write
        /// firstPaid = '1' right after sending the event, so the event is not sent again for that
        /// row.
        /// </summary>
        public bool FirstPaid { get; set; }

        /// <summary>
        /// Doubles every apostrophe so the value can sit inside a single-quoted SQL literal: it's
        /// becomes it''s. A null input comes back as null, and string concatenation then inserts
        /// nothing in its place.
        /// </summary>
        private static string sqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Makes two web-service lookups keyed by code. The payment record decides paid versus
        /// STARTER and sets the plan and period. The quota record then fills pbmQuotaInfoObj. When
        /// the quota record is empty, it selects the free-plan limits, inserts them as this month's
        /// allotment and fetches the quota record again. Any exception, such as a missing JSON
        /// field, is logged and leaves every value assigned before it in place.
        /// </summary>
        public void loadQuotaInfo(string code)
        {
            try
            {
                // Lazily created so both quota loaders can be called in any order.
                if (pbmQuotaInfoObj == null)
                {
                    pbmQuotaInfoObj = new pbmQuotaInfo();
                }
                DataSet queryDataSet = pbmSqliteHelper.readerQuery("select * from pbmIndividualSetting WHERE pbmLoginEmail ='" + sqlSafe(pbmLoginEmail) + "' order by individualUserSettingId desc limit 1");

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("amount", "");
                jsonParameterPaymentGet.Add("subscriberType", "");                
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                // NewAPICall's reply is parsed as a JSON object. A body that is not a JSON object
                // makes JObject.Parse throw, and the catch below logs it.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.PaymentInfoGet, "GET", code));
                
                // The status is compared after upper-casing, so "success" also passes. Any other
                // status skips the plan update and the quota update.
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    // A data value with no entries means no payment record. The user is treated as
                    // an unpaid STARTER and the period is left untouched.
                    if (jsonResult["data"].Count() == 0)
                    {
                        pbmQuotaInfoObj.isPaidAccount = false;
                        subscriberTypeObj = subscriberType.STARTER;
                    }
                    else
                    {
                        pbmQuotaInfoObj.isPaidAccount = true;
                        // Every recognised plan name sets ELITE, and only subscription_type picks
                        // the period. For example, subscriber_type GOLD with subscription_type "1"
                        // gives ELITE and YEARLY. An unrecognised name matches no case, so both
                        // fields keep their previous values while isPaidAccount is still set to
                        // true.
                        switch (jsonResult["data"]["subscriber_type"].ToString())
                        {
                            case "STANDARD":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "ADVANCED":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "ELITE":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "GOLD":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "PLATINUM":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                        }

                        // Runs once per settings row. After tracking, the flag is persisted in
                        // SQLite and set in memory, so later quota loads skip this block.
                        if (!FirstPaid)
                        {
                            //MIXPANEL
                            Mixpanel.MixpanelClient mixpanel = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");

                            // The event properties are the two enum values set by the switch
                            // above.
                            var mixpanelDetails = new Dictionary<string, object> {
                                { "plan_name", subscriberTypeObj },
                                { "subscription_type", annualMonthlyTypeObj }
                            };
                            // The affiliate code is the distinct id the PREMIUM event is recorded
                            // under.
                            mixpanel.Track("PREMIUM", pbmAffiliateCode, mixpanelDetails);

                            // The row is matched by login id, which loadUserDetails writes into
                            // the row it creates. pbmLoginId is an int, so it needs no quote
                            // escaping.
                            pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstPaid = '1' WHERE pbmLoginId ='" + pbmLoginId + "'");
                            FirstPaid = true;
                        }
                    }
                    
                    jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                    jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                    jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                    jsonParameterPaymentGet = new Dictionary<string, string>();
                    jsonParameterPaymentGet.Add("photoMax", "");
                    jsonParameterPaymentGet.Add("videoMax", "");
                    jsonParameterPaymentGet.Add("photoUsed", "");
                    jsonParameterPaymentGet.Add("videoUsed", "");
                    jsonParameterPaymentGet.Add("multiActMax", "");
                    jsonParameterPaymentGet.Add("multiActUsed", "");
                    jsonParameterPaymentGet.Add("migrateMax", "");
                    jsonParameterPaymentGet.Add("dedupeMax", "");
                    jsonParameterPaymentGet.Add("migrateUsed", "");
                    jsonParameterPaymentGet.Add("dedupeUsed", "");
                    jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                    // Second lookup, with the same code: the quota record, whose max values are
                    // copied and whose used values are merged below.
                    jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.UserQuotaGetPut, "GET", code));

                    if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                    {
                        // No quota record yet: fetch the free-plan limits, store them as this
                        // month's allotment, then read the quota record back.
                        if (jsonResult["data"].Count() == 0)
                        {
                            // The limits start as empty strings, so the allotment insert below
                            // still runs, with blank values, when the free-plan lookup fails or
                            // does not return exactly one entry.
                            var photoMax = "";
                            var videoMax = "";
                            var serviceMax = "";
                            var sourceMax = "";
                            var multiActMax = "";
                            var migrateMax = "";
                            var dedupeMax = "";

                            Dictionary<string, string> jsonPutColumn = new Dictionary<string, string>();
                            jsonPutColumn.Add("user_type", "free");                            
                            jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonPutColumn, Newtonsoft.Json.Formatting.Indented);

                            jsonParameterPaymentGet = new Dictionary<string, string>();
                            jsonParameterPaymentGet.Add("photoMax", "");
                            jsonParameterPaymentGet.Add("videoMax", "");
                            jsonParameterPaymentGet.Add("serviceMax", "");
                            jsonParameterPaymentGet.Add("sourceMax", "");
                            jsonParameterPaymentGet.Add("multiActMax", "");
                            jsonParameterPaymentGet.Add("migrateMax", "");
                            jsonParameterPaymentGet.Add("dedupeMax", "");                            
                            jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                            // This lookup goes through httpResponseFun with an operation, a table
                            // name, a query object and a column list, rather than the NewAPICall
                            // endpoints used elsewhere in this method.
                            jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("select", "0", "pbmQuotaInfo", jsonQueryPaymentGet, jsonParameterPaymentGetString));

                            // The limits are copied only when the lookup reports SUCCESS and its
                            // data has a count of exactly one.
                            if (jsonResult["status"].ToString().ToUpper() == "SUCCESS" && jsonResult["data"].Count() == 1)
                            {
                                photoMax = jsonResult["data"]["photo_max"].ToString();
                                videoMax = jsonResult["data"]["video_max"].ToString();
                                serviceMax = jsonResult["data"]["service_max"].ToString();
                                sourceMax = jsonResult["data"]["source_max"].ToString();
                                multiActMax = jsonResult["data"]["multi_act_max"].ToString();
                                migrateMax = jsonResult["data"]["migrate_max"].ToString();
                                dedupeMax = jsonResult["data"]["dedupe_max"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();                                    
                            }

                            Dictionary<string, string> jsonPutColumnUserQuota = new Dictionary<string, string>();
                            jsonPutColumnUserQuota.Add("loginEmail", pbmLoginEmail);
                            jsonPutColumnUserQuota.Add("photoMax", photoMax);
                            jsonPutColumnUserQuota.Add("videoMax", videoMax);
                            jsonPutColumnUserQuota.Add("serviceMax", serviceMax);
                            jsonPutColumnUserQuota.Add("sourceMax", sourceMax);
                            jsonPutColumnUserQuota.Add("multiActMax", multiActMax);
                            jsonPutColumnUserQuota.Add("migrateMax", migrateMax);
                            jsonPutColumnUserQuota.Add("dedupeMax", dedupeMax);
                            jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonPutColumnUserQuota, Newtonsoft.Json.Formatting.Indented);

                            Dictionary<string, string> jsonPutColumnUserQuotaThisMonth = new Dictionary<string, string>();
                            jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonPutColumnUserQuotaThisMonth, Newtonsoft.Json.Formatting.Indented);
                            // Inserts the free limits as this user's allotment for the current
                            // month. The query part is an empty JSON object.
                            jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("insert", "0", "pbmQuotaAllotedThisMonth", jsonQueryPaymentGet, jsonParameterPaymentGetString));

                            // Only a successful insert leads to the re-read. Otherwise
                            // pbmQuotaInfoObj keeps whatever it held before this call.
                            if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                            {
                                Dictionary<string, string> jsonNetworkQueryPersonGet = new Dictionary<string, string>();
                                jsonNetworkQueryPersonGet.Add("loginEmail", pbmLoginEmail);
                                jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet, Newtonsoft.Json.Formatting.Indented);

                                jsonParameterPaymentGet = new Dictionary<string, string>();
                                jsonParameterPaymentGet.Add("photoMax", "");
                                jsonParameterPaymentGet.Add("videoMax", "");
                                jsonParameterPaymentGet.Add("photoUsed", "");
                                jsonParameterPaymentGet.Add("videoUsed", "");
                                jsonParameterPaymentGet.Add("multiActMax", "");
                                jsonParameterPaymentGet.Add("multiActUsed", "");
                                jsonParameterPaymentGet.Add("migrateMax", "");
                                jsonParameterPaymentGet.Add("dedupeMax", "");
                                jsonParameterPaymentGet.Add("migrateUsed", "");
                                jsonParameterPaymentGet.Add("dedupeUsed", "");
                                jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);
                                                                    
                                // The re-read uses the global user object's affiliate code instead
                                // of the code argument.
                                jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.UserQuotaGetPut, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));
                                
                                // Max and monthly max values are replaced outright from the server
                                // each time this branch runs.
                                pbmQuotaInfoObj.photoMax = Convert.ToInt32(jsonResult["data"]["photo_max"].ToString());
                                pbmQuotaInfoObj.videoMax = Convert.ToInt32(jsonResult["data"]["video_max"].ToString());
                                pbmQuotaInfoObj.photoMax_monthly = Convert.ToInt32(jsonResult["data"]["photo_max_monthly"].ToString());
                                pbmQuotaInfoObj.videoMax_monthly = Convert.ToInt32(jsonResult["data"]["video_max_monthly"].ToString());
                                pbmQuotaInfoObj.migrateMax_monthly = Convert.ToInt32(jsonResult["data"]["migrate_max_monthly"].ToString());
                                pbmQuotaInfoObj.dedupeMax_monthly = Convert.ToInt32(jsonResult["data"]["dedupe_max_monthly"].ToString());

                                // Used counters keep the larger of the local and the server value,
                                // so a local count that is ahead is not pulled back. Example:
                                // local photoUsed 12 with server 10 keeps 12, while server 15 sets
                                // 15.
                                if (Convert.ToInt32(jsonResult["data"]["photo_used"].ToString()) > pbmQuotaInfoObj.photoUsed)
                                {
                                    pbmQuotaInfoObj.photoUsed = Convert.ToInt32(jsonResult["data"]["photo_used"].ToString());
                                }

                                if (Convert.ToInt32(jsonResult["data"]["video_used"].ToString()) > pbmQuotaInfoObj.videoUsed)
                                {
                                    pbmQuotaInfoObj.videoUsed = Convert.ToInt32(jsonResult["data"]["video_used"].ToString());
                                }

                                if (Convert.ToInt32(jsonResult["data"]["migrate_used"].ToString()) > pbmQuotaInfoObj.migrateUsed)
                                {
                                    pbmQuotaInfoObj.migrateUsed = Convert.ToInt32(jsonResult["data"]["migrate_used"].ToString());
                                }


                                if (Convert.ToInt32(jsonResult["data"]["dedupe_used"].ToString()) > pbmQuotaInfoObj.dedupeUsed)
                                {
                                    pbmQuotaInfoObj.dedupeUsed = Convert.ToInt32(jsonResult["data"]["dedupe_used"].ToString());
                                }

                                // multiActMax and multiActUsed are copied outright, unlike the
                                // four merged counters above.
                                pbmQuotaInfoObj.multiActMax = Convert.ToInt32(jsonResult["data"]["multi_act_max"].ToString());
                                pbmQuotaInfoObj.multiActUsed = Convert.ToInt32(jsonResult["data"]["multi_act_used"].ToString());
                                pbmQuotaInfoObj.migrateMax = Convert.ToInt32(jsonResult["data"]["migrate_max"].ToString());
                                pbmQuotaInfoObj.dedupeMax = Convert.ToInt32(jsonResult["data"]["dedupe_max"].ToString());
                            }
                        }
                        else
                        {
                            // A quota record exists. The same mapping as the branch above is
                            // applied directly to this first response.
                            pbmQuotaInfoObj.photoMax = Convert.ToInt32(jsonResult["data"]["photo_max"].ToString());
                            pbmQuotaInfoObj.videoMax = Convert.ToInt32(jsonResult["data"]["video_max"].ToString());
                            pbmQuotaInfoObj.photoMax_monthly = Convert.ToInt32(jsonResult["data"]["photo_max_monthly"].ToString());
                            pbmQuotaInfoObj.videoMax_monthly = Convert.ToInt32(jsonResult["data"]["video_max_monthly"].ToString());
                            pbmQuotaInfoObj.migrateMax_monthly = Convert.ToInt32(jsonResult["data"]["migrate_max_monthly"].ToString());
                            pbmQuotaInfoObj.dedupeMax_monthly = Convert.ToInt32(jsonResult["data"]["dedupe_max_monthly"].ToString());

                            // Same keep-the-larger merge. For example, local videoUsed 0 with
                            // server video_used 3 sets 3, and server 0 with local 3 leaves 3.
                            if (Convert.ToInt32(jsonResult["data"]["photo_used"].ToString()) > pbmQuotaInfoObj.photoUsed)
                            {
                                pbmQuotaInfoObj.photoUsed = Convert.ToInt32(jsonResult["data"]["photo_used"].ToString());
                            }

                            if (Convert.ToInt32(jsonResult["data"]["video_used"].ToString()) > pbmQuotaInfoObj.videoUsed)
                            {
                                pbmQuotaInfoObj.videoUsed = Convert.ToInt32(jsonResult["data"]["video_used"].ToString());
                            }

                            if (Convert.ToInt32(jsonResult["data"]["migrate_used"].ToString()) > pbmQuotaInfoObj.migrateUsed)
                            {
                                pbmQuotaInfoObj.migrateUsed = Convert.ToInt32(jsonResult["data"]["migrate_used"].ToString());
                            }


                            if (Convert.ToInt32(jsonResult["data"]["dedupe_used"].ToString()) > pbmQuotaInfoObj.dedupeUsed)
                            {
                                pbmQuotaInfoObj.dedupeUsed = Convert.ToInt32(jsonResult["data"]["dedupe_used"].ToString());
                            }
                            pbmQuotaInfoObj.multiActMax = Convert.ToInt32(jsonResult["data"]["multi_act_max"].ToString());
                            pbmQuotaInfoObj.multiActUsed = Convert.ToInt32(jsonResult["data"]["multi_act_used"].ToString());
                            pbmQuotaInfoObj.migrateMax = Convert.ToInt32(jsonResult["data"]["migrate_max"].ToString());
                            pbmQuotaInfoObj.dedupeMax = Convert.ToInt32(jsonResult["data"]["dedupe_max"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Indexing a missing JSON key gives null, so ToString throws. Convert.ToInt32
                // throws on non-numeric text. Either way the remaining assignments are skipped.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }

        /// <summary>
        /// Runs the same plan check as loadQuotaInfo, always keyed on the global affiliate code.
        /// Instead of storing quota numbers, it returns the four used counters as {photo, video,
        /// migrate, dedupe}; pbmQuotaInfoObj only gets isPaidAccount. Example: a record with
        /// photo_used 4, video_used 1, migrate_used 0 and dedupe_used 2 returns {4, 1, 0, 2}. It
        /// returns null on any non-SUCCESS status, a failed allotment insert or an exception.
        /// </summary>
        public int[] loadQuotaInfoNoLoad()
        {
            try
            {                
                if (pbmQuotaInfoObj == null)
                {
                    pbmQuotaInfoObj = new pbmQuotaInfo();
                }

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("amount", "");
                jsonParameterPaymentGet.Add("subscriberType", "");                
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                // Unlike loadQuotaInfo, every request here uses the global user object's affiliate
                // code rather than an argument.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.PaymentInfoGet, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                // A non-SUCCESS payment status falls through to the final return null without
                // touching any plan field.
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    if (jsonResult["data"].Count() == 0)
                    {
                        pbmQuotaInfoObj.isPaidAccount = false;
                        subscriberTypeObj = subscriberType.STARTER;
                    }
                    else
                    {
                        pbmQuotaInfoObj.isPaidAccount = true;
                        // Mirrors the plan mapping in loadQuotaInfo, so a new plan name has to be
                        // added to both switches to be treated alike.
                        switch (jsonResult["data"]["subscriber_type"].ToString())
                        {
                            case "STANDARD":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "ADVANCED":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "ELITE":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "GOLD":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                            case "PLATINUM":
                                {
                                    subscriberTypeObj = subscriberType.ELITE;
                                    if (jsonResult["data"]["subscription_type"].ToString() == "0") { annualMonthlyTypeObj = annualMonthlyType.MONTHLY; }
                                    else if (jsonResult["data"]["subscription_type"].ToString() == "1") { annualMonthlyTypeObj = annualMonthlyType.YEARLY; }
                                    else { annualMonthlyTypeObj = annualMonthlyType.LIFETIME; }
                                    break;
                                }
                        }

                        // Same one-time PREMIUM event as in loadQuotaInfo, sharing the same
                        // firstPaid flag, so at most one of the two loaders sends it.
                        if (!FirstPaid)
                        {
                            //MIXPANEL
                            Mixpanel.MixpanelClient mixpanel = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");

                            var mixpanelDetails = new Dictionary<string, object> {
                                { "plan_name", subscriberTypeObj },
                                { "subscription_type", annualMonthlyTypeObj }
                            };
                            mixpanel.Track("PREMIUM", pbmAffiliateCode, mixpanelDetails);

                            pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstPaid = '1' WHERE pbmLoginId ='" + pbmLoginId + "'");
                            FirstPaid = true;
                        }
                    }

                    jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                    jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                    jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                    jsonParameterPaymentGet = new Dictionary<string, string>();
                    jsonParameterPaymentGet.Add("photoMax", "");
                    jsonParameterPaymentGet.Add("videoMax", "");
                    jsonParameterPaymentGet.Add("photoUsed", "");
                    jsonParameterPaymentGet.Add("videoUsed", "");
                    jsonParameterPaymentGet.Add("multiActMax", "");
                    jsonParameterPaymentGet.Add("multiActUsed", "");
                    jsonParameterPaymentGet.Add("migrateMax", "");
                    jsonParameterPaymentGet.Add("dedupeMax", "");
                    jsonParameterPaymentGet.Add("migrateUsed", "");
                    jsonParameterPaymentGet.Add("dedupeUsed", "");
                    jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                    // The quota record request. On SUCCESS, either the record's own counters are
                    // returned or a monthly allotment is created first.
                    jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.UserQuotaGetPut, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));
                    
                    if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                    {
                        // No quota record yet: create this month's allotment and return its
                        // counters.
                        if (jsonResult["data"].Count() == 0)
                        {
                            var photoMax = "";
                            var videoMax = "";
                            var serviceMax = "";
                            var sourceMax = "";
                            var multiActMax = "";
                            var migrateMax = "";
                            var dedupeMax = "";

                            Dictionary<string , string> jsonPutColumn = new Dictionary<string, string>();
                            jsonPutColumn.Add("userType", "free");                            
                            jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonPutColumn, Newtonsoft.Json.Formatting.Indented);

                            jsonParameterPaymentGet = new Dictionary<string, string>();
                            jsonParameterPaymentGet.Add("photoMax", "");
                            jsonParameterPaymentGet.Add("videoMax", "");
                            jsonParameterPaymentGet.Add("serviceMax", "");
                            jsonParameterPaymentGet.Add("sourceMax", "");
                            jsonParameterPaymentGet.Add("multiActMax", "");
                            jsonParameterPaymentGet.Add("migrateMax", "");
                            jsonParameterPaymentGet.Add("dedupeMax", "");
                            jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                            jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.UserQuotaGetPut, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                            // The limits are copied only for a SUCCESS reply whose data count is
                            // exactly one. Otherwise they stay as empty strings for the insert.
                            if (jsonResult["status"].ToString().ToUpper() == "SUCCESS" && jsonResult["data"].Count() == 1)
                            {
                                photoMax = jsonResult["data"]["photo_max"].ToString();
                                videoMax = jsonResult["data"]["video_max"].ToString();
                                serviceMax = jsonResult["data"]["service_max"].ToString();
                                sourceMax = jsonResult["data"]["source_max"].ToString();
                                multiActMax = jsonResult["data"]["multi_act_max"].ToString();
                                migrateMax = jsonResult["data"]["migrate_max"].ToString();
                                dedupeMax = jsonResult["data"]["dedupe_max"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                                jsonResult["data"]["photo_max_monthly"].ToString();
                            }

                            Dictionary<string , string> jsonPutColumnUserQuota = new Dictionary<string, string>();
                            jsonPutColumnUserQuota.Add("loginEmail", pbmLoginEmail);
                            jsonPutColumnUserQuota.Add("photoMax", photoMax);
                            jsonPutColumnUserQuota.Add("videoMax", videoMax);
                            jsonPutColumnUserQuota.Add("serviceMax", serviceMax);
                            jsonPutColumnUserQuota.Add("sourceMax", sourceMax);
                            jsonPutColumnUserQuota.Add("multiActMax", multiActMax);
                            jsonPutColumnUserQuota.Add("migrateMax", migrateMax);
                            jsonPutColumnUserQuota.Add("dedupeMax", dedupeMax);
                            jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonPutColumnUserQuota, Newtonsoft.Json.Formatting.Indented);
                            
                            Dictionary<string , string> jsonPutColumnUserQuotaThisMonth = new Dictionary<string, string>();
                            jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonPutColumnUserQuotaThisMonth, Newtonsoft.Json.Formatting.Indented);
                            // Inserts the allotment row built from the limits above.
                            jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("insert", "0", "pbmQuotaAllotedThisMonth", jsonQueryPaymentGet, jsonParameterPaymentGetString));

                            if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                            {
                                Dictionary<string , string> jsonNetworkQueryPersonGet = new Dictionary<string, string>();
                                jsonNetworkQueryPersonGet.Add("loginEmail", pbmLoginEmail);
                                jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet, Newtonsoft.Json.Formatting.Indented);

                                jsonParameterPaymentGet = new Dictionary<string, string>();
                                jsonParameterPaymentGet.Add("photoMax", "");
                                jsonParameterPaymentGet.Add("videoMax", "");
                                jsonParameterPaymentGet.Add("photoUsed", "");
                                jsonParameterPaymentGet.Add("videoUsed", "");
                                jsonParameterPaymentGet.Add("multiActMax", "");
                                jsonParameterPaymentGet.Add("multiActUsed", "");
                                jsonParameterPaymentGet.Add("migrateMax", "");
                                jsonParameterPaymentGet.Add("dedupeMax", "");
                                jsonParameterPaymentGet.Add("migrateUsed", "");
                                jsonParameterPaymentGet.Add("dedupeUsed", "");
                                jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                                // Reads this month's allotment back. Its rows use camelCase keys
                                // such as photoUsed, unlike the snake_case keys of the quota
                                // endpoint.
                                jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("select", "0", "pbmQuotaAllotedThisMonth", jsonQueryPaymentGet, jsonParameterPaymentGetString));

                                // Takes the first returned row. An empty data array makes index 0
                                // throw, and the catch then returns null.
                                return new int[] { Convert.ToInt32(jsonResult["data"][0]["photoUsed"].ToString()), Convert.ToInt32(jsonResult["data"][0]["videoUsed"].ToString()), Convert.ToInt32(jsonResult["data"][0]["migrateUsed"].ToString()), Convert.ToInt32(jsonResult["data"][0]["dedupeUsed"].ToString()) };
                            }
                        }
                        else
                        {
                            // An existing record returns the server counters directly, without the
                            // keep-the-larger merge that loadQuotaInfo applies.
                            return new int[] { Convert.ToInt32(jsonResult["data"]["photo_used"].ToString()), Convert.ToInt32(jsonResult["data"]["video_used"].ToString()), Convert.ToInt32(jsonResult["data"]["migrate_used"].ToString()), Convert.ToInt32(jsonResult["data"]["dedupe_used"].ToString()) };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return null;
            }
            // Reached when a status is not SUCCESS or the allotment insert fails.
            return null;
        }

        
        /// <summary>
        /// Reads the newest settings row for the login email. If there is none, it inserts a row of
        /// defaults and reads it back through the parameterless overload. Otherwise it maps the
        /// row's columns onto the properties here, including the three first-time flags that the
        /// other overload skips. A conversion failure on any column stops the mapping, and the
        /// properties after it keep their constructor defaults.
        /// </summary>
        public void loadUserDetails(string pwd)
        {
            try
            {
                #region loadUserDetails
                // Ordering by individualUserSettingId descending with limit 1 picks the most
                // recently inserted row when one email has several.
                DataSet queryDataSet = pbmSqliteHelper.readerQuery("select * from pbmIndividualSetting WHERE pbmLoginEmail ='" + sqlSafe(pbmLoginEmail) + "' order by individualUserSettingId desc limit 1");

                // First run for this email on this machine.
                if (queryDataSet.Tables[0].Rows.Count == 0)
                {
                    // The defaults written are: no upload on idle, ENGLISH, no duplicates, not
                    // paused, an empty pbmPwd column, the global save path, no retry, load on
                    // startup, no throttling, 50 Kbps, uploadDuration 1800000, maxUploadCount
                    // 5000, the three enable flags on and the three first-time flags off.
                    pbmSqliteHelper.insertDeleteUpdateQuery("insert INTO pbmIndividualSetting(uploadOnIdle,defaultLanguage, allowDuplicate,pauseUpload, pbmLoginId, pbmPwd, pbmLoginEmail, myComputerSavePath, retryFailedUpload, loadOnStartup, throttleSpeed, uploadSpeedKbMb,uploadSpeed,uploadDuration,maxUploadCount,enableActualStructure,enableSFUpload,enableReUploadWhenMetaDataChanges,firstLogin,firstUpload,firstPaid ) VALUES ('0','ENGLISH','0','0','" + pbmLoginId + "','','" + sqlSafe(pbmLoginEmail) + "','" + sqlSafe(staticGlobalConst1.myComputerSavePath) + "','0','1','0','Kbps','50',1800000,5000,'1','1','1','0','0','0')");
                    // Reads the new row back. That overload does not read firstLogin, firstUpload
                    // or firstPaid, so those properties stay false, matching the zeros just
                    // written.
                    loadUserDetails();
                }
                else
                {
                    allowDuplicate = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["allowDuplicate"]);
                    // The language comes from MainWindowController.lang, not from the stored row.
                    defaultLanguage = MainWindowController.lang;
                    uploadOnIdle = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["uploadOnIdle"]);
                    
                    pauseUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["pauseUpload"]);
                    // The stored save path replaces the global default assigned in the
                    // constructor.
                    myComputerSavePath = queryDataSet.Tables[0].Rows[0]["myComputerSavePath"].ToString();

                    retryFailedUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["retryFailedUpload"]);
                    loadOnStartup = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["loadOnStartup"]);
                    showHelpOnStart = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["showHelpOnStart"]);

                    throttleSpeed = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["throttleSpeed"]);
                    uploadSpeedKbMb = queryDataSet.Tables[0].Rows[0]["uploadSpeedKbMb"].ToString();
                    // Parsed through its string form, so the column must hold plain digits.
                    uploadSpeed = Convert.ToInt32(queryDataSet.Tables[0].Rows[0]["uploadSpeed"].ToString());

                    dedupeDeleteUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["dedupeDeleteUpload"]);

                    // scalarQuery yields null when no lDedupe row matches. Each service flag is
                    // therefore true only when this login id has a row under that exact lName.
                    if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Flickr' AND lpbmUserId = " + pbmLoginId) != null)
                    {
                        flickrDedupe = true;
                    }
                    else { flickrDedupe = false; }

                    if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Picasa' AND lpbmUserId = " + pbmLoginId) != null)
                    {
                        picasaDedupe = true;
                    }
                    else { picasaDedupe = false; }

                    if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Smugmug' AND lpbmUserId = " + pbmLoginId) != null)
                    {
                        smugmugDedupe = true;
                    }
                    else { smugmugDedupe = false; }

                    if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Facebook' AND lpbmUserId = " + pbmLoginId) != null)
                    {
                        facebookDedupe = true;
                    }
                    else { facebookDedupe = false; }

                    // The stored value is read as a 64-bit number.
                    uploadDuration = Convert.ToInt64(queryDataSet.Tables[0].Rows[0]["uploadDuration"]);
                    maxUploadCount = Convert.ToInt32(queryDataSet.Tables[0].Rows[0]["maxUploadCount"]);
                    maxUploadCount = 5000;
                    // These three flags are read only on this path. They are what the quota
                    // loaders and other first-time checks see.
                    FirstLogin = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["firstLogin"]);
                    FirstUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["firstUpload"]);
                    FirstPaid = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["firstPaid"]);
                }
                #endregion
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        /// <summary>
        /// Same column mapping as the else branch above, minus the three first-time flags, and the
        /// dedupe lookups are keyed on the global user object's login id. It expects a row to
        /// exist: an empty result makes Rows[0] throw, which is logged and leaves every property
        /// unchanged.
        /// </summary>
        public void loadUserDetails()
        {
            try
            {
                #region loadUserDetails
                // Same newest-row selection by email as the overload above.
                DataSet queryDataSet = pbmSqliteHelper.readerQuery("select * from pbmIndividualSetting WHERE pbmLoginEmail ='" + sqlSafe(pbmLoginEmail) + "' order by individualUserSettingId desc limit 1");

                allowDuplicate = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["allowDuplicate"]);
                defaultLanguage = MainWindowController.lang;
                uploadOnIdle = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["uploadOnIdle"]);
                
                pauseUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["pauseUpload"]);
                myComputerSavePath = queryDataSet.Tables[0].Rows[0]["myComputerSavePath"].ToString();

                retryFailedUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["retryFailedUpload"]);
                loadOnStartup = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["loadOnStartup"]);
                showHelpOnStart = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["showHelpOnStart"]);

                throttleSpeed = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["throttleSpeed"]);
                uploadSpeedKbMb = queryDataSet.Tables[0].Rows[0]["uploadSpeedKbMb"].ToString();
                uploadSpeed = Convert.ToInt32(queryDataSet.Tables[0].Rows[0]["uploadSpeed"].ToString());

                dedupeDeleteUpload = Convert.ToBoolean(queryDataSet.Tables[0].Rows[0]["dedupeDeleteUpload"]);

                // This lookup uses staticGlobalConst1.pbmUserObj.pbmLoginId rather than this
                // instance's pbmLoginId.
                if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Flickr' AND lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId) != null)
                {
                    flickrDedupe = true;
                }
                else { flickrDedupe = false; }

                if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Picasa' AND lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId) != null)
                {
                    picasaDedupe = true;
                }
                else { picasaDedupe = false; }

                if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Smugmug' AND lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId) != null)
                {
                    smugmugDedupe = true;
                }
                else { smugmugDedupe = false; }

                if (pbmSqliteHelper.scalarQuery("SELECT lDedupeId from lDedupe WHERE lName = 'Facebook' AND lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId) != null)
                {
                    facebookDedupe = true;
                }
                else { facebookDedupe = false; }

                // Read here too, so a row inserted by the other overload supplies 1800000 and
                // 5000.
                uploadDuration = Convert.ToInt64(queryDataSet.Tables[0].Rows[0]["uploadDuration"]);
                maxUploadCount = Convert.ToInt32(queryDataSet.Tables[0].Rows[0]["maxUploadCount"]);

                #endregion
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        /// <summary>
        /// Returns utilityFn.GetIdleTime's value unchanged.
        /// </summary>
        private ulong getIdleTime()
        {
            return utilityFn.GetIdleTime();
        }
        #region "Token Related"
        
        /// <summary>
        /// Registers a newly linked cloud account. The order is: validateAccount, a duplicate check
        /// on user id and account type, a POST to the multi-account endpoint, the lMigrate row for
        /// a default account, parsing the reply, then appending the same TokenCl to all five lists
        /// of the global user object. It returns false for a duplicate or an exception. An
        /// exception after the POST leaves the server record in place while the lists stay
        /// unchanged.
        /// </summary>
        public bool addUser(TokenCl fc)
        {
            try
            {
                // Runs before the duplicate check. If it throws, nothing is sent to the server or
                // added to the lists.
                belsaRen.pbmServiceTokenRelated.validateAccount(fc);
                // A duplicate returns false before any network call.
                if (checkIfUserAlreadyAdded(ref fc))
                {
                    return false;
                }

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("email", staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                jsonNetworkQueryPersonPut.Add("auth_token", fc.auth_Token);
                jsonNetworkQueryPersonPut.Add("auth_secret_ticket_refresh", fc.auth_Secret_ticket_refresh);
                jsonNetworkQueryPersonPut.Add("auth_authorization_code", fc.auth_authorizationCode);
                jsonNetworkQueryPersonPut.Add("auth_subdomain", fc.auth_subdomain);
                jsonNetworkQueryPersonPut.Add("auth_user_home_url", fc.auth_userHomeUrl);
                jsonNetworkQueryPersonPut.Add("account_type", fc.accountType);
                // The default flag travels as "1" or "0", the same encoding the loaders read back
                // from default_act_new.
                jsonNetworkQueryPersonPut.Add("default_act_new", fc.defaultAccount == true ? "1" : "0");
                jsonNetworkQueryPersonPut.Add("device_type", staticGlobalConst1.deviceType); 
                jsonNetworkQueryPersonPut.Add("user_id", fc.userId);
                jsonNetworkQueryPersonPut.Add("user_name", fc.userName);
                string jsonString = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonNetworkQueryPersonPutNull = new Dictionary<string, string>();
                string jsonNull = JsonConvert.SerializeObject(jsonNetworkQueryPersonPutNull, Newtonsoft.Json.Formatting.Indented);


                staticGlobalConst1.log.Info("INSERTING for " + fc.userName + " " + staticGlobalConst1.pbmUserObj.pbmLoginEmail);

                // Sends the serialized account fields as the POST body.
                string jsonResult = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountGetPostPutDelete, "POST", jsonString);
                // Writes lMigrate only when fc is its type's default account; the TokenCl overload
                // returns at once otherwise.
                insertIntoPbmMigrate(fc, false, fc.defaultAccount);
                // A reply that is not a JSON object throws here, after the POST and the lMigrate
                // write. addUser then returns false without adding to any list.
                JObject jsonObject = JObject.Parse(jsonResult);

                Console.WriteLine("inside add user before " + staticGlobalConst1.pbmUserObj.liTokens.Count.ToString());
                // The same instance goes into every list, so a secret later written through one
                // list is seen through all of them.
                staticGlobalConst1.pbmUserObj.liTokens.Add(fc);
                Console.WriteLine("inside add user after " + staticGlobalConst1.pbmUserObj.liTokens.Count.ToString());


                staticGlobalConst1.pbmUserObj.liTokensVideo.Add(fc);
                staticGlobalConst1.pbmUserObj.liTokensMigrate.Add(fc);
                staticGlobalConst1.pbmUserObj.liTokensDedupe.Add(fc);
                staticGlobalConst1.pbmUserObj.liTokensLoadUrl.Add(fc);
                

                return true;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return false;
            }

        }
        /// <summary>
        /// Linear scan of the global liTokens. A match needs both userId and accountType to be
        /// equal strings, so one user id linked on two services counts as two accounts.
        /// </summary>
        public bool checkIfUserAlreadyAdded(ref TokenCl cl)
        {
            foreach (TokenCl l in staticGlobalConst1.pbmUserObj.liTokens)
            {
                if (l.userId == cl.userId && l.accountType == cl.accountType)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first token in li whose defaultAccount is true. It returns null for a null
        /// list or when no token is flagged; when several are flagged, list order decides.
        /// </summary>
        public TokenCl getDefaultClass(List<TokenCl> li)
        {
            if (li == null)
            { return null; }
            foreach (TokenCl fc in li)
            {
                if (fc.defaultAccount == true)
                {
                    return fc;
                }
            }
            return null;

        }

        /// <summary>
        /// Replaces the lMigrate row for this login email and account type. Existing rows are
        /// deleted, then one row with priority 1 is inserted, unless delete is true, in which case
        /// the rows are only removed. Example: with two rows present for DROPBOX, both are deleted
        /// and a single new row is added.
        /// </summary>
        public void insertIntoPbmMigrate(string accountType, bool delete, string userName, string userId)
        {
            try
            {
                if (Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(*) from lMigrate WHERE pbmEmail = '" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + sqlSafe(accountType) + "'")) > 0)
                {
                    pbmSqliteHelper.insertDeleteUpdateQuery("DELETE from lMigrate WHERE pbmEmail = '" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + sqlSafe(accountType) + "'");
                }
                if (!delete)
                {
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT into lMigrate (pbmEmail, pbmActUserId, accountType, priority, pbmActUserName) VALUES ('" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlSafe(userId) + "','" + sqlSafe(accountType) + "',1,'" + sqlSafe(userName) + "')");
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        /// <summary>
        /// Does nothing unless defaultAct is true, so only a type's default account gets an
        /// lMigrate row written or removed through this overload. The account type is first
        /// converted by utilityFn.getAccountTypeNotCapital and used in that form in every query.
        /// </summary>
        public void insertIntoPbmMigrate(TokenCl tc, bool delete, bool defaultAct)
        {
            try
            {
                if (!defaultAct)
                {
                    return;
                }
                if (Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(*) from lMigrate WHERE pbmEmail = '" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + sqlSafe(utilityFn.getAccountTypeNotCapital(tc)) + "'")) > 0)
                {
                    pbmSqliteHelper.insertDeleteUpdateQuery("DELETE from lMigrate WHERE pbmEmail = '" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + sqlSafe(utilityFn.getAccountTypeNotCapital(tc)) + "'");
                }

                if (!delete)
                {
                    // The priority is 0 when lPathPhoto has no row for this user whose fullPath
                    // equals the converted account type, and 1 otherwise. The number is spliced in
                    // unquoted, so it is stored as a number.
                    string sendingParameter = Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(*) from lPathPhoto WHERE pbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND fullPath = '" + sqlSafe(utilityFn.getAccountTypeNotCapital(tc)) + "'")) == 0 ? "0" : "1";
                    pbmSqliteHelper.insertDeleteUpdateQuery("INSERT into lMigrate (pbmEmail, pbmActUserId, accountType, priority, pbmActUserName) VALUES ('" + sqlSafe(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlSafe(tc.userId) + "','" + sqlSafe(utilityFn.getAccountTypeNotCapital(tc)) + "'," + sendingParameter + ",'" + sqlSafe(tc.userName) + "')");
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }

        /// <summary>
        /// liTokens is the list that checkIfUserAlreadyAdded scans. The other four are per-activity
        /// lists that loadTokens and addUser fill with the same objects.
        /// </summary>
        public List<TokenCl> liTokens;
        public List<TokenCl> liTokensMigrate;
        public List<TokenCl> liTokensVideo;
        public List<TokenCl> liTokensDedupe;
        public List<TokenCl> liTokensLoadUrl;
        /// <summary>
        /// Filled only by loadDemoToken and separate from the user's own accounts.
        /// </summary>
        public List<TokenCl> liDemoToken;
        /// <summary>
        /// Refreshes secrets of accounts already in the five lists from the multi-account endpoint.
        /// tc only appears in the log line: the request returns every account for the affiliate
        /// code, so each matching entry is refreshed whether or not it is a Box account. New
        /// accounts are not added. It returns the raw response JSON, or an empty string on a
        /// non-SUCCESS status or an exception.
        /// </summary>
        public string loadBoxTokens(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError)
                {
                    staticGlobalConst1.log.Info("entered loadBoxToken > " + utilityFn.getTokenDetailsToPrint(tc));
                }
                List<TokenCl> liTokensUpdated = new List<TokenCl>();
                List<TokenCl> liTokensVideoUpdated = new List<TokenCl>();
                List<TokenCl> liTokensMigrateUpdated = new List<TokenCl>();
                List<TokenCl> liTokensDedupeUpdated = new List<TokenCl>();
                List<TokenCl> liTokensLoadUrlUpdated = new List<TokenCl>();
                foreach (TokenCl fc in liTokens)
                {
                    liTokensUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensVideo)
                {
                    liTokensVideoUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensMigrate)
                {
                    liTokensMigrateUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensDedupe)
                {
                    liTokensDedupeUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensLoadUrl)
                {
                    liTokensLoadUrlUpdated.Add(fc);
                }

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                jsonNetworkQueryPersonPut.Add("accountType", "BOX");
                jsonNetworkQueryPersonPut.Add("userId", tc.userId);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("auth_Token", "");
                jsonParameterPaymentGet.Add("auth_Secret_ticket_refresh", "");
                jsonParameterPaymentGet.Add("auth_userHomeUrl", "");
                jsonParameterPaymentGet.Add("auth_subdomain", "");
                jsonParameterPaymentGet.Add("auth_authorizationCode", "");
                jsonParameterPaymentGet.Add("userId", "");
                jsonParameterPaymentGet.Add("userName", "");
                jsonParameterPaymentGet.Add("defaultAct", "");
                jsonParameterPaymentGet.Add("accountType", "");
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                // Keyed on the global user object's affiliate code.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MultiAccountGetPostPutDelete,"GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    
                    // Each server row becomes a temporary TokenCl used only for matching. Entries
                    // are matched on account type and user id, and only the token, refresh secret
                    // and authorization code are copied; the user name, subdomain, home URL and
                    // default flag in the lists are left as they were.
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        bool defaultAct = jsonResult["data"][ij]["default_act_new"].ToString() == "1" ? true : false;
                        // auth_subdomain and auth_user_home_url may be absent from a row and then
                        // become empty strings. A missing required key throws instead and ends the
                        // refresh partway, keeping the rows already applied.
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_user_home_url"] == null ? "" : jsonResult["data"][ij]["auth_user_home_url"].ToString();
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["account_type"].ToString(), defaultAct, jsonResult["data"][ij]["user_id"].ToString(), jsonResult["data"][ij]["auth_token"].ToString(), jsonResult["data"][ij]["auth_secret_ticket_refresh"].ToString(), jsonResult["data"][ij]["auth_authorization_code"].ToString(), jsonResult["data"][ij]["user_name"].ToString(), authSubDomain, authUserHomeUrl);
                        // The loops count down but remove nothing, so every matching entry is
                        // updated, not only the first. When the lists share objects, as after
                        // loadTokens, the later loops write the same values again.
                        for (int ik = liTokens.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokens[ik].accountType == fc.accountType && liTokens[ik].userId == fc.userId)
                            {
                                liTokens[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokens[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokens[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensVideo.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensVideo[ik].accountType == fc.accountType && liTokensVideo[ik].userId == fc.userId)
                            {
                                liTokensVideo[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensVideo[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensVideo[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensMigrate.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensMigrate[ik].accountType == fc.accountType && liTokensMigrate[ik].userId == fc.userId)
                            {
                                liTokensMigrate[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensMigrate[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensMigrate[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensDedupe.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensDedupe[ik].accountType == fc.accountType && liTokensDedupe[ik].userId == fc.userId)
                            {
                                liTokensDedupe[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensDedupe[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensDedupe[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensLoadUrl.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensLoadUrl[ik].accountType == fc.accountType && liTokensLoadUrl[ik].userId == fc.userId)
                            {
                                liTokensLoadUrl[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensLoadUrl[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensLoadUrl[ik].auth_Token = fc.auth_Token;
                            }
                        }
                    }
                    // Returns the whole reply, including rows that matched nothing in the lists.
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Rebuilds liDemoToken from the pbmDemoToken table, looked up by a fixed login email
        /// rather than this user's. The rows use camelCase keys such as defaultAct and
        /// auth_userHomeUrl, unlike the snake_case multi-account endpoint. It returns the response
        /// JSON, or an empty string on a non-SUCCESS status or an exception.
        /// </summary>
        public string loadDemoToken()
        {
            try
            {
                // Cleared first, so a failed request leaves the demo list empty rather than stale.
                liDemoToken.Clear();
                Dictionary<string, string> jsonNetworkQueryPersonGet1 = new Dictionary<string, string>();
                jsonNetworkQueryPersonGet1.Add("loginEmail", "team@photobackup.example");                
                string jsonQuery = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet1, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonNetworkQueryPersonGet2 = new Dictionary<string, string>();
                jsonNetworkQueryPersonGet2.Add("auth_Token", "");
                jsonNetworkQueryPersonGet2.Add("auth_Secret_ticket_refresh", "");
                jsonNetworkQueryPersonGet2.Add("auth_userHomeUrl", "");
                jsonNetworkQueryPersonGet2.Add("auth_subdomain", "");
                jsonNetworkQueryPersonGet2.Add("auth_authorizationCode", "");
                jsonNetworkQueryPersonGet2.Add("userId", "");
                jsonNetworkQueryPersonGet2.Add("userName", "");
                jsonNetworkQueryPersonGet2.Add("defaultAct", "");
                jsonNetworkQueryPersonGet2.Add("accountType", "");
                string jsonParameter = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet2, Newtonsoft.Json.Formatting.Indented);

                // Uses the table-based httpResponseFun call with a select on pbmDemoToken.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("select", "0", "pbmDemoToken", jsonQuery, jsonParameter));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        // Only the exact text "1" gives true; "0", "true" or an empty value all
                        // give false.
                        bool defaultAct = jsonResult["data"][ij]["defaultAct"].ToString() == "1" ? true : false;
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_userHomeUrl"] == null ? "" : jsonResult["data"][ij]["auth_userHomeUrl"].ToString();
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["accountType"].ToString(), defaultAct, jsonResult["data"][ij]["userId"].ToString(), jsonResult["data"][ij]["auth_Token"].ToString(), jsonResult["data"][ij]["auth_Secret_ticket_refresh"].ToString(), jsonResult["data"][ij]["auth_authorizationCode"].ToString(), jsonResult["data"][ij]["userName"].ToString(), authSubDomain, authUserHomeUrl);
                        liDemoToken.Add(fc);
                    }
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Same in-place refresh as loadBoxTokens. Here the request is a select on pbmMultiAccount
        /// keyed by this email, account type GOOGLEDRIVE and tc.userId, and the reply uses
        /// camelCase field names. Only accounts returned by that select that are already in the
        /// lists get new secrets.
        /// </summary>
        public string loadPicasaTokens(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError)
                {
                    staticGlobalConst1.log.Info("entered loadPicasaTokens > " + utilityFn.getTokenDetailsToPrint(tc));
                }
                List<TokenCl> liTokensUpdated = new List<TokenCl>();
                List<TokenCl> liTokensVideoUpdated = new List<TokenCl>();
                List<TokenCl> liTokensMigrateUpdated = new List<TokenCl>();
                List<TokenCl> liTokensDedupeUpdated = new List<TokenCl>();
                List<TokenCl> liTokensLoadUrlUpdated = new List<TokenCl>();
                foreach (TokenCl fc in liTokens)
                {
                    liTokensUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensVideo)
                {
                    liTokensVideoUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensMigrate)
                {
                    liTokensMigrateUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensDedupe)
                {
                    liTokensDedupeUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensLoadUrl)
                {
                    liTokensLoadUrlUpdated.Add(fc);
                }
                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                jsonNetworkQueryPersonPut.Add("accountType", "GOOGLEDRIVE");
                jsonNetworkQueryPersonPut.Add("userId", tc.userId);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("auth_Token", "");
                jsonParameterPaymentGet.Add("auth_Secret_ticket_refresh", "");
                jsonParameterPaymentGet.Add("auth_userHomeUrl", "");
                jsonParameterPaymentGet.Add("auth_subdomain", "");
                jsonParameterPaymentGet.Add("auth_authorizationCode", "");
                jsonParameterPaymentGet.Add("userId", "");
                jsonParameterPaymentGet.Add("userName", "");
                jsonParameterPaymentGet.Add("defaultAct", "");
                jsonParameterPaymentGet.Add("accountType", "");
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                // This is the only per-service loader that sends its query object: the table-based
                // call filters on the email, type and user id built above.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.httpResponseFun("select", "0", "pbmMultiAccount", jsonQueryPaymentGet, jsonParameterPaymentGetString));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        // camelCase keys here, matching the table-based reply rather than the
                        // multi-account endpoint.
                        bool defaultAct = jsonResult["data"][ij]["defaultAct"].ToString() == "1" ? true : false;
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_userHomeUrl"] == null ? "" : jsonResult["data"][ij]["auth_userHomeUrl"].ToString();
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["accountType"].ToString(), defaultAct, jsonResult["data"][ij]["userId"].ToString(), jsonResult["data"][ij]["auth_Token"].ToString(), jsonResult["data"][ij]["auth_Secret_ticket_refresh"].ToString(), jsonResult["data"][ij]["auth_authorizationCode"].ToString(), jsonResult["data"][ij]["userName"].ToString(), authSubDomain, authUserHomeUrl);
                        // As in loadBoxTokens, only the three secret fields of matching entries
                        // are overwritten.
                        for (int ik = liTokens.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokens[ik].accountType == fc.accountType && liTokens[ik].userId == fc.userId)
                            {
                                liTokens[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokens[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokens[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensVideo.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensVideo[ik].accountType == fc.accountType && liTokensVideo[ik].userId == fc.userId)
                            {
                                liTokensVideo[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensVideo[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensVideo[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensMigrate.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensMigrate[ik].accountType == fc.accountType && liTokensMigrate[ik].userId == fc.userId)
                            {
                                liTokensMigrate[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensMigrate[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensMigrate[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensDedupe.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensDedupe[ik].accountType == fc.accountType && liTokensDedupe[ik].userId == fc.userId)
                            {
                                liTokensDedupe[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensDedupe[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensDedupe[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensLoadUrl.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensLoadUrl[ik].accountType == fc.accountType && liTokensLoadUrl[ik].userId == fc.userId)
                            {
                                liTokensLoadUrl[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensLoadUrl[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensLoadUrl[ik].auth_Token = fc.auth_Token;
                            }
                        }
                    }
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Refreshes secrets exactly as loadBoxTokens does, from the multi-account endpoint keyed
        /// by the global affiliate code. tc is used for the log line, and every returned row that
        /// matches an entry in the lists is applied.
        /// </summary>
        public string loadSkydriveTokens(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError)
                {
                    staticGlobalConst1.log.Info("entered loadSkydriveToken > " + utilityFn.getTokenDetailsToPrint(tc));
                }
                List<TokenCl> liTokensUpdated = new List<TokenCl>();
                List<TokenCl> liTokensVideoUpdated = new List<TokenCl>();
                List<TokenCl> liTokensMigrateUpdated = new List<TokenCl>();
                List<TokenCl> liTokensDedupeUpdated = new List<TokenCl>();
                List<TokenCl> liTokensLoadUrlUpdated = new List<TokenCl>();
                foreach (TokenCl fc in liTokens)
                {
                    liTokensUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensVideo)
                {
                    liTokensVideoUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensMigrate)
                {
                    liTokensMigrateUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensDedupe)
                {
                    liTokensDedupeUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensLoadUrl)
                {
                    liTokensLoadUrlUpdated.Add(fc);
                }

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                jsonNetworkQueryPersonPut.Add("accountType", "SKYDRIVE");
                jsonNetworkQueryPersonPut.Add("userId", tc.userId);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("auth_Token", "");
                jsonParameterPaymentGet.Add("auth_Secret_ticket_refresh", "");
                jsonParameterPaymentGet.Add("auth_userHomeUrl", "");
                jsonParameterPaymentGet.Add("auth_subdomain", "");
                jsonParameterPaymentGet.Add("auth_authorizationCode", "");
                jsonParameterPaymentGet.Add("userId", "");
                jsonParameterPaymentGet.Add("userName", "");
                jsonParameterPaymentGet.Add("defaultAct", "");
                jsonParameterPaymentGet.Add("accountType", "");
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                // The reply holds all of this user's accounts, so matching by type and user id
                // below decides which entries change.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MultiAccountGetPostPutDelete,"GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        // snake_case keys, the same ones loadTokens reads.
                        bool defaultAct = jsonResult["data"][ij]["default_act_new"].ToString() == "1" ? true : false;
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_user_home_url"] == null ? "" : jsonResult["data"][ij]["auth_user_home_url"].ToString();
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["account_type"].ToString(), defaultAct, jsonResult["data"][ij]["user_id"].ToString(), jsonResult["data"][ij]["auth_token"].ToString(), jsonResult["data"][ij]["auth_secret_ticket_refresh"].ToString(), jsonResult["data"][ij]["auth_authorization_code"].ToString(), jsonResult["data"][ij]["user_name"].ToString(), authSubDomain, authUserHomeUrl);
                        for (int ik = liTokens.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokens[ik].accountType == fc.accountType && liTokens[ik].userId == fc.userId)
                            {                              
                                liTokens[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokens[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokens[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensVideo.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensVideo[ik].accountType == fc.accountType && liTokensVideo[ik].userId == fc.userId)
                            {                                
                                liTokensVideo[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensVideo[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensVideo[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensMigrate.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensMigrate[ik].accountType == fc.accountType && liTokensMigrate[ik].userId == fc.userId)
                            {                                
                                liTokensMigrate[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensMigrate[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensMigrate[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensDedupe.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensDedupe[ik].accountType == fc.accountType && liTokensDedupe[ik].userId == fc.userId)
                            {                                
                                liTokensDedupe[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensDedupe[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensDedupe[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensLoadUrl.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensLoadUrl[ik].accountType == fc.accountType && liTokensLoadUrl[ik].userId == fc.userId)
                            {                                
                                liTokensLoadUrl[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensLoadUrl[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensLoadUrl[ik].auth_Token = fc.auth_Token;
                            }
                        }
                    }                    
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }

            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Fully rebuilds the five token lists from the multi-account endpoint. It returns the
        /// response JSON, or an empty string on a non-SUCCESS status or an exception.
        /// </summary>
        public string loadTokens()
        {
            try
            {
                // All five are cleared first. On a failed status they stay empty; after an
                // exception partway through, they hold only the rows added before it.
                liTokens.Clear();
                liTokensVideo.Clear();
                liTokensMigrate.Clear();
                liTokensDedupe.Clear();
                liTokensLoadUrl.Clear();

                Dictionary<string, string> jsonNetworkQueryPersonGet = new Dictionary<string, string>();
                jsonNetworkQueryPersonGet.Add("loginEmail", pbmLoginEmail);                
                string jsonQuery = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonNetworkQueryPersonGet1 = new Dictionary<string, string>();
                jsonNetworkQueryPersonGet1.Add("auth_Token", "");
                jsonNetworkQueryPersonGet1.Add("auth_Secret_ticket_refresh", "");
                jsonNetworkQueryPersonGet1.Add("auth_userHomeUrl", "");
                jsonNetworkQueryPersonGet1.Add("auth_subdomain", "");
                jsonNetworkQueryPersonGet1.Add("auth_authorizationCode", "");
                jsonNetworkQueryPersonGet1.Add("userId", "");
                jsonNetworkQueryPersonGet1.Add("userName", "");
                jsonNetworkQueryPersonGet1.Add("defaultAct", "");
                jsonNetworkQueryPersonGet1.Add("accountType", "");
                string jsonParameter = JsonConvert.SerializeObject(jsonNetworkQueryPersonGet1, Newtonsoft.Json.Formatting.Indented);

                // Keyed on the global user object's affiliate code, not a field of this instance.
                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MultiAccountGetPostPutDelete, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        // Only default_act_new equal to "1" marks the default account of a type.
                        bool defaultAct = jsonResult["data"][ij]["default_act_new"].ToString() == "1" ? true : false;
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_user_home_url"] == null ? "" : jsonResult["data"][ij]["auth_user_home_url"].ToString();
                        string authToken = jsonResult["data"][ij]["auth_token"].ToString();
                        string authSecretTicketRefresh = jsonResult["data"][ij]["auth_secret_ticket_refresh"].ToString();
                        // For AMAZON rows, spaces in the token and the refresh secret are turned
                        // back into '+': "a b=" becomes "a+b=". Other services' values pass
                        // through unchanged.
                        if (jsonResult["data"][ij]["account_type"].ToString() == "AMAZON")
                        {
                            authToken = authToken.Replace(' ', '+');
                            authSecretTicketRefresh = authSecretTicketRefresh.Replace(' ', '+');
                        }
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["account_type"].ToString(), defaultAct, jsonResult["data"][ij]["user_id"].ToString(), authToken, authSecretTicketRefresh, jsonResult["data"][ij]["auth_authorization_code"].ToString(), jsonResult["data"][ij]["user_name"].ToString(), authSubDomain, authUserHomeUrl);
                        // One new TokenCl per row is shared by all five lists. References to
                        // tokens from before the reload are no longer in any list.
                        liTokens.Add(fc);
                        liTokensVideo.Add(fc);
                        liTokensMigrate.Add(fc);
                        liTokensDedupe.Add(fc);
                        liTokensLoadUrl.Add(fc);
                    }
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Refreshes secrets exactly as loadBoxTokens does. The YouTube-specific query object is
        /// built, but the request is the same affiliate-code lookup, so every matching account in
        /// the lists is refreshed.
        /// </summary>
        public string loadYoutubeTokens(TokenCl tc)
        {
            try
            {
                if (staticGlobalConst1.logInfoWarnError)
                {
                    staticGlobalConst1.log.Info("entered loadYoutubeToken > " + utilityFn.getTokenDetailsToPrint(tc));
                }
                List<TokenCl> liTokensUpdated = new List<TokenCl>();
                List<TokenCl> liTokensVideoUpdated = new List<TokenCl>();
                List<TokenCl> liTokensMigrateUpdated = new List<TokenCl>();
                List<TokenCl> liTokensDedupeUpdated = new List<TokenCl>();
                List<TokenCl> liTokensLoadUrlUpdated = new List<TokenCl>();
                foreach (TokenCl fc in liTokens)
                {
                    liTokensUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensVideo)
                {
                    liTokensVideoUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensMigrate)
                {
                    liTokensMigrateUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensDedupe)
                {
                    liTokensDedupeUpdated.Add(fc);
                }
                foreach (TokenCl fc in liTokensLoadUrl)
                {
                    liTokensLoadUrlUpdated.Add(fc);
                }

                Dictionary<string, string> jsonNetworkQueryPersonPut = new Dictionary<string, string>();
                jsonNetworkQueryPersonPut.Add("loginEmail", pbmLoginEmail);
                jsonNetworkQueryPersonPut.Add("accountType", "YOUTUBE");
                jsonNetworkQueryPersonPut.Add("userId", tc.userId);
                string jsonQueryPaymentGet = JsonConvert.SerializeObject(jsonNetworkQueryPersonPut, Newtonsoft.Json.Formatting.Indented);

                Dictionary<string, string> jsonParameterPaymentGet = new Dictionary<string, string>();
                jsonParameterPaymentGet.Add("auth_Token", "");
                jsonParameterPaymentGet.Add("auth_Secret_ticket_refresh", "");
                jsonParameterPaymentGet.Add("auth_userHomeUrl", "");
                jsonParameterPaymentGet.Add("auth_subdomain", "");
                jsonParameterPaymentGet.Add("auth_authorizationCode", "");
                jsonParameterPaymentGet.Add("userId", "");
                jsonParameterPaymentGet.Add("userName", "");
                jsonParameterPaymentGet.Add("defaultAct", "");
                jsonParameterPaymentGet.Add("accountType", "");
                string jsonParameterPaymentGetString = JsonConvert.SerializeObject(jsonParameterPaymentGet, Newtonsoft.Json.Formatting.Indented);

                JObject jsonResult = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MultiAccountGetPostPutDelete,"GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));

                staticGlobalConst1.log.Info("load Token response received, status " + jsonResult["status"]);
                if (jsonResult["status"].ToString().ToUpper() == "SUCCESS")
                {
                    for (int ij = 0; ij < jsonResult["data"].Count(); ij++)
                    {
                        // Same snake_case row mapping as loadTokens, without the AMAZON character
                        // replacement.
                        bool defaultAct = jsonResult["data"][ij]["default_act_new"].ToString() == "1" ? true : false;
                        string authSubDomain = jsonResult["data"][ij]["auth_subdomain"] == null ? "" : jsonResult["data"][ij]["auth_subdomain"].ToString();
                        string authUserHomeUrl = jsonResult["data"][ij]["auth_user_home_url"] == null ? "" : jsonResult["data"][ij]["auth_user_home_url"].ToString();
                        TokenCl fc = new TokenCl(jsonResult["data"][ij]["account_type"].ToString(), defaultAct, jsonResult["data"][ij]["user_id"].ToString(), jsonResult["data"][ij]["auth_token"].ToString(), jsonResult["data"][ij]["auth_secret_ticket_refresh"].ToString(), jsonResult["data"][ij]["auth_authorization_code"].ToString(), jsonResult["data"][ij]["user_name"].ToString(), authSubDomain, authUserHomeUrl);
                        for (int ik = liTokens.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokens[ik].accountType == fc.accountType && liTokens[ik].userId == fc.userId)
                            {                                
                                liTokens[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokens[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokens[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensVideo.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensVideo[ik].accountType == fc.accountType && liTokensVideo[ik].userId == fc.userId)
                            {                                
                                liTokensVideo[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensVideo[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensVideo[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensMigrate.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensMigrate[ik].accountType == fc.accountType && liTokensMigrate[ik].userId == fc.userId)
                            {                                
                                liTokensMigrate[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensMigrate[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensMigrate[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensDedupe.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensDedupe[ik].accountType == fc.accountType && liTokensDedupe[ik].userId == fc.userId)
                            {                                
                                liTokensDedupe[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensDedupe[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensDedupe[ik].auth_Token = fc.auth_Token;
                            }
                        }

                        for (int ik = liTokensLoadUrl.Count - 1; ik >= 0; ik--)
                        {
                            if (liTokensLoadUrl[ik].accountType == fc.accountType && liTokensLoadUrl[ik].userId == fc.userId)
                            {                                
                                liTokensLoadUrl[ik].auth_Secret_ticket_refresh = fc.auth_Secret_ticket_refresh;
                                liTokensLoadUrl[ik].auth_authorizationCode = fc.auth_authorizationCode;
                                liTokensLoadUrl[ik].auth_Token = fc.auth_Token;
                            }
                        }
                    }
                    return jsonResult.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
                return "";
            }
        }
        /// <summary>
        /// Makes fc the default account of its type on the server. A first conditional PUT clears
        /// default_act_new for every account of that type, and a second sets it on fc's user id.
        /// The order matters: clearing after setting would leave the type with no default. lMigrate
        /// is then rewritten for the new default, and loadTokens rebuilds the lists so each
        /// TokenCl's defaultAccount matches the server.
        /// </summary>
        public void moveActToDefault(ref TokenCl fc)
        {
            try
            {
                staticGlobalConst1.log.Info("moveActToDefault function called ");
                Dictionary<string, string> jsonNetworkQueryPersonPutcurrent = new Dictionary<string, string>();
                // The condition is sent as a raw SET and WHERE fragment in the jsonformation
                // field, with fc's values quote-doubled by sqlSafe. For DROPBOX it reads:
                // default_act_new ='0' WHERE account_type='DROPBOX'.
                string condition = "default_act_new ='0' WHERE account_type='" + sqlSafe(fc.accountType) + "'";
                jsonNetworkQueryPersonPutcurrent.Add("jsonformation", condition);
                string jsonOldDefaultCurrent = JsonConvert.SerializeObject(jsonNetworkQueryPersonPutcurrent, Newtonsoft.Json.Formatting.Indented);

                string jsonResultCurrent = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonOldDefaultCurrent);
                insertIntoPbmMigrate(fc, false, false);

                staticGlobalConst1.log.Info(jsonResultCurrent);

                jsonNetworkQueryPersonPutcurrent = new Dictionary<string, string>();
                // Example: default_act_new ='1' WHERE account_type='DROPBOX' AND user_id='42'. A
                // user id that matches no row leaves the type with no default after the first PUT.
                condition = "default_act_new ='1' WHERE account_type='" + sqlSafe(fc.accountType) + "' AND user_id='" + sqlSafe(fc.userId) + "'";
                jsonNetworkQueryPersonPutcurrent.Add("jsonformation", condition);
                jsonOldDefaultCurrent = JsonConvert.SerializeObject(jsonNetworkQueryPersonPutcurrent, Newtonsoft.Json.Formatting.Indented);

                jsonResultCurrent = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete,"PUT", jsonOldDefaultCurrent);                                     
                // Replaces this type's lMigrate row with fc as its default-account entry, with the
                // priority taken from lPathPhoto.
                insertIntoPbmMigrate(fc, false, true);

                staticGlobalConst1.log.Info(jsonResultCurrent);                
                staticGlobalConst1.log.Info("about to call loadTokens");
                // The lists are rebuilt with new objects. A TokenCl the caller still holds,
                // including fc, keeps its old defaultAccount value.
                loadTokens();
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        /// <summary>
        /// Deletes fc's account row on the server, then removes the lMigrate row if fc was the
        /// default. It then reloads the token lists, and for a default account resets the
        /// upload-path entries in lPathPhoto tied to that service.
        /// </summary>
        public void removeAct(TokenCl fc)
        {
            try
            {
                staticGlobalConst1.log.Info("inside removeAct");                
                string defaultAct = fc.defaultAccount == true ? "1" : "0";

                Dictionary<string, string> jsonNetworkQueryPersonPutcurrent = new Dictionary<string, string>();
                // The delete matches on user id, account type and fc's current default flag, for
                // example user_id='42' AND account_type='FLICKR' AND default_act_new='1'. If fc's
                // flag differs from the server's, no row matches.
                string condition = "user_id='" + sqlSafe(fc.userId) + "' AND account_type='" + sqlSafe(fc.accountType) + "' AND default_act_new='" + defaultAct + "'";
                jsonNetworkQueryPersonPutcurrent.Add("jsonformation", condition);
                string jsonOldDefaultCurrent = JsonConvert.SerializeObject(jsonNetworkQueryPersonPutcurrent, Newtonsoft.Json.Formatting.Indented);

                var jsonResultCurrent = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "DELETE", jsonOldDefaultCurrent);
                // Passing fc.defaultAccount as defaultAct means only a default account's lMigrate
                // row is deleted.
                insertIntoPbmMigrate(fc, true, fc.defaultAccount);
                staticGlobalConst1.log.Info(jsonResultCurrent);
                // The reload runs before the path cleanup below, which calls
                // utilityFn.getDefaultActLoggedOrNot for the service's type.
                loadTokens();
                if (fc.defaultAccount)
                {
                    removePathEntryForInvalidToken(fc);
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }

        }
        /// <summary>
        /// Builds two SQL statements for lPathPhoto from the account type. The update of that
        /// service's upload column runs when isPhoto is set. The delete of the service's ACCOUNT
        /// path row with photoOrVideo '1' runs when isVideo is set. Types not listed leave both
        /// flags false, so nothing runs.
        /// </summary>
        public void removePathEntryForInvalidToken(TokenCl tc)
        {
            try
            {
                bool isPhoto = false;
                bool isVideo = false;
                // Each case opens a quoted value, and the shared tail after the switch closes it.
                string qry = "update lPathPhoto SET ";
                string qryDelete = "delete FROM lPathPhoto WHERE fileFolderAccount = 'ACCOUNT' ";
                switch (tc.accountType)
                {
                    case "FLICKR":
                        {
                            isPhoto = true;
                            isVideo = true;
                            // Trace for FLICKR with login id 7 and a helper result that converts
                            // to 0: update lPathPhoto SET  uploadInFlickr = '0' WHERE pbmUserId =
                            // '7'; and delete FROM lPathPhoto WHERE fileFolderAccount = 'ACCOUNT'
                            // AND fullPath ='Flickr' AND pbmUserId = '7' AND photoOrVideo = '1' ;
                            qry = qry + " uploadInFlickr = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("FLICKR"));
                            qryDelete += " AND fullPath ='Flickr";
                            break;
                        }
                    case "GOOGLEPHOTOS":
                        {
                            isPhoto = true;
                            isVideo = true;
                            qry = qry + " uploadInPicasa = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"));
                            qryDelete += " AND fullPath ='GooglePhotos";
                            break;
                        }
                    case "SMUGMUG":
                        {
                            isPhoto = true;
                            isVideo = true;
                            qry = qry + " uploadInSmugmug = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("SMUGMUG"));
                            qryDelete += " AND fullPath ='Smugmug";
                            break;
                        }
                    // SKYDRIVE, DROPBOX, BOX and GOOGLEDRIVE only update their upload column.
                    // isVideo stays false, so no delete runs for them.
                    case "SKYDRIVE":
                        {
                            isPhoto = true;
                            isVideo = false;
                            qry = qry + " uploadInSkydrive = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"));
                            break;
                        }
                    case "DROPBOX":
                        {
                            isPhoto = true;
                            isVideo = false;
                            qry = qry + " uploadInDropbox = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("DROPBOX"));
                            break;
                        }
                    case "BOX":
                        {
                            isPhoto = true;
                            isVideo = false;
                            qry = qry + " uploadInBox = '" +  Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("BOX"));
                            break;
                        }
                    case "GOOGLEDRIVE":
                        {
                            isPhoto = true;
                            isVideo = false;
                            qry = qry + " uploadInGoogleDrive = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"));
                            break;
                        }
                    case "FACEBOOK":
                        {
                            isPhoto = true;
                            isVideo = true;
                            qry = qry + " uploadInFacebook = '" + Convert.ToInt16(utilityFn.getDefaultActLoggedOrNot("FACEBOOK"));
                            qryDelete += " AND fullPath ='Facebook";
                            break;
                        }

                    // FOURSQUARE and INSTAGRAM only delete their account path row. Their update
                    // text never gets a column, but it is not run because isPhoto stays false.
                    case "FOURSQUARE":
                        {
                            isPhoto = false;
                            isVideo = true;
                            qryDelete += " AND fullPath ='Foursquare";
                            break;
                        }
                    case "INSTAGRAM":
                        {
                            isPhoto = false;
                            isVideo = true;
                            qryDelete += " AND fullPath ='Instagram";
                            break;
                        }
                }
                // Closes the quote opened in the case branch and limits the update to this user's
                // rows through the global login id.
                qry = qry + "' WHERE pbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "';";
                qryDelete = qryDelete + "' AND pbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND photoOrVideo = '1' ;";
                // Each statement runs only when its flag was set by the matching case.
                if (isPhoto)
                { pbmSqliteHelper.insertDeleteUpdateQuery(qry); }
                if (isVideo)
                { pbmSqliteHelper.insertDeleteUpdateQuery(qryDelete); }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
            }
        }
        #endregion

    }
}
