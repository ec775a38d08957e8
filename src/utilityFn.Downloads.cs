/*
 * Downloads photos and videos from cloud accounts to local paths through WebClient, and holds
 * assorted helpers for the upload and migrate flows. For each download, a direct URL is first
 * resolved for the source service, which rewrites pbmF.fullPath. The transfer then starts, and the
 * finally block waits on the shared stopWaitHandle for migrations and writes title, caption and
 * keywords from the local SQLite table into the file. The other helpers read shared state in
 * staticGlobalConst1 (the user object, tokens, format lists and counters): default-account
 * lookups, extension checks, size formatting, string encryption, EXIF dumps, and gathering migrate
 * files from configured folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using System.Security.Cryptography;
using ExifLib;
using Newtonsoft.Json.Linq;
namespace DravoTia
{
	public static partial class utilityFn
	{
		// Function to download Image using Asynchronous call and pass value to callback method

		public static void DownloadImageAsynch(pbmFiles pbmF, string path, bool photoOrVideo, System.Threading.Thread thrd, System.Net.WebClient wc)
		{
			// Set only after a transfer has been handed to a WebClient, so the finally block waits
			// on stopWaitHandle only when a download was actually started.
			bool downloadStarted = false;
			try
			{
				// The wc argument is replaced by a new client here, so the caller's instance is
				// not used and the finally block disposes this one.
				wc = new WebClient();
				wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
				// Progress handler choice: for non-URL items, the migrate callback is used unless
				// the item is a dedupe item, which gets none; for URL items, photoOrVideo picks
				// the photo or the video callback.
				if (pbmF.fileOrUrl == false)
				{
					if (!pbmF.isDedupe)
					{
						wc.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DownloadProgressCallbackMigrate);					
					}

				}
				else
				{
					if (photoOrVideo)
					{
						wc.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DownloadProgressCallback);
					}
					else
					{
						wc.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DownloadProgressCallbackVideo);
					}

				}				
				// Stamped before any service branch, so the synchronous Dropbox path also records
				// a start time.
				staticGlobalConst1.dtStartPhotoDownload = DateTime.Now;

				// An existing target is kept and the new file gets a ticks prefix. For example,
				// C:\out\a.jpg becomes C:\out\<ticks>_a.jpg. With no separator, sepIdx is -1, so
				// the prefix goes before the whole path. The log line records the source fullPath,
				// not the local one.
				if (File.Exists(path))
				{
					pbmF.responseString = pbmF.responseString + System.DateTime.Now.ToString() + " > " + pbmF.fullPath + " already exists. adding timestamp to file name";					
					int sepIdx = path.LastIndexOfAny(new char[] { '/', '\\' });
					path = path.Substring(0, sepIdx + 1) + System.DateTime.Now.Ticks.ToString() + "_" + path.Substring(sepIdx + 1);
				}

				// Dropbox migrations are fetched synchronously by blocking on the task, and the
				// bytes are written straight to path. No WebClient transfer starts, so
				// downloadStarted stays false. For Dropbox, only this migrate case fetches
				// anything in this method. A failed task surfaces as an AggregateException in the
				// outer catch.
				if (pbmF.isMigrate && pbmF.urlOfAccount == "DROPBOX")
				{
					TokenCl tcTemp = utilityFn.liDefaultTokenSearch("DROPBOX");
					OAuthProtocol.OAuthToken oauthToken = new OAuthProtocol.OAuthToken(tcTemp.auth_Token, tcTemp.auth_Secret_ticket_refresh);
					Task<byte[]> t = DropboxV2Calls.Download(oauthToken.Token, pbmF.fullPath);
					t.Wait();
					var res = t.Result;

					File.WriteAllBytes(path, res);
				}

				// Rebuilds fullPath from the media item's baseUrl. Videos get "=dv"; images get
				// the stored size, e.g. width 4000 and height 3000 give baseUrl + "=w4000-h3000".
				// Any failure is swallowed, and the download proceeds with the previous fullPath.
				if (pbmF.urlOfAccount.ToUpper() == "GOOGLEPHOTOS")
				{
					try
					{
						TokenCl tc = utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS");
						var request = (HttpWebRequest)WebRequest.Create("https://photoslibrary.googleapis.com/v1/mediaItems/" + pbmF.photoId);
						request.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
						request.Method = "GET";
						using (var wRespGet = request.GetResponse() as HttpWebResponse)
						{
							JObject json = JObject.Parse(new StreamReader(wRespGet.GetResponseStream()).ReadToEnd());
							{
								if (json != null)
								{
									var width = json["mediaMetadata"]["width"].ToString();
									var height = json["mediaMetadata"]["height"].ToString();
									if (json["mimeType"].ToString().Contains("video"))
									{									
										pbmF.fullPath = json["baseUrl"].ToString() + "=" + "dv";
									}
									else
									{								
										pbmF.fullPath = json["baseUrl"].ToString() + "=" + "w" + width + "-" + "h" + height;
									}

								}
							}
						}
					}
					catch (Exception ex)
					{

					}
				}
				// Looks up the stored photoId and photokey for this login, the default SmugMug
				// account and this photo, then calls the signed images.getInfo API and uses
				// Image.OriginalURL. If there is no row, Rows[0] throws, the error is swallowed
				// and fullPath is unchanged.
				if(pbmF.urlOfAccount.ToUpper()=="SMUGMUG")
				{
					try
					{
						TokenCl tc1 = utilityFn.liDefaultTokenSearch("SMUGMUG");
						DataTable dt = pbmSqliteHelper.readerQuery("select photoId, photokey from SmugMugImageInfo where userEmail='" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' and sourceActId='" + sqlEscape(tc1.userId) + "'" + " and photoId='" + sqlEscape(pbmF.photoId) + "'").Tables[0];
						var photoId = dt.Rows[0]["photoId"].ToString();
						var photokey = dt.Rows[0]["photokey"].ToString();
						JObject joO = JObject.Parse(getSmugmugResponse("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.images.getInfo&ImageID=" + photoId + "&ImageKey=" + photokey, tc1));
						pbmF.fullPath = joO["Image"]["OriginalURL"].ToString();						
					}
					catch (Exception ex)
					{

					}
				}
				if (pbmF.urlOfAccount.ToUpper() == "PCLOUD")
				{
					try
					{
						TokenCl tc1 = utilityFn.liDefaultTokenSearch("PCLOUD");
						var ggg = pbmSqliteHelper.scalarQuery("select pcloudFileCode from pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + sqlEscape(tc1.userId) + "' AND accountType = '" + sqlEscape(tc1.accountType) + "' AND photoId= '" + sqlEscape(pbmF.photoId) + "'");
						string postData1 = "code=" + ggg.ToString() + "&fileid=" + pbmF.photoId;
						HttpWebRequest httpWReq1 = (HttpWebRequest)WebRequest.Create("https://api.pcloud.com/getpublinkdownload?access_token=" + tc1.auth_Token);
						httpWReq1.Method = "POST";
						httpWReq1.ContentType = "application/x-www-form-urlencoded";
						// The form body is ASCII-encoded, and ContentLength must be set before the
						// request stream is opened.
						byte[] data1 = ASCIIEncoding.ASCII.GetBytes(postData1);
						httpWReq1.ContentLength = data1.Length;
						using (Stream stream1 = httpWReq1.GetRequestStream())
						{
							stream1.Write(data1, 0, data1.Length);
						}
						HttpWebResponse response1 = (HttpWebResponse)httpWReq1.GetResponse();
						StreamReader readerPost1 = new StreamReader(response1.GetResponseStream());
						var json111 = readerPost1.ReadToEnd();
						JObject jo1 = JObject.Parse(json111);


						var path111 = jo1["path"].ToString();
						var hosts0 = jo1["hosts"][0].ToString();
						var pathVal = "https://" + hosts0 + path111;
						pbmF.fullPath = pathVal;
					}
					catch (Exception ex)
					{

					}
				}
				// Dispatch: SmugMug uses downloadSmugmugPhoto, which signs the URL and starts the
				// async download on the same wc. Dropbox is skipped because it was written above.
				// Every other service downloads fullPath directly. This comparison is
				// case-sensitive, while the resolution blocks above use ToUpper.
				if (pbmF.urlOfAccount == "SMUGMUG")
				{
					downloadSmugmugPhoto(pbmF.fullPath, path, pbmF, wc);
					downloadStarted = true;
				}
				else if(pbmF.urlOfAccount != "DROPBOX")
				{
					// pbmF is passed as userState, so the completed and progress handlers receive
					// it in their event args' UserState.
					wc.DownloadFileAsync(new System.Uri(pbmF.fullPath), path, (Object)pbmF);
					downloadStarted = true;
				}

				// Returning still runs the finally block before control reaches the caller.
				return;
			}
			catch (Exception le)
			{
				pushExeptionDataToLogentires(le.Message + " > " + le.ToString() + " > " + le.StackTrace, le);
				return;
			}
			finally
			{
				// Only migrate downloads that started a WebClient transfer block here until
				// stopWaitHandle is signalled, so the tagging below sees the finished file in that
				// case.
				if (pbmF.isMigrate && pbmF.urlOfAccount != "DROPBOX" && downloadStarted)
				{
					stopWaitHandle.WaitOne();
				}
				// Runs on every path, including after an exception in the body.
				wc.Dispose();
				// SmugMug, Flickr and Google Photos files are tagged from SmugMugImageInfo, keyed
				// by login email, that service's default-token userId and photoId. A missing row
				// throws at Rows[0] and is swallowed, leaving the file untagged. This runs even if
				// the body failed.
				if (pbmF.urlOfAccount.ToUpper() == "SMUGMUG")
				{
					try
					{

						TokenCl tc1 = utilityFn.liDefaultTokenSearch("SMUGMUG");
						DataTable dt = pbmSqliteHelper.readerQuery("select imageTitle,imageCaption,imageKeywords from SmugMugImageInfo where userEmail='" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' and sourceActId='" + sqlEscape(tc1.userId) + "'" + " and photoId='" + sqlEscape(pbmF.photoId) + "'").Tables[0];
						var imageTitle = dt.Rows[0]["imageTitle"].ToString();
						var imageCaption = dt.Rows[0]["imageCaption"].ToString();
						var imageKeywords = dt.Rows[0]["imageKeywords"].ToString();
						attachInfoToImage(path, imageTitle, imageCaption, imageKeywords);
					}
					catch (Exception ex)
					{

					}
				}
				// Same lookup and tagging as above, but using the default Flickr token's userId.
				if (pbmF.urlOfAccount.ToUpper() == "FLICKR")
				{
					try
					{

						TokenCl tc1 = utilityFn.liDefaultTokenSearch("FLICKR");
						DataTable dt = pbmSqliteHelper.readerQuery("select imageTitle,imageCaption,imageKeywords from SmugMugImageInfo where userEmail='" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' and sourceActId='" + sqlEscape(tc1.userId) + "'" + " and photoId='" + sqlEscape(pbmF.photoId) + "'").Tables[0];
						var imageTitle = dt.Rows[0]["imageTitle"].ToString();
						var imageCaption = dt.Rows[0]["imageCaption"].ToString();
						var imageKeywords = dt.Rows[0]["imageKeywords"].ToString();
						attachInfoToImage(path, imageTitle, imageCaption, imageKeywords);
					}
					catch (Exception ex)
					{

					}
				}
				// Same lookup and tagging as above, but using the default Google Photos token's
				// userId.
				if (pbmF.urlOfAccount.ToUpper() == "GOOGLEPHOTOS")
				{
					try
					{

						TokenCl tc1 = utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS");
						DataTable dt = pbmSqliteHelper.readerQuery("select imageTitle,imageCaption,imageKeywords from SmugMugImageInfo where userEmail='" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' and sourceActId='" + sqlEscape(tc1.userId) + "'" + " and photoId='" + sqlEscape(pbmF.photoId) + "'").Tables[0];
						var imageTitle = dt.Rows[0]["imageTitle"].ToString();
						var imageCaption = dt.Rows[0]["imageCaption"].ToString();
						var imageKeywords = dt.Rows[0]["imageKeywords"].ToString();
						attachInfoToImage(path, imageTitle, imageCaption, imageKeywords);
					}
					catch (Exception ex)
					{

					}
				}
			}

		}
		/// <summary>
		/// Makes a value usable inside a single-quoted SQL literal by doubling quotes, so O'Neil
		/// becomes O''Neil. Convert.ToString turns a null object into an empty string.
		/// </summary>
		private static string sqlEscape(object value)
		{
			string text = Convert.ToString(value);
			return text == null ? null : text.Replace("'", "''");
		}
		/// <summary>
		/// Signs a GET with OAuth 1.0 HMAC-SHA1 using the SmugMug consumer key and secret plus the
		/// token pair, then requests the normalized URL with the URL-encoded signature appended and
		/// returns the body. On failure it logs and returns the empty string, which makes the
		/// caller's JObject.Parse throw into its own swallowed catch.
		/// </summary>
		private static string getSmugmugResponse(string StrUri, TokenCl tc)
		{
			OAuth.OAuthBase oAuth = new OAuth.OAuthBase();
			string nonce = oAuth.GenerateNonce();
			string timeStamp = oAuth.GenerateTimeStamp();
			string normalizedUrl, normalizedReqParameters, GETsignature, sig;
			string GETresponseStr = "";
			try
			{
				Uri uri = new Uri(StrUri);
				oAuth.includeVersion = true;
				GETsignature = oAuth.GenerateSignature(uri,
					staticGlobalConst1.Smugmug_CONSUMER_KEY,
				staticGlobalConst1.Smugmug_CONSUMER_SECRET,
					tc.auth_Token,
					tc.auth_Secret_ticket_refresh,
					"GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1,
					out normalizedUrl,
					out normalizedReqParameters);

				sig = GETsignature;
				StreamReader GETresStream = new StreamReader(((HttpWebResponse)((HttpWebRequest)WebRequest.Create(new Uri(normalizedUrl + "?" + normalizedReqParameters + "&oauth_signature=" + oAuth.UrlEncode(sig)))).GetResponse()).GetResponseStream());
				GETresponseStr = GETresStream.ReadToEnd();
				GETresStream.Close();
				return GETresponseStr;
			}
			catch (Exception ex)
			{
				pushExeptionDataToLogentires(ex.Message + " > " + ex.ToString() + " > " + ex.StackTrace, ex);
				return GETresponseStr;
			}
		}
		/// <summary>
		/// Keywords are split on ';', so "beach;sun" becomes two keywords. The title goes on the
		/// general tag; caption and keywords go on the image tag. The cast throws for non-image
		/// files, and any error is swallowed before saving, so nothing is written.
		/// </summary>
		private static void attachInfoToImage(string path, string title, string caption, string keywords)
		{			
			try
			{
				string[] keywordsArray = keywords.Split(';');
				var fileTagLib = TagLib.File.Create(path);
				fileTagLib.Tag.Title = title;
				var fileCaption = (TagLib.Image.File)fileTagLib;
				fileCaption.ImageTag.Comment = caption;
				fileCaption.ImageTag.Keywords = keywordsArray;
				fileCaption.Save();
				fileTagLib.Save();
			}
			catch (Exception re1)
			{
			}
		}
		/// <summary>
		/// Unlike the pbmFiles overload, an existing file is deleted rather than renamed. The
		/// caller is blocked on stopWaitHandle until it is signalled.
		/// </summary>
		public static void DownloadImageAsynch(string url, string path)
		{
			System.Net.WebClient wc = new WebClient();
			wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
			staticGlobalConst1.dtStartPhotoDownload = DateTime.Now;			
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			wc.DownloadFileAsync(new System.Uri(url), path);
			stopWaitHandle.WaitOne();
		}
		/// <summary>
		/// Appending "?" gives the Uri an empty query before signing. The signed URL is downloaded
		/// on the caller's WebClient with no userState. Exceptions are rethrown to
		/// DownloadImageAsynch's catch, so downloadStarted stays false there.
		/// </summary>
		private static void downloadSmugmugPhoto(string url, string path, pbmFiles pbmF, WebClient wc)
		{
			try
			{
				TokenCl tcTemp = utilityFn.liDefaultTokenSearch("SMUGMUG");
				// Token details are logged only when the info/warn/error logging flag is on.
				if (staticGlobalConst1.logInfoWarnError)
				{
					staticGlobalConst1.log.Info("entered smugmug validation > " + utilityFn.getTokenDetailsToPrint(tcTemp));
				}				
				OAuth.OAuthBase oAuth = new OAuth.OAuthBase();
				string normalizedUrl, normalizedReqParameters;
				var uri = new Uri(url + "?");
				string timeStamp = oAuth.GenerateTimeStamp();
				string nonce = oAuth.GenerateNonce();
				oAuth.includeVersion = true;
				var signature = oAuth.GenerateSignature(uri,
													staticGlobalConst1.Smugmug_CONSUMER_KEY,
													staticGlobalConst1.Smugmug_CONSUMER_SECRET,
													tcTemp.auth_Token,
													tcTemp.auth_Secret_ticket_refresh,
													"GET",
													timeStamp,
													nonce,
													OAuth.OAuthBase.SignatureTypes.HMACSHA1,
													out normalizedUrl, out normalizedReqParameters);

				Uri uri1 = new Uri(normalizedUrl + "?" + normalizedReqParameters + "&oauth_signature=" + oAuth.UrlEncode(signature));
				wc.DownloadFileAsync(uri1, path);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// The MD5 hash of the passphrase gives a 16-byte key, which TripleDES accepts. ECB with
		/// PKCS7 uses no IV, so a given message encrypts to the same output on every call. For
		/// example, "hello" (5 bytes) pads to 8 bytes and gives 12 Base64 characters; an empty
		/// message gives one full padding block. Errors are logged and return "".
		/// </summary>
		public static string EncryptString(string Message)
		{
			try
			{
				string Passphrase = "ENCRYPTION_PASSPHRASE_PLACEHOLDER";
				byte[] Results;
				System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

				// Step 1. We hash the passphrase using MD5
				// We use the MD5 hash generator as the result is a 128 bit byte array
				// which is a valid length for the TripleDES encoder we use below

				MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
				byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

				// Step 2. Create a new TripleDESCryptoServiceProvider object
				TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

				// Step 3. Setup the encoder
				TDESAlgorithm.Key = TDESKey;
				TDESAlgorithm.Mode = CipherMode.ECB;
				TDESAlgorithm.Padding = PaddingMode.PKCS7;

				// Step 4. Convert the input string to a byte[]
				byte[] DataToEncrypt = UTF8.GetBytes(Message);

				// Step 5. Attempt to encrypt the string
				try
				{
					ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
					Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
				}
				finally
				{
					// Clear the TripleDes and Hashprovider services of any sensitive information
					TDESAlgorithm.Clear();
					// Runs even if the transform throws, so both providers are cleared either way.
					HashProvider.Clear();
				}

				// Step 6. Return the encrypted string as a base64 encoded string
				return Convert.ToBase64String(Results);
			}
			catch (Exception ex)
			{
				pushExeptionDataToLogentires(ex.Message + " > " + ex.ToString() + " > " + ex.StackTrace, ex);
				return "";

			}
		}

		/// <summary>
		/// Yields a folder path only when subfolders are auto-added or the path differs from its
		/// parent, ignoring case. In that case the file's full name and the parent path go to
		/// RelativePath. Otherwise, or on error, it yields "".
		/// </summary>
		public static string extractTreeStructure(pbmPath path, FileInfo fiInfo)
		{
			string lVariableUploadInFolder = "";
			try
			{
				if (path.autoAddSubfolder || (path.fullPath.ToUpper() != path.fullPathParent.ToUpper()))
				{
					lVariableUploadInFolder = RelativePath(fiInfo.FullName, path.fullPathParent);
				}
			}
			catch (Exception e)
			{
			}

			return lVariableUploadInFolder;
		}
		/// <summary>
		/// Divides by 1024 while the integer quotient is positive, counting steps into suffix. For
		/// example, 1536 gives i=1 and 1.5, so the result is "1.500 KB"; 500 skips the loop and
		/// gives "500.000 B". Negative sizes never enter the loop. An exception, such as an index
		/// past "TB", returns "".
		/// </summary>
		public static string formatByteSize(double bytes)
		{
			try
			{
				string[] suffix = { "B", "KB", "MB", "GB", "TB" };
				int i;
				double dblSByte = bytes;
				for (i = 0; (int)(bytes / 1024) > 0; i++, bytes /= 1024)
				{
					dblSByte = bytes / 1024.0;
				}

				return String.Format("{0:0.000} {1}", dblSByte, suffix[i]);

			}
			catch (Exception fe)
			{
				return "";
			}
		}
		/// <summary>
		/// Same scaling as formatByteSize with one decimal, so 1536 gives "1.5 KB".
		/// </summary>
		public static string formatByteSize1dec(double bytes)
		{
			try
			{
				string[] suffix = { "B", "KB", "MB", "GB", "TB" };
				int i;
				double dblSByte = bytes;
				for (i = 0; (int)(bytes / 1024) > 0; i++, bytes /= 1024)
				{
					dblSByte = bytes / 1024.0;
				}

				return String.Format("{0:0.0} {1}", dblSByte, suffix[i]);

			}
			catch (Exception fe)
			{
				return "";
			}
		}
		/// <summary>
		/// Extension includes the dot and is uppercased, so "photo.jpeg" matches ".JPEG". Anything
		/// outside the six fixed types passes only if it is in the shared raw-file list.
		/// </summary>
		public static bool formatsSupportedByFacebook(FileInfo fInfo)
		{
			if (fInfo.Extension.ToUpper().Equals(".JPG") ||
				fInfo.Extension.ToUpper().Equals(".PNG") ||
				fInfo.Extension.ToUpper().Equals(".GIF") ||
				fInfo.Extension.ToUpper().Equals(".JPEG") ||
				fInfo.Extension.ToUpper().Equals(".BMP") ||
				fInfo.Extension.ToUpper().Equals(".TIFF"))
			{
				return true;
			}
			else if (staticGlobalConst1.liRawFiles.Contains(fInfo.Extension.ToUpper()))
			{
				return true;
			}
			return false;
		}
		//SupportedFormatsBy Google Drive,Box, Dropbox and Skydrive is same
		public static bool formatsSupportedByGoogleDriveBoxDropboxSkydrive(FileInfo fInfo)
		{
			// The uppercased dotted extension, e.g. ".PNG", is looked up in the shared list.
			if (staticGlobalConst1.LiformatsSupportedByGoogleDriveBoxDropboxSkydrive.Contains(fInfo.Extension.ToUpper()))
			{
				return true;
			}
			return false;
		}
		public static bool formatsSupportedByPicasa(FileInfo fInfo)
		{
			// A file with no extension has an empty Extension and returns false.
			if (
				  fInfo.Extension.ToUpper().Equals(".RAW") ||
				  fInfo.Extension.ToUpper().Equals(".DNG") ||
				  fInfo.Extension.ToUpper().Equals(".SRW") ||
				  fInfo.Extension.ToUpper().Equals(".ERF") ||
				  fInfo.Extension.ToUpper().Equals(".DCS") ||
				  fInfo.Extension.ToUpper().Equals(".CR2") ||
				  fInfo.Extension.ToUpper().Equals(".CRW") ||
				  fInfo.Extension.ToUpper().Equals(".NRW") ||
				  fInfo.Extension.ToUpper().Equals(".NEF") ||
				  fInfo.Extension.ToUpper().Equals(".TIF") ||
				  fInfo.Extension.ToUpper().Equals(".TIFF") ||
				  fInfo.Extension.ToUpper().Equals(".JPG") ||
				  fInfo.Extension.ToUpper().Equals(".PNG") ||
				  fInfo.Extension.ToUpper().Equals(".GIF") ||
				  fInfo.Extension.ToUpper().Equals(".JPEG") ||
				  fInfo.Extension.ToUpper().Equals(".BMP") ||
				  fInfo.Extension.ToUpper().Equals(".ARW") ||
				  fInfo.Extension.ToUpper().Equals(".HEIC")
			)
				return true;
			return false;
		}
		public static bool formatsSupportedBySmugmugPhoto(FileInfo fInfo)
		{
			if (staticGlobalConst1.liFormatsSupportedBySmugmugPhoto.Contains(fInfo.Extension.ToUpper()))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Maps uppercase account codes to display names. Unknown or differently cased codes fall
		/// to default and return null; a null tc throws, is logged, and also returns null.
		/// </summary>
		public static string getAccountTypeNotCapital(TokenCl tc)
		{
			try
			{
				switch (tc.accountType)
				{
					case "FLICKR":
						return "Flickr";

					case "GOOGLEPHOTOS":
						return "GooglePhotos";

					case "SMUGMUG":
						return "Smugmug";

					case "SKYDRIVE":
						return "Skydrive";

					case "DROPBOX":
						return "Dropbox";

					case "BOX":
						return "Box";

					case "GOOGLEDRIVE":
						return "Google Drive";

					case "FACEBOOK":
						return "Facebook";

					case "FOURSQUARE":
						return "Foursquare";

					case "INSTAGRAM":
						return "Instagram";

					case "PHOTOBUCKET":
						return "Photobucket";

					case "YOUTUBE":
						return "Youtube";

					case "AMAZON":
						return "Amazon";

					default:
						break;
				}

			}
			catch (Exception e)
			{
				pushExeptionDataToLogentires(e.Message + " > " + e.ToString() + " > " + e.StackTrace, e);
				return null;
			}
			return null;
		}
		/// <summary>
		/// Recurses through all nested folders. It returns null if the folder is missing or
		/// enumeration throws, for example when any subfolder is inaccessible.
		/// </summary>
		public static System.IO.DirectoryInfo[] getAllSubdirectoriesFromDirectory(string directoryPath)
		{
			System.IO.DirectoryInfo[] dInfoSub = null;
			try
			{
				DirectoryInfo dInfo = new DirectoryInfo(directoryPath);
				if (dInfo.Exists)
				{
					dInfoSub = dInfo.GetDirectories("*", System.IO.SearchOption.AllDirectories);
				}
			}
			catch (Exception e)
			{
				return null;
			}
			return dInfoSub;
		}
		public static string getDedupeStatusAccountsAdded()
		{
			// Counts lDedupe rows for the current login id and returns the count as text.
			return Convert.ToInt32(pbmSqliteHelper.scalarQuery("select count(*) from lDedupe where lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId)).ToString();
		}
		//get default act logged or not
		public static bool getDefaultActLoggedOrNot(string accountType)
		{
			// The local computer counts as always logged in; other types count only when a default
			// token exists.
			if (accountType == "MYCOMPUTER")
				return true;
			if (utilityFn.liDefaultTokenSearch(accountType) == null)
				return false;
			else
				return true;
		}
		public static string getDefaultUserId(string accountType)
		{
			// FOLDER yields "". Other types match a default token ignoring case, and anything
			// unmatched, including MYCOMPUTER, falls back to myComputerSavePath.
			if (accountType == "FOLDER")
			{
				return "";
			}
			foreach (TokenCl tc in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tc.accountType.ToUpper() == accountType.ToUpper() && tc.defaultAccount == true)
				{
					return tc.userId;
				}
			}
			return staticGlobalConst1.pbmUserObj.myComputerSavePath;
		}
		public static string getDefaultUserId(pbmFiles pbmFile)
		{

			// The account type must match uploadTo exactly, including case. For MYCOMPUTER, save
			// path D:\S, login E, source FLICKR with user 42 and folder trip give
			// D:\S\E\FLICKR_42\trip.
			foreach (TokenCl tc in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tc.accountType == pbmFile.uploadTo && tc.defaultAccount == true)
				{
					return tc.userId;
				}
			}
			if (pbmFile.uploadTo == "MYCOMPUTER")
			{
				return staticGlobalConst1.pbmUserObj.myComputerSavePath + "\\" + staticGlobalConst1.pbmUserObj.pbmLoginEmail + "\\" + pbmFile.urlOfAccount +"_"+ pbmFile.urlOfAccountUserId + "\\" + pbmFile.uploadInFolderWithoutCaps;
			}
			return null;
		}

		public static string getDefaultUserIdForMigChecksum(string uploadTo, string urlOfAccount, string urlOfAccountUserId, string uploadInFolderWithoutCaps)
		{

			// Like getDefaultUserId(pbmFiles) but without the source-account segment, so the same
			// inputs give D:\S\E\trip.
			foreach (TokenCl tc in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tc.accountType == uploadTo && tc.defaultAccount == true)
				{
					return tc.userId;
				}
			}
			if (uploadTo == "MYCOMPUTER")
			{
				return staticGlobalConst1.pbmUserObj.myComputerSavePath + "\\" + staticGlobalConst1.pbmUserObj.pbmLoginEmail + "\\" + uploadInFolderWithoutCaps;
			}
			return null;
		}


		public static string getDefaultUserName(string accountType)
		{
			// Matches ignoring case and returns the default token's userName, or null when there
			// is none.
			foreach (TokenCl tc in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tc.accountType.ToUpper() == accountType.ToUpper() && tc.defaultAccount == true)
				{
					return tc.userName;
				}
			}
			return null;
		}
		/// <summary>
		/// Lists every ExifTags value present except MakerNote and UserComment as "Name:value"
		/// lines. Array values are joined with commas, so {1,2,3} becomes "1,2,3". Any exception
		/// replaces the text gathered so far with its message.
		/// </summary>
		public static string getExifDataDetailed(pbmFiles pbmF)
		{
			ExifLib.ExifReader reader = null;
			var strExif =  pbmF.fullPath;
			string Exifdata = "";
			try
			{
				reader = new ExifReader(strExif);
				if (!System.IO.File.Exists(strExif))
				{
					return "";
				}

				foreach (ExifTags attribute in Enum.GetValues(typeof(ExifTags)))
				{
					object value;
					if (Enum.GetName(typeof(ExifTags), attribute).ToUpper() != "MAKERNOTE" &&
						Enum.GetName(typeof(ExifTags), attribute).ToUpper() != "USERCOMMENT")
					{
						if (reader.GetTagValue(attribute, out value))
						{
							string strValue;
							//Check if the value is an array of different type.
							if (value is Array)
							{
								strValue = "";
								foreach (var v in (System.Array)value)
									strValue = strValue + v + ",";
								strValue = strValue.Substring(0, strValue.Length - 1);
							}
							else
								strValue = value.ToString();

							Exifdata += String.Format("{0}:{1}\r\n", Enum.GetName(typeof(ExifTags), attribute), strValue);
						}
					}

				}


			}
			catch (Exception ex)
			{
				Exifdata = ex.Message;
			}
			finally
			{
				if (reader != null)
				{
					reader.Dispose();
				}
			}
			try
			{
				// Opens the file for reading only as a check; if it cannot be opened, the
				// exception text is appended to the result.
				using (FileStream fs = new FileStream(strExif, FileMode.Open, FileAccess.Read))
				{

				}
			}
			catch (Exception ex)
			{
				Exifdata = Exifdata + ex.ToString();
				
			}
			return Exifdata;
		}
		public static string getFileDetailsToPrint(pbmFiles tc)
		{
			string strFile = "FILE DETAILS ";
			try
			{
				// Fields are space-separated, and null fields concatenate as empty.
				strFile = strFile +
								tc.fullPath + "  " +
						  tc.fileOrUrl + " " +
						  tc.fullPathIfUrl + " " +
						  tc.sizeOfFile + " " +
						  tc.uploadInFolder + " " +
						  tc.uploadInFolderWithoutCaps + " " +
						  tc.uploadStatusPassOrFail + " " +
						  tc.uploadTo + " " +
						  tc.uploadTryCount + " " +
						  tc.checksum + " " + 
						  tc.destID + " " + "";

			}
			catch (Exception e)
			{
				pushExeptionDataToLogentires(e.Message + " > " + e.ToString() + " > " + e.StackTrace, e);
				return "";
			}
			return strFile;
		}
		public static System.IO.FileInfo[] getFilesFromDirectory(string directoryPath)
		{
			System.IO.FileInfo[] fInfoSub = null;
			try
			{
				DirectoryInfo dInfo = new DirectoryInfo(directoryPath);
				if (dInfo.Exists)
				{
					// Only the top level is listed. The result is null if the folder is missing or
					// on error, which is logged.
					fInfoSub = dInfo.GetFiles("*", System.IO.SearchOption.TopDirectoryOnly);
				}
			}
			catch (Exception e)
			{
				pushExeptionDataToLogentires(e.Message + " > " + e.ToString() + " > " + e.StackTrace, e);
			}
			return fInfoSub;
		}
		public static System.IO.FileInfo[] getFilesFromDirectory(pbmPath directoryPath)
		{
			System.IO.FileInfo[] fInfoSub = null;
			try
			{
				DirectoryInfo dInfo = new DirectoryInfo(directoryPath.fullPath);
				// A folder named "Photos Library.photoslibrary" is treated like a missing one and
				// returns null.
				if (dInfo.Exists && dInfo.Name != "Photos Library.photoslibrary")
				{
					fInfoSub = dInfo.GetFiles("*", System.IO.SearchOption.TopDirectoryOnly);
				}
			}
			catch (Exception e)
			{
				pushExeptionDataToLogentires(e.Message + " > " + e.ToString() + " > " + e.StackTrace, e);
			}
			return fInfoSub;
		}
		public static void getFilesToUpload(bool beforeUpload, bool photoOrVideo)
		{
			try
			{
				// While the worker is busy, a call only requests cancellation and starts nothing,
				// so a later call is needed to start a new run.
				if (bgwGetFilesToUpload.IsBusy == true)
				{
					bgwGetFilesToUpload.CancelAsync();
				}
				else
				{
					bool[] args = { beforeUpload, photoOrVideo, false };
					bgwGetFilesToUpload.RunWorkerAsync(args);
				}
			}
			catch (Exception e)
			{
				pushExeptionDataToLogentires(e.Message + " > " + e.ToString() + " > " + e.StackTrace, e);
			}
		}
		public static List<pbmFiles> getFilesToUploadMigrate()
		{
			// Resets the shared migrate byte counters, then gathers files from each configured
			// migrate path into one list.
			List<pbmFiles> liPath = new List<pbmFiles>();
			List<pbmPath> liPathMigrate = staticGlobalConst1.pbmUserObj.lipathMigrate;
			staticGlobalConst1.bytesQueuedMigrate = 0;
			staticGlobalConst1.bytesUploadedMigrate = 0;



			foreach (pbmPath path in liPathMigrate)
			{
				processAndAddFiles(path, liPath, true);
				//only if autoAddSubFolder is true
				if (path.autoAddSubfolder)
				{
					// Auto-add walks every nested folder under the root.
					System.IO.DirectoryInfo[] dInfoArrS = getAllSubdirectoriesFromDirectory(path.fullPath);
					foreach (System.IO.DirectoryInfo dInfoS in dInfoArrS)
					{
						if (dInfoS.Exists)
						{
							pbmPath pbmPathS = new pbmPath(path, dInfoS, dInfoS.Name);
							// Setting fullPathParent to the root makes a subfolder differ from its
							// parent, so extractTreeStructure computes the folder path relative to
							// the root.
							pbmPathS.fullPathParent = path.fullPath;
							processAndAddFiles(pbmPathS, liPath, true);

						}
					}
				}
				else//only if autoAddSubFolder is false
				{
					// Without auto-add, only subfolders stored for this path in
					// lPathSubfolderPhoto are read, and folders that no longer exist are skipped.
					if (path.uploadSubfolders)
					{
						DataTable dt111 = pbmSqliteHelper.readerQuery("select * from lPathSubfolderPhoto WHERE lPathPhotoId ='" + sqlEscape(path.lPathPhotoId) + "'").Tables[0];
						foreach (DataRow drrss in dt111.Rows)
						{

							System.IO.DirectoryInfo dInfoS = new DirectoryInfo(drrss["fullPathSubfolder"].ToString());
							if (dInfoS.Exists)
							{
								// fullPathParent is left as the pbmPath constructor sets it.
								pbmPath pbmPathS = new pbmPath(path, dInfoS, dInfoS.Name);
								processAndAddFiles(pbmPathS, liPath, true);
							}
						}
					}

				}

			}
			return liPath;
		}
	}
}
