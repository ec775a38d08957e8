/*
 * Records one activity event as a single JSON log line through NLog. insertActivity gathers the
 * signed-in user's email (empty when no user is set), the activity text, the local time, machine
 * name, external IP, version and platform into a dictionary. It serializes the dictionary and logs
 * it at Info level. Exceptions from building or logging the entry go to utilityFn.errorLogging
 * instead of the caller.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DravoTia.belsaRen
{
    public static class pbmActivity
    {
        public static string externalIP = "";
        public static string machineId = Environment.MachineName;
        public static string pbmVersion = staticGlobalConst1.deviceType;

        public static void insertActivity(String activity)
        {
            try
            {
                Dictionary<string, string> loginLoc = new Dictionary<string, string>();
                loginLoc.Add("loginEmail", staticGlobalConst1.pbmUserObj == null ? "" : staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                loginLoc.Add("activity", activity);
                loginLoc.Add("activityTs", DateTime.Now.ToString());
                loginLoc.Add("machineId", machineId);
                loginLoc.Add("externalIP", externalIP);
                loginLoc.Add("pbmVersion", pbmVersion);
                loginLoc.Add("pbmPlatform", staticGlobalConst1.deviceTypeSource);
                staticGlobalConst1.log.Info(JsonConvert.SerializeObject(loginLoc));
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }
    }
}
