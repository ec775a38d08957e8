/*
 * Counts files waiting to upload, reads stored upload URLs and target paths from the local SQLite
 * database, looks up account tokens on the signed-in user object, and builds log lines. Most
 * helpers read shared static state on staticGlobalConst1, chiefly pbmUserObj with its path lists,
 * queued file lists and token list, so pbmUserObj must be set before those helpers run. Queries
 * are built as strings, and most text values pass through escapeSqlValue first. Caught exceptions
 * go to pushExeptionDataToLogentires, which can show a modal alert on the main thread and write to
 * the local logger, depending on two global flags.
 */
using System;
using System.Collections.Generic;
using AppKit;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Linq;
using RestSharp;
using System.Data;
using Mono.Data.Sqlite;
using Mixpanel;

using System.Diagnostics;
using System.ComponentModel;

using Amazon.S3;
using Amazon.S3.Model;

using Google.GData.Client;
using Google.GData.Photos;

using FlickrNet;

using NLog;
using NLog.Config;

namespace DravoTia
{
	public static partial class utilityFn
	{

		/// <summary>
		/// Counts the files found under the user's photo paths (true) or video paths (false), and
		/// resets that media kind's queued and uploaded byte counters first. Each configured path
		/// is scanned through processAndAddFiles, along with subfolders found on disk or subfolders
		/// stored in the database. If the scan finds nothing but some path is an ACCOUNT entry, it
		/// returns 1 instead of 0.
		/// </summary>
		public static int getFilesToUploadSpecialForPhotos(bool photoOrVideo)
		{

			// Collects the found files only so they can be counted; the list is dropped when the
			// method returns.
			List<pbmFiles> liPbmFiles = new List<pbmFiles>();
			List<pbmPath> lipathToSearch = new List<pbmPath>();

			if (photoOrVideo)
			{
				lipathToSearch = staticGlobalConst1.pbmUserObj.lipathPhoto;
				// Zeroes the photo counters here; the video branch below does the same for video,
				// so the other media kind's totals are left alone.
				staticGlobalConst1.bytesQueuedPhoto = 0;
				staticGlobalConst1.bytesUploadedPhoto = 0;

			}
			else
			{
				lipathToSearch = staticGlobalConst1.pbmUserObj.lipathVideo;
				staticGlobalConst1.bytesQueuedVideo = 0;
				staticGlobalConst1.bytesUploadedVideo = 0;

			}

			foreach (pbmPath pbmPathCache in lipathToSearch)
			{
				// The top-level folder is always scanned, whatever its subfolder flags say.
				utilityFn.processAndAddFiles(pbmPathCache, liPbmFiles, photoOrVideo);

				// autoAddSubfolder takes precedence over uploadSubfolders: the stored subfolder
				// list is read only when the auto flag is false.
				if (pbmPathCache.autoAddSubfolder)
				{

					// Can return null, which is checked below, so a folder that cannot be read
					// just contributes no subfolders.
					DirectoryInfo[] subdirectoryEntries = getAllSubdirectoriesFromDirectory(pbmPathCache.fullPath);

					if (subdirectoryEntries != null)
					{
						foreach (DirectoryInfo subdirectory in subdirectoryEntries)
						{
							if (subdirectory.Exists)
							{
								// Builds a child path from the parent's settings and the
								// subdirectory, then records the parent's full path on it.
								pbmPath pbmPathCache1 = new pbmPath(pbmPathCache, subdirectory, subdirectory.Name);
								pbmPathCache1.fullPathParent = pbmPathCache.fullPath;

								utilityFn.processAndAddFiles(pbmPathCache1, liPbmFiles, photoOrVideo);
							}
						}
					}
				}
				else if (pbmPathCache.uploadSubfolders)
				{
					// Reads the subfolders the user picked for this path, keyed by its
					// lPathPhotoId; entries whose folder no longer exists are skipped below.
					System.Data.DataSet lstPathSubPhoto = pbmSqliteHelper.readerQuery("select * from lPathSubfolderPhoto WHERE lPathPhotoId ='" + escapeSqlValue(pbmPathCache.lPathPhotoId) + "'");

					foreach (DataRow dr in lstPathSubPhoto.Tables[0].Rows)
					{
						DirectoryInfo subDirectory = new DirectoryInfo(dr["fullPathSubfolder"].ToString());

						if (subDirectory.Exists)
						{
							pbmPath pbmPathCache2 = new pbmPath(pbmPathCache, subDirectory, subDirectory.Name);
							utilityFn.processAndAddFiles(pbmPathCache2, liPbmFiles, photoOrVideo);
						}
					}

				}

			}

			// Example: two paths, both of type ACCOUNT, that yield zero local files; the loop hits
			// the first ACCOUNT entry and returns 1.
			if (liPbmFiles.Count == 0)
			{
				foreach (pbmPath item in lipathToSearch)
				{

					if (item.FileFolderAccount == "ACCOUNT")
					{
						return 1;
					}

				}
			}

			return liPbmFiles.Count;
		}
			

