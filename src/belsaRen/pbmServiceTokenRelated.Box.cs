/*
 * Keeps Box accounts usable and fills the album data the rest of the program reads, and also
 * creates Facebook albums and removes duplicate Facebook photos. Box tokens are refreshed through
 * staticGlobalConst1.boxTokenProvider, written into the token object, pushed to the server as a
 * PUT, and then staticGlobalConst1.boxManager is rebuilt with the new access token. Album lists
 * are built by walking the folder tree down from root id "0". A Box upload resolves the target
 * folder id from the file's Box path, posts the file through RestSharp, and reads the JSON reply
 * to set the file's pass flag. The Facebook duplicate flow can upload before it deletes, and
 * records each outcome in the local pbmHttpUrl tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.IO;
using DravoTia.belsaRen;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

//Box
using BoxApi.V2;
using BoxApi.V2.Model;
using BoxApi.V2.Authentication.OAuth2;

//RestSharp
using RestSharp;
using System.Net;
using System.Threading;
//Facebook
using Facebook;

//Google
using Google.GData.Photos;
using Google.GData.Client;




//Flickr
using FlickrNet;


namespace DravoTia.belsaRen
{
	public static partial class pbmServiceTokenRelated
	{
		/// <summary>
		/// Swaps the stored refresh token for a new access and refresh pair and writes both into
		/// tc. The server row is then updated by matching account type plus the old token pair, so
		/// only the row that still holds the pre-refresh tokens changes. Any failure is logged and
		/// rethrown.
		/// </summary>
		public static void refreshBoxAccessToken(TokenCl tc)
		{
			try
			{
				// The old values must be captured before tc is overwritten, because they form the
				// WHERE clause below.
				string accessTokenOld = tc.auth_Token;
				string refreshTokenOld = tc.auth_Secret_ticket_refresh;
				staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);
				//Refresh Token
				OAuthToken tokenNew = staticGlobalConst1.boxTokenProvider.RefreshAccessToken(tc.auth_Secret_ticket_refresh);
				string accessToken = tokenNew.AccessToken;
				string refreshToken = tokenNew.RefreshToken;

				//update on the live tokens
				tc.auth_Token = accessToken;
				tc.auth_Secret_ticket_refresh = refreshToken;

				//update on the server
				Dictionary<string, string> jsonObj1;
				jsonObj1 = new Dictionary<string, string>();

				// The value is a SQL SET and WHERE fragment, not JSON, sent under the
				// "jsonformation" key. sqlQuotedId quotes each value, so a token ab'c is sent as
				// 'ab''c'.
				string whCndOld = "auth_token =" + sqlQuotedId(tc.auth_Token) + ", auth_secret_ticket_refresh=" + sqlQuotedId(tc.auth_Secret_ticket_refresh) + " WHERE account_type=" + sqlQuotedId(Convert.ToString(tc.accountType)) + " AND auth_Token=" + sqlQuotedId(accessTokenOld) + " AND auth_Secret_ticket_refresh=" + sqlQuotedId(refreshTokenOld);
				jsonObj1.Add("jsonformation", whCndOld);
				string jsonStr = JsonConvert.SerializeObject(jsonObj1, Formatting.Indented);
				string serverRes = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonStr);
				// Parsing throws on a reply that is not JSON, which sends control to the catch.
				JObject jsonResults = JObject.Parse(serverRes);

				//load the new token in the staticGlobalConst.liTokenClassObj
				staticGlobalConst1.pbmUserObj.loadBoxTokens(tc);

				// The manager is rebuilt so later Box calls carry the new access token rather than
				// the one used at entry.
				staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);

			}
			catch (Exception exp)
			{
				utilityFn.pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);

				throw exp;
			}
		}
		/// <summary>
		/// Same refresh as refreshBoxAccessToken, except that the server row is matched by account
		/// type and user_id instead of the old token pair. The steps are logged, with the tokens
		/// written as *** so the secrets stay out of the log.
		/// </summary>
		public static void refreshBoxAccessTokenDuringUpload(TokenCl tc)
		{
			try
			{

				staticGlobalConst1.log.Info("entered refreshBoxAccessTokenDuringUplaod > " + utilityFn.getTokenDetailsToPrint(tc));
				staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);
				string accessTokenOld = tc.auth_Token;
				string refreshTokenOld = tc.auth_Secret_ticket_refresh;
				staticGlobalConst1.log.Info("Old_auth_Token > ***");
				staticGlobalConst1.log.Info("Old_auth_Secret_ticket_refresh > ***");
				//Refresh Token
				OAuthToken tokenNew = staticGlobalConst1.boxTokenProvider.RefreshAccessToken(tc.auth_Secret_ticket_refresh);
				string accessToken = tokenNew.AccessToken;
				string refreshToken = tokenNew.RefreshToken;

				//update on the live tokens
				tc.auth_Token = accessToken;
				tc.auth_Secret_ticket_refresh = refreshToken;

				//update on the server
				Dictionary<string, string> jsonObj1;
				jsonObj1 = new Dictionary<string, string>();

				// Matching on user_id updates the row even when the stored tokens differ from the
				// ones in memory.
				string whCndOld = "auth_token =" + sqlQuotedId(tc.auth_Token) + ", auth_secret_ticket_refresh=" + sqlQuotedId(tc.auth_Secret_ticket_refresh) + " WHERE account_type=" + sqlQuotedId(Convert.ToString(tc.accountType)) + " AND user_id=" + sqlQuotedId(Convert.ToString(tc.userId));
				jsonObj1.Add("jsonformation", whCndOld);
				string jsonStr = JsonConvert.SerializeObject(jsonObj1, Formatting.Indented);
				string serverRes = pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.MultiAccountConditionalPutDelete, "PUT", jsonStr);
				JObject jsonResults = JObject.Parse(serverRes);
				staticGlobalConst1.log.Info("refresh token updated on server, " + serverRes);

				staticGlobalConst1.log.Info("new userId " + tc.userId);
				staticGlobalConst1.log.Info("new auth_Token ***");
				staticGlobalConst1.log.Info("new auth_Secret_ticket_refresh ***");
				//load the new token in the staticGlobalConst.liTokenClassObj
				staticGlobalConst1.pbmUserObj.loadBoxTokens(tc);

				staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);
				staticGlobalConst1.log.Info(" refreshBoxAccessTokenDuringUplaod complete> " + utilityFn.getTokenDetailsToPrint(tc));

			}
			catch (Exception exp)
			{
				utilityFn.pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);
				throw exp;
			}
		}

		/// <summary>
		/// Posts the file at filePath as a multipart upload into folder folder_id with a bearer
		/// token and returns the raw response body. Any exception returns "", which uploadBoxPhoto
		/// treats as not passed. The client and request are kept in shared static fields.
		/// </summary>
		public static string Upload_Doc(string folder_id, string accessToken, string fileName, string filePath)
		{
			try
			{
				staticGlobalConst1.Boxclient = new RestClient("https://upload.box.com/api/2.0");

				staticGlobalConst1.Boxrequest = new RestRequest("files/content", Method.POST);
				staticGlobalConst1.Boxrequest.AddParameter("parent_id", folder_id);
				staticGlobalConst1.Boxrequest.AddHeader("Authorization", "Bearer " + accessToken);
				// The whole file is read into memory before the request is sent.
				byte[] file = System.IO.File.ReadAllBytes(filePath);
				// 3600000 ms is one hour, for both the overall timeout and the read/write timeout.
				staticGlobalConst1.Boxrequest.Timeout = 3600000;
				staticGlobalConst1.Boxrequest.ReadWriteTimeout = 3600000;

				staticGlobalConst1.Boxrequest.AddFile("filename", file, fileName);
				return staticGlobalConst1.Boxclient.Execute(staticGlobalConst1.Boxrequest).Content;

			}
			catch (Exception)
			{
				return "";
			}
		}
		/// <summary>
		/// Recursively adds each subfolder under id to tc.dictlAlbums, keyed by the uppercased
		/// path. For example, parent "TRIPS" and child "Rome" give the key "TRIPS/ROME". Files are
		/// skipped. Dictionary.Add throws if the same full key is already present.
		/// </summary>
		private static void checkChild(string id, string parentnm, TokenCl tc)
		{
			Folder folder1 = staticGlobalConst1.boxManager.GetFolder(id);
			int count = folder1.ItemCollection.Entries.Count();
			if (count != 0)
			{
				for (int j = 0; j < count; j++)
				{
					if (folder1.ItemCollection.Entries[j].Type == ResourceType.Folder)
					{
						if (!tc.dictlAlbums.ContainsKey(folder1.ItemCollection.Entries[j].Name))
						{
							nm = parentnm.ToUpper() + "/" + folder1.ItemCollection.Entries[j].Name.ToUpper();
							tc.dictlAlbums.Add(nm, folder1.ItemCollection.Entries[j].Id);
							// The child's path is passed down, so a grandchild key becomes
							// "TRIPS/ROME/DAY1".
							checkChild(folder1.ItemCollection.Entries[j].Id, parentnm + "/" + folder1.ItemCollection.Entries[j].Name.ToUpper(), tc);
						}
						Console.WriteLine(folder1.ItemCollection.Entries[j].Type);
					}
				}

			}
		}


		/// <summary>
		/// Recursively appends a pbmAlbums to tc.objAlbums for every subfolder, and each album's
		/// albumPath holds the full chain of folder names from the root. The progress counter
		/// counts only folders, but tot counts every entry, so three files and two folders report
		/// "[1 of 5]" and "[2 of 5]".
		/// </summary>
		private static void checkChildClass(string id, string parentnm, TokenCl tc, System.Collections.ArrayList pth)
		{
			Folder folder1 = staticGlobalConst1.boxManager.GetFolder(id);
			int count = folder1.ItemCollection.Entries.Count();
			if (count != 0)
			{
				int i = 1;
				int tot = count;
				for (int j = 0; j < count; j++)
				{
					if (folder1.ItemCollection.Entries[j].Type == ResourceType.Folder)
					{
						// Copying pth keeps each album's path list separate from the caller's list
						// and from its siblings' lists.
						ArrayList tmp_path = new System.Collections.ArrayList(pth);
						nm = parentnm + "/" + folder1.ItemCollection.Entries[j].Name;
						// Nested albums pass "False" here, where the top-level albums in
						// loadBoxAlbumNewClass pass "True".
						pbmAlbums Obj_Album = new pbmAlbums(folder1.ItemCollection.Entries[j].Name, folder1.ItemCollection.Entries[j].Id, "", "False", false, "");
						foreach (string str in tmp_path)
						{
							Obj_Album.albumPath.Add(str);
						}
						Obj_Album.albumPath.Add(folder1.ItemCollection.Entries[j].Name);
						tc.objAlbums.Add(Obj_Album);
						staticGlobalConst1.updateMessageForActivity("[" + Obj_Album.albumName + "] album found in " + tc.accountType + ". [" + i + " of " + tot.ToString() + "]");
						i = i + 1;
						ArrayList tmp_path2 = new System.Collections.ArrayList(Obj_Album.albumPath);
						checkChildClass(folder1.ItemCollection.Entries[j].Id, parentnm + "/" + folder1.ItemCollection.Entries[j].Name, tc, tmp_path2);
					}
				}

			}
		}



		//box
		private static void checkChildNew(string id, string parentnm, TokenCl tc)
		{
			// Walks the subfolders below id. For every file found it fetches the file and asks Box
			// for a shared link that allows download and preview. Any exception stops the walk of
			// this subtree and is printed to the console rather than thrown. Unlike checkChild,
			// nothing is added to tc.dictlAlbums.
			try
			{
				Folder folder1 = staticGlobalConst1.boxManager.GetFolder(id);
				int count = folder1.ItemCollection.Entries.Count();
				if (count != 0)
				{
					for (int j = 0; j < count; j++)
					{
						if (folder1.ItemCollection.Entries[j].Type == ResourceType.Folder)
						{
							if (!tc.dictlAlbums.ContainsKey(folder1.ItemCollection.Entries[j].Name))
							{
								nmM = parentnm.ToUpper() + "/" + folder1.ItemCollection.Entries[j].Name.ToUpper();
								checkChildNew(folder1.ItemCollection.Entries[j].Id, parentnm + "/" + folder1.ItemCollection.Entries[j].Name.ToUpper(), tc);
							}
							Console.WriteLine(folder1.ItemCollection.Entries[j].Type);
						}
						else
						{
							BoxApi.V2.Model.File file1 = staticGlobalConst1.boxManager.GetFile(folder1.ItemCollection.Entries[j].Id.ToString());
							staticGlobalConst1.boxManager.GetFile(file1.Id.ToString());
							SharedLink shrLnk = new SharedLink()
							{
								Permissions = new Permissions()
								{
									CanDownload = true,
									CanPreview = true
								}
							};
							staticGlobalConst1.boxManager.ShareLink(file1, shrLnk);
							Console.WriteLine("Shared Link is " + shrLnk.DownloadUrl);
						}
					}
				}
			}
			catch (Exception exp1)
			{
				Console.WriteLine(exp1.ToString());
			}
		}


		private static void createBoxAlbumNew(TokenCl tc, string albumName, pbmFiles pbmFile)
		{
			// The albumName argument is replaced by the file's Box path, so callers' values for it
			// have no effect.
			albumName = pbmFile.fullPathForUploadBox1;
			staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);
			string[] arr_albumHierarchy = albumName.Split('/');
			string pth = "";
			// Each prefix of the path is checked in turn, and a missing folder is created under
			// its parent. For "A/B/C" the prefixes "A", "A/B" and "A/B/C" are tested. After each
			// creation the album list is reloaded, so the next id lookup can see the new folder.
			for (int i = 0; i < arr_albumHierarchy.Count(); i++)
			{
				pth = pth + arr_albumHierarchy[i] + "/";
				if (!checkFolderExistsNewWOPbmFile(tc, pth.TrimEnd('/'), true, false))
				{
					if (i == 0)
					{
						staticGlobalConst1.boxManager.CreateFolder("0", arr_albumHierarchy[i]);
						loadBoxAlbumNewClass(tc);
					}
					else
					{
						// For pth "A/B/", the trimmed form is "A/B" with its last '/' at index 1,
						// which gives the parent path "A".
						string pathForidLookUp = pth.Substring(0, pth.TrimEnd('/').LastIndexOf('/'));
						string strId = getFolderIdofAlbum(tc, pathForidLookUp, false);
						staticGlobalConst1.boxManager.CreateFolder(strId, arr_albumHierarchy[i]);
						loadBoxAlbumNewClass(tc);

					}
				}
			}

		}
		/// <summary>
		/// Recreates the token provider from the client id and secret on every call. The manager is
		/// created only when none exists, so an existing manager keeps whatever token it was built
		/// with. validateBox calls refreshBoxAccessToken before this method, so its refresh relies
		/// on a provider that already exists.
		/// </summary>
		private static void initializeBoxTokenReqBeforeValidateEtc(TokenCl tc)
		{
			try
			{
				staticGlobalConst1.boxTokenProvider = new TokenProvider(staticGlobalConst1.box_clientID, staticGlobalConst1.box_clientSecret);

				if (staticGlobalConst1.boxManager == null)
				{
					staticGlobalConst1.boxManager = new BoxManager(tc.auth_Token);
				}
			}
			catch (Exception exp1)
			{
				throw exp1;
			}


		}
		/// <summary>
		/// Rebuilds tc.dictlAlbums from scratch: top-level folder names are uppercased, and their
		/// descendants are added through checkChild. dictlAlbumsNonCap is only emptied here.
		/// </summary>
		private static void loadBoxAlbumNew(TokenCl tc)
		{
			//free the album variables : openlist variable not cleared here
			tc.dictlAlbums.Clear();
			tc.dictlAlbumsNonCap.Clear();

			Folder folder1 = staticGlobalConst1.boxManager.GetFolder("0");
			int count = folder1.ItemCollection.Entries.Count();
			for (int i = 0; i < count; i++)
			{
				if (folder1.ItemCollection.Entries[i].Type == ResourceType.Folder)
				{
					tc.dictlAlbums.Add(folder1.ItemCollection.Entries[i].Name.ToUpper(), folder1.ItemCollection.Entries[i].Id);
					checkChild(folder1.ItemCollection.Entries[i].Id, folder1.ItemCollection.Entries[i].Name.ToUpper(), tc);
				}
			}
		}
		private static void loadBoxAlbumNewClass(TokenCl tc)
		{
			// Locking on the type object serializes this rebuild with createFacebookAlbum, which
			// takes the same lock. objAlbums is cleared and filled again.
			lock (typeof(pbmServiceTokenRelated))
			{
				tc.objAlbums.Clear();
				Folder folder1 = staticGlobalConst1.boxManager.GetFolder("0");
				int count = folder1.ItemCollection.Entries.Count();
				int j = 1;
				int tot = count;
				for (int k = 0; k < count; k++)
				{
					if (folder1.ItemCollection.Entries[k].Type == ResourceType.Folder)
					{
						pbmAlbums Obj_Album = new pbmAlbums(folder1.ItemCollection.Entries[k].Name, folder1.ItemCollection.Entries[k].Id, "", "True", false, "");
						Obj_Album.albumPath.Add(folder1.ItemCollection.Entries[k].Name);
						tc.objAlbums.Add(Obj_Album);
						staticGlobalConst1.updateMessageForActivity("[" + Obj_Album.albumName + "] album found in " + tc.accountType + ". [" + j + " of " + tot.ToString() + "]");
						j = j + 1;
						System.Collections.ArrayList al = new System.Collections.ArrayList();
						al.Add(folder1.ItemCollection.Entries[k].Name);
						checkChildClass(folder1.ItemCollection.Entries[k].Id, folder1.ItemCollection.Entries[k].Name, tc, al);
					}
				}
			}

		}

		/// <summary>
		/// Runs checkChildNew on each top-level folder whose name as returned by Box is not a key
		/// in tc.dictlAlbums. Failures are rethrown to the caller.
		/// </summary>
		private static void loadBoxPhotoHttpUrls(TokenCl tc, string migrateDedupe)
		{
			try
			{
				Folder folder1 = staticGlobalConst1.boxManager.GetFolder("0");
				int count = folder1.ItemCollection.Entries.Count();
				for (int i = 0; i < count; i++)
				{
					if (folder1.ItemCollection.Entries[i].Type == ResourceType.Folder)
					{
						if (!tc.dictlAlbums.ContainsKey(folder1.ItemCollection.Entries[i].Name))
						{
							checkChildNew(folder1.ItemCollection.Entries[i].Id, folder1.ItemCollection.Entries[i].Name.ToUpper(), tc);
						}
					}
				}
			}
			catch (Exception exp5)
			{
				throw exp5;
			}
		}

		/// <summary>
		/// Uploads one file into the Box folder named by its fullPathForUploadBox1. A reply saying
		/// the name already exists counts as passed and returns early with the accumulated response
		/// history instead of the raw reply.
		/// </summary>
		private static string uploadBoxPhoto(TokenCl tc, pbmFiles pbmFile, System.Action<long, long, DateTime, bool > del1Temp)
		{
			// fileOrUrl true means a local file at fullPath. Otherwise the copy at fullPathIfUrl
			// is uploaded.
			string filePathTosave = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
			string strId = "";


			strId = getFolderIdofAlbum(tc, pbmFile.fullPathForUploadBox1, false);

			Folder folder1 = staticGlobalConst1.boxManager.GetFolder(strId);
			string strTemp = "";
			try
			{
				strTemp = Upload_Doc(strId, tc.auth_Token, pbmFile.imageName, filePathTosave);
				if (strTemp.Contains("Item with the same name already exists"))
				{
					pbmFile.responseString = pbmFile.responseString + System.DateTime.Now.ToString() + " > Item with the same name already exists > " + pbmFile.imageName;
					pbmFile.uploadStatusPassOrFail = true;
					return pbmFile.responseString;
				}
			}
			catch (Exception e5)
			{

			}
			// A non-empty JSON response that is not an error body from Box marks the upload as
			// passed.
			if (strTemp != "")
			{
				try
				{
					// A reply such as {"type":"file"} sets the pass flag, while {"type":"error"}
					// or unparseable text leaves it unchanged.
					JObject jUploadRes = JObject.Parse(strTemp);
					if ((string)jUploadRes["type"] != "error")
					{
						pbmFile.uploadStatusPassOrFail = true;
					}
				}
				catch (Exception)
				{
				}
			}
			// Each attempt appends a timestamped copy of the raw reply to the file's response
			// history.
			pbmFile.responseString = pbmFile.responseString + System.DateTime.Now.ToString() + " > " + strTemp;
			return strTemp;
		}

		/// <summary>
		/// Refreshes the tokens, makes sure the provider and manager exist, and then calls Me() to
		/// prove the token works, storing the user id and name. Any failure sets tokenExpired and
		/// rethrows, so a normal return is always true.
		/// </summary>
		private static bool validateBox(TokenCl tc)
		{
			try
			{

				refreshBoxAccessToken(tc);
				initializeBoxTokenReqBeforeValidateEtc(tc);
				User u1 = staticGlobalConst1.boxManager.Me();
				tc.userId = u1.Id;
				tc.userName = u1.Name;
				tc.tokenExpired = false;
			}
			catch (Exception exp1)
			{
				utilityFn.pushExeptionDataToLogentires(exp1.Message.ToString() + " > " + exp1.ToString() + " > " + exp1.StackTrace.ToString(), exp1);
				tc.tokenExpired = true;
				throw exp1;
			}
			return (!tc.tokenExpired);

		}
		private static void createFacebookAlbum(TokenCl tc, string albumName, int lPathPhotoId, pbmFiles pbmFile)
		{
			lock (typeof(pbmServiceTokenRelated))
			{
				// The albumName argument is replaced by the file's Facebook path.
				albumName = pbmFile.fullPathForUploadFacebook1;
				var fb = new FacebookClient(tc.auth_Token);
				IDictionary<string, object> d1 = new Dictionary<string, object>();
				d1.Add("name", albumName);
				// Only ELITE subscribers get a stored privacy choice. It comes from the newest
				// lVisibility row for lPathPhotoId, the one with the highest lVisibilityId, and
				// the first true flag wins in the order everyone, friends of friends, all friends,
				// self. With no row, or for other subscribers, SELF is used. A row with every flag
				// false adds no privacy key.
				if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
				{
					DataSet dataset1 = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + lPathPhotoId.ToString() + "' order by lVisibilityId desc limit 1");
					if (dataset1.Tables[0].Rows.Count != 0)
					{
						DataRow roscar = dataset1.Tables[0].Rows[0];
						// Convert.ToBoolean accepts "True" or "False" text, and other text throws
						// a FormatException.
						bool boolFacebookAlbumPrivEveryone = Convert.ToBoolean(roscar["facebookAlbumPrivEveryone"].ToString()); ;
						bool boolFacebookAlbumPrivFoF = Convert.ToBoolean(roscar["facebookAlbumPrivFoF"].ToString());
						bool boolFacebookAlbumPrivAllF = Convert.ToBoolean(roscar["facebookAlbumPrivAllF"].ToString());
						bool boolFacebookAlbumPrivSelf = Convert.ToBoolean(roscar["facebookAlbumPrivSelf"].ToString());
						if (boolFacebookAlbumPrivEveryone)
						{
							d1.Add("privacy", "{\"value\":\"EVERYONE\"}");
						}
						else if (boolFacebookAlbumPrivFoF)
						{
							d1.Add("privacy", "{\"value\":\"FRIENDS_OF_FRIENDS\"}");
						}
						else if (boolFacebookAlbumPrivAllF)
						{
							d1.Add("privacy", "{\"value\":\"ALL_FRIENDS\"}");
						}
						else if (boolFacebookAlbumPrivSelf)
						{
							d1.Add("privacy", "{\"value\":\"SELF\"}");
						}
					}
					else
					{
						d1.Add("privacy", "{\"value\":\"SELF\"}");
					}
				}
				else
				{
					d1.Add("privacy", "{\"value\":\"SELF\"}");
				}
				// After the album is posted, the album list is reloaded so the new album can be
				// found.
				dynamic res1 = fb.Post("/me/albums", d1, null);
				loadFacebookAlbumClass(tc);
			}
		}

		/// <summary>
		/// Starts an asynchronous delete and blocks on stopWaitHandle1 until the completion handler
		/// signals. facebookPhotoDeduped is reset first, so only the handler setting it true counts
		/// as success; otherwise an exception is thrown.
		/// </summary>
		private static void dedupeFacebookActual(string photoId, TokenCl tc)
		{
			FacebookClient fb = new FacebookClient(tc.auth_Token);
			facebookPhotoDeduped = false;
			fb.DeleteCompleted += new EventHandler<FacebookApiEventArgs>(facebookClient_DeleteCompleted);
			fb.DeleteAsync("/" + photoId);
			stopWaitHandle1.WaitOne();
			if (!facebookPhotoDeduped)
			{
				throw new Exception("Dedupe issue : Unable to delete facebook Photo");
			}
		}

		/// <summary>
		/// Wraps the value in single quotes and doubles any quote inside it, so O'Neil becomes
		/// 'O''Neil' and null becomes ''.
		/// </summary>
		private static string sqlQuotedId(string value)
		{
			return "'" + (value ?? "").Replace("'", "''") + "'";
		}

		/// <summary>
		/// Acts only when the default Facebook token belongs to sourceActUserId. If
		/// dedupeDeleteUpload is false it first uploads a copy and deletes only after the upload
		/// passes; otherwise it deletes directly and bumps the dedupe counter. Processed rows are
		/// marked and copied into pbmHttpUrlDeduped.
		/// </summary>
		private static void dedupeFacebookPhoto(string photoId, string sourceActUserId, string pbmHttpUrlId, pbmFiles pbmFileTemp)
		{

			System.DateTime dStart = System.DateTime.Now;
			try
			{
				TokenCl tc = utilityFn.liDefaultTokenSearch("FACEBOOK");
				if (tc == null)
				{
					// A return here still runs the finally block, so the timing fields are
					// appended and the background worker starts.
					return;
				}
				if (tc.userId == sourceActUserId)
				{
					if (staticGlobalConst1.pbmUserObj.dedupeDeleteUpload == false)
					{
						uploadPhoto(tc, pbmFileTemp);
						if (pbmFileTemp.uploadStatusPassOrFail)
						{
							pbmFileTemp.responseString = pbmFileTemp.responseString + " > upload selected, upload successful > ";
							dedupeFacebookActual(photoId, tc);
							pbmFileTemp.responseString = pbmFileTemp.responseString + " > delete successful > ";
							// deDuped is set only when the delete completed. dedupeProcessed is
							// set on every recorded path.
							pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1' WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId));
							// The copy is taken after the UPDATE, so the archived row carries the
							// new flags.
							string insSql = "INSERT INTO pbmHttpUrlDeduped " + "Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId) + "";
							pbmSqliteHelper.insertDeleteUpdateQuery(insSql);
						}
						else
						{
							pbmFileTemp.responseString = pbmFileTemp.responseString + " > upload not successful > ";
							pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + pbmFileTemp.responseString.Replace("\'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId));
							string insSql = "INSERT INTO pbmHttpUrlDeduped " + "Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId) + "";
							pbmSqliteHelper.insertDeleteUpdateQuery(insSql);
							return;
						}
					}
					else
					{
						pbmFileTemp.responseString = pbmFileTemp.responseString + " > upload not selected > ";
						dedupeFacebookActual(photoId, tc);
						pbmFileTemp.responseString = pbmFileTemp.responseString + " > delete successful > ";
						pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId));
						string insSql = "INSERT INTO pbmHttpUrlDeduped " + "Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId) + "";
						pbmSqliteHelper.insertDeleteUpdateQuery(insSql);
						updateDedupeCounter(pbmFileTemp);
					}
				}

			}
			catch (Exception exp1)
			{
				// Any exception, including a failed delete, marks the row processed and stores the
				// message as its comment.
				pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + exp1.Message.ToString().Replace("\'", "''") + "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId));
				string insSql = "INSERT INTO pbmHttpUrlDeduped " + "Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + sqlQuotedId(pbmHttpUrlId) + "";
				pbmSqliteHelper.insertDeleteUpdateQuery(insSql);
				pbmFileTemp.responseString = pbmFileTemp.responseString + " >  delete not successful " + exp1.ToString();
				utilityFn.pushExeptionDataToLogentires(exp1.Message.ToString() + " > " + exp1.ToString() + " > " + exp1.StackTrace.ToString(), exp1);
			}
			finally
			{
				try
				{
					// A failure text anywhere in the history forces the file to failed, even if
					// its upload passed.
					if (pbmFileTemp.responseString.Contains("delete not successful"))
					{
						pbmFileTemp.uploadStatusPassOrFail = false;
					}
					pbmFileTemp.uploadEndTime = pbmFileTemp.uploadEndTime + System.DateTime.Now.ToString() + "> ";
					// Both fields are appended to, not replaced. The duration is the number of
					// seconds since dStart.
					pbmFileTemp.uploadDuration = pbmFileTemp.uploadDuration + System.DateTime.Now.Subtract(dStart).TotalSeconds.ToString() + "> ";
					// The checksum save runs on a background worker with pbmFileTemp as its
					// argument. Exceptions raised while setting it up are swallowed.
					System.ComponentModel.BackgroundWorker bgwSaveChecksumInfoLocalAndRemote = new System.ComponentModel.BackgroundWorker();
					bgwSaveChecksumInfoLocalAndRemote.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwSaveChecksumInfoLocalAndRemote_DoWork);
					bgwSaveChecksumInfoLocalAndRemote.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted);
					bgwSaveChecksumInfoLocalAndRemote.RunWorkerAsync(pbmFileTemp);

				}
				catch (Exception exp1)
				{
				}
			}

		}

	}



}
