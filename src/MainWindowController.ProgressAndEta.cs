/*
 * Reports upload and migration progress to the window: per-file progress bars, remaining-time
 * estimates, queued and uploaded counts read from the lists in staticGlobalConst1.pbmUserObj, and
 * session totals read from the lUpload SQLite table. Transfer code calls the updatePValue methods
 * repeatedly from worker threads. Each call writes a shared "start/length" string, pushes label
 * and bar changes through InvokeOnMainThread, and then sleeps the worker thread to pace the
 * updates. Status-message methods combine the in-memory file lists with scalar SQL queries built
 * from escaped strings. The file also registers folders for dedupe and sends milestone events to
 * Mixpanel.
 */
using System;
using Foundation;
using AppKit;
using System.Threading;
using System.Runtime.CompilerServices;
using System.IO;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Doubles every single quote so the text can sit inside a single-quoted SQL literal, as
		/// the queries below do; a null value becomes an empty string.
		/// </summary>
		private static string sqlEscape(object value)
		{
			return value == null ? "" : value.ToString().Replace("'", "''");
		}

		/// <summary>
		/// A dtStart of DateTime.MinValue marks the end of the byte transfer; any other value is
		/// the moment the transfer began and drives the speed and pacing calculations.
		/// </summary>
		private void updatePValueVideo(long fileLength, long start, DateTime dtStart, bool uploadDownload)
		{
			try
			{
				// In this branch the bar is pinned at 100 and the label reads "processing",
				// without any percentage calculation.
				if (dtStart == DateTime.MinValue)
				{
					this.InvokeOnMainThread(delegate
					{
						nslbarPbarVideo.StringValue = "100% (processing)";
						nspBarVideoSingle.DoubleValue = 100;
						if (staticGlobalConst1.pbmFileVideo != null)
							staticGlobalConst1.pbmFileVideo.bytesUploadedOrDownloaded = 100;
					});
				}
				else
				{
					// The shared "start/length" string, for example "5000000/20000000", is written
					// on the calling thread before the UI update is queued.
					staticGlobalConst1.videoUploadedByte = start.ToString() + "/" + fileLength.ToString();
					Console.WriteLine(DateTime.Now.ToString() + " inside updatePValueVideo " + start + "/" + fileLength);
					this.InvokeOnMainThread(delegate
					{
						int get_p = utilityFn.calculatePercentage(start, fileLength);
						// Percentages outside 0..100 leave the bar, label and time estimate
						// unchanged for this call.
						if (get_p >= 0 && get_p <= 100)
						{
							nspBarVideoSingle.DoubleValue = get_p;
							if (staticGlobalConst1.pbmFileVideo != null)
								staticGlobalConst1.pbmFileVideo.bytesUploadedOrDownloaded = get_p;
							nslbarPbarVideo.StringValue = get_p + "% (" + utilityFn.calculateKbps(dtStart, start, false) + ")";
							// Remaining bytes combine the untried files in the video queue with
							// what is left of the current file. For example, 50,000,000 queued
							// plus 20,000,000 − 10,000,000 for this file gives 60,000,000; at
							// 2,000,000 bytes per second that is 30 seconds, shown as "30 secs to
							// go."
							double double1 = getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesVideo, false);
							double1 = double1 + fileLength - start;
							// A speed of 1 or less leaves the previous remaining-time text in
							// place and avoids dividing by zero.
							if (staticGlobalConst1.videoUploadSpeedInBps > 1)
							{
								double timeToOver = double1 / staticGlobalConst1.videoUploadSpeedInBps;
								nslblTimeRemVideo.StringValue = getSecsRemainingText(TimeSpan.FromSeconds(timeToOver));
							}
						}
					});
					// The sleep runs on the worker thread that called this method, which slows the
					// transfer loop. Convert.ToInt32 throws once start passes int.MaxValue; the
					// catch below then logs the error and the sleep is skipped.
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart, Convert.ToInt32(start))));
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Follows the same steps as updatePValueVideo, but uses the migrate bar, label, shared
		/// string and file list. No remaining-time label is updated here.
		/// </summary>
		void updatePValueMigrate(long fileLength, long start, DateTime dtStart, bool uploadDownload)
		{
			try
			{
				// DateTime.MinValue means the transfer is over, so the bar is set to 100 and the
				// label shows "processing".
				if (dtStart == DateTime.MinValue)
				{
					this.InvokeOnMainThread(delegate
					{
						Console.WriteLine(DateTime.Now.ToString() + " inside updatePValueMigrate dtStart NULL PROCESSING");
						nslbarPbarMigrate.StringValue = "100 % (processing)";
						nspbarMigrateSingle.IntValue = 100;
						if (staticGlobalConst1.pbmFileMigrate != null)
							staticGlobalConst1.pbmFileMigrate.bytesUploadedOrDownloaded = 100;
					});
				}
				else
				{
					staticGlobalConst1.migrateUploadedByte = start.ToString() + "/" + fileLength.ToString();
					Console.WriteLine(DateTime.Now.ToString() + " inside updatePValueMigrate " + start + "/" + fileLength);
					this.InvokeOnMainThread(delegate
					{
						int get_p = utilityFn.calculatePercentage(start, fileLength);
						if (get_p >= 0 && get_p <= 100)
						{
							nspbarMigrateSingle.IntValue = get_p;
							if (staticGlobalConst1.pbmFileMigrate != null)
								staticGlobalConst1.pbmFileMigrate.bytesUploadedOrDownloaded = get_p;
							nslbarPbarMigrate.StringValue = get_p + "% (" + utilityFn.calculateKbps(dtStart, start, false) + ")";
							// The remaining-byte figure is the untried migrate queue plus the
							// unsent part of the current file.
							double double1 = getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesMigrate, false);
							double1 = double1 + fileLength - start;
							if (staticGlobalConst1.migrateUploadSpeedInBps > 1)
							{
								double timeToOver = double1 / staticGlobalConst1.migrateUploadSpeedInBps;
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart, Convert.ToInt32(start))));
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Sums sizeOfFile over files whose uploadTryCount is zero, meaning they have not been
		/// attempted yet, and returns that sum; the returned value is the remaining-byte figure the
		/// updatePValue methods use. photoOrVideo does not affect the result.
		/// </summary>
		public long getTotalBytesRemaining(System.Collections.Generic.List<pbmFiles> liPbmFile, Boolean photoOrVideo)
		{
			long totalBytesInQueue = 0;
			long totalBytesUploaded = 0;
			try
			{
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					// Any exception, such as a null list, is logged, and the method returns
					// whatever total it had reached.
					totalBytesInQueue = totalBytesInQueue + eachFileToUpload.sizeOfFile;
					if (eachFileToUpload.uploadTryCount == 0)
					{
						totalBytesUploaded = totalBytesUploaded + eachFileToUpload.sizeOfFile;
					}
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
			return totalBytesUploaded;
		}

		/// <summary>
		/// Turns a duration into a short phrase. A zero duration gives an empty string, and days
		/// take priority over the other fields. For example, 90,061 seconds gives "1 day 1 hours to
		/// go.", 3,725 seconds gives "1 hrs 2 mins to go." and 400 seconds gives "6 mins 40 secs to
		/// go."
		/// </summary>
		public string getSecsRemainingText(TimeSpan tsApproxToUploadAllPic)
		{
			try
			{
				if (tsApproxToUploadAllPic.TotalSeconds == 0)
					return "";
				else if (tsApproxToUploadAllPic.Days > 0)
					return tsApproxToUploadAllPic.Days + " day " + tsApproxToUploadAllPic.Hours + " hours to go.";
				else if (tsApproxToUploadAllPic.Hours == 0 && tsApproxToUploadAllPic.Minutes == 0)
					return (tsApproxToUploadAllPic.Seconds) + " secs to go.";
				else if (tsApproxToUploadAllPic.Hours == 0)
					return tsApproxToUploadAllPic.Minutes + " mins " + tsApproxToUploadAllPic.Seconds + " secs to go.";
				else
					return tsApproxToUploadAllPic.Hours + " hrs " + tsApproxToUploadAllPic.Minutes + " mins to go.";
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				return "";
			}
		}

		/// <summary>
		/// Estimates time left by extrapolating: seconds elapsed since the photo or video start
		/// time, divided by bytes already attempted, times bytes not yet attempted. Example: 100 s
		/// elapsed, 20,000,000 of 100,000,000 bytes attempted gives (100 / 20,000,000) × 80,000,000
		/// = 400 s.
		/// </summary>
		public string getSecsRemainingText(System.Collections.Generic.List<pbmFiles> liPbmFile, Boolean photoOrVideo)
		{
			try
			{
				long totalBytesInQueue = 0;
				long totalBytesUploaded = 0;
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					totalBytesInQueue = totalBytesInQueue + eachFileToUpload.sizeOfFile;
					if (eachFileToUpload.uploadTryCount > 0)
					{
						totalBytesUploaded = totalBytesUploaded + eachFileToUpload.sizeOfFile;
					}
				}
				DateTime dtEnd = DateTime.Now;
				// true selects dtPhotoUploadStart and false selects dtVideoUploadStart.
				DateTime dtTemp = (photoOrVideo) ? staticGlobalConst1.pbmUserObj.dtPhotoUploadStart : staticGlobalConst1.pbmUserObj.dtVideoUploadStart;
				// When no file has been attempted, the division by zero yields infinity or NaN.
				// TimeSpan.FromSeconds throws on either, and the catch returns an empty string.
				TimeSpan tsApproxToUploadAllPic = TimeSpan.FromSeconds(((dtEnd.Subtract(dtTemp).TotalSeconds) / totalBytesUploaded) * (totalBytesInQueue - totalBytesUploaded));
				if (tsApproxToUploadAllPic.TotalSeconds == 0)
					return "";
				else if (tsApproxToUploadAllPic.Days > 0)
					return tsApproxToUploadAllPic.Days + " day " + tsApproxToUploadAllPic.Hours + " hours to go.";
				else if (tsApproxToUploadAllPic.Hours == 0 && tsApproxToUploadAllPic.Minutes == 0)
					return (tsApproxToUploadAllPic.Seconds) + " secs to go.";
				else if (tsApproxToUploadAllPic.Hours == 0)
					return tsApproxToUploadAllPic.Minutes + " mins " + tsApproxToUploadAllPic.Seconds + " secs to go.";
				else
					return tsApproxToUploadAllPic.Hours + " hrs " + tsApproxToUploadAllPic.Minutes + " mins to go.";
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
			return "";
		}
		/// <summary>
		/// Counts the files that have been attempted at least once (uploadTryCount &gt; 0), whether
		/// or not the attempt succeeded.
		/// </summary>
		public int getUploadedPics(System.Collections.Generic.List<pbmFiles> liPbmFile)
		{
			try
			{
				int uploadedFileCount = 0;
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					if (eachFileToUpload.uploadTryCount > 0)
					{
						uploadedFileCount++;
					}
				}
				return uploadedFileCount;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				return 0;
			}
		}

		/// <summary>
		/// Sums sizeOfFile, as a double, over the files attempted at least once; the status lines
		/// use this as the uploaded-bytes figure.
		/// </summary>
		public double getUploadedPicsBytes(System.Collections.Generic.List<pbmFiles> liPbmFile)
		{
			try
			{
				double totalUploadedBytes = 0;
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					if (eachFileToUpload.uploadTryCount > 0)
					{
						totalUploadedBytes = totalUploadedBytes + eachFileToUpload.sizeOfFile;
					}
				}
				return totalUploadedBytes;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				return 0;
			}
		}
		/// <summary>
		/// Counts only successful uploads whose uploadTo string matches accountType exactly
		/// (ordinal, case-sensitive) and whose photoOrVideo flag matches photoOrv.
		/// </summary>
		public int getUploadedPicsSuccessfull(System.Collections.Generic.List<pbmFiles> liPbmFile, string accountType, bool photoOrv)
		{
			try
			{
				int uploadedFileCount = 0;
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					if (eachFileToUpload.uploadStatusPassOrFail && eachFileToUpload.uploadTo == accountType && eachFileToUpload.photoOrVideo == photoOrv)
					{
						uploadedFileCount++;
					}
				}
				return uploadedFileCount;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				return 0;
			}
		}
		/// <summary>
		/// Uses the same filter as getUploadedPicsSuccessfull but sums uploadDurationInSecs, giving
		/// the total seconds spent on matching successful uploads.
		/// </summary>
		public double getUploadedPicsSuccessfullDuration(System.Collections.Generic.List<pbmFiles> liPbmFile, string accountType, bool photoOrv)
		{
			try
			{
				double totalBytesTime = 0;
				foreach (pbmFiles eachFileToUpload in liPbmFile)
				{
					if (eachFileToUpload.uploadStatusPassOrFail && eachFileToUpload.uploadTo == accountType && eachFileToUpload.photoOrVideo == photoOrv)
					{
						totalBytesTime = totalBytesTime + ((eachFileToUpload.uploadDurationInSecs));
					}
				}
				return totalBytesTime;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
				return 0;
			}
		}

		/// <summary>
		/// Shows the photo busy indicator, then sends video requests to getVideoStatusMessage and
		/// returns; photo requests go to utilityFn.getFilesToUploadNew.
		/// </summary>
		public void getPhotoStatusMessage(Boolean beforeUpload, Boolean photoOrVideo)
		{
			DateTime tmpDt = DateTime.Now;
			try
			{
				this.InvokeOnMainThread(delegate
				{
					pbBusyPhotoCount1.Hidden = false;
				});
				if (photoOrVideo == false)
				{
					getVideoStatusMessage(beforeUpload, photoOrVideo);
					return;
				}
				utilityFn.getFilesToUploadNew(beforeUpload, photoOrVideo);
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Rebuilds the video status lines. When beforeUpload is true, the queue is refreshed and
		/// counted; otherwise it reports progress over the current list. Both busy indicators are
		/// shown at the start and hidden at the end.
		/// </summary>
		public void getVideoStatusMessage(Boolean beforeUpload, Boolean photoOrVideo)
		{
			try
			{
				this.InvokeOnMainThread(delegate
				{
					pbBusyVideoCount1.Hidden = false;
					pbBusyPhotoCount1.Hidden = false;
				});

				if (beforeUpload == true)
				{
					utilityFn.getFilesToUploadNew(true, photoOrVideo);
				}

				// videoQueued is cleared on every call, but bytesQueuedVideo is not, so the loop
				// below adds onto whatever byte total is already held.
				staticGlobalConst1.videoQueued.Clear();
				System.Collections.Generic.List<pbmFiles> liPbmFiles = staticGlobalConst1.pbmUserObj.liFilesVideo;
				// The loop only does work when beforeUpload is true. Each distinct upload-check
				// key is counted once, so a repeated key does not add its size twice.
				for (int i = liPbmFiles.Count - 1; i >= 0; i--)
				{
					if (beforeUpload == true && staticGlobalConst1.videoQueued.Contains(liPbmFiles[i].us_forUploadCheck_loginId_fileNameUrl_destId_folderName) == false)
					{
						staticGlobalConst1.videoQueued.Add(liPbmFiles[i].us_forUploadCheck_loginId_fileNameUrl_destId_folderName);
						staticGlobalConst1.bytesQueuedVideo = staticGlobalConst1.bytesQueuedVideo + liPbmFiles[i].sizeOfFile;
					}
				}
				string cmd = "";
				// Counts the videos uploaded successfully for this user in the current session,
				// leaving out migrate and dedupe rows; the next query sums their sizes with the
				// same filter.
				cmd = "select count(*) from lUpload where pbmUserId = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='0' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '" + sqlEscape(staticGlobalConst1.sessionVariable) + "'";
				var dsTableTotal = pbmSqliteHelper.scalarQuery(cmd).ToString();
				cmd = "select sum(sizeOfFile) from lUpload where pbmUserId = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND photoOrVideo='0' AND uploadStatusPassOrFail = '1' AND isMigrate = '0' AND isDedupe = '0' AND sessionVariable = '" + sqlEscape(staticGlobalConst1.sessionVariable) + "'";
				string dsTableTotalSize = pbmSqliteHelper.scalarQuery(cmd).ToString();
				if (dsTableTotalSize == "") { dsTableTotalSize = "0"; }

				this.InvokeOnMainThread(delegate
				{
					if (beforeUpload == true)
					{
						if (staticGlobalConst1.uploadAgainRequiredVideo)
						{
							nslblVideoStatusLine1.StringValue = staticGlobalConst1.videoQueued.Count.ToString() + " plus videos [" + utilityFn.formatByteSize1dec(staticGlobalConst1.bytesQueuedVideo) + "] queued for next upload.";
						}
						else
						{
							nslblVideoStatusLine1.StringValue = staticGlobalConst1.videoQueued.Count.ToString() + " videos [" + utilityFn.formatByteSize1dec(staticGlobalConst1.bytesQueuedVideo) + "] queued for next upload.";
						}
					}
					else
					{
						nslblVideoStatusLine1.StringValue = getUploadedPics(liPbmFiles) + "/" + liPbmFiles.Count.ToString() + " videos [" + utilityFn.formatByteSize1dec(getUploadedPicsBytes(liPbmFiles)) + "/" + utilityFn.formatByteSize1dec(staticGlobalConst1.bytesQueuedVideo) + "] uploaded.";
					}
					nslblVideoStatusLine2.StringValue = dsTableTotal + " videos [" + utilityFn.formatByteSize1dec(Convert.ToDouble(dsTableTotalSize)) + "] uploaded so far.";
				});
				this.InvokeOnMainThread(delegate
				{
					pbBusyVideoCount1.Hidden = true;
					pbBusyPhotoCount1.Hidden = true;
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Rebuilds the migration status lines. When beforeUpload is true, the migrate list is
		/// reloaded from utilityFn before anything is counted.
		/// </summary>
		public void getMigrateStatusMessage(bool beforeUpload)
		{
			DateTime tmpDt = DateTime.Now;
			try
			{
				if (beforeUpload == true)
				{
					staticGlobalConst1.pbmUserObj.liFilesMigrate = utilityFn.getFilesToUploadMigrate();
				}

				staticGlobalConst1.migrateQueued.Clear();
				System.Data.DataSet dsTable1 = pbmSqliteHelper.readerQuery("select * from lUpload WHERE pbmUserId ='" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND uploadStatusPassOrFail = '1' AND isMigrate = '1'  AND sessionVariable = '" + sqlEscape(staticGlobalConst1.sessionVariable) + "'");
				System.Collections.Generic.List<pbmFiles> liPbmFiles = staticGlobalConst1.pbmUserObj.liFilesMigrate;
				foreach (pbmFiles pbmFile in liPbmFiles)
				{
					if (beforeUpload == true && staticGlobalConst1.picsQueued.Contains(pbmFile.us_forUploadCheck_loginId_fileNameUrl_destId_folderName) == false)
					{
						staticGlobalConst1.migrateQueued.Add(pbmFile.us_forUploadCheck_loginId_fileNameUrl_destId_folderName);
					}
				}
				String cmd = "";
				// Counts successful migrate rows with fileOrUrl = '0' for this user and session;
				// the second query sums their sizes, although only the count reaches the labels.
				cmd = "select count(*) from lUpload where pbmUserId = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND fileOrUrl='0' AND uploadStatusPassOrFail = '1' AND isMigrate = '1'  AND sessionVariable = '" + sqlEscape(staticGlobalConst1.sessionVariable) + "'";
				var dsTableTotal = pbmSqliteHelper.scalarQuery(cmd).ToString();
				cmd = "select sum(sizeOfFile) from lUpload where pbmUserId = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND fileOrUrl='0' AND uploadStatusPassOrFail = '1'  AND isMigrate = '1'  AND sessionVariable = '" + sqlEscape(staticGlobalConst1.sessionVariable) + "'";
				string dsTableTotalSize = pbmSqliteHelper.scalarQuery(cmd).ToString();
				if (dsTableTotalSize == "") { dsTableTotalSize = "0"; }

				this.InvokeOnMainThread(delegate
				{
					if (beforeUpload == true)
					{
						nslblMigrateStatusLine1.StringValue = utilityFn.getMigrationStatusAccountsAdded() + " accounts added for migration.";
					}
					else
					{
						nslblMigrateStatusLine1.StringValue = getUploadedPics(liPbmFiles) + "/" + liPbmFiles.Count.ToString() + " photos or videos migrated.";
					}
					nslblMigrateStatusLine2.StringValue = dsTableTotal + " photos or videos migrated so far.";
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Rebuilds this user's FOLDER entries in pbmHttpUrl. It deletes them all first, then
		/// inserts one row for every photo or video file found in each lDedupe folder with
		/// lAccountFolder = '0'. The delete runs first so that repeated calls do not duplicate
		/// rows.
		/// </summary>
		void addDedupeUrlForFolder()
		{
			try
			{
				pbmSqliteHelper.insertDeleteUpdateQuery("DELETE FROM pbmHttpUrl where pbmUserEmail = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND accountType = 'FOLDER'");

				System.Data.DataSet dsFolderPath = pbmSqliteHelper.readerQuery("SELECT lName from lDedupe WHERE lpbmUserId = '" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginId) + "' AND lAccountFolder = '0'");
				foreach (System.Data.DataRow dr in dsFolderPath.Tables[0].Rows)
				{
					var di = utilityFn.getFilesFromDirectory(dr["lName"].ToString());
					foreach (var fil in di)
					{
						string fDate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now.ToString());
						fDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						// The simple checksum ties the user to the folder name, for example
						// "42_Holiday_FOLDER", so all files in one folder share it.
						string checksumSimple = staticGlobalConst1.pbmUserObj.pbmLoginId + "_" + fil.Directory.Name + "_" + "FOLDER";

						// The extension is the text after the last dot of the full path. A name
						// without a dot yields the whole path, which the photo and video checks
						// then judge.
						String[] allFileParse = fil.FullName.Split('.');
						String extFile = allFileParse[allFileParse.Length - 1];
						extFile = "." + extFile;
						if (utilityFn.isExtensionPhoto(extFile) || utilityFn.isExtensionVideo(extFile))
						{
							// The file path is stored as url and the folder path as both
							// sourceActUserId and folderId. photoVideoDate is the insertion time,
							// not the file's date.
							pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrl (" +
								"pbmUserEmail, " +
								"sourceActUserId, " +
								"url, " +
								"accountType, " +
								"photoId, " +
								"checksum, " +
								"albumName, " +
								"photoVideoTitle, " +
								"photoVideoDate, " +
								"folderId, " +
								"checksumSimple" +
								") VALUES (" +
								"'" + sqlEscape(staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "'," +
								"'" + sqlEscape(fil.DirectoryName) + "'," +
								"'" + sqlEscape(fil.FullName) + "'," +
								"'FOLDER'," +
								"'" + "" + "'," +
								"'" + "" + "'," +
								"'" + sqlEscape(fil.Directory.Name) + "'," +
								"'" + fil.Name.ToString().Replace("'", "''") + "'," +
								"'" + fDate.Replace('/', '-') + "'," +
								"'" + sqlEscape(fil.DirectoryName) + "'," +
								"'" + checksumSimple.Replace("'", "''") + "'" +
								")");
						}
					}
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Registers a folder for dedupe. It refuses while the dedupe worker is busy and ignores an
		/// empty path. Paths for local folders (accountFolder false) are checked before they are
		/// stored; account folders go straight to utilityFn.addNewLpathDedupe.
		/// </summary>
		void addDedupeFolderThroughRightClick(string path, bool accountFolder)
		{
			try
			{
				if (bgwDedupe.IsBusy)
				{
					NSAlert alert = NSAlert.WithMessage("Dedupe is in progress. You can't add when dedupe is running.", "OK", "", "", string.Empty);
					alert.RunModal();
					return;
				}
				if (path == "") { return; }
				if (accountFolder == false)
				{
					#region ROOT
					// The text after the last backslash is empty only when the path ends in one,
					// e.g. "C:\", and such a path is rejected as a root.
					if (path.Substring(path.LastIndexOf("\\") + 1) == "")
					{
						NSAlert alert = NSAlert.WithMessage("Sorry you cannot select a ROOT directory to associate with DravoTia.", "OK", "", "", string.Empty);
						alert.RunModal();
						return;
					}
					#endregion
					var dirInfo = new System.IO.DirectoryInfo($@"{path}");
					if (dirInfo.Exists == false)
					{
						NSAlert alert = NSAlert.WithMessage("The path you selected is not valid. Try again. ", "OK", "", "", string.Empty);
						alert.RunModal();
						return;
					}
					// Only a local folder that passed the checks is remembered as
					// lastDedupeFolder.
					staticGlobalConst1.pbmUserObj.lastDedupeFolder = path;
				}
				utilityFn.addNewLpathDedupe(staticGlobalConst1.pbmUserObj.pbmLoginId, path, accountFolder);
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Sends a Mixpanel event, keyed by the user's affiliate code, for the video milestones
		/// 100, 300, 500 and 1000. Any other value sends nothing, and all exceptions are dropped
		/// without logging.
		/// </summary>
		public void sendDataToMixpanel_Video(int milestone)
		{
			try
			{
				Mixpanel.MixpanelClient mix = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");
				System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
				properties["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
				switch (milestone)
				{
					case 100:
						mix.Track("100V", properties);
						break;
					case 300:
						mix.Track("300V", properties);
						break;
					case 500:
						mix.Track("500V", properties);
						break;
					case 1000:
						mix.Track("1000V", properties);
						break;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Sends a Mixpanel event for the photo milestones 1000, 3000, 5000 and 10000, named with a
		/// "P" suffix. Any other value sends nothing, and all exceptions are dropped without
		/// logging.
		/// </summary>
		public void sendDataToMixpanel_Photo(int milestone)
		{
			try
			{
				Mixpanel.MixpanelClient mix = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");
				System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
				properties["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
				switch (milestone)
				{
					case 1000:
						mix.Track("1000P", properties);
						break;
					case 3000:
						mix.Track("3000P", properties);
						break;
					case 5000:
						mix.Track("5000P", properties);
						break;
					case 10000:
						mix.Track("10000P", properties);
						break;
				}
			}
			catch (Exception) { }
		}
	}
}