		//File details extraction for videos
		public static void getFilesToUploadVideo(bool beforeUpload, bool photoOrVideo)
		{

			// Acts as a toggle on the video background worker. If a run is in progress, it only
			// requests cancellation and does not queue a new run; otherwise it starts one with the
			// argument array {beforeUpload, photoOrVideo, false}, where the third flag marks a
			// cancelled run.
			try
			{
				if (bgwGetFilesToUploadVideo.IsBusy)//for suspending thread when dowork is busy
				{
					bgwGetFilesToUploadVideo.CancelAsync();
				}
				else
				{
					bgwGetFilesToUploadVideo.RunWorkerAsync(new[] { beforeUpload, photoOrVideo, false });
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
			}

		}

		//receives the pbmPath and searches the db for url
		public static List<string[]> getListOfUrls(pbmPath pbmPathV, bool photoOrVideo, DoWorkEventArgs e)
		{
			// Expects the caller to have placed the worker's bool[] argument array in e.Result
			// beforehand, because beforeUpload is read from its first slot.
			TokenCl tokenToUse = null;
			List<string[]> liUrl = new List<string[]>();
			bool beforeUpload = ((bool[])e.Result)[0];

			// Uses the path's fullPath, uppercased, as the account type key, so this only finds a
			// token for paths whose full path is an account type name. The lookup returns only a
			// default, unexpired token.
			if (utilityFn.liDefaultTokenSearch(pbmPathV.fullPath.ToUpper()) != null)
			{
				tokenToUse = utilityFn.liDefaultTokenSearch(pbmPathV.fullPath.ToUpper());
			}

			if (tokenToUse != null)
			{


				// Selects the stored URLs that belong to the logged-in email, the token's account
				// type and the token's user id.
				foreach (DataRow dr in pbmSqliteHelper.readerQuery("SELECT url, photoId, folderId, albumName, photoVideoTitle FROM pbmHttpUrl WHERE pbmUserEmail = '" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + escapeSqlValue(tokenToUse.accountType) + "' AND sourceActUserId = '" + escapeSqlValue(tokenToUse.userId) + "'").Tables[0].Rows)
				{

					//For antializing the thread
					if ((photoOrVideo ? bgwGetFilesToUpload : bgwGetFilesToUploadVideo).CancellationPending == true)//for suspending thread when dowork is busy
					{
						// Rewrites the result array with the cancelled flag set and returns null,
						// so callers must tell null (cancelled) apart from an empty list (no token
						// or no rows).
						e.Result = new[] { beforeUpload, photoOrVideo, true };
						return null;
					}
					// Each entry has seven slots in a fixed order: url, photoId, folderId,
					// albumName, accountType, userId, photoVideoTitle; callers index by this
					// order.
					string[] photoInfo = new string[] { dr["url"].ToString(), dr["photoId"].ToString(), dr["folderId"].ToString(), dr["albumName"].ToString(), tokenToUse.accountType, tokenToUse.userId, dr["photoVideoTitle"].ToString() };
					liUrl.Add(photoInfo);
				}
			}

			// An empty list means there was no default unexpired token for the key or no matching
			// rows.
			return liUrl;
		}
			
		//receives the pbmPath and searches the db for url
		public static List<string[]> getListOfUrls(pbmPath pbmPathV, bool photoOrVideo)
		{

			// Same lookup as the overload above but with no cancellation check, so it never
			// returns null.
			TokenCl tokenToUse = null;
			List<string[]> liUrl = new List<string[]>();

			if (utilityFn.liDefaultTokenSearch(pbmPathV.fullPath.ToUpper()) != null)
			{
				tokenToUse = utilityFn.liDefaultTokenSearch(pbmPathV.fullPath.ToUpper());
			}

			if (tokenToUse != null)
			{


				foreach (DataRow dr in pbmSqliteHelper.readerQuery("SELECT url, photoId, folderId, albumName, photoVideoTitle FROM pbmHttpUrl WHERE pbmUserEmail = '" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = '" + escapeSqlValue(tokenToUse.accountType) + "' AND sourceActUserId = '" + escapeSqlValue(tokenToUse.userId) + "'").Tables[0].Rows)
				{

					string[] photoInfo = new string[] { dr["url"].ToString(), dr["photoId"].ToString(), dr["folderId"].ToString(), dr["albumName"].ToString(), tokenToUse.accountType, tokenToUse.userId, dr["photoVideoTitle"].ToString() };
					liUrl.Add(photoInfo);
				}
			}

			return liUrl;
		}

		//To get the dataset for Targetpath datagrid
		public static DataSet getLpathPhotoDataset(bool photoOrVideo)
		{
			// photoOrVideo is stored as 0 or 1, which Convert.ToInt16 produces. ACCOUNT rows are
			// left out, so the grid only shows file and folder targets.
			return pbmSqliteHelper.readerQuery("select * from lPathPhoto where pbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND photoOrVideo = '" + Convert.ToInt16(photoOrVideo) + "'AND  fileFolderAccount <> 'ACCOUNT' ORDER BY FileFolderAccount ASC, lPathPhotoId DESC");
		}
		public static DataSet getLpathPhotoDatasetDedupe()
		{
			// The user id is compared as a bare number here, unlike the quoted comparison in the
			// lPathPhoto queries.
			return pbmSqliteHelper.readerQuery("select * from lDedupe where lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + " ORDER BY lAccountFolder, lDedupeId DESC");
		}
		public static DataSet getLpathPhotoDatasetMigrate()
		{
			// Returns only ACCOUNT rows, which serve as migration sources, newest first.
			return pbmSqliteHelper.readerQuery("select * from lPathPhoto where pbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND fileFolderAccount = 'ACCOUNT' ORDER BY lPathPhotoId DESC");
		}
		/// <summary>
		/// Counts the migration paths that have at least one upload-target flag set and returns the
		/// count as text. For example, three paths where one has no flag gives "2".
		/// </summary>
		public static string getMigrationStatusAccountsAdded()
		{
			List<pbmPath> results = new List<pbmPath>();
			List<pbmPath> lipathToSearch = new List<pbmPath>();

			lipathToSearch = staticGlobalConst1.pbmUserObj.lipathMigrate;

			int count = 0;

			foreach (pbmPath pbmPa in lipathToSearch)
			{

				if (pbmPa.uploadInBox || pbmPa.uploadInDropbox || pbmPa.uploadInFacebook || pbmPa.uploadInFlickr || pbmPa.uploadInGoogleDrive || pbmPa.uploadInMyComputer || pbmPa.uploadInPhotobucket || pbmPa.uploadInPicasa || pbmPa.uploadInSkydrive || pbmPa.uploadInSmugmug || pbmPa.uploadInYoutube || pbmPa.uploadInPcloud)
				{
					count++;
				}

			}

			return count.ToString();

		}

		/// <summary>
		/// Joins the token's id, name, type and two flags with spaces, so the booleans print as
		/// True or False. If the token cannot be read, the error is logged and an empty string is
		/// returned.
		/// </summary>
		public static string getTokenDetailsToPrint(TokenCl tc)
		{

			string returnToken = "TOKEN DETAILS ";
			try
			{
				returnToken += tc.userId + " " + tc.userName + " " + tc.accountType + " " + tc.defaultAccount + " " + tc.tokenExpired;

			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				return "";
			}

			return returnToken;
		}

		//For flickr and picasa visibility
		public static void insertDefaultValuesForFlickrInLVisibility(string lPathPhotoId, string uploadInFolder)
		{
			// Deletes any existing visibility row for this path before inserting, so each path
			// keeps at most one row after this method runs.
			pbmSqliteHelper.insertDeleteUpdateQuery("delete from lVisibility where lPathPhotoId = '" + escapeSqlValue(lPathPhotoId) + "'");

			// Defaults before any tier override: every text field is empty, Picasa albums are
			// private, SmugMug albums are protected, and Facebook albums and photos are visible to
			// self only.
			string flickrPhotoSearchText = "";
			string flickrPhotoDescText = "";

			string flickrAlbumTitle = "";
			string flickrAlbumDesc = "";

			string picasaAlbumTitle = "";

			string skydriveAlbumDesc = "";
			string gdriveAlbumDesc = "";
			string pbucketPhotoDesc = "";

			string flickrUploadInFolder = "";
			string picasaUploadInFolder = "";
			string smugmugUploadInFolder = "";
			string skydriveUploadInFolder = "";
			string facebookUploadInFolder = "";
			string gdriveUploadInFolder = "";
			string pbucketUploadInFolder = "";

			bool flickrPhotoIsPublic = false;
			bool flickrPhotoIsFamily = false;
			bool flickrPhotoIsFriend = false;

			bool picasaAlbumIsPublic = false;
			bool picasaAlbumIsUnlisted = false;
			bool picasaAlbumIsPrivate = true;

			bool smugmugAlbumIsPublic = false;
			bool smugmugAlbumIsProtected = true;
			bool smugmugAlbumIsSearchable = false;

			bool facebookAlbumPrivEveryone = false;
			bool facebookAlbumPrivFoF = false;
			bool facebookAlbumPrivAllF = false;
			bool facebookAlbumPrivSelf = true;
			bool facebookPhotoPrivEveryone = false;
			bool facebookPhotoPrivFoF = false;
			bool facebookPhotoPrivAllF = false;
			bool facebookPhotoPrivSelf = true;

			// Only the STARTER tier gets the global photo and album descriptions copied into
			// descriptions and titles; other tiers keep the empty defaults.
			if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER)
			{
				string photoDescripton = staticGlobalConst1.photoDescripton;
				string albumDescripton = staticGlobalConst1.albumDescripton;


				flickrPhotoSearchText = "";
				flickrPhotoDescText = photoDescripton;

				flickrAlbumDesc = albumDescripton;
				flickrAlbumTitle = albumDescripton;

				picasaAlbumTitle = albumDescripton;

				skydriveAlbumDesc = albumDescripton;

				gdriveAlbumDesc = albumDescripton;

				pbucketPhotoDesc = photoDescripton;
			}



			// Booleans are written as '0' or '1' through Convert.ToInt32. The flickrPhotoTagText
			// column receives flickrPhotoSearchText, and every UploadInFolder column receives an
			// empty string.
			pbmSqliteHelper.insertDeleteUpdateQuery("insert into lVisibility (lPathPhotoId,flickrPhotoTagText,flickrPhotoDescText,flickrPhotoIsPublic,flickrPhotoIsFamily,flickrPhotoIsFriend,"
				+ "flickrUploadInFolder, flickrAlbumTitle, flickrAlbumDesc,picasaAlbumTitle,picasaAlbumIsPublic, picasaAlbumIsUnlisted, picasaAlbumIsPrivate, picasaUploadInFolder,"
				+ "smugmugAlbumIsPublic, smugmugAlbumIsProtected, smugmugAlbumIsSearchable, smugmugUploadInFolder, skydriveAlbumDesc, skydriveUploadInFolder, facebookAlbumPrivEveryone,"
				+ "facebookAlbumPrivFoF,facebookAlbumPrivAllF,  facebookAlbumPrivSelf, facebookPhotoPrivEveryone, facebookPhotoPrivFoF, facebookPhotoPrivAllF,\tfacebookPhotoPrivSelf,"
				+ "facebookUploadInFolder,\tgdriveAlbumDesc, gdriveUploadInFolder, pbucketPhotoDesc, pbucketUploadInFolder"
				+ "\t) values ('" + escapeSqlValue(lPathPhotoId) + "','" + escapeSqlValue(flickrPhotoSearchText) + "','" + escapeSqlValue(flickrPhotoDescText) + "','" + Convert.ToInt32(flickrPhotoIsPublic) + "','" + Convert.ToInt32(flickrPhotoIsFamily) + "','" + Convert.ToInt32(flickrPhotoIsFriend) + "','" + flickrUploadInFolder + "','" + escapeSqlValue(flickrAlbumTitle) + "','" +
				escapeSqlValue(flickrAlbumDesc) + "','" + escapeSqlValue(picasaAlbumTitle) + "','" + Convert.ToInt32(picasaAlbumIsPublic) + "','" +
				Convert.ToInt32(picasaAlbumIsUnlisted) + "','" + Convert.ToInt32(picasaAlbumIsPrivate) + "','" + picasaUploadInFolder + "','" + Convert.ToInt32(smugmugAlbumIsPublic) + "','" +
				Convert.ToInt32(smugmugAlbumIsProtected) + "','" + Convert.ToInt32(smugmugAlbumIsSearchable) + "','" + smugmugUploadInFolder + "','" + escapeSqlValue(skydriveAlbumDesc) + "','" + skydriveUploadInFolder + "','" + Convert.ToInt32(facebookAlbumPrivEveryone) + "','" +
				Convert.ToInt32(facebookAlbumPrivFoF) + "','" + Convert.ToInt32(facebookAlbumPrivAllF) + "','" + Convert.ToInt32(facebookAlbumPrivSelf)
				+ "','" + Convert.ToInt32(facebookPhotoPrivEveryone) + "','" + Convert.ToInt32(facebookPhotoPrivFoF) + "','" + Convert.ToInt32(facebookPhotoPrivAllF)
				+ "','" + Convert.ToInt32(facebookPhotoPrivSelf) + "','" + facebookUploadInFolder + "','" + escapeSqlValue(gdriveAlbumDesc) + "','" + gdriveUploadInFolder + "','" + escapeSqlValue(pbucketPhotoDesc) + "','" + pbucketUploadInFolder + "')");

		}

		//Doubles single quotes so the value stays inside its SQL string literal
		private static string escapeSqlValue(object value)
		{
			// Example: O'Neil becomes O''Neil. A null value becomes an empty string, because
			// Convert.ToString returns an empty string for a null object.
			return Convert.ToString(value).Replace("'", "''");
		}

		//To check if the current file is photo
		public static Boolean isExtensionPhoto(string ext)
		{
			try
			{

				// The check ignores case through ToUpper, and the extension must include its
				// leading dot: ".jpg" gives true and "jpg" gives false. A null argument throws
				// inside the try, which is logged, and the method returns false.
				if (ext.ToUpper().Equals(".JPG") || ext.ToUpper().Equals(".PNG") || ext.ToUpper().Equals(".GIF") || ext.ToUpper().Equals(".JPEG") || ext.ToUpper().Equals(".BMP") || ext.ToUpper().Equals(".TIFF"))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				return false;
			}
		}

		//To check if the current file is video
		public static Boolean isExtensionVideo(string ext)
		{
			try
			{

				// Same rules as isExtensionPhoto, with the video extension list.
				if (ext.ToUpper().Equals(".3GP") || ext.ToUpper().Equals(".MPG") || ext.ToUpper().Equals(".MKV") || ext.ToUpper().Equals(".MPEG") || ext.ToUpper().Equals(".MP4") || ext.ToUpper().Equals(".AVI") || ext.ToUpper().Equals(".MOV") || ext.ToUpper().Equals(".WMV") || ext.ToUpper().Equals(".FLV") || ext.ToUpper().Equals(".MTS") || ext.ToUpper().Equals(".M2TS") || ext.ToUpper().Equals(".M2T") || ext.ToUpper().Equals(".M4V"))

				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				return false;
			}
		}

		//to check if the current TOKEN is the default one.
		public static TokenCl liDefaultTokenSearch(string accountType)
		{
			// Returns the first token of the given type that is flagged as default. If that
			// default token has expired, it returns null at once without looking at later tokens.
			// The type comparison is case-sensitive.
			foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tcL.accountType == accountType)
				{
					if (tcL.defaultAccount == true)
					{
						if (tcL.tokenExpired == false)
						{
							return tcL;
						}
						else
						{
							return null;
						}
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Same search as the overload above, over the list passed in rather than the user's token
		/// list.
		/// </summary>
		public static TokenCl liDefaultTokenSearch(string accountType, List<TokenCl> liTokens)
		{
			foreach (TokenCl tcL in liTokens)
			{
				if (tcL.accountType == accountType)
				{
					if (tcL.defaultAccount == true)
					{
						if (tcL.tokenExpired == false)
						{
							return tcL;
						}
						else
						{
							return null;
						}

					}
				}
			}

			return null;
		}
		/// <summary>
		/// Same default and expiry rule, applied to the user's demo token list.
		/// </summary>
		public static TokenCl liDefaultTokenSearchDemoAct(string accountType)
		{
			foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liDemoToken)
			{
				if (tcL.accountType == accountType)
				{
					if (tcL.defaultAccount == true)
					{
						if (tcL.tokenExpired == false)
						{
							return tcL;
						}
						else
						{
							return null;
						}
					}
				}
			}

			return null;
		}


		//to search the list of TOKENS and return a token list
		public static List<TokenCl> liTokenSearch(string accountType)
		{
			// Returns every token of the given type, whether or not it is default or expired; the
			// result is empty when none match.
			List<TokenCl> liTokenCl = new List<TokenCl>();
			foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tcL.accountType == accountType)
				{
					liTokenCl.Add(tcL);
				}
			}
			return liTokenCl;
		}

		//to search the list of TOKENS again in multi tokens
		public static List<TokenCl> liTokenSearchMulti(string accountType)
		{
			// Applies the same filter as liTokenSearch over the same token list.
			List<TokenCl> liTokenCl = new List<TokenCl>();
			foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liTokens)
			{
				if (tcL.accountType == accountType)
				{
					liTokenCl.Add(tcL);
				}
			}
			return liTokenCl;
		}

		//To check if the current Token user name exists in Files/ Folder Account list
		public static Boolean liTokenSearchValidateRequiredPhoto(TokenCl tc)
		{
			// Returns true if any queued photo file targets this token's account type, or if any
			// photo path's fullPath equals that type, which is how ACCOUNT entries are matched.
			foreach (pbmFiles pbmFi in staticGlobalConst1.pbmUserObj.liFilesPhoto)
			{
				if (pbmFi.uploadTo == tc.accountType)
				{
					//Hit found
					return true;
				}
			}


			foreach (pbmPath pbmP in staticGlobalConst1.pbmUserObj.lipathPhoto)
			{
				if (pbmP.fullPath == tc.accountType)
				{
					//Hit found
					return true;
				}
			}

			return false;
		}

		public static Boolean liTokenSearchValidateRequiredPhotoUrl(TokenCl tc)
		{



			// Checks only the photo paths, not the queued photo files.
			foreach (pbmPath pbmP in staticGlobalConst1.pbmUserObj.lipathPhoto)
			{
				if (pbmP.fullPath == tc.accountType)
				{
					//Hit found
					return true;
				}
			}

			return false;
		}

		//To check if the current Token user name exists in Files/ Folder Account list
		public static Boolean liTokenSearchValidateRequiredVideo(TokenCl tc)
		{
			// Checks only the queued video files; video paths are not consulted.
			foreach (pbmFiles pbmFi in staticGlobalConst1.pbmUserObj.liFilesVideo)
			{
				if (pbmFi.uploadTo == tc.accountType)
				{
					//Hit found
					return true;
				}
			}

			return false;
		}

		//To search the list of TOKENS and return a token list with default account true/false only
		public static List<TokenCl> liTokenSearchWithoutAccountType(bool defAccount)
		{
			// Returns the tokens whose defaultAccount equals the flag; both branches apply the
			// same filter.
			List<TokenCl> liTokenCl = new List<TokenCl>();

			if (defAccount == true)
			{
				foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liTokens)
				{
					if (tcL.defaultAccount == defAccount)
					{
						liTokenCl.Add(tcL);
					}
				}
				return liTokenCl;

			}
			else
			{
				foreach (TokenCl tcL in staticGlobalConst1.pbmUserObj.liTokens)
				{
					if (tcL.defaultAccount == defAccount)
					{
						liTokenCl.Add(tcL);
					}
				}
				return liTokenCl;
			}






		}

