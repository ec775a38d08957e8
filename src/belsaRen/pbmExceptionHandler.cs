/*
 * Reacts to exceptions by their exact type. A quota-expired exception is logged as an activity and
 * shown to the user. A WebException leads to connectivity probes that choose between a
 * server-trouble message and a no-internet message, and both of these pause all four transfer
 * kinds. IsWebsiteUp does the probing with HEAD requests, and any failure inside the handler goes
 * to utilityFn.errorLogging.
 */
using System;
using System.Web;
using System.Net;
using System.IO;
using NLog;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Data.Common;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using DravoTia.belsaRen;
namespace DravoTia.belsaRen
{
    /// <summary>
    /// Carries its message as the error type, and handleGeneralException matches it by exact type.
    /// </summary>
    class pbmQuotaExpiredException : Exception
    {
        public pbmQuotaExpiredException(String errorType) : base(errorType)
        {

        }
    }
    public static class pbmExceptionHandler
    {
        public static void handleGeneralException(Exception ex)
        {
            try
            {
                // GetType equality matches exact types only, so a class derived from either type
                // falls through and nothing happens. Other exception types are ignored as well.
                if (ex.GetType() == (typeof(pbmQuotaExpiredException)))
                {
                    pbmActivity.insertActivity("QUOTA EXPIRED EXCEPTION > " + ex.Message);
                    staticGlobalConst1.openNetErrorForm(ex.Message,false);
                }
                else if(ex.GetType()==(typeof(WebException)))
                {
                    // Probes a general public site first. If it answers, the connection works and
                    // the app's own server is probed next; if it does not, the user is told to
                    // check the Internet connection.
                    if (pbmExceptionHandler.IsWebsiteUp("http://www.google.com"))
                    {
                        if (!pbmExceptionHandler.IsWebsiteUp("http://www.photobackup.example/api/?fn=authenticateUser&key=YOUR_API_KEY&loginemail=user@mail.example&psw=YOUR_PASSWORD"))
                        {
                            staticGlobalConst1.openNetErrorForm("Trouble communicating with the server. Please wait.", true);
                            MainWindowController.SignInlogger.Fatal("DravoTia server error message shown:  > Trouble communicating with the server. Please wait. > " + pbmActivity.externalIP + " > " + staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                            // Pauses dedupe, migrate, photo and video work by setting the shared
                            // user object's flags; the no-internet branch sets the same four
                            // flags.
                            staticGlobalConst1.pbmUserObj.pauseDedupe = true;
                            staticGlobalConst1.pbmUserObj.pauseMigrate = true;
                            staticGlobalConst1.pbmUserObj.pausePhoto = true;
                            staticGlobalConst1.pbmUserObj.pauseVideo = true;
                        }
                    }
                    else
                    {
                        staticGlobalConst1.openNetErrorForm("There is no Internet connectivity. Please check your Internet connection.", true);
                        MainWindowController.SignInlogger.Fatal("DravoTia server error message shown:  > There is no Internet connectivity. Please check your Internet connection. > " + pbmActivity.externalIP + " > " + staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                        staticGlobalConst1.pbmUserObj.pauseDedupe = true;
                        staticGlobalConst1.pbmUserObj.pauseMigrate = true;
                        staticGlobalConst1.pbmUserObj.pausePhoto = true;
                        staticGlobalConst1.pbmUserObj.pauseVideo = true;
                    }


                }
            }
            catch (Exception caughtEx)
            {
                // Also catches the NullReferenceException that a null ex raises at GetType.
                utilityFn.errorLogging(caughtEx);
            }

        }
        public static bool IsWebsiteUp(string url)
        {
            try
            {
                var request = WebRequest.Create(new Uri(url));
                // HEAD asks for headers only, so the probe does not download the page body.
                request.Method = "HEAD";
                var response = (HttpWebResponse)request.GetResponse();
                // Only status 200 counts as up. Error statuses and timeouts make GetResponse
                // throw, and the catch turns them into false.
                return ((int)response.StatusCode ==200);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
