/*
 * Tracks one special activity as a start record and an end record linked by a shared record GUID.
 * The constructor captures the user, type, start status and start time. insertStartActivity then
 * builds the start record on a background worker. updateEndActivity stores the end status and
 * outcome before building the matching update on another worker. Both records are string pairs
 * serialized to indented JSON, and errors are either swallowed or sent to utilityFn.errorLogging,
 * so callers never see them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using DravoTia.belsaRen;
namespace DravoTia.belsaRen
{
    public class pbmSpecialActivity
    {
        /// <summary>
        /// Login ID plus "_" plus a new GUID. It keys the start record, and the update's clause
        /// dictionary holds only this value.
        /// </summary>
        private String pbmActivityRecordGuid;
        private String loginEmail;
        /// <summary>
        /// Stored as text in the current culture's default date-time format, the same format as the
        /// end time.
        /// </summary>
        private String activityStartTs;
        private String activityEndTs;
        private String endStatus;
        private String startStatus;
        private String passOrFail;
        private String activityType;
        public pbmSpecialActivity(String activityTypeL,String startStatusL)
        {
            try
            {
                // If the user object is null, this line throws first, and the catch leaves every
                // field null.
                loginEmail = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
                activityType = activityTypeL;
                startStatus = startStatusL;
                activityStartTs = DateTime.Now.ToString();
                // For example, login ID 42 gives "42_" followed by a 36-character GUID string.
                pbmActivityRecordGuid = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + System.Guid.NewGuid().ToString();
            }
            catch (Exception)
            {
            }
        }
        public void updateEndActivity(String endstatusL,String passOrFailL)
        {
            try
            {
                // These fields are set before RunWorkerAsync so that the worker thread reads the
                // new end status and outcome.
                endStatus = endstatusL;
                passOrFail = passOrFailL;
                BackgroundWorker bgwActSpecialUpdate = new BackgroundWorker();
                bgwActSpecialUpdate.DoWork += new DoWorkEventHandler(bgwActSpecialUpdate_DoWork);
                bgwActSpecialUpdate.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }
        void bgwActSpecialUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dictionary<string, string> loginLocSpecialUpdateClauses = new Dictionary<string, string>();
                loginLocSpecialUpdateClauses.Add("pbmActivityRecordGuid", pbmActivityRecordGuid);
                String pbmActivityRecordGuidSpecialUpdate = JsonConvert.SerializeObject(loginLocSpecialUpdateClauses, Formatting.Indented);


                Dictionary<string, string> loginLocSpecialUpdateColVals = new Dictionary<string, string>();
                // The end time is taken when the worker runs, not when updateEndActivity was
                // called.
                loginLocSpecialUpdateColVals.Add("activityEndTs", DateTime.Now.ToString());
                loginLocSpecialUpdateColVals.Add("endStatus", endStatus);
                loginLocSpecialUpdateColVals.Add("passOrFail", passOrFail);
                loginLocSpecialUpdateColVals.Add("pbmPlatform", staticGlobalConst1.deviceTypeSource);

                String loginLocSpecialUpdateVals = JsonConvert.SerializeObject(loginLocSpecialUpdateColVals, Formatting.Indented);
            }
            catch (Exception)
            {
            }


        }


        /// <summary>
        /// Call after the constructor, because the worker reads the fields the constructor set.
        /// </summary>
        public void insertStartActivity()
        {
            try
            {
                BackgroundWorker bgwActSpecialInsert = new BackgroundWorker();
                bgwActSpecialInsert.DoWork += new DoWorkEventHandler(bgwActSpecialInsert_DoWork);
                bgwActSpecialInsert.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
        void bgwActSpecialInsert_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dictionary<string, string> loginLocSpecial = new Dictionary<string, string>();
                loginLocSpecial.Add("loginEmail", loginEmail);
                loginLocSpecial.Add("activityType", activityType);
                loginLocSpecial.Add("activityStartTs", activityStartTs);
                loginLocSpecial.Add("pbmActivityRecordGuid", pbmActivityRecordGuid);
                loginLocSpecial.Add("startStatus", startStatus);

                // The version slot takes deviceType, and the platform slot takes deviceTypeSource,
                // the same platform value the end record uses.
                loginLocSpecial.Add("pbmVersion", staticGlobalConst1.deviceType); ;
                loginLocSpecial.Add("pbmPlatform", staticGlobalConst1.deviceTypeSource);
                String pbmActivity = JsonConvert.SerializeObject(loginLocSpecial, Formatting.Indented);

                Dictionary<string, string> nameValPhotosIns = new Dictionary<string, string>();
                String josPbmPhotosIns = JsonConvert.SerializeObject(nameValPhotosIns, Formatting.Indented);
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
    }
}