		//To check whether the dedupe path exists
		public static Boolean lPathDedupeExist(string lName, int pbmUserId, bool accountFolder)
		{
			// Counts the dedupe rows with this name, user and account/folder flag; any count above
			// zero means the entry exists.
			string strDedupe = "select count(lDedupeId) from lDedupe where lName = '" + escapeSqlValue(lName) + "' AND lpbmUserId = " + pbmUserId + " AND laccountFolder ='" + Convert.ToInt16(accountFolder) + "'";
			pbmSqliteHelper.scalarQuery(strDedupe);

			if (Convert.ToInt16(pbmSqliteHelper.scalarQuery(strDedupe)) == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		//To check whether the target path exists
		public static Boolean lPathPhotoExist(string fullPath, int pbmUserId, bool photoOrVideo)
		{
			// The path is escaped inline, so names containing apostrophes still match their stored
			// rows.
			string strlPhotoPath = "select count(lPathPhotoId) from lPathPhoto where fullPath = '" + fullPath.Replace("'", "''") + "' AND pbmUserId = '" + pbmUserId + "' AND photoOrVideo ='" + Convert.ToInt16(photoOrVideo) + "'";
			pbmSqliteHelper.scalarQuery(strlPhotoPath);

			if (Convert.ToInt16(pbmSqliteHelper.scalarQuery(strlPhotoPath)) == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		//To push the debug data to Logentries
		public static void pushActivityDataToLogentires(string ex)
		{
			// Maps the subscriber tier to a label: STARTER to BASIC, STANDARD to PERSONAL,
			// ADVANCED to PROFESSIONAL, and any other value to BUSINESS. When no user is logged
			// in, placeholder text is used instead.
			try
			{
				string subsType = "";
				string email = "";
				if (staticGlobalConst1.pbmUserObj != null)
				{
					email = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
					if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER)
					{
						subsType = "BASIC";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD)
					{
						subsType = "PERSONAL";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ADVANCED)
					{
						subsType = "PROFESSIONAL";
					}
					else
					{
						subsType = "BUSINESS";
					}
				}
				else
				{
					subsType = "NotLogged";
					email = "Not Logged";
				}

				// Fields are joined with " > ", and the caller's message comes last. The double
				// separator after the city leaves one field empty.
				string MsgRow = staticGlobalConst1.downloadSource + " > " + staticGlobalConst1.iPAddress + " > " + staticGlobalConst1.countryName + " > " + staticGlobalConst1.cityName + " >  > " + DateTime.Now.ToString() + " > " + email + " > " + subsType + " > Mac 1.0.0.0 Build 43 > " + ex;

				// Sent under the activity token. Any exception here is swallowed, so logging can
				// never fail the caller.
				utilityFn.WriteToLogentries(staticGlobalConst1.activity_Token, MsgRow);
			}
			catch (Exception exW)
			{
			}
		}

		public static void pushCrashExeptionDataToLogentires(string ex)
		{
			try
			{
			}
			catch (Exception exW)
			{
			}
		}


		public static void pushDataToLogentries(pbmFiles pbmF)
		{
			try
			{
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
			}
		}

		public static void pushExeptionDataToLogentires(string ex)
		{
			try
			{
			}
			catch (Exception exW)
			{
			}
		}

		//To show the exception and write it to the local log
		public static void pushExeptionDataToLogentires(string ex, Exception exW)
		{
			try
			{
				// Builds the same tier label as the activity log, with NOT LOGGED placeholders
				// when there is no user object.
				string subsType = "";
				string email = "";
				if (staticGlobalConst1.pbmUserObj != null)
				{

					email = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
					if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER)
					{
						subsType = "BASIC";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD)
					{
						subsType = "PERSONAL";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ADVANCED)
					{
						subsType = "PROFESSIONAL";
					}
					else
					{
						subsType = "BUSINESS";
					}
				}
				else
				{
					subsType = "NOT LOGGED";
					email = "NOT LOGGED";
				}

				string MsgRow = "Mac 1.0.0.0 Build 48 > " + subsType + " > " + staticGlobalConst1.downloadSource + " > " + staticGlobalConst1.osName + " > " + staticGlobalConst1.osBit + " > " + email +  " > " + staticGlobalConst1.cityName + " > " + staticGlobalConst1.iPAddress + " > " + DateTime.Now.ToString() + " > " + ex;

				if (exW.GetType().ToString() == "WebException")
				{
					MsgRow = MsgRow + " > "+((System.Net.WebException)exW).Response + " > " + ((System.Net.WebException)exW).Message;
				}
			}
			catch (Exception exW1)
			{
			}

			// Kept in a separate try block, so an error while building the message above does not
			// stop the alert or the local log.
			try
			{
				if (staticGlobalConst1.exceptionFlag == true)
				{

					// The alert is marshalled to the main thread because AppKit UI must run there,
					// and callers include background workers. RunModal blocks the main thread
					// until the user dismisses it.
					NSApplication.SharedApplication.InvokeOnMainThread(() =>
						{
							NSAlert alert = NSAlert.WithMessage(exW.Message + " > " + exW.StackTrace, "OK", "", "", string.Empty);
							alert.RunModal();

						});


				}

				// Writes the full exception text to the local logger only when logInfoWarnError is
				// on.
				if (staticGlobalConst1.logInfoWarnError == true)
				{
					staticGlobalConst1.log.Error(exW.ToString());
				}

			}
			catch (Exception exW2)
			{
			}
		}

		//To push the debug data to Logentries
		public static void pushFailedDataToLogentries(pbmFiles pbmF)
		{
			// Builds a report for one file and sends it only when the upload failed.
			try
			{
				string subsType = "";

				if (staticGlobalConst1.pbmUserObj != null)
				{
					if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER)
					{
						subsType = "BASIC";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD)
					{
						subsType = "PERSONAL";
					}
					else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ADVANCED)
					{
						subsType = "PROFESSIONAL";
					}
					else
					{
						subsType = "BUSINESS";
					}
				}

				string strOperation = "";
				// Order of checks matters because later matches overwrite earlier ones: dedupe
				// beats migrate, which beats photo or video upload. A non-file item that is
				// neither migrate nor dedupe keeps an empty label.
				if (pbmF.fileOrUrl == true && pbmF.photoOrVideo == true && pbmF.isMigrate == false && pbmF.isDedupe == false)
				{
					strOperation = "PHOTO UPLOAD";

				}
				if (pbmF.fileOrUrl == true && pbmF.photoOrVideo == false && pbmF.isMigrate == false && pbmF.isDedupe == false)
				{
					strOperation = "VIDEO UPLOAD";

				}
				if (pbmF.isMigrate == true)
				{
					strOperation = "MIGRATE";
				}

				if (pbmF.isDedupe == true)
				{
					strOperation = "DEDUPE";
				}

				string strForLog = "";
				// When the item came from a URL, that URL is logged before the local path.
				if (!String.IsNullOrEmpty(pbmF.fullPathIfUrl))
				{
					strForLog = strOperation + " > " + pbmF.uploadTo + " > Mac 1.0.0.0 Build 43 > " + subsType + " > " + staticGlobalConst1.downloadSource + " > " + staticGlobalConst1.osName + " > " + staticGlobalConst1.osBit + " > " + staticGlobalConst1.pbmUserObj.pbmLoginEmail + " > " + staticGlobalConst1.cityName + " > " + staticGlobalConst1.iPAddress + " > " + pbmF.fullPathIfUrl + " > " + pbmF.fullPath + " > " + utilityFn.formatByteSize(pbmF.sizeOfFile) + " > " + pbmF.responseString + " > " + DateTime.Now.ToString();

				}
				else
				{

					strForLog = strOperation + " > " + pbmF.uploadTo + " > Mac 1.0.0.0 Build 43 > " + subsType + " > " + staticGlobalConst1.downloadSource + " > " + staticGlobalConst1.osName + " > " + staticGlobalConst1.osBit + " > " + staticGlobalConst1.pbmUserObj.pbmLoginEmail + " > " + staticGlobalConst1.cityName + " > " + staticGlobalConst1.iPAddress + " > " + pbmF.fullPath +
						" > " + utilityFn.formatByteSize(pbmF.sizeOfFile) + " > " + pbmF.responseString + " > " + DateTime.Now.ToString();
				}

				// Successful uploads build the string but send nothing; only failures go to the
				// ActualFail token.
				if (pbmF.uploadStatusPassOrFail == false)
				{
					utilityFn.WriteToLogentries(staticGlobalConst1.ActualFail, strForLog);
				}


			}
			catch (Exception ex)
			{

				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);

			}
		}

