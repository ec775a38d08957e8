/*
 * Sends this program's HTTP requests to a remote web service and hands back each response body as
 * a string. The string-returning methods give back an empty string when their request fails and
 * the exception is caught. Three request styles sit side by side. The first sends JSON bodies with
 * X-Auth-User and X-Auth-Token headers to the v2 app URLs. The second is a form-encoded POST to
 * pbmEndpoint built from op, ml, tb, where and select values. The third is a set of plain GET and
 * POST helpers. The five-argument httpResponseFun saves its arguments in staticGlobalConst1 so the
 * parameterless overload can resend the last call, and sendErrorIntoDB filters known error texts
 * before posting the rest to a separate log service.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Util;

namespace DravoTia
{
    /// <summary>
    /// Every member is static, so the URLs below and the values written into staticGlobalConst1 are
    /// shared by the whole process.
    /// </summary>
    static class pbmWebServiceNew
    {

        /// <summary>
        /// This URL already carries a query string with fn and key, so ResetPassword appends
        /// further parameters with '&amp;' rather than '?'.
        /// </summary>
        private static string ResetPasswordUrl = "https://api.mediavault.example/?fn=ResetPassword&key=YOUR_API_KEY";
        /// <summary>
        /// Target of the form-encoded POST in the five-argument httpResponseFun; pbmKey on the next
        /// line is put at the front of that form body, not into this URL.
        /// </summary>
        static string pbmEndpoint = "https://api.mediavault.example/json_api.php";
        static string pbmKey = "key=YOUR_API_KEY";

        /// <summary>
        /// Each v2 URL ends with a slash; register and authenticateUser use RegisterPost and
        /// AuthorizePost directly, and the rest are public so callers can pass them as the endpoint
        /// of UpdateDatabaseNewAPI or NewAPICall.
        /// </summary>
        public static string RegisterPost = "https://api.mediavault.example/v2/app/register/";
        public static string AuthorizePost = "https://api.mediavault.example/v2/app/authorize/";
        public static string TrackInviteGetPut = "https://api.mediavault.example/v2/app/track-invite/";
        public static string MigrateManTaskFailGetPost = "https://api.mediavault.example/v2/app/migrateman-task-fail/";
        public static string MigrateManTaskPassGetPost = "https://api.mediavault.example/v2/app/migrateman-task-pass/";
        public static string MigrateManTaskPost = "https://api.mediavault.example/v2/app/migrateman-task/";
        public static string MigrateManPaymentGet = "https://api.mediavault.example/v2/app/migrateman-payment/";
        public static string MigrateManGet = "https://api.mediavault.example/v2/app/migrateman/";
        public static string PaymentInfoUnsubscribedGet = "https://api.mediavault.example/v2/app/payment-info-unsubscribed/";
        public static string PaymentInfoGet = "https://api.mediavault.example/v2/app/payment-info/";
        public static string MultiAccountDeletedGet = "https://api.mediavault.example/v2/app/multi-account-deleted/";
        public static string MultiAccountConditionalPutDelete = "https://api.mediavault.example/v2/app/multi-account-conditional/";
        public static string MultiAccountGetPostPutDelete = "https://api.mediavault.example/v2/app/multi-account/";
        public static string UserQuotaGetPut = "https://api.mediavault.example/v2/app/user-quota/";
        public static string UpdateUserPut = "https://api.mediavault.example/v2/app/update-user/";
        /// <summary>
        /// The bare v2 app prefix that every URL above extends.
        /// </summary>
        public static string DravotiaGet = "https://api.mediavault.example/v2/app/";

        /// <summary>
        /// Writes json as the request body with the given method, so the method must allow a body;
        /// HttpWebRequest throws from GetRequestStream for GET, and that lands in the catch and
        /// yields "". X-User-Hash is read from staticGlobalConst1.pbmUserObj, so a user object must
        /// be loaded first; if it is null the NullReferenceException is caught and "" returned.
        /// </summary>
        public static string UpdateDatabaseNewAPI(string endpoint, string method, string json)
        {
            try
            {
                string responseFromServer = "";

                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(endpoint);
                httpRequest.Method = method;
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.Headers.Add("X-Auth-User", "YOUR_AUTH_USER");
                httpRequest.Headers.Add("X-Auth-Token", "YOUR_AUTH_TOKEN");
                httpRequest.Headers.Add("X-User-Hash", staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

                // Disposing the writer flushes the body and closes the request stream, and that
                // must happen before GetResponse is called.
                using (StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    streamWriter.Write(json);
                }

                // GetResponse throws a WebException for non-success status codes, so an error body
                // never reaches the caller; it gets "" instead.
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseFromServer = streamReader.ReadToEnd();
                }

                return responseFromServer;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Same headers as UpdateDatabaseNewAPI but no body is written, so GET-style methods work
        /// here. X-User-Hash comes from the code argument instead of the stored user object.
        /// </summary>
        public static string NewAPICall(string endpoint, string Method, string code)
        {
            try
            {
                string responseFromServer = "";

                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(endpoint);
                httpRequest.Method = Method;
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.Headers.Add("X-Auth-User", "YOUR_AUTH_USER");
                httpRequest.Headers.Add("X-Auth-Token", "YOUR_AUTH_TOKEN");
                httpRequest.Headers.Add("X-User-Hash", code);

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseFromServer = streamReader.ReadToEnd();
                }

                return responseFromServer;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Resends the request described by the op, ml, tb, whereData and selectData values the
        /// five-argument overload last saved, and discards the reply. If nothing was saved yet,
        /// whatever those fields hold is sent.
        /// </summary>
        public static void httpResponseFun()
        {
            httpResponseFun(staticGlobalConst1.op, staticGlobalConst1.ml, staticGlobalConst1.tb, staticGlobalConst1.whereData, staticGlobalConst1.selectData);
        }

        /// <summary>
        /// Builds a form body from the key, the five values and staticGlobalConst1.deviceType,
        /// POSTs it to pbmEndpoint and returns the whole reply text. Failures are logged, and the
        /// method returns "".
        /// </summary>
        public static string httpResponseFun(string op, string ml, string tb, string whereData, string selectData)
        {
            StreamReader httpWebStreamReader = null;
            Stream httpWebStreamwebStream = null;
            WebResponse httpWebStreamwebResponse = null;

            //save to session in case not longer available
            staticGlobalConst1.op = op;
            staticGlobalConst1.ml = ml;
            staticGlobalConst1.tb = tb;
            staticGlobalConst1.whereData = whereData;
            staticGlobalConst1.selectData = selectData;

            var request = "";

            // Sets the process-wide encoder that HttpUtility.UrlEncode relies on back to the
            // default one before the encoding below.
            HttpEncoder.Current = HttpEncoder.Default;

            // Only selectData and whereData are URL-encoded; op, ml and tb are joined raw, so they
            // must not contain '&' or '='. Example: a whereData of "a b&c" is sent as "a+b%26c".
            request = pbmKey + "&op=" + op + "&ml=" + ml + "&tb=" + tb + "&data=" + HttpUtility.UrlEncode(selectData) + "&wh=" + HttpUtility.UrlEncode(whereData);
            // deviceType is also appended without encoding.
            request = request + "&pbmVersion=" + staticGlobalConst1.deviceType;

            //we use this to see what source of call we used
            string requestFull = "" + pbmEndpoint + ">&op=" + op + "&ml=" + ml + "&tb=" + tb + "&pbmVersion=" + staticGlobalConst1.deviceType;

            // Stays "" unless the whole request and read succeed.
            string ret = "";
            //run API call
            try
            {
                WebRequest webRequest = WebRequest.Create(pbmEndpoint);
                webRequest.Method = "POST";
                string postData = request;
                var byteArray = Encoding.UTF8.GetBytes(postData);

                //Specify the content type and get the request stream.
                webRequest.ContentType = "application/x-www-form-urlencoded";
                // The length is the UTF-8 byte count, not the character count; "é" is one
                // character but two bytes.
                webRequest.ContentLength = byteArray.Length;
                // This variable later holds the response stream, so the finally block closes
                // whichever stream it holds last; the request stream is closed explicitly just
                // below.
                httpWebStreamwebStream = webRequest.GetRequestStream();

                // Write the data to the request stream.
                httpWebStreamwebStream.Write(byteArray, 0, byteArray.Length);
                // Close the Stream object.
                httpWebStreamwebStream.Close();
                // Get the response.
                httpWebStreamwebResponse = webRequest.GetResponse();
                // Get the stream containing content returned by the server.
                httpWebStreamwebStream = httpWebStreamwebResponse.GetResponseStream();
                // Open the stream using a StreamReader for easy access.
                httpWebStreamReader = new StreamReader(httpWebStreamwebStream);
                // Read the content.
                ret = httpWebStreamReader.ReadToEnd();
                // Returning here still runs the finally block, which releases the reader, stream
                // and response.
                return ret;
            }
            catch (Exception ex)
            {
                // Logging is wrapped so that a null pbmUserObj or a failing logger cannot stop
                // errorLogging and the handler call below from running.
                try
                {
                    // The email goes into the log line only when one is known; requestFull leaves
                    // out the data and wh values.
                    if (string.IsNullOrEmpty(staticGlobalConst1.pbmUserObj.pbmLoginEmail))
                    {
                        MainWindowController.SignInlogger.Fatal("DravoTia server error :  > " + ex.Message + " > " + ex.StackTrace + " > " + DravoTia.belsaRen.pbmActivity.externalIP + " > " + requestFull);
                    }
                    else
                    {
                        MainWindowController.SignInlogger.Fatal("DravoTia server error : " + staticGlobalConst1.pbmUserObj.pbmLoginEmail + " > " + ex.Message + " > " + ex.StackTrace + " > " + DravoTia.belsaRen.pbmActivity.externalIP + " > " + requestFull);
                    }
                }
                catch (Exception ex1)
                {
                }
                utilityFn.errorLogging(ex);

                // Failures for table pbmQuotaAllotedThisMonth are still logged but are not passed
                // to the general exception handler.
                if (tb != "pbmQuotaAllotedThisMonth")
                {
                    DravoTia.belsaRen.pbmExceptionHandler.handleGeneralException(ex);
                }
                // An empty reply from the server and a failed request look the same to the caller.
                return "";
            }
            finally
            {
                // Each null check covers a failure that happened before that object was created.
                if (httpWebStreamReader != null)
                {
                    httpWebStreamReader.Close();
                    httpWebStreamReader.Dispose();
                }

                if (httpWebStreamwebStream != null)
                {
                    httpWebStreamwebStream.Close();
                    httpWebStreamwebStream.Dispose();
                }

                if (httpWebStreamwebResponse != null)
                {
                    httpWebStreamwebResponse.Close();
                    httpWebStreamwebResponse.Dispose();
                }
            }

        }

        /// <summary>
        /// GET helper: it returns the trimmed reply text, or "" when any exception occurs, since
        /// the catch swallows it.
        /// </summary>
        private static string httpResponseFun(string url)
        {
            StreamReader reader = null;
            WebResponse response = null;
            string result = "";
            try
            {
                WebRequest request = WebRequest.Create(url);
                // NoCacheNoStore makes each call go to the server instead of reusing a cached
                // reply.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                response = request.GetResponse();
                reader = new StreamReader(response.GetResponseStream());
                result = reader.ReadToEnd().Trim();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }

                if (reader != null)
                {
                    reader.Close();
                }
            }

            return result;
        }

        public static string ResetPassword(string loginemail)
        {
            return httpResponseFun(ResetPasswordUrl + "&loginemail=" + HttpUtility.UrlEncode(loginemail));

        }

        /// <summary>
        /// Posts email, password, a new affiliate code and pbmSource as indented JSON to
        /// RegisterPost and returns the raw reply, or "" after logging any failure.
        /// </summary>
        public static string register(string email,string pwd)
        {
            try
            {
                Dictionary<string, string> lc = new Dictionary<string, string>();
                lc.Add("email", email);
                lc.Add("password", pwd);
                // A fresh code is made on every call, even when the registration is later refused.
                lc.Add("affiliate_code", utilityFn.createAffiliateCode());
                lc.Add("pbm_source", staticGlobalConst1.pbmSource);

                string jsonToSend = JsonConvert.SerializeObject(lc, Formatting.Indented);
                // This logging happens before the request is sent, so it is recorded even when
                // registration fails.
                utilityFn.pushRegisteryDataToLogentires("Registered", email);

                string ret = "";
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(pbmWebServiceNew.RegisterPost);

                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.Headers.Add("X-Auth-User", "YOUR_AUTH_USER");
                httpRequest.Headers.Add("X-Auth-Token", "YOUR_AUTH_TOKEN");

                using (StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    streamWriter.Write(jsonToSend);
                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    ret = streamReader.ReadToEnd();
                }

                return ret;
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
                return "";
            }
        }

        /// <summary>
        /// Uses the form-encoded path with op "select", ml "0" and table pic_pbmTUser. The
        /// credentials go in the where data and loginId is the requested field. Because
        /// httpResponseFun saves its arguments, these credentials stay in staticGlobalConst1 and
        /// are resent by the parameterless overload.
        /// </summary>
        public static string authenticateUserOLD(string loginemail, string pwd)
        {
            try
            {
                Dictionary<string, string> lc = new Dictionary<string, string>();
                lc.Add("loginEmail", loginemail);
                lc.Add("password", pwd);
                string whereData = JsonConvert.SerializeObject(lc, Formatting.Indented);

                Dictionary<string, string> lc1 = new Dictionary<string, string>();
                lc1.Add("loginId", "");
                string json = JsonConvert.SerializeObject(lc1, Formatting.Indented);

                return httpResponseFun("select", "0", "pic_pbmTUser", whereData, json);
            }
            catch (Exception ex)
            {
                // httpResponseFun catches its own request failures, so this catch only sees errors
                // raised while building the JSON.
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString()  + " > " + ex.StackTrace.ToString(),ex);
                return "";
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and exceptions after the first
        /// await do not reach them. It posts fixed credentials to AuthorizePost without the auth
        /// headers and keeps the reply in a local.
        /// </summary>
        public static async void POSTreq()
        {
            var url = pbmWebServiceNew.AuthorizePost;

            dynamic obj = new System.Dynamic.ExpandoObject();
            obj.username = "user@example.com";
            obj.password = "YOUR_PASSWORD";

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            HttpClient client = new HttpClient();
            Uri uri = new Uri(url);
            var response = await client.PostAsync(uri, content);
            var reply = await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Posts the credentials with the auth headers through HttpClient and prints the reply.
        /// PostAsync does not throw on error status codes, so error bodies are printed too.
        /// </summary>
        static async Task MainAsync(string loginemail,string pwd)
        {
            using (var client = new HttpClient())
            {
                var data = new Dictionary<string, string>();
                data.Add("email", loginemail);
                data.Add("password", pwd);
                string jsonToSend = JsonConvert.SerializeObject(data, Formatting.Indented);

                client.DefaultRequestHeaders.Add("X-Auth-User", "YOUR_AUTH_USER");
                client.DefaultRequestHeaders.Add("X-Auth-Token", "YOUR_AUTH_TOKEN");
                HttpResponseMessage response = await client.PostAsync(pbmWebServiceNew.AuthorizePost, new StringContent(jsonToSend, Encoding.UTF8, "application/json"));
                Console.WriteLine(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Posts email and password as JSON to AuthorizePost and returns the raw reply. Any
        /// failure, including a non-success status, is logged and yields "".
        /// </summary>
        public static string authenticateUser(string loginemail,string pwd)
        {
            try
            {
                var ret = "";
                //run API call
                Dictionary<string, string> lc = new Dictionary<string, string>();
                lc.Add("email", loginemail);
                lc.Add("password", pwd);

                string jsonToSend =  JsonConvert.SerializeObject(lc, Formatting.Indented);

                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(pbmWebServiceNew.AuthorizePost);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.Headers.Add("X-Auth-User", "YOUR_AUTH_USER");
                httpRequest.Headers.Add("X-Auth-Token", "YOUR_AUTH_TOKEN");

                using (StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // jsonToSend is already a string; ToString returns the same text.
                    string json = jsonToSend.ToString();
                    streamWriter.Write(json);
                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    ret = streamReader.ReadToEnd();
                }

                return ret;
            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
                return "";
            }
        }

        /// <summary>
        /// Sends postData unchanged as a form-encoded body, so callers must encode it themselves.
        /// Only WebException is caught; an invalid url or a null postData throws to the caller.
        /// </summary>
        public static string SendPost(string url, string postData)
        {
            var result = string.Empty;

            try
            {
                var byteArray = Encoding.UTF8.GetBytes(postData);

                HttpWebRequest oHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                oHttpWebRequest.Method = "POST";
                oHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                oHttpWebRequest.ContentLength = byteArray.Length;

                using (var dataStream = oHttpWebRequest.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                using (HttpWebResponse oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse())
                {
                    using (StreamReader oStreamReader = new StreamReader(oHttpWebResponse.GetResponseStream()))
                    {
                        result = oStreamReader.ReadToEnd();
                    }
                }
            }
            catch (WebException webEx)
            {
                // The error body is read only into a local; result stays empty, so callers get ""
                // for HTTP errors.
                if (webEx.Response != null)
                {
                    var response = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                }
            }

            return result;
        }

        /// <summary>
        /// Stops early when error contains any of the known substrings below, using a
        /// case-sensitive match. Otherwise it posts {user, error} as JSON to the log service
        /// without auth headers. Every exception is swallowed, so reporting never throws to the
        /// caller; a null error ends in the catch.
        /// </summary>
        public static void sendErrorIntoDB(string email,string error)
        {
            try {
                if (error.Contains("photoLimit > DravoTiaP.belsaRen.pbmQuotaExpiredException")) { return; }
                if (error.Contains("Object reference not set to an instance of an object. > System.NullReferenceException")) { return; }
                if (error.Contains("Quota exceeded for quota metric 'photoslibrary.googleapis.com/write_requests")) { return; }
                if (error.Contains("videoLimit > DravoTiaP.belsaRen.pbmQuotaExpiredException")) { return; }
                if (error.Contains("The operation was aborted")) { return; }
                if (error.Contains("Payload must not be empty")) { return; }
                if (error.Contains("Internal error encountered")) {return;}
                if (error.Contains("Quota exceeded for quota metric")) { return; }
                if (error.Contains("Unable to connect to the remote server > System.Net.WebException")) { return; }
                if (error.Contains("Exception of type 'System.OutOfMemoryException' was thrown")) { return; }
                if (error.Contains("The specified path, file name, or both are too long")) { return; }
                if (error.Contains("The file is too long. This operation is currently limited to supporting files less than 2 gigabytes in size")) { return; }
                if (error.Contains("FlickrNet.FlickrApiException: Upload limit reached")) { return; }
                if (error.Contains("FlickrNet.FlickrApiException: Filetype was not recognised")) { return; }
                if (error.Contains("remote server returned an error: (504) Gateway Timeout")) { return; }
                if (error.Contains("FlickrNet.FlickrApiException: Filesize was zero")) { return; }
                if (error.Contains("FlickrNet.Exceptions.ServiceUnavailableException: Service currently unavailable")) { return; }
                if (error.Contains("Authentication session is not defined")) { return; }
                if (error.Contains("The file cannot be accessed by the system")) { return; }
                if (error.Contains("still processing (106) > FlickrNet.FlickrApiException: Video")) { return; }
                if (error.Contains("Could not find a part of the path")) { return; }
                if (error.Contains("Invalid JSON payload received")) { return; }


                Dictionary<string, string> lc = new Dictionary<string, string>();
                lc.Add("user", email);
                lc.Add("error", error);

                string json = JsonConvert.SerializeObject(lc, Formatting.Indented);

                var EndPoint = "https://apilog.mediavault.example/addlog/";
                var request = (HttpWebRequest)WebRequest.Create(EndPoint);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(json);
                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // The reply is read only to complete the exchange; its content is not used.
                    var result = streamReader.ReadToEnd();
                }
            }
            catch(Exception ex)
            {
            }

        }
       
    }
}
