/*
 * Holds one connected account's credentials together with the album and media data gathered for
 * it. The constructor copies the account type, default flag, user id, the three auth strings, user
 * name, subdomain and home URL. It starts tokenExpired and dedupeEnabled as false and gives
 * liPhotos and liVideos empty dictionaries. The album dictionaries, objAlbums and SkyId start
 * empty from their initializers, and the three totals start at zero.
 */
using System.Web;
using System.Collections;
using System.Collections.Generic;

using Mono.Data.Sqlite;

using Foundation;
using AppKit;

using System.Xml.XPath;


//this for Migration Manager
using Amazon;
using Amazon.S3;


namespace DravoTia
{
    public class TokenCl
    {
        #region publicVariables
        public Dictionary<string, string> dictlAlbums = new Dictionary<string, string>();
        public Dictionary<string, string> dictlAlbumsMigrate = new Dictionary<string, string>();
        public Dictionary<string, string> dictlAlbumsNonCap = new Dictionary<string, string>();

        //this is used for migrationmanager
        public ArrayList objAlbums = new ArrayList();

        public Dictionary<string, string> SkyId = new Dictionary<string, string>();

        /// <summary>
        /// Nothing in this class updates these totals; they keep their default of zero until other
        /// code sets them.
        /// </summary>
        public int totalAlbumCount;
        public int totalPhotoCount;
        /// <summary>
        /// Declared long rather than int, so the summed size can exceed int's range.
        /// </summary>
        public long totalSize;

        /// <summary>
        /// Created in the constructor rather than by an initializer, so every TokenCl starts with
        /// both dictionaries present and empty.
        /// </summary>
        public Dictionary<string, string[]> liPhotos;
        public Dictionary<string, string[]> liVideos;
        #endregion

        #region Automatic_Properties
        public string accountType { get; set; }
        public bool defaultAccount { get; set; }
        public string userId { get; set; }
        public string auth_Token { get; set; }
        public string auth_Secret_ticket_refresh { get; set; }
        public string auth_authorizationCode { get; set; }
        public string userName { get; set; }
        /// <summary>
        /// Set false at construction; this class never sets it true.
        /// </summary>
        public bool tokenExpired { get; set; }
        public string auth_subdomain { get; set; }
        public string auth_userHomeUrl { get; set; }
        public bool dedupeEnabled { get; set; }
        #endregion

        public TokenCl(string accountTypeL, bool defaultAccountL, string userIdL, string auth_TokenL, string auth_Secret_ticket_refreshL, string auth_authorizationCodeL, string userNameL, string auth_subdomainL, string auth_userHomeUrlL)
        {
            accountType = accountTypeL;
            defaultAccount = defaultAccountL;

            userId = userIdL;
            auth_Token = auth_TokenL;
            auth_Secret_ticket_refresh = auth_Secret_ticket_refreshL;
            auth_authorizationCode = auth_authorizationCodeL;

            userName = userNameL;
            tokenExpired = false;

            auth_subdomain = auth_subdomainL;
            auth_userHomeUrl = auth_userHomeUrlL;
            dedupeEnabled = false;

            liPhotos = new Dictionary<string, string[]>();
            liVideos = new Dictionary<string, string[]>();
        }
    }
}
