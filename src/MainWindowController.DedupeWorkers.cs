/*
 * Runs the main window's dedupe job on background workers. It checks the user's dedupe quota,
 * rebuilds the table of photo and video URLs for the default linked accounts, then computes a
 * content checksum for each unprocessed pbmHttpUrl row. Rows whose checksum appears more than once
 * are passed to pbmServiceTokenRelated.deDupe. The URL rebuild runs on the bgwLoadHttpUrls worker
 * (bgwLoadHttpUrlsWT is a direct-call form of it), and the dedupe worker blocks on
 * staticGlobalConst1.stopWaitHandleLoadHttpUrl until the loader sets it. Pause flags on
 * staticGlobalConst1.pbmUserObj are set by the pause buttons and read between steps, and
 * bgwDedupe_RunWorkerCompleted clears pauseDedupe and restores the progress panel.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using Facebook;
using System.Linq;
using Google.GData.Client;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using Dropbox.Api;
using System.Globalization;
using DravoTia.belsaRen;
using Mono;

using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using DravoTia;
using AppKit;
using Foundation;
using CoreGraphics;


namespace DravoTia
{
    public partial class MainWindowController : NSWindowController
    {
		#region -----bgwLoadHttpUrls

		/// <summary>
		/// DoWork handler for the dedupe worker, so it runs off the UI thread. Every UI change goes
		/// through InvokeOnMainThread, which waits for the block to finish before continuing. Any
		/// exception that escapes the steps below, including the quota exception, ends the run in
		/// the outer catch, which logs it and passes it to
		/// pbmExceptionHandler.handleGeneralException.
		/// </summary>
		private void bgwDedupe_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Returning here still lets RunWorkerCompleted fire, so the progress panel is
				// reset even when nothing ran.
				if (staticGlobalConst1.pbmUserObj.pauseUpload)
					return;

				closeNetErrorForm("dedupeLimit");
				// Quota figures are reloaded before the checks below so they compare against
				// current server values rather than what was cached at login.
				staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
				DateTime currDate = DateTime.Now;
				Console.WriteLine(currDate.ToString() + " > bgwDedupe_DoWork fired");

				// A dedupeMax of -1 means no limit. Otherwise a free account stops once dedupeUsed
				// reaches dedupeMax; for example, with max 50 and used 50 the exception is thrown
				// and no URLs are built.
				if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount &&
							staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax != -1 &&
							staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax
							)
				{
					utilityFn.sendDataToNurture("", "Free Dedupe Limit");
					throw new belsaRen.pbmQuotaExpiredException("dedupeLimit");
				}

				if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
				{
					//for annual 
					if (
						staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax != -1 &&
						staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.YEARLY &&
						staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax_monthly
						)
					{
						throw new belsaRen.pbmQuotaExpiredException("dedupeLimit");
					}

					if (
						staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax != -1 &&
						staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.YEARLY &&
						staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax_monthly
						)
					{
						throw new belsaRen.pbmQuotaExpiredException("dedupeLimit");
					}
				}

				InvokeOnMainThread(() =>
				{
					// The radio is disabled once per entry, so it is disabled only when
					// arlistFoldersDedupe holds at least one controller.
					foreach (NSUcPbmDedupeController f in arlistFoldersDedupe)
					{
						deduperadio.Enabled = false;
					}

					nspnlPbarDedupe.Hidden = false;
					pbarDedupeFull.IntValue = 0;
					lbarPbarDedupe.StringValue = "";
					nspbDedupe.Hidden = true;
					nspbPauseDedupe.Hidden = false;
					nspnlPbarDedupe.Hidden = false;
				});

				InvokeOnMainThread(() =>
				{
					nslblDedupeStatusLine1.StringValue = "Building urls, it may take several minutes... please wait...";
				});

				utilityFn.sendDataToNurture(
							 staticGlobalConst1.pbmUserObj.pbmLoginEmail
							 , "1STUPLOAD"
							 );

				var mixpanel = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");
				Dictionary<string, Object> properties = new Dictionary<string, object>();

				// The first-upload event is sent once per user: the flag is written to
				// pbmIndividualSetting and to the in-memory user, so later runs skip this block.
				// The DEDUPE event below is tracked on every run.
				if (!staticGlobalConst1.pbmUserObj.FirstUpload)
				{
					properties["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
					mixpanel.Track("1STUPLOAD", properties);

					utilityFn.sendDataToNurture("", "1STUPLOAD");
					pbmSqliteHelper.insertDeleteUpdateQuery(
							 "update pbmIndividualSetting SET firstUpload = '1' WHERE pbmLoginId ='" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'");

					staticGlobalConst1.pbmUserObj.FirstUpload = true;
				}

				properties["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
				mixpanel.Track("DEDUPE", properties);
				List<TokenCl> liTokens = null;
				// liTokens is the load-URL token list; it is reused below to find the token passed
				// to loadAlbumNew.
				liTokens = staticGlobalConst1.pbmUserObj.liTokensLoadUrl;
				staticGlobalConst1.stopWaitHandleLoadHttpUrl.Reset();

				int dedupeUrlCount = 0;
				// Sums the URLs already stored for each default account that has a lDedupe entry,
				// matched case-insensitively on account type. A failure for one token is
				// swallowed, so that token adds 0 to the count.
				foreach (TokenCl tokenObj in liTokens)
				{
					try
					{
						if (tokenObj.defaultAccount)
						{
							string lNameQuery = "select lDedupeId from lDedupe where lName = '" + sqlText(tokenObj.accountType) + "'  COLLATE NOCASE and lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + "";

							object lNameId = pbmSqliteHelper.scalarQuery(lNameQuery);
							if (lNameId != null)
							{

								string countQuery = "SELECT COUNT(*) FROM pbmHttpUrl where pbmUserEmail = '" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + sqlText(tokenObj.userId) + "' AND accountType = '" + sqlText(tokenObj.accountType)  + "'";
								dedupeUrlCount += Convert.ToInt32(pbmSqliteHelper.scalarQuery(countQuery));
							}
						}
					}
					catch (Exception e2)
					{ }
				}

				// STARTER and STANDARD subscribers always rebuild URLs without being asked. Other
				// tiers are asked only when stored URLs already exist, and rebuild unconditionally
				// when the count is 0.
				if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER &&
						staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD
						)
				{
					// RunModal returns 1000 for the first button and 1001 for the second, so
					// response - 1000 gives 0 for YES and 1 for NO. The initial 3000 and any other
					// return code leave res false, which skips the rebuild.
					nint response = 3000;
					bool res = false;
					if (dedupeUrlCount > 0)
					{
						InvokeOnMainThread(() =>
						{
							NSAlert alert = new NSAlert();
							alert.AddButton("YES");
							alert.AddButton("NO");
							alert.MessageText = dedupeUrlCount + " photo/video url's found. Do you still want to REBUILD urls?";
							response = alert.RunModal();
							switch (response - 1000)
							{
								case 0:
									Console.WriteLine("YES");
									res = true;
									break;
								case 1:
									Console.WriteLine("No");
									res = false;
									break;
							}
						});

						// If the user answers NO, the rebuild, the wait and addDedupeUrlForFolder
						// are all skipped, and dedupe proceeds on the rows already in pbmHttpUrl.
						if (res)
						{
							// If the loader is already running it is not started again, but the
							// wait below still applies and is released by that running loader's
							// Set.
							if (!bgwLoadHttpUrls.IsBusy)
							{
								bgwLoadHttpUrls.RunWorkerAsync("DEDUPE");
							}
							// Blocks this worker until the URL loader calls Set on the handle,
							// which it does only after its whole token loop finishes. The handle
							// was reset above, so a signal left over from an earlier run cannot
							// release this wait before the new URLs are loaded.
							staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne();
							Console.WriteLine("joined thread after waiting");
							addDedupeUrlForFolder();
							InvokeOnMainThread(() =>
							{
								nslblDedupeStatusLine1.StringValue = "Urls built... please wait...";
							});
						}
					}
					else
					{
						// Same start-wait-add sequence as in the YES branch, used when no URLs are
						// stored yet.
						if (!bgwLoadHttpUrls.IsBusy)
						{
							bgwLoadHttpUrls.RunWorkerAsync("DEDUPE");
						}
						staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne();
						Console.WriteLine("joined thread after waiting");
						addDedupeUrlForFolder();
						InvokeOnMainThread(() =>
						{
							nslblDedupeStatusLine1.StringValue = "Urls built... please wait...";
						});
					}
				}
				else
				{
					if (!bgwLoadHttpUrls.IsBusy)
					{
						bgwLoadHttpUrls.RunWorkerAsync("DEDUPE");
					}
					staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne();
					Console.WriteLine("joined thread after waiting");
					addDedupeUrlForFolder();
					InvokeOnMainThread(() =>
					{
						nslblDedupeStatusLine1.StringValue = "Urls built... please wait...";
					});
				}

				// Stops the run before the per-row phase if the user object is gone or either
				// pause flag is set. An exception raised during these checks is logged and the run
				// continues.
				foreach (TokenCl tokenObj in staticGlobalConst1.pbmUserObj.liTokensDedupe)
				{
					try
					{
						if (staticGlobalConst1.pbmUserObj == null)
							return;
						if (staticGlobalConst1.pbmUserObj.pauseUpload)
							return;
						if (staticGlobalConst1.pbmUserObj.pauseDedupe)
							return;
					}
					catch (Exception e1)
					{
						utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString());
						utilityFn.errorLogging(e1);
					}
				}
				getDedupeStatusMessage(true);
				int totCount = 0;
				int currCount = 0;

				// Only rows not yet marked dedupeProcessed for the logged-in email are loaded;
				// rows marked '1' on an earlier run are not revisited.
				DataSet dsHttpUrl = pbmSqliteHelper.readerQuery(
							 "select * from pbmHttpUrl WHERE dedupeProcessed = '0' " +
							 "AND pbmUserEmail ='" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "'");

				// remove data for deleted default accounts
				for (int i = (dsHttpUrl.Tables[0].Rows.Count - 1); i >= 0; i--)
				{
					if (staticGlobalConst1.pbmUserObj.pauseUpload)
						return;
					if (staticGlobalConst1.pbmUserObj.pauseDedupe)
						return;

					// A service row is kept only if it belongs to that service's current default
					// account and dedupe is switched on for that service. FOLDER rows are always
					// kept, and rows of any other account type are dropped.
					switch (dsHttpUrl.Tables[0].Rows[i]["accountType"].ToString())
					{
						case "FLICKR":
							if (utilityFn.getDefaultUserId(dsHttpUrl.Tables[0].Rows[i]["accountType"].ToString()) != dsHttpUrl.Tables[0].Rows[i]["sourceActUserId"].ToString()
										|| !staticGlobalConst1.pbmUserObj.flickrDedupe)
							{
								dsHttpUrl.Tables[0].Rows.RemoveAt(i);
							}
							break;
						case "GOOGLEPHOTOS":
							if (utilityFn.getDefaultUserId(dsHttpUrl.Tables[0].Rows[i]["accountType"].ToString()) != dsHttpUrl.Tables[0].Rows[i]["sourceActUserId"].ToString()
													|| !staticGlobalConst1.pbmUserObj.picasaDedupe)
							{
								dsHttpUrl.Tables[0].Rows.RemoveAt(i);
							}
							break;
						case "SMUGMUG":
							if (utilityFn.getDefaultUserId(dsHttpUrl.Tables[0].Rows[i]["accountType"].ToString()) != dsHttpUrl.Tables[0].Rows[i]["sourceActUserId"].ToString()
													|| !staticGlobalConst1.pbmUserObj.smugmugDedupe)
							{
								dsHttpUrl.Tables[0].Rows.RemoveAt(i);
							}
							break;
						case "FACEBOOK":
							if (utilityFn.getDefaultUserId(dsHttpUrl.Tables[0].Rows[i]["accountType"].ToString()) != dsHttpUrl.Tables[0].Rows[i]["sourceActUserId"].ToString()
													|| !staticGlobalConst1.pbmUserObj.facebookDedupe)
							{
								dsHttpUrl.Tables[0].Rows.RemoveAt(i);
							}
							break;
						case "FOLDER":
							// Inside the switch, continue applies to the for loop, so a FOLDER row
							// moves straight to the next index.
							continue;
						default:
							dsHttpUrl.Tables[0].Rows.RemoveAt(i);
							break;
					}

				}
				// end of remove data for deleted default accounts

				if (staticGlobalConst1.pbmUserObj.flickrDedupe && utilityFn.liDefaultTokenSearch("FLICKR", staticGlobalConst1.pbmUserObj.liTokensDedupe) != null)
				{
					TokenCl tokenObj = utilityFn.liDefaultTokenSearch("FLICKR", liTokens);
					belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
					belsaRen.pbmServiceTokenRelated.loadAlbumNew(tokenObj);
				}

				if (staticGlobalConst1.pbmUserObj.picasaDedupe && utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS", staticGlobalConst1.pbmUserObj.liTokensDedupe) != null)
				{
					TokenCl tokenObj = utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS", liTokens);
					belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
					belsaRen.pbmServiceTokenRelated.loadAlbumNew(tokenObj);
				}

				if (staticGlobalConst1.pbmUserObj.smugmugDedupe && utilityFn.liDefaultTokenSearch("SMUGMUG", staticGlobalConst1.pbmUserObj.liTokensDedupe) != null)
				{
					TokenCl tokenObj = utilityFn.liDefaultTokenSearch("SMUGMUG", liTokens);
					belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
					belsaRen.pbmServiceTokenRelated.loadAlbumNew(tokenObj);
				}

				if (staticGlobalConst1.pbmUserObj.facebookDedupe && utilityFn.liDefaultTokenSearch("FACEBOOK", staticGlobalConst1.pbmUserObj.liTokensDedupe) != null)
				{
					TokenCl tokenObj = utilityFn.liDefaultTokenSearch("FACEBOOK", liTokens);
					belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
					belsaRen.pbmServiceTokenRelated.loadAlbumNew(tokenObj);
				}

				// totCount is taken after filtering, so the progress figures count only the rows
				// that will actually be visited.
				totCount = dsHttpUrl.Tables[0].Rows.Count;
				currCount = 0;
				string checksum = "";
				// The activity record is opened with the row total; updateEndActivity at the end
				// closes it, but it is not reached if an exception leaves the loop.
				staticGlobalConst1.pbmUserObj.pbmSpecialActDedupe = new pbmSpecialActivity("dedupe", totCount.ToString());
				staticGlobalConst1.pbmUserObj.pbmSpecialActDedupe.insertStartActivity();

				// Each row is handled in its own try. An error on one row is logged and the loop
				// moves to the next row, except for quota errors, which are rethrown.
				foreach (DataRow dtHttpUrlRow in dsHttpUrl.Tables[0].Rows)
				{
					try
					{
						// These checks use break rather than return, so a paused run still writes
						// the end-activity record with the processed count.
						if (staticGlobalConst1.pbmUserObj.pauseUpload)
							break;
						if (staticGlobalConst1.pbmUserObj.pauseDedupe)
							break;

						// The quota is checked again before every row. The exception thrown here
						// is caught by the row catch below and rethrown because its message is
						// checked for dedupeLimit.
						if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount &&
							staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax != -1 &&
							staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax
							)
						{
							utilityFn.sendDataToNurture("", "Free Dedupe Limit");
							throw new belsaRen.pbmQuotaExpiredException("dedupeLimit");
						}

						if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
						{
							//for annual 
							if (
								staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax != -1 &&
								staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.YEARLY &&
								staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax_monthly
								)
							{
								throw new belsaRen.pbmQuotaExpiredException("dedupeLimit");
							}
						}

						currCount++;
						getStatusMessageAfterLoadInfo(null);

						InvokeOnMainThread(() =>
						{
							// Worked example: with currCount 3 and totCount 8, 3 / 8 * 100 = 37.5,
							// which Convert.ToInt32 rounds to the even value 38. The loop only
							// runs when totCount is at least 1, so there is no division by zero.
							pbarDedupeFull.IntValue = Convert.ToInt32((currCount * 1.0 / totCount) * 100);
							lbarPbarDedupe.StringValue = currCount.ToString() + " of " + totCount.ToString() + " processed.";
							nslblDedupeStatusLine1.StringValue = currCount.ToString() + " of " + totCount.ToString() + " photos processed for dedupe.";
						});

						// An empty checksum means the row has not been hashed yet. The computed
						// value is stored together with the file size, so a later run reads it
						// back in the else branch without hashing or downloading again.
						if (dtHttpUrlRow["checksum"].ToString() == "")
						{
							if (dtHttpUrlRow["accountType"].ToString() == "FOLDER")
							{
								string newSavePath = dtHttpUrlRow["url"].ToString();
								// Local files are hashed in place. Adding the album name makes the
								// key hash_album, so the same file in two albums produces two
								// different keys.
								checksum = utilityFn.calculateChecksum(newSavePath) + "_" + dtHttpUrlRow["albumName"].ToString();


								var fileInfo = new FileInfo(newSavePath);

								pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  checksum = '" + checksum.Replace("'", "''") + "', "
								 + "picSize = " + fileInfo.Length.ToString() + " WHERE pbmHttpUrlId = " + dtHttpUrlRow["pbmHttpUrlId"].ToString()
								 );
							}
							else
							{
								// Remote items are downloaded into the temp folder under their
								// title. Any query string is cut off, and .jpg is appended only
								// when the whole path contains no dot.
								string newSavePath = System.IO.Path.Combine(staticGlobalConst1.pbmUserObj.myComputerSavePathTemp, dtHttpUrlRow["photoVideoTitle"].ToString());
								newSavePath = newSavePath.Split('?')[0];

								if (!newSavePath.Contains('.'))
									newSavePath = newSavePath + ".jpg";

								// A title that is rooted or climbs with .. resolves outside the
								// temp folder, so this throws before the download. The row catch
								// logs the error and moves on.
								if (!isPathInsideFolder(staticGlobalConst1.pbmUserObj.myComputerSavePathTemp, newSavePath))
									throw new InvalidOperationException("Photo title does not resolve to a file inside the temp folder: " + dtHttpUrlRow["photoVideoTitle"].ToString());

								utilityFn.saveToMyComputer(dtHttpUrlRow["url"].ToString(), newSavePath);

								// Remote keys also carry the source account id, for example hash
								// abc, user 42, album Trip gives abc_42_Trip. The same content
								// under different accounts therefore produces different keys.
								checksum = utilityFn.calculateChecksum(newSavePath) + "_"
								 + dtHttpUrlRow["sourceActUserId"].ToString() + "_" + dtHttpUrlRow["albumName"].ToString();

								var fileInfo = new FileInfo(newSavePath);

								pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  checksum = '" + checksum.Replace("'", "''") + "', "
								 + "picSize = " + fileInfo.Length.ToString() + " WHERE pbmHttpUrlId = " + dtHttpUrlRow["pbmHttpUrlId"].ToString()
								 );
							}
						}
						else
						{
							checksum = dtHttpUrlRow["checksum"].ToString();
						}

						// Counts pbmHttpUrl rows not yet deduped that share this checksum. A count
						// above 1 is treated as a duplicate.
						string dbCntQuery = "select count(*) from pbmHttpUrl WHERE deDuped = '0' "
							+ "AND checksum ='" + checksum.Replace("'", "''") + "'";

						if (Convert.ToInt32(pbmSqliteHelper.scalarQuery(dbCntQuery)) > 1)
						{
							// The photo or video decision uses the text after the first dot in the
							// title, for example IMG_1.jpg gives .JPG. A title with no dot makes
							// index 1 throw, which the row catch logs.
							bool isPhoto = utilityFn.isExtensionPhoto("." + dtHttpUrlRow["photoVideoTitle"].ToString().Split('.')[1].ToUpper());
							pbmFiles file = new pbmFiles(
										 dtHttpUrlRow["accountType"].ToString(), dtHttpUrlRow["url"].ToString(), isPhoto
										 , false, staticGlobalConst1.dedeupeIgnoreThisAlbumName
										 , utilityFn.getDefaultUserId(dtHttpUrlRow["accountType"].ToString()), false, ""
										 , dtHttpUrlRow["photoId"].ToString(), dtHttpUrlRow["folderId"].ToString()
										 , dtHttpUrlRow["sourceActUserId"].ToString(), dtHttpUrlRow["accountType"].ToString()
										 , dtHttpUrlRow["photoVideoTitle"].ToString(), 0, null
										 );

							pbmServiceTokenRelated.deDupe(dtHttpUrlRow["photoId"].ToString()
												 , dtHttpUrlRow["accountType"].ToString(), dtHttpUrlRow["sourceActUserId"].ToString()
												 , dtHttpUrlRow["pbmHttpUrlId"].ToString(), dtHttpUrlRow["folderId"].ToString(), file);
						}
						else
						{
							// Rows with a unique checksum are marked processed so the select above
							// skips them on the next run.
							pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  dedupeProcessed = '1' WHERE pbmHttpUrlId = " + dtHttpUrlRow["pbmHttpUrlId"].ToString());
						}

						getDedupeStatusMessage(false);
					}
					catch (Exception ex1)
					{
						utilityFn.pushExeptionDataToLogentires(ex1.Message.ToString() + " > " + ex1.ToString() + " > " + ex1.StackTrace.ToString());
						utilityFn.errorLogging(ex1);

						// Quota errors are rethrown to the outer catch, which stops the whole run.
						// All other row errors only skip that row.
						if (ex1.Message.Contains("dedupeLimit"))
						{
							throw ex1;
						}
					}
				}
				// Records how many rows were visited against the total, together with the pause
				// flag, so a paused run shows as a partial count.
				staticGlobalConst1.pbmUserObj.pbmSpecialActDedupe.updateEndActivity
					("Total :" + totCount.ToString() + " > Processed :" + currCount.ToString(), "pass > " + staticGlobalConst1.pbmUserObj.pauseDedupe.ToString());
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				pbmExceptionHandler.handleGeneralException(ex);
			}
		}

		#endregion -----bgwLoadHttpUrls

		#region -----background methods

		/// <summary>
		/// Receives a string array where index 0 is a folder path and index 1 is PHOTO or anything
		/// else, which selects the video list. On the main thread it looks for a folderAddUc
		/// control whose full path matches case-insensitively; the return inside the lambda ends
		/// only that scan.
		/// </summary>
		private void bgwShowFolderTree_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{

				string[] oneRow = (string[])e.Argument;
				InvokeOnMainThread(() =>
				{
					ArrayList folders = new ArrayList();
					if (oneRow[1] == "PHOTO")
					{
						folders = arlistFoldersPhoto;
					}
					else
					{
						folders = arlistFoldersVideo;
					}

					foreach (TempOneNSfolderUcController temp in folders)
					{
						// Compares the runtime type name, so subclasses with other names are not
						// matched.
						if (temp.GetType().Name == "folderAddUc")
						{
							TempOneNSfolderUcController assignControl = (TempOneNSfolderUcController)temp;
							if (oneRow[0].ToUpper() == assignControl.path.fullPath.ToUpper())
							{
								return;
							}
						}
					}
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		#endregion -----background methods

		#region -----bg

		/// <summary>
		/// Runs after bgwDedupe_DoWork returns by any path, including pause returns and caught
		/// errors. It restores the start button and hides the progress panel. Any exception here is
		/// swallowed.
		/// </summary>
		private void bgwDedupe_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				InvokeOnMainThread(() =>
				{
					nspnlPbarDedupe.Hidden = true;
					pbarDedupeFull.IntValue = 0;
					lbarPbarDedupe.StringValue = "";
					nspbDedupe.Hidden = false;
					nspbPauseDedupe.Hidden = true;
					nspnlPbarDedupe.Hidden = true;
				});

				getDedupeStatusMessage(true);
				utilityFn.updatePhotoQuotaInfoOnce();
				// Clearing the flag here means the next run is not stopped at once by a pause from
				// an earlier run.
				staticGlobalConst1.pbmUserObj.pauseDedupe = false;
			}
			catch (Exception ex)
			{

			}
		}

		#endregion -----bgwLoadHttpUrls

		#region -------pbPauseDedupe 

		/// <summary>
		/// Asks for confirmation only while dedupe is not already paused. OK sets pauseDedupe,
		/// which the worker reads during row filtering (return) and before each row (break).
		/// Clicking again while paused does nothing, because the flag is cleared only in
		/// RunWorkerCompleted.
		/// </summary>
		private void pbPauseDedupe_Click(object sender, EventArgs e)
		{
			bool res = false;
			try
			{
				if (!staticGlobalConst1.pbmUserObj.pauseDedupe)
				{
					NSAlert alert = new NSAlert();
					alert.AddButton("OK");
					alert.AddButton("Cancel");
					alert.MessageText = "Do you want to Pause Dedupe ?";
					nint response = alert.RunModal();
					// RunModal gives 1000 for OK and 1001 for Cancel; any other code leaves res
					// false.
					switch (response - 1000)
					{
						case 0:
							Console.WriteLine("YES");
							res = true;
							break;
						case 1:
							Console.WriteLine("No");
							res = false;
							break;
					}

					if (res)
						staticGlobalConst1.pbmUserObj.pauseDedupe = true;
				}

			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Same confirm-then-set flow as pbPauseDedupe_Click, applied to pauseMigrate. The flag is
		/// only set here, never cleared.
		/// </summary>
		private void pbPauseMigrate_Click(object sender, EventArgs e)
		{
			bool res = false;
			try
			{
				if (!staticGlobalConst1.pbmUserObj.pauseMigrate)
				{
					NSAlert alert = new NSAlert();
					alert.AddButton("OK");
					alert.AddButton("Cancel");
					alert.MessageText = "Do you want to Pause Migrate?";
					nint response = alert.RunModal();
					switch (response - 1000)
					{
						case 0:
							Console.WriteLine("YES");
							res = true;
							break;
						case 1:
							Console.WriteLine("No");
							res = false;
							break;
					}

					if (res)
						staticGlobalConst1.pbmUserObj.pauseMigrate = true;
				}

			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		#endregion -------pbPauseDedupe 

		#region -----bgwLoadHttpUrls

		/// <summary>
		/// Rebuilds the stored URL list for each default account on the loader worker. e.Argument
		/// selects MIGRATE or the dedupe path. The wait handle is reset at the start and set after
		/// the token loop, which releases the dedupe worker blocked in WaitOne.
		/// </summary>
		private void bgwLoadHttpUrls_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				staticGlobalConst1.stopWaitHandleLoadHttpUrl.Reset();

				foreach (TokenCl tokenObj in staticGlobalConst1.pbmUserObj.liTokensLoadUrl)
				{
					try
					{
						if (staticGlobalConst1.pbmUserObj.pauseUpload)
							return;

						if (tokenObj.defaultAccount)
						{
							object lName = null;
							object isDedupe = null;
							// For MIGRATE, an account is included only when lPathPhoto has an
							// ACCOUNT row whose fullPath equals the account type, compared
							// case-insensitively. Otherwise the token is skipped.
							if (e.Argument.ToString() == "MIGRATE")
							{
								lName = pbmSqliteHelper.scalarQuery(
									 "SELECT fullPath from lPathPhoto WHERE fileFolderAccount = 'ACCOUNT' and pbmUserId = "
									 + staticGlobalConst1.pbmUserObj.pbmLoginId + " and fullPath like '" + sqlText(tokenObj.accountType) + "'"
								);

								if (lName != null && lName.ToString().ToUpper() != tokenObj.accountType.ToUpper())
								{
									lName = null;
								}

								if (lName == null)
									continue;
							}
							else
							{
								// For dedupe, only the four listed services are looked up, in
								// lDedupe by title-cased name: FLICKR becomes Flickr and
								// GOOGLEPHOTOS becomes Googlephotos. Other types leave both values
								// null and are skipped at the check below.
								if (tokenObj.accountType.ToUpper() == "FLICKR" || tokenObj.accountType.ToUpper() == "GOOGLEPHOTOS"
												|| tokenObj.accountType.ToUpper() == "SMUGMUG" || tokenObj.accountType.ToUpper() == "FACEBOOK")
								{
									isDedupe = pbmSqliteHelper.scalarQuery(
										 "SELECT lDedupeId from lDedupe WHERE lName = '"
										 + sqlText(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(tokenObj.accountType.ToLower())) + "' "
										 + "AND lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + ""
									);
								}
							}
							if (lName == null && isDedupe == null)
								continue;

							// Old URLs for this account are deleted before loading, so a rebuild
							// replaces them rather than adding duplicate rows.
							pbmSqliteHelper.insertDeleteUpdateQuery("DELETE FROM pbmHttpUrl where "
									 + "pbmUserEmail = '" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' "
									 + "AND sourceActUserId = '" + sqlText(tokenObj.userId) + "' "
									 + "AND accountType = '" + sqlText(tokenObj.accountType) + "'");


							belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
							belsaRen.pbmServiceTokenRelated.validateAccount(tokenObj);
							// The token is initialised and validated before loading, and the mode
							// string is passed through to loadPhotoHttpUrls.
							belsaRen.pbmServiceTokenRelated.loadPhotoHttpUrls(tokenObj, e.Argument.ToString());
							
							// Deleting before inserting keeps one pbmHttpUrlRecord row per email,
							// account id and service; its endTime holds the local finish time in
							// yyyy-MM-dd HH:mm:ss form.
							pbmSqliteHelper.insertDeleteUpdateQuery("DELETE FROM pbmHttpUrlRecord where "
									 + "pbmLoginEmail = '" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' "
									 + "AND sourceAccountId = '" + sqlText(tokenObj.userId) + "' "
									 + "AND sourceAct = '" + sqlText(tokenObj.accountType) + "'");

							string endTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);

							pbmSqliteHelper.insertDeleteUpdateQuery(
								"INSERT INTO pbmHttpUrlRecord(pbmLoginEmail,sourceAccountId,endTime, sourceAct, sourceActName)"
								 + " values ('" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlText(tokenObj.userId) + "'"
								 + ",'" + endTime + "','" + sqlText(tokenObj.accountType) + "','" + sqlText(tokenObj.userName) + "')");
						}
					}
					catch (Exception e1)
					{
						utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString());
						utilityFn.errorLogging(e1);
					}
				}

				// Reached only after the loop completes without a return; this Set is what lets
				// bgwDedupe_DoWork continue past WaitOne.
				staticGlobalConst1.stopWaitHandleLoadHttpUrl.Set();
			}
			catch (Exception e2)
			{
				utilityFn.pushExeptionDataToLogentires(e2.Message.ToString() + " > " + e2.ToString() + " > " + e2.StackTrace.ToString());
				utilityFn.errorLogging(e2);
			}
		}

		#endregion -----bgwLoadHttpUrls

		#region -----bgwLoadHttpUrls

		/// <summary>
		/// Performs the same per-account rebuild as bgwLoadHttpUrls_DoWork but runs on the caller's
		/// thread and takes the mode as a string. It does not reset the wait handle but sets it
		/// after the loop.
		/// </summary>
		private void bgwLoadHttpUrlsWT(string migrateOrDedupe)
		{
			try
			{
				foreach (TokenCl tokenObj in staticGlobalConst1.pbmUserObj.liTokensLoadUrl)
				{
					try
					{
						if (staticGlobalConst1.pbmUserObj.pauseUpload)
							return;

						if (tokenObj.defaultAccount)
						{
							object lName = null;
							object isDedupe = null;
							if (migrateOrDedupe == "MIGRATE")
							{
								lName = pbmSqliteHelper.scalarQuery(
									 "SELECT fullPath from lPathPhoto WHERE fileFolderAccount = 'ACCOUNT' and pbmUserId = "
									 + staticGlobalConst1.pbmUserObj.pbmLoginId + " and fullPath like '" + sqlText(tokenObj.accountType) + "'"
								);

								if (lName != null && lName.ToString().ToUpper() != tokenObj.accountType.ToUpper())
								{
									lName = null;
								}

								if (lName == null)
									continue;
							}
							else
							{
								if (tokenObj.accountType.ToUpper() == "FLICKR" || tokenObj.accountType.ToUpper() == "GOOGLEPHOTOS"
												|| tokenObj.accountType.ToUpper() == "SMUGMUG" || tokenObj.accountType.ToUpper() == "FACEBOOK")
								{
									// The dedupe check here reads a pbmIndividualSetting column
									// named after the account type plus dedupe, for example
									// FLICKRdedupe, instead of the lDedupe table.
									isDedupe = pbmSqliteHelper.scalarQuery(
										 "SELECT individualUserSettingId from pbmIndividualSetting WHERE "
										 + "" + tokenObj.accountType + "dedupe = '1' AND pbmLoginId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + ""
									);
								}
							}
							if (lName == null && isDedupe == null)
								continue;

							pbmSqliteHelper.insertDeleteUpdateQuery("DELETE FROM pbmHttpUrl where "
									 + "pbmUserEmail = '" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' "
									 + "AND sourceActUserId = '" + sqlText(tokenObj.userId) + "' "
									 + "AND accountType = '" + sqlText(tokenObj.accountType) + "'");


							belsaRen.pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tokenObj);
							belsaRen.pbmServiceTokenRelated.validateAccount(tokenObj);
							belsaRen.pbmServiceTokenRelated.loadPhotoHttpUrls(tokenObj, migrateOrDedupe);

							pbmSqliteHelper.insertDeleteUpdateQuery("DELETE FROM pbmHttpUrlRecord where "
									 + "pbmLoginEmail = '" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' "
									 + "AND sourceAccountId = '" + sqlText(tokenObj.userId) + "' "
									 + "AND sourceAct = '" + sqlText(tokenObj.accountType) + "'");

							string endTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);

							pbmSqliteHelper.insertDeleteUpdateQuery(
								"INSERT INTO pbmHttpUrlRecord(pbmLoginEmail,sourceAccountId,endTime, sourceAct, sourceActName)"
								 + " values ('" + sqlText(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "','" + sqlText(tokenObj.userId) + "'"
								 + ",'" + endTime + "','" + sqlText(tokenObj.accountType) + "','" + sqlText(tokenObj.userName) + "')");
						}
					}
					catch (Exception ex1)
					{
						utilityFn.pushExeptionDataToLogentires(ex1.Message.ToString() + " > " + ex1.ToString() + " > " + ex1.StackTrace.ToString());
						utilityFn.errorLogging(ex1);
					}
				}

				staticGlobalConst1.stopWaitHandleLoadHttpUrl.Set();
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}

		}

		#endregion -----bgwLoadHttpUrls

		/// <summary>
		/// Converts the value to text and doubles every single quote so it can sit inside a quoted
		/// SQL literal; for example O'Neil becomes O''Neil. A null value gives an empty string.
		/// </summary>
		private static string sqlText(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Resolves both paths to absolute form, and treats an empty or null base as the current
		/// directory. The base gets a trailing separator so a folder like /tmp/a does not match
		/// /tmp/ab/x. The comparison is ordinal, so case differences count as outside.
		/// </summary>
		private static bool isPathInsideFolder(string baseFolder, string path)
		{
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal);
		}
    }
}