		//To push the debug data to Logentries
		public static void pushRegisteryDataToLogentires(string ex, string email)
		{
			// Takes the email as a parameter instead of reading the user object, so it can log
			// before anyone is logged in.
			try
			{
				string MsgRow = "Mac 1.0.0.0 Build 48 > " + staticGlobalConst1.downloadSource + " > " + staticGlobalConst1.osName + " > " + staticGlobalConst1.osBit + " > " + email + " > " + staticGlobalConst1.cityName + " > " + staticGlobalConst1.iPAddress + " > " + DateTime.Now.ToString() + " > " + ex;

				utilityFn.WriteToLogentries(staticGlobalConst1.activity_Token, MsgRow);
			}
			catch (Exception exW)
			{
			}
		}

		//Getiing the relative path for DriveD\f1\b3==>If back slash is entered at the end, some exceptions for Getting the relative path in the begining
		public static string RelativePath(string absolutePath, string relativeTo)
		{
			try
			{

				// Example: absolutePath "D:\f1\b3\pic" and relativeTo "D:\f1". After the Replace
				// this is "\b3\pic", which splits into ["", "b3", "pic"], a count of 3. The loop
				// runs only for i = 1, seeds the result with "f1" (the last segment of
				// relativeTo), and returns "f1\b3", so the final segment is dropped.
				string withoutLastFolderName = absolutePath.Replace(relativeTo, "");

				string newReplacedPath = "";
				string[] splittPath = withoutLastFolderName.Split('\\');
				int listCount = splittPath.Count();

				// Starting at 1 skips the empty piece before the leading backslash, and stopping
				// before listCount - 1 drops the last piece. With fewer than three pieces the loop
				// never runs and the result is an empty string.
				for (int i = 1; i < listCount - 1; i++)
				{
					if (i == 1)
					{
						newReplacedPath = relativeTo.Split('\\')[relativeTo.Split('\\').Count() - 1];
					}
					newReplacedPath = newReplacedPath + "\\" + splittPath[i];
				}

				return newReplacedPath;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				return "";
			}


		}



	}
}
