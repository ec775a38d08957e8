/*
 * Reads folder and file listings from OneDrive through Microsoft Graph and from Dropbox through
 * DropboxV2Calls. In MIGRATEMAN mode it counts photos and videos per folder into
 * staticGlobalConst1.liMigrateMan; otherwise it hands each file's download URL or path to
 * insertHttpUrlInDb as a MIGRATE row. On OneDrive, MigrateManCount,
 * getSkeydriveAlbumPhotocountchiled and gotoanotherfolderpageMigratecount call one another
 * recursively to walk the folder tree, and Graph paging is followed through @odata.nextLink. On
 * Dropbox, listings start at the root path and continue through the cursor while HasMore is true,
 * and albums are rebuilt into tc.objAlbums. Uploads and account checks also run through the
 * TokenCl passed in, using its auth_Token and filling its user fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Timers;
using System.Xml.Linq;
using System.Xml.XPath;
using Google.GData.Client;
using Google.GData.Photos;
using ExifLib;
using Dropbox.Api.Files;
using Dropbox.Api;
using PhotobucketNet;
using Microsoft.Win32;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace DravoTia.belsaRen
{
	public static partial class pbmServiceTokenRelated
	{
		#region Skydrive

		/// <summary>
		/// Lists only the child folders of item id, using the Graph filter folder ne null. A folder
		/// whose childCount is above zero goes to MigrateManCount, which counts its media and then
		/// comes back here for its own subfolders. A folder with no children is passed straight
		/// back into this method. Failures are written to the console and end the walk for this
		/// branch only.
		/// </summary>
		static void getSkeydriveAlbumPhotocountchiled(TokenCl tc, string id, string parent, string migrateDedupe)
		{
			try
			{

				JObject parsed = null;
				HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + id + "/children?filter=folder%20ne%20null");
				httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
				httpWebRequest2.Method = "GET";
				// This is a process-wide static setting, so it also applies to every later request
				// in the process, including Dropbox calls.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
				{
					StreamReader streamReader = new StreamReader(response.GetResponseStream());
					string responseString = streamReader.ReadToEnd();
					parsed = JObject.Parse(responseString);
					if(parsed["value"].Count()>0)
					{
							for (int i = 0; i < parsed["value"].Count(); i++)
							{
								// The try is per item, so an entry without folder.childCount, or
								// with a value that is not an integer, is skipped and the
								// remaining siblings are still walked.
								try
								{
									if (Int32.Parse((parsed["value"][i]["folder"]["childCount"]).ToString()) > 0)
									{
										MigrateManCount(tc, (parsed["value"][i]["id"]).ToString(), (parsed["value"][i]["name"]).ToString(), migrateDedupe);
									}
									else
									{
										getSkeydriveAlbumPhotocountchiled(tc, (parsed["value"][i]["id"]).ToString(), (parsed["value"][i]["name"]).ToString(), migrateDedupe);
									}
								}
								catch (Exception exc)
								{

								}
							}
					}
				}
				// The next page is read only after every folder on this page has been fully
				// walked, so the traversal is depth-first. If the request above throws, control
				// goes to the catch and this line is never reached.
				if(parsed["@odata.nextLink"]!=null)
				{
					gotoanotherfolderpageMigratecount((parsed["@odata.nextLink"]).ToString(), tc, migrateDedupe, 0, parent);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Lists only the files directly inside folderid, using the filter file ne null. Each file
		/// becomes a MIGRATE row with its Graph download URL, item id, parent folder id, display
		/// path and name. The request itself is not wrapped in a try, so network or parse failures
		/// reach the caller; failures on a single item are skipped.
		/// </summary>
		static void getSkeydriveAlbumPhoto(TokenCl tc, string folderid, string foldername, string migrateDedupe)
		{
			string phpTitle = "", phpMediaid = "";
			HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + folderid + "/children?filter=file%20ne%20null");
			httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
			httpWebRequest2.Method = "GET";
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
			{
				StreamReader streamReader = new StreamReader(response.GetResponseStream());
				string responseString = streamReader.ReadToEnd();
				JObject parsed = JObject.Parse(responseString);
				if(parsed["value"].Count()>0)
				{
					for (int i = 0; i < parsed["value"].Count(); i++)
					{
						try
						{
							string phpHttpUrl = (parsed["value"][i]["@microsoft.graph.downloadUrl"]).ToString();
							phpTitle = (parsed["value"][i]["name"]).ToString();
							phpMediaid = (parsed["value"][i]["id"]).ToString();
							// Worked example: a parentReference.path of
							// /drive/root:/Photos/Trip%20One loses the colon, giving
							// /drive/root/Photos/Trip%20One. The prefix is then stripped to
							// Photos/Trip%20One, the slashes become >, and URL decoding gives
							// Photos>Trip One.
							string phpPathDecoded = (parsed["value"][i]["parentReference"]["path"]).ToString().Replace(":", "");

							phpPathDecoded = phpPathDecoded.Replace("/drive/root/", "");
							phpPathDecoded = HttpUtility.UrlDecode(phpPathDecoded.Replace("/", ">"));
							insertHttpUrlInDb(phpHttpUrl, tc, phpMediaid, folderid, phpPathDecoded, phpTitle, DateTime.Now, "MIGRATE", "", "");
						}
						catch (Exception exc)
						{

						}
					}
					// The next page is followed only from a page that had items, because this
					// check sits inside the Count() > 0 block.
					if (parsed["@odata.nextLink"] != null)
					{
						// Arguments follow gotoanotherpage's order (url, tc, id, parent,
						// migrateDedupe), so folderid becomes id and foldername becomes parent.
						gotoanotherpage((parsed["@odata.nextLink"]).ToString(), tc, folderid, foldername, migrateDedupe);
					}
				}
			}
		}

		/// <summary>
		/// Fills the migrate rows from the OneDrive root down; in MIGRATEMAN mode it only counts
		/// photos and videos per folder into liMigrateMan, starting with the root as "Root".
		/// </summary>
		static void loadSkydrivePhotoHttpUrls(TokenCl tc, string migrateDedupe)
		{
			// ToUpper makes the mode match case-insensitive. A null migrateDedupe throws here
			// before any request is made.
			if (migrateDedupe.ToUpper() == "MIGRATEMAN")
			{
				MigrateManCount(tc, "root", "Root", migrateDedupe);
			}
			else
			{
				// The walk adds each folder it visits, so it starts from an empty tree on every rebuild.
				tc.dictlAlbums.Clear();
				tc.SkyId.Clear();
				// The walk starts from Graph's "root" alias with an empty parent path.
				FindSkydriveChildAlbumNew(tc, "root", "", migrateDedupe);
			}
		}

		/// <summary>
		/// Adds the folder to liMigrateMan with the number of photos and videos directly inside it
		/// (following every page), then walks its child folders.
		/// </summary>
		static void MigrateManCount(TokenCl tc, string id, string name, string migrateDedupe)
		{
			// Any failure while counting ends the work for this folder, including the walk of its
			// subfolders, and nothing is added for it.
			try
			{
				int photocount = 0;
				string url = "https://graph.microsoft.com/v1.0/me/drive/items/" + id + "/children?filter=file%20ne%20null";
				// photocount keeps adding up across pages until Graph returns no @odata.nextLink.
				// For example, pages holding 200 and 37 media files give 237.
				while (url != null)
				{
					HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create(url);
					httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
					httpWebRequest2.Method = "GET";
					using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
					{
						JObject parsed = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
						foreach (var item in parsed["value"])
						{
							// Path.GetExtension keeps the dot, so IMG_1.JPG gives .JPG. Names
							// without a dot give an empty string and are not counted unless the
							// utilityFn checks accept it.
							string fileExtension = Path.GetExtension(item["name"].ToString());
							if (utilityFn.isExtensionPhoto(fileExtension) || utilityFn.isExtensionVideo(fileExtension))
							{
								photocount++;
							}
						}
						url = parsed["@odata.nextLink"] == null ? null : parsed["@odata.nextLink"].ToString();
					}
				}
				if (photocount > 0)
				{
					staticGlobalConst1.liMigrateMan.Add(new migrateManList(name, photocount));
				}
				// Called after the add, so a parent's entry always comes before its subfolders'
				// entries in liMigrateMan.
				getSkeydriveAlbumPhotocountchiled(tc, id, name, migrateDedupe);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Next page of a child-folder listing for the migrate count; pageIndex counts the pages.
		/// </summary>
		static void gotoanotherfolderpageMigratecount(string url, TokenCl tc, string migrateDedupe, int pageIndex, string parent)
		{
			try
			{
				// Any double quotes are removed from the link before it is used as a request URL.
				HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create(url.Replace("\"", ""));
				httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
				httpWebRequest2.Method = "GET";
				using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
				{
					JObject parsed = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
					foreach (var item in parsed["value"])
					{
						try
						{
							// Same branching as getSkeydriveAlbumPhotocountchiled. Counting
							// happens only through MigrateManCount, and the try isolates each
							// folder entry.
							if (Int32.Parse(item["folder"]["childCount"].ToString()) > 0)
							{
								MigrateManCount(tc, item["id"].ToString(), item["name"].ToString(), migrateDedupe);
							}
							else
							{
								getSkeydriveAlbumPhotocountchiled(tc, item["id"].ToString(), item["name"].ToString(), migrateDedupe);
							}
						}
						catch (Exception exc)
						{
						}
					}
					if (parsed["@odata.nextLink"] != null)
					{
						// Each further page is handled by recursion rather than a loop, so the
						// call depth grows by one for every page.
						gotoanotherfolderpageMigratecount(parsed["@odata.nextLink"].ToString(), tc, migrateDedupe, pageIndex + 1, parent);
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		static void gotoanotherpage(string url, TokenCl tc, string id, string parent, string migrateDedupe)
		{
			url = url.Replace("\"", "");

			JObject parsed = null;
			HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
			httpWebRequest2.Method = "GET";
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
			{
				StreamReader streamReader = new StreamReader(response.GetResponseStream());
				string responseString = streamReader.ReadToEnd();

				parsed = JObject.Parse(responseString);
				if(parsed["value"].Count()>0)
				{
					for (int i = 0; i < parsed["value"].Count(); i++)
					{
						try
						{
							// url is reused here to hold each item's download URL. The next page
							// is read from parsed, so the page URL is not needed after the
							// request.
							url = (parsed["value"][i]["@microsoft.graph.downloadUrl"]).ToString();
							string phpTitle = (parsed["value"][i]["name"]).ToString();
							string phpMediaid = (parsed["value"][i]["id"]).ToString();
							string phpPathDecoded = ((parsed["value"][i]["parentReference"]["path"]).ToString()).Replace(":", "");
							phpPathDecoded = phpPathDecoded.Replace("/drive/root/", "");
							phpPathDecoded = HttpUtility.UrlDecode(phpPathDecoded.Replace("/", ">"));
							insertHttpUrlInDb(url, tc, phpMediaid, id, phpPathDecoded, phpTitle, DateTime.Now, "MIGRATE", "", "");
						}
						catch (Exception exc)
						{
						}
					}
					if (parsed["@odata.nextLink"] != null)
					{
						gotoanotherpage((parsed["@odata.nextLink"]).ToString(), tc, id, parent, migrateDedupe);
					}
				}
			}
		}

		/// <summary>
		/// Resolves the target folder id, reads the whole local file into memory and opens a Graph
		/// upload session for imageName in that folder. It then PUTs all the bytes to the session's
		/// uploadUrl in one request. The returned string is the final response body. Any failure
		/// throws to the caller before uploadStatusPassOrFail is set.
		/// </summary>
		public static string uploadSkydrivePhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
		{
			string strReturn = "";
			string folderId = getFolderIdofAlbum(tc, pbmFile.fullPathForUploadSkydrive1, true);
			// fileOrUrl true reads from fullPath; otherwise the local copy at fullPathIfUrl is
			// read.
			FileStream fileStream = new FileStream(pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fileStream);
			br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
			// The length is cast to int because ReadBytes takes an int count, which limits this
			// path to files under 2 GB.
			byte[] photoBit = br.ReadBytes((int)fileStream.Length);
			br.Close();
			fileStream.Close();
			HttpWebRequest createUploadSession = (HttpWebRequest)WebRequest.Create("https://graph.microsoft.com/v1.0/me/drive/items/" + folderId + ":/" + pbmFile.imageName + ":/createUploadSession");
			createUploadSession.ContentType = "application/json";
			createUploadSession.Headers.Add("Authorization: Bearer " + tc.auth_Token);
			createUploadSession.Method = "POST";
			using (var streamWriter = new StreamWriter(createUploadSession.GetRequestStream()))
			{
				// With rename, Graph stores the upload under a new name instead of failing when a
				// file with that name already exists in the folder.
				string values = "{\"item\": {\"@microsoft.graph.conflictBehavior\":\"rename\"}}";
				streamWriter.Write(values);
				streamWriter.Flush();
				streamWriter.Close();

				var httpResponse = (HttpWebResponse)createUploadSession.GetResponse();
				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					JObject parsed = JObject.Parse(streamReader.ReadToEnd());
					HttpWebRequest createUploadSession2 = (HttpWebRequest)WebRequest.Create((parsed["uploadUrl"]).ToString());
					createUploadSession2.ContentType = "application/json";
					createUploadSession2.Headers.Add("Authorization: Bearer " + tc.auth_Token);

					createUploadSession2.Method = "PUT";

					// ContentLength covers the whole file, so the content is sent as a single PUT
					// with no chunking.
					createUploadSession2.ContentLength = photoBit.Length;
					using (var requestStream = new BinaryWriter(createUploadSession2.GetRequestStream()))
					{
						requestStream.Write(photoBit);
					}

					using (var streamReader2 = new StreamReader(((HttpWebResponse)createUploadSession2.GetResponse()).GetResponseStream()))
					{
						strReturn = streamReader2.ReadToEnd();
					}
				}
			}
			if (fileStream != null)
			{
				fileStream.Close();
				fileStream = null;
			}
			pbmFile.uploadStatusPassOrFail = true;
			return strReturn;
		}

		/// <summary>
		/// Refreshes the access token first, then reads the signed-in user from /me into
		/// tc.userName and tc.userId. Any failure is logged, marks the token expired and is
		/// rethrown. A normal return therefore always yields true.
		/// </summary>
		public static bool validateSkydrive(TokenCl tc)
		{
			try
			{
				refreshSkydriveAccessToken(tc);
				HttpWebRequest httpWebRequest2 = (HttpWebRequest)WebRequest.Create("https://graph.microsoft.com/v1.0/me/");
				httpWebRequest2.Headers.Add("Authorization", " Bearer " + tc.auth_Token);
				httpWebRequest2.Method = "GET";
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				using (HttpWebResponse response = httpWebRequest2.GetResponse() as HttpWebResponse)
				{
					StreamReader streamReader = new StreamReader(response.GetResponseStream());
					string responseString = streamReader.ReadToEnd();
					JObject parsed = JObject.Parse(responseString);
					tc.userName = (parsed["displayName"]).ToString().Trim('\"');
					tc.userId = (parsed["id"]).ToString().Trim('\"');
				}
				tc.tokenExpired = false;
			}
			catch (Exception exc)
			{
				utilityFn.pushExeptionDataToLogentires((exc.Message).ToString() + " > " + (exc).ToString() + " > " + (exc.StackTrace).ToString(), exc);
				tc.tokenExpired = true;
				throw exc;
			}
			return !tc.tokenExpired;
		}
		/// <summary>
		/// unixStart has an unspecified Kind, which ToLocalTime treats as UTC. Both operands are
		/// therefore local times, and the fractional result approximates seconds since the Unix
		/// epoch.
		/// </summary>
		public static double DateTimeToUnixTimestamp()
		{
			DateTime unixStart = new DateTime(1970, 1, 1);
			TimeSpan timeSpan = DateTime.Now - unixStart.ToLocalTime();
			return timeSpan.TotalSeconds;
		}
		#endregion

		#region Dropbox
		/// <summary>
		/// The albumName argument is replaced by pbmFile.fullPathForUploadSkydrive1. Each prefix of
		/// that path is checked and created if missing. For A/B/C, the checks run on A, then A/B,
		/// then A/B/C, so parents always exist before their children are created.
		/// </summary>
		public static void createDropboxAlbumNew(TokenCl tc, string albumName, pbmFiles pbmFile)
		{
			albumName = pbmFile.fullPathForUploadSkydrive1;
			string[] parts = albumName.Split('/');
			string path = "";
			for (int i = 0; i < parts.Count(); i++)
			{
				path += parts[i] + "/";
				if (!checkFolderExistsNewWOPbmFile(tc, path.TrimEnd('/'), true, false))
				{
					var task = DropboxV2Calls.CreateFolder(tc.auth_Token, path.TrimEnd('/'));
					// Wait blocks the calling thread. A failure in CreateFolder surfaces as an
					// AggregateException that this method does not catch.
					task.Wait();
					var response = task.Result;
					// The album list in tc.objAlbums is rebuilt after every folder creation, so a
					// path with three missing levels triggers three full reloads.
					loadDropboxAlbumNewClass(tc);
				}
			}
		}
        #region Dropbox Api 1 Deprecated

        static void FindDropboxChilds(TokenCl tc, string parent, OAuthProtocol.OAuthToken token)
		{
		}

        static void FindDropboxChildsClass(TokenCl tc, string parent, ArrayList albumPath)
		{
		}

        static void FindDropboxChildsMigrate(TokenCl tc, string parent, OAuthProtocol.OAuthToken token)
		{
		}

        static void FindDropboxChildsNew(TokenCl tc, string parent, OAuthProtocol.OAuthToken token)
		{
		}

        static void initializeDropboxTokenReqBeforeValidateEtc(TokenCl tc)
		{

		}


        #endregion
        /// <summary>
        /// Clears tc.objAlbums and fills it with one pbmAlbums per folder in the root listing and
        /// its continuation pages. Progress goes to updateMessageForActivity. Each album's name is
        /// the last segment of PathDisplay, its id is the Dropbox folder Id, and albumPath holds
        /// every segment after the leading empty one.
        /// </summary>
        static void loadDropboxAlbumNewClass(TokenCl tc)
		{
			try
			{

				tc.objAlbums.Clear();

				var task = DropboxV2Calls.ListFolderOnly(tc.auth_Token, "");
				task.Wait();

				ListFolderResult response = task.Result;
                // ToList takes a snapshot first. Removing entries from the list while enumerating
                // the live Where query would throw.
                foreach (var v1 in response.Entries.Where(i => i.IsFile).ToList())
                {
                    try
                    {
						response.Entries.Remove(v1);
					}
					catch (Exception exc1)
					{
					}
				}

				// count is taken after files are removed, so the progress text reads k1 of the
				// number of entries left on this page.
				int k1 = 1, count = response.Entries.Count;
				foreach (var v in response.Entries.Where(i => i.IsFolder))
				{

					try
					{
						ArrayList albumPath = new ArrayList();
						FolderMetadata folderInfo = v.AsFolder;
						string[] Splittoken = folderInfo.PathDisplay.Split('/');
						for (int i = 1; i < Splittoken.Count(); i++)
						{
							albumPath.Add(Splittoken[i]);
						}
						// Worked example: a PathDisplay of /Photos/Trip splits into "", Photos and
						// Trip. The album name is Trip, and albumPath gets Photos and Trip.
						pbmAlbums al = new pbmAlbums(( folderInfo.PathDisplay.Split('/'))[( folderInfo.PathDisplay.Split('/')).Count() - 1].ToString(),  folderInfo.Id, "", "True", false, "");
						foreach (string aa in albumPath)
						{
							al.albumPath.Add(aa);
						}
						tc.objAlbums.Add(al);
						staticGlobalConst1.updateMessageForActivity("[" + al.albumName + "] album found in " + tc.accountType + ". [" + k1 + " of " + count.ToString()+ "]");
						k1++;
					}
					catch (Exception exc)
					{
					}
				}
				// Each continuation page resets k1 and count, so progress numbering starts again
				// at 1 for every page.
				while (response.HasMore)
				{
					var task1 = DropboxV2Calls.ListFolderContinueOnly(response.Cursor.ToString(), tc.auth_Token);
					task1.Wait();
					response = task1.Result;
                    foreach (var v1 in response.Entries.Where(i => i.IsFile).ToList())
                    {
                        try
                        {
							response.Entries.Remove(v1);
						}
						catch (Exception exc1)
						{
						}
					}
					count = response.Entries.Count;
					k1 = 1;
					foreach (var v in response.Entries.Where(i => i.IsFolder))
					{

						try
						{
							ArrayList albumPath = new ArrayList();
							FolderMetadata folderInfo = v.AsFolder;
							string[] Splittoken = folderInfo.PathDisplay.Split('/');
							for (int i = 1; i < Splittoken.Count(); i++)
							{
								albumPath.Add(Splittoken[i]);
							}
							pbmAlbums al = new pbmAlbums((folderInfo.PathDisplay.Split('/'))[folderInfo.PathDisplay.Split('/').Count() - 1].ToString(), folderInfo.Id, "", "True", false, "");
							foreach (string aa in albumPath)
							{
								al.albumPath.Add(aa);
							}
							tc.objAlbums.Add(al);
							staticGlobalConst1.updateMessageForActivity("[" + al.albumName + "] album found in " + tc.accountType + ". [" + k1 + " of " + count.ToString() + "]");
							Console.WriteLine("album name >> " + al.albumName);
							k1++;
						}
						catch (Exception exc)
						{
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Errors from the listing are sent with the user's login email. tc.objAlbums keeps
				// whatever albums were added before the failure.
				pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, exc.Message.ToString() + " > " + exc.ToString() + " > " + exc.StackTrace.ToString());
				Console.WriteLine(exc.ToString());
			}
		}

        /// <summary>
        /// Adds Dropbox folders to tc.objAlbums without clearing it first. Unlike
        /// loadDropboxAlbumNewClass, it stores the folder's PathDisplay in the id slot. An album is
        /// added only when a freshly created pbmAlbumPusher reports assign equal to 1.
        /// </summary>
        static void loadDropboxAlbumNewMigrate(TokenCl tc)
		{
			try
			{
				var task = DropboxV2Calls.ListFolderOnly(tc.auth_Token, "");
				task.Wait();

				ListFolderResult response = task.Result;
				ArrayList albumPath = new ArrayList();
				foreach (var v1 in response.Entries.Where(i => i.IsFile).ToList())
				{
					try
					{
						response.Entries.Remove(v1);
					}
					catch (Exception exc1)
					{
					}
				}
				foreach (var v in response.Entries.Where(i => i.IsFolder))
				{

					try
					{
						// One albumPath list is shared across folders and cleared each time. Its
						// segments are then added one by one into al.albumPath, so the next clear
						// leaves the stored album unchanged.
						albumPath.Clear();
						string[] tokens1 = ((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/');
						for (int ko = 1; ko < tokens1.Count(); ko++)
						{
							albumPath.Add(tokens1[ko]);
						}
						pbmAlbumPusher p1 = new pbmAlbumPusher();
						if (p1.assign == 1)
						{
							p1.assign = 0;
							pbmAlbums al = new pbmAlbums(((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/')[((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/').Count() - 1], ((Dropbox.Api.Files.FolderMetadata)v).PathDisplay, "", "True", false, "");
							foreach (string aa in albumPath)
							{
								al.albumPath.Add(aa);
							}
							tc.objAlbums.Add(al);
                        }
					}
					catch (Exception exc)
					{
						Console.WriteLine(exc.ToString());
					}
				}
				while (response.HasMore)
				{
					var task1 = DropboxV2Calls.ListFolderContinueOnly(response.Cursor.ToString(), tc.auth_Token);
					task1.Wait();
					response = task1.Result;
                    foreach (var v1 in response.Entries.Where(i => i.IsFile).ToList())
                    {
                        try
                        {
							response.Entries.Remove(v1);
						}
						catch (Exception exc1)
						{
						}
					}
					foreach (var v in response.Entries.Where(i => i.IsFolder))
					{

						try
						{
							albumPath.Clear();
							string[] tokens1 = ((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/');
							for (int ko = 1; ko < tokens1.Count(); ko++)
							{
								albumPath.Add(tokens1[ko]);
							}
							pbmAlbumPusher p1 = new pbmAlbumPusher();
							if (p1.assign == 1)
							{
								p1.assign = 0;
								pbmAlbums al = new pbmAlbums(((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/')[((Dropbox.Api.Files.FolderMetadata)v).PathDisplay.Split('/').Count() - 1], ((Dropbox.Api.Files.FolderMetadata)v).PathDisplay, "", "True", false, "");
								foreach (string aa in albumPath)
								{
									al.albumPath.Add(aa);
								}
								tc.objAlbums.Add(al);
							}
						}
						catch (Exception exc)
						{
							Console.WriteLine(exc.ToString());
						}
					}
				}
			}
			catch (Exception exc)
			{
				Console.WriteLine(exc.ToString());
			}
		}

		/// <summary>
		/// Lists Dropbox from the root path and processes every file entry on each page. In
		/// MIGRATEMAN mode it tallies photos and videos per folder name and writes the totals to
		/// liMigrateMan at the end. Otherwise it inserts one MIGRATE row per file, using the file's
		/// path, Id, folder path, "&gt;" path, name and ClientModified date.
		/// </summary>
		static void loadDropboxPhotoHttpUrls(TokenCl tc, string migrateDedupe)
		{
			string date1 = System.DateTime.Now.ToString();
			Console.WriteLine("started-->" + (date1).ToString());
			try
			{
				var task = DropboxV2Calls.ListFolder(tc.auth_Token, "");
				task.Wait();

				ListFolderResult response = task.Result;
				Dictionary<string, int> dic = new Dictionary<string, int>();
				if (migrateDedupe.ToUpper() == "MIGRATEMAN")
				{
					foreach (var v in response.Entries.Where(i => i.IsFile))
					{
						var file = v.AsFile;
						string fullpath = ((Dropbox.Api.Files.FileMetadata)file).PathDisplay;
						string folderPathDropbox = "", fileExtension = "";
						// Worked example: /Photos/Trip/a.jpg splits into "", Photos, Trip and
						// a.jpg. Since the count of 4 is above 2, the loop joins Photos/Trip/ and
						// the trailing slash is dropped. A root file such as /a.jpg splits into
						// two parts and takes element 0, the empty string.
						var splittedPath = fullpath.Split('/');
						if (splittedPath.Count() > 2)
						{
							for (int j = 1; j < splittedPath.Count() - 1; j++)
							{
								folderPathDropbox += splittedPath[j] + "/";
							}
							folderPathDropbox = folderPathDropbox.Remove(folderPathDropbox.Length - 1);
						}
						else
						{
							folderPathDropbox = (((Dropbox.Api.Files.FileMetadata)v.AsFile).PathDisplay.Split('/')[0]).ToString();
						}

						// The extension is the text after the last dot, with a dot added back in
						// front. A name with no dot, such as README, gives .README.
						var spt1 = splittedPath[splittedPath.Count()-1].Split('.');
						fileExtension = spt1[spt1.Count() - 1];
						fileExtension = "." + fileExtension;
						if (utilityFn.isExtensionPhoto(fileExtension) || utilityFn.isExtensionVideo(fileExtension))
						{
							// Only the last folder segment is used as the key, so Trip is the key
							// for Photos/Trip. Folders with the same last name under different
							// parents share one count.
							folderPathDropbox = folderPathDropbox.Split('/').Last();

							if (dic.ContainsKey(folderPathDropbox))
							{
								dic[folderPathDropbox] += 1;
							}
							else
							{
								dic.Add(folderPathDropbox, 1);
							}
						}
					}
					while (response.HasMore)
					{
						try
						{
							var task1 = DropboxV2Calls.ListFolderContinueOnly(response.Cursor.ToString(), tc.auth_Token);
							task1.Wait();
							response = task1.Result;
							foreach (var v in response.Entries.Where(i => i.IsFile))
							{
								try
								{
									var file = v.AsFile;
									string fullpath = ((Dropbox.Api.Files.FileMetadata)file).PathDisplay;
									string folderPathDropbox = "", fileExtension = "";
									var splittedPath = fullpath.Split('/');
									if (splittedPath.Count() > 2)
									{
										for (int j = 1; j < splittedPath.Count() - 1; j++)
										{
											folderPathDropbox += splittedPath[j] + "/";
										}
										folderPathDropbox = folderPathDropbox.Remove(folderPathDropbox.Length - 1);
									}
									else
									{
										folderPathDropbox = (((Dropbox.Api.Files.FileMetadata)v.AsFile).PathDisplay.Split('/')[0]).ToString();
									}

									var spt1 = splittedPath[splittedPath.Count() - 1].Split('.');
									fileExtension = spt1[spt1.Count() - 1];
									fileExtension = "." + fileExtension;
									if (utilityFn.isExtensionPhoto(fileExtension) || utilityFn.isExtensionVideo(fileExtension))
									{
										folderPathDropbox = folderPathDropbox.Split('/').Last();

										if (dic.ContainsKey(folderPathDropbox))
										{
											dic[folderPathDropbox] += 1;
										}
										else
										{
											dic.Add(folderPathDropbox, 1);
										}
									}
								}
								catch (Exception exc)
								{
								}
							}

						}
						catch (Exception exc)
						{
						}
					}
					// The totals are written only after every page has been read. The empty key
					// used for root-level files is reported as Root.
					foreach (var kvp in dic)
					{
						string folername = kvp.Key;
						int photocount = kvp.Value;
						if (folername == "" || folername == null)
							folername = "Root";
						staticGlobalConst1.liMigrateMan.Add(new migrateManList(folername, photocount));
					}
				}
				else
				{
					foreach (var v in response.Entries.Where(i => i.IsFile))
					{
						try
						{
							var file = v.AsFile;
							string fullPath = ((Dropbox.Api.Files.FileMetadata)file).PathDisplay;
							// pathDisplay holds the file's Dropbox Id, not its path. It is passed
							// as the media id, while fullPath is passed in the URL position.
							string pathDisplay = file.Id;
							string folderPathDropbox = "";
							
								var splittedPath = fullPath.Split('/');
							if (splittedPath.Count() > 2)
							{
								for (int j = 1; j < splittedPath.Count() - 1; j++)
								{
									folderPathDropbox += splittedPath[j] + "/";
								}
								folderPathDropbox = folderPathDropbox.Remove(folderPathDropbox.Length - 1);
							}
							else
							{
								folderPathDropbox = (((Dropbox.Api.Files.FileMetadata)v.AsFile).PathDisplay.Split('/')[0]).ToString();
							}
							string pbmTitle = splittedPath[(splittedPath.Count()) - 1];

							// For /Photos/Trip/a.jpg, the row gets folder Photos/Trip, decoded
							// path Photos>Trip and title a.jpg. A root file gets an empty folder
							// and path.
							string pbmPathDecoded = folderPathDropbox.Replace("/", ">");
							insertHttpUrlInDb(fullPath, tc, pathDisplay, folderPathDropbox, pbmPathDecoded, pbmTitle, file.ClientModified, "MIGRATE", "", "");
						}
						catch (Exception exc)
						{
						}
					}
					while (response.HasMore)
					{
						try
						{
							var task1 = DropboxV2Calls.ListFolderContinueOnly(response.Cursor.ToString(), tc.auth_Token);
							task1.Wait();
							response = task1.Result;
							foreach (var v in response.Entries.Where(i => i.IsFile))
							{
								try
								{
									var file = v.AsFile;
									string fullPath = ((Dropbox.Api.Files.FileMetadata)file).PathDisplay;
									string pathDisplay = file.Id;
									string folderPathDropbox = "";

									var splittedPath = fullPath.Split('/');
									if (splittedPath.Count() > 2)
									{
										for (int j = 1; j < splittedPath.Count() - 1; j++)
										{
											folderPathDropbox += splittedPath[j] + "/";
										}
										folderPathDropbox = folderPathDropbox.Remove(folderPathDropbox.Length - 1);
									}
									else
									{
										folderPathDropbox = (((Dropbox.Api.Files.FileMetadata)v.AsFile).PathDisplay.Split('/')[0]).ToString();
									}
									string pbmTitle = splittedPath[(splittedPath.Count()) - 1];

									string pbmPathDecoded = folderPathDropbox.Replace("/", ">");
									insertHttpUrlInDb(fullPath, tc, pathDisplay, folderPathDropbox, pbmPathDecoded, pbmTitle, file.ClientModified, "MIGRATE", "", "");
								}
								catch (Exception exc)
								{
									Console.WriteLine(exc.ToString());
								}
							}

						}
						catch (Exception exc)
						{
						}
					}
				}
			}
			catch (Exception exc)
			{
				// The ended timestamp is written only when the outer try fails.
				Console.WriteLine(exc.ToString());
				date1 = System.DateTime.Now.ToString();
				Console.WriteLine("ended-->" + (date1).ToString());
			}
		}

		/// <summary>
		/// Uploads the local file, chosen the same way as in uploadSkydrivePhoto, to the folder in
		/// fullPathForUploadDropbox1 under imageName. It blocks until the upload task finishes. On
		/// success it returns "PathDisplay &gt; Id" and marks the file as passed. With a null Id it
		/// returns an empty string and leaves the status unchanged. Task failures reach the caller
		/// as an AggregateException.
		/// </summary>
		static string uploadDropboxPhoto1(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
		{
			string retVal = "";
			string fullPath = "";
			string fullPathDropbox = "";
			fullPath = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
			fullPathDropbox = pbmFile.fullPathForUploadDropbox1;
			var task = DropboxV2Calls.Upload(tc.auth_Token, fullPathDropbox, pbmFile.imageName, fullPath);
			task.Wait();
			var response = task.Result;
			if (response.Id != null)
			{
				pbmFile.uploadStatusPassOrFail = true;
				retVal += (response.PathDisplay).ToString() + " > " + (response.Id).ToString();
			}
			return retVal;
		}

		static bool validateDropbox(TokenCl tc)
		{
			try
			{
				var task = DropboxV2Calls.GetCurrentAccount(tc.auth_Token);
				task.Wait();
				string[] responseArr = task.Result;
				if ((responseArr[1]).ToString() != "")
				{
					tc.userName = responseArr[0];
					// tc.userId keeps everything after the first five characters of the returned
					// id. For example, abcdeXYZ gives XYZ.
					tc.userId = (responseArr[1].Remove(0, 5));
					tc.tokenExpired = false;
				}
				else
				{
					tc.tokenExpired = true;
				}
			}
			catch (Exception exc)
			{
				utilityFn.pushExeptionDataToLogentires((exc.Message).ToString() + " > " + (exc).ToString() + " > " + (exc.StackTrace).ToString(), exc);
				tc.tokenExpired = true;
				throw exc;
			}
			return !tc.tokenExpired;
		}
        #endregion
    }
}
