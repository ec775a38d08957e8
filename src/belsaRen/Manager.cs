using System;
using System.IO;
using System.Net;

namespace DravoTia.belsaRen
{
    /// <summary>
    /// OAuth 1.0a consumer: keeps the request token and its secret between AcquireRequestToken and
    /// AcquireAccessToken, and answers each step as an OAuthResponse.
    /// </summary>
    public class Manager
    {
        private string consumerKey;
        private string consumerSecret;
        private string token = "";
        private string tokenSecret = "";

        public Manager(string consumerKeyL, string consumerSecretL)
        {
            consumerKey = consumerKeyL;
            consumerSecret = consumerSecretL;
        }

        public OAuthResponse AcquireRequestToken(string uri, string method)
        {
            OAuthResponse response = signedRequest(uri, method, "", "");
            token = response["oauth_token"];
            tokenSecret = response["oauth_token_secret"];
            return response;
        }

        /// <summary>
        /// Exchanges the stored request token for an access token; pin is the verifier the service
        /// gave when the user approved.
        /// </summary>
        public OAuthResponse AcquireAccessToken(string uri, string method, string pin)
        {
            return signedRequest(uri + (uri.Contains("?") ? "&" : "?") + "oauth_verifier=" + Uri.EscapeDataString(pin), method, token, tokenSecret);
        }

        private OAuthResponse signedRequest(string uri, string method, string tokenL, string tokenSecretL)
        {
            OAuth.OAuthBase oAuth = new OAuth.OAuthBase();
            string normalizedUrl, parameters;
            string timeStamp = oAuth.GenerateTimeStamp();
            string nonce = oAuth.GenerateNonce();
            oAuth.includeVersion = true;
            string signature = oAuth.GenerateSignature(new Uri(uri), consumerKey, consumerSecret, tokenL, tokenSecretL, method, timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out parameters);
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(normalizedUrl + "?" + parameters + "&oauth_signature=" + oAuth.UrlEncode(signature));
            webRequest.Method = method;
            using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                return new OAuthResponse(sr.ReadToEnd());
            }
        }
    }
}
