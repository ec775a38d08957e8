/*
 * Uploads the user's queued photos in parallel and queued videos one at a time, updating progress
 * bars and activity records as it goes. actualUploadPart resets the photo UI, opens an activity
 * record and calls superFastUpload. superFastUpload copies the photo list into liFilesPhotoTemp
 * and starts up to ten BackgroundWorkers, staggered by subscription tier. Each worker loops in
 * bgwUpload1_DoWork, taking one file at a time through the locked getFileToUpload and passing it
 * to uploadPhotoFastMulti for quota checks and up to three attempts. As workers finish,
 * checkIfAllThreadEnded waits until none is busy, then closes the activity record and signals
 * stopWaitHandlePhotoThreaded, while actualUploadPartVideo walks liFilesVideo on the calling
 * thread and waits for each upload before the next.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;

using Google.GData.Client;

using AppKit;
using Foundation;

using DravoTia.belsaRen;


namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Records the first upload once, snapshots the photo list and starts the workers: worker 1
		/// always, workers 2-10 for ELITE, and workers 2-5 for tiers other than ELITE, STARTER and
		/// STANDARD. Each extra worker starts 20 seconds after the previous one, and those sleeps
		/// run on the calling thread, so for ELITE this returns about 180 seconds (9 × 20) after
		/// worker 1 starts, and about 80 seconds (4 × 20) for the middle tier. STARTER and STANDARD
		/// users get worker 1 only.
		/// </summary>
		void superFastUpload()
		{
			// Runs once per user: after the tracking event and database update below, FirstUpload
			// is set true in memory so later calls skip this block.
			if (!staticGlobalConst1.pbmUserObj.FirstUpload)
			{

				{
					// Sends the first-upload event keyed by the affiliate code as distinct_id,
					// then reports the same event name through sendDataToNurture.
					Mixpanel.MixpanelClient mx = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN", null, null);
					Dictionary<string, object> data = new Dictionary<string, object>();
					data["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
					mx.Track("1STUPLOAD", data);
					utilityFn.sendDataToNurture("", "1STUPLOAD");
				}

				// The login id goes into the SQL literal with every single quote doubled, e.g.
				// ab'c becomes 'ab''c', and a null conversion result falls back to an empty string
				// through ??.
				pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstUpload = '1' WHERE pbmLoginId ='" + (Convert.ToString(staticGlobalConst1.pbmUserObj.pbmLoginId) ?? "").Replace("'", "''") + "'");
				staticGlobalConst1.pbmUserObj.FirstUpload = true;
			}

			///////////////////////////copy master files to temp files///
			liFilesPhotoTemp = new List<pbmFiles>();
			// Workers consume liFilesPhotoTemp, not the master list, so liFilesPhoto still holds
			// every file for the percentage and fail counts later; the copy holds the same
			// pbmFiles objects, so status set during upload is visible through liFilesPhoto.
			foreach (pbmFiles pbmFileI in staticGlobalConst1.pbmUserObj.liFilesPhoto)
			{
				liFilesPhotoTemp.Add(pbmFileI);
			}

			// All ten workers share one DoWork handler and one completion handler; only the number
			// passed to RunWorkerAsync tells them apart.
			bgwUpload1.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload2.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload3.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload3.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload4.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload4.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload5.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload5.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload6.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload6.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload7.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload7.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload8.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload8.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload9.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload9.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);

			bgwUpload10.DoWork += new DoWorkEventHandler(bgwUpload1_DoWork);
			bgwUpload10.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpload1_RunWorkerCompleted);


			// Worker 1 starts for every tier; its argument 1 selects pBarPhotoSingle1 in
			// uploadPhotoFastMulti.
			bgwUpload1.RunWorkerAsync(1);

			if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
			{
				// The extra per-worker progress bars are AppKit views, so they are shown on the
				// main thread before the matching workers start.
				InvokeOnMainThread(delegate {

					pBarPhotoSingle2.Hidden = false;
					pBarPhotoSingle3.Hidden = false;
					pBarPhotoSingle4.Hidden = false;
					pBarPhotoSingle5.Hidden = false;
					pBarPhotoSingle6.Hidden = false;
					pBarPhotoSingle7.Hidden = false;
					pBarPhotoSingle8.Hidden = false;
					pBarPhotoSingle9.Hidden = false;
					pBarPhotoSingle10.Hidden = false;


				});
				// Waits 20 seconds between starts so workers come online one at a time; if earlier
				// workers have already emptied the queue, a later worker finds the list empty and
				// finishes at once.
				Thread.Sleep(20000);
				bgwUpload2.RunWorkerAsync(2);
				Thread.Sleep(20000);
				bgwUpload3.RunWorkerAsync(3);
				Thread.Sleep(20000);
				bgwUpload4.RunWorkerAsync(4);
				Thread.Sleep(20000);
				bgwUpload5.RunWorkerAsync(5);
				Thread.Sleep(20000);
				bgwUpload6.RunWorkerAsync(6);
				Thread.Sleep(20000);
				bgwUpload7.RunWorkerAsync(7);
				Thread.Sleep(20000);
				bgwUpload8.RunWorkerAsync(8);
				Thread.Sleep(20000);
				bgwUpload9.RunWorkerAsync(9);
				Thread.Sleep(20000);
				bgwUpload10.RunWorkerAsync(10);
			}
			else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STARTER
			           && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD)
			{
				// Shows the same nine extra bars as ELITE, but only workers 2 to 5 start here,
				// with the same 20-second spacing.
				InvokeOnMainThread(delegate {
					pBarPhotoSingle2.Hidden = false;
					pBarPhotoSingle3.Hidden = false;
					pBarPhotoSingle4.Hidden = false;
					pBarPhotoSingle5.Hidden = false;
					pBarPhotoSingle6.Hidden = false;
					pBarPhotoSingle7.Hidden = false;
					pBarPhotoSingle8.Hidden = false;
					pBarPhotoSingle9.Hidden = false;
					pBarPhotoSingle10.Hidden = false;
				});
				Thread.Sleep(20000);
				bgwUpload2.RunWorkerAsync(2);
				Thread.Sleep(20000);
				bgwUpload3.RunWorkerAsync(3);
				Thread.Sleep(20000);
				bgwUpload4.RunWorkerAsync(4);
				Thread.Sleep(20000);
				bgwUpload5.RunWorkerAsync(5);
			}

		}

		/// <summary>
		/// Pops the last file from liFilesPhotoTemp under a lock on the controller, so two workers
		/// cannot receive the same file, and files go out in reverse list order. Returns null once
		/// the list is empty, logging the remaining count and whether a file was returned.
		/// </summary>
		pbmFiles getFileToUpload()
		{
			lock (this)
			{
				pbmFiles pbmF = null;
				if (liFilesPhotoTemp.Count > 0)
				{
					pbmF = liFilesPhotoTemp[liFilesPhotoTemp.Count - 1];
					liFilesPhotoTemp.RemoveAt(liFilesPhotoTemp.Count - 1);
				}
				Console.WriteLine("Count after is > " + liFilesPhotoTemp.Count.ToString());
				if (pbmF == null)
				{
					Console.WriteLine(DateTime.Now.ToString() + " RETURNING NULL ");
				}
				else
				{
					Console.WriteLine(DateTime.Now.ToString() + " RETURNING NOT NULL ");
				}
				return pbmF;
			}
		}

		/// <summary>
		/// Same last-in, first-out pop as getFileToUpload but over liFilesVideoTemp; it locks the
		/// same controller object, so photo and video pops also wait on each other.
		/// </summary>
		pbmFiles getFileToUploadVideo()
		{
			lock (this)
			{
				pbmFiles pbmF = null;
				Console.Write("Count before is > " + liFilesVideoTemp.Count.ToString());
				if (liFilesVideoTemp.Count > 0)
				{
					pbmF = liFilesVideoTemp[liFilesVideoTemp.Count - 1];
					liFilesVideoTemp.RemoveAt(liFilesVideoTemp.Count - 1);
				}
				Console.WriteLine("Count after is > " + liFilesVideoTemp.Count.ToString());
				
				if (pbmF == null)
				{
					Console.WriteLine(DateTime.Now.ToString() + " RETURNING NULL ");
				}
				else
				{
					Console.WriteLine(DateTime.Now.ToString() + " RETURNING NOT NULL ");
				}
				return pbmF;
			}
		}

		/// <summary>
		/// Uploads one file from the shared queue for the given worker: checks quota, pause and
		/// idle state, then tries up to three times. An exception escaping the attempts, such as
		/// the quota exception, is logged in the outer catch and the method returns normally, so
		/// the worker loop moves to the next file, which meets the same quota check.
		/// </summary>
		void uploadPhotoFastMulti(int threadNumber)
		{
			pbmFiles pbmF;

			try
			{
                // Null means another worker took the last file, and the method then does nothing.
                pbmF = getFileToUpload();

                if (pbmF != null)
                {
                    sendDataToMixpanel_Photo(staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed);
                    Console.WriteLine("actual UPLOADING " + pbmF.imageName);

                    // Free accounts stop at photoMax, and a photoMax of -1 skips both checks. Paid
                    // monthly accounts are held to photoMax_monthly instead, e.g. photoUsed 500
                    // with photoMax_monthly 500 throws.
                    if (
                           !staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
                        && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax != -1
                        && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax
                        )
                    {
                        utilityFn.sendDataToNurture("", "Free Photo Limit");
                        throw new pbmQuotaExpiredException("photoLimit");
                    }
                    else if (
                            staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
                         && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax != -1
                         && (int)staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == (int)pbmUser.annualMonthlyType.MONTHLY
                         && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax_monthly
                        )
                    {
                        throw new pbmQuotaExpiredException("photoLimit");
                    }

                    // The file was already removed from liFilesPhotoTemp, so returning here leaves
                    // it out of the rest of this run; setting the handle releases anything waiting
                    // on stopWaitHandlePhotoThreaded.
                    if (staticGlobalConst1.pbmUserObj.pauseUpload)
                    {
                        stopWaitHandlePhotoThreaded.Set();
                        return;
                    }

                    if (staticGlobalConst1.pbmUserObj.pausePhoto)
                    {
                        stopWaitHandlePhotoThreaded.Set();
                        return;
                    }

                    // With upload-on-idle enabled, a user active more recently than constIdleTime
                    // skips the file the same way.
                    if (staticGlobalConst1.pbmUserObj.uploadOnIdle)
                    {
                        uint idleTime = utilityFn.GetIdleTime();
                        Console.WriteLine("idle time " + idleTime.ToString());
                        if (idleTime < staticGlobalConst1.constIdleTime)
                        {
                            stopWaitHandlePhotoThreaded.Set();
                            return;
                        }
                    }
                    staticGlobalConst1.pbmUserObj.photoQueue.Clear();

                    // j takes 1, 2 and 3 for three attempts; success breaks out, and a thrown
                    // failure falls to the catch below and loops again.
                    for (int j = 1; j < 4; j++)
                    {

                        // A pause set between attempts stops further tries without logging the
                        // file as failed.
                        if (staticGlobalConst1.pbmUserObj.pausePhoto || staticGlobalConst1.pbmUserObj.pauseUpload)
                        {
                            break;
                        }

                        try
                        {
                            // tc stays null when no token matches the file's uploadTo target, and
                            // uploadPhoto is then called with null.
                            TokenCl tc = null;

                            //step: 1
                            if (utilityFn.liDefaultTokenSearch(pbmF.uploadTo, staticGlobalConst1.pbmUserObj.liTokens) != null)
                            {
                                tc = utilityFn.liDefaultTokenSearch(pbmF.uploadTo, staticGlobalConst1.pbmUserObj.liTokens);
                            }

                            try
                            {
                                // Tags the file with the worker number, which picks the
                                // single-file bar to reset; numbers outside 1-10 reset none.
                                pbmF.uploadThreadNumber = threadNumber;

                                switch (pbmF.uploadThreadNumber)
                                {

                                    case 1:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle1.DoubleValue = 0;
                                    });
                                        break;
                                    case 2:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle2.DoubleValue = 0;
                                    });
                                        break;
                                    case 3:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle3.DoubleValue = 0;
                                    });
                                        break;
                                    case 4:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle4.DoubleValue = 0;
                                    });
                                        break;
                                    case 5:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle5.DoubleValue = 0;
                                    });
                                        break;
                                    case 6:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle6.DoubleValue = 0;
                                    });
                                        break;
                                    case 7:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle7.DoubleValue = 0;
                                    });
                                        break;
                                    case 8:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle8.DoubleValue = 0;
                                    });
                                        break;
                                    case 9:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle9.DoubleValue = 0;
                                    });
                                        break;
                                    case 10:
                                        InvokeOnMainThread(delegate {
                                        pBarPhotoSingle10.DoubleValue = 0;
                                    });
                                        break;

                                }

                                //step: 2

                                pbmServiceTokenRelated.uploadPhoto(tc, pbmF);

                                Console.WriteLine(DateTime.Now.ToString() + " > UPLOADDING start " + pbmF.imageName);
                            }
                            catch (Exception e1)
                            {
                            }

                            // Exceptions from uploadPhoto are swallowed above, so the outcome is
                            // read only from uploadStatusPassOrFail after
                            // getStatusMessageAfterLoadInfo runs.
                            getStatusMessageAfterLoadInfo(pbmF);

                            if (!pbmF.uploadStatusPassOrFail)
                            {
                                Console.WriteLine(DateTime.Now.ToString() + "upload failed > " + pbmF.imageName);
                                try
                                {
                                    // Drops the file's checksum from the shared in-progress list
                                    // before the next attempt; any error doing so is ignored.
                                    if (staticGlobalConst1.liUploadInProgressPhoto.Contains(pbmF.checksum5params))
                                    {
                                        staticGlobalConst1.liUploadInProgressPhoto.Remove(pbmF.checksum5params);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }

                                // These status controls are shared by all workers, so the retry
                                // text shows whichever worker failed last.
                                InvokeOnMainThread(delegate {
                                    nslbarPbarPhoto.StringValue = "retrying..plz wait...";
                                    nspBarPhotoSingle.IntValue = 0;
                                    nslblPhotoStatus.StringValue = "";
                                });

                                utilityFn.saveChecksumInfoRemoteForFailedAttempts("failedCount");
                                // The bare exception routes into the attempt catch below, which
                                // logs it and starts the next attempt.
                                throw new Exception();
                            }

                            // Counts successes across all workers; the overall bar below is
                            // computed from it.
                            staticGlobalConst1.photosUploaded++;

                            //Code for percentagewise graph in progress

                            try
                            {

                                int actualCount = staticGlobalConst1.pbmUserObj.liFilesPhoto.Count;

                                // Percentage over the whole master list, e.g. 30 uploaded of 120
                                // gives 30 / 120.0 = 0.25, times 100 = 25.
                                int jj = Convert.ToInt16((staticGlobalConst1.photosUploaded / (actualCount * (1.00))) * 100);

                                InvokeOnMainThread(delegate {
                                    try
                                    {
                                        nspbarPhotoFull.IntValue = jj;
                                    }
                                    catch
                                    {
                                    }
                                });
                            }
                            catch (Exception ex1) { }
                            // Success ends the retry loop for this file.
                            break;
                        }
                        catch (Exception e2)
                        {
                            // Only the third failure counts as an actual failure and is logged as
                            // an error; attempts 1 and 2 are logged as warnings.
                            if (j >= 3)
                            {
                                utilityFn.saveChecksumInfoRemoteForFailedAttempts("actualFailedCount");
                                staticGlobalConst1.log.Error(" error while uploading . Attempt " + j.ToString() + " > " + pbmF.fullPath + " > " + pbmF.uploadTo + " > 1");
                            }
                            else
                            {
                                staticGlobalConst1.log.Warn(" error while uploading . Attempt " + j.ToString() + " > " + pbmF.fullPath + " > " + pbmF.uploadTo + " > 1");
                            }
                        }
                    }
                }// end not null pbmF
            }
			//CATCH STG
			catch (Exception e)
			{
				// Errors here, including quota limits, are sent to remote logging and the local
				// error log.
				utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
				utilityFn.errorLogging(e);
			}

			//GO TO COMPLETED EVENT
		}

		#region BackgroundWorker1
		/// <summary>
		/// Runs on each worker thread and keeps calling uploadPhotoFastMulti while liFilesPhotoTemp
		/// has files, stopping on a pause. The Count check is outside the lock, so a worker can
		/// pass it just as another takes the last file; getFileToUpload then returns null and that
		/// call does nothing.
		/// </summary>
		void bgwUpload1_DoWork(object sender, DoWorkEventArgs e)
		{
			if (utilityFn.uploadPossibleAtThisTime())
			{
				while (liFilesPhotoTemp.Count > 0)
				{
					if (staticGlobalConst1.pbmUserObj.pausePhoto || staticGlobalConst1.pbmUserObj.pauseUpload)
					{
						break;
					}
					// The schedule is checked again before every file, so a schedule window that
					// closes mid-run is caught.
					if (!utilityFn.uploadPossibleAtThisTime())
					{
						// The alert is shown once while uploadPossibleThisTimeFlagShown stays
						// true, and the worker that shows it returns.
						if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
						{
							staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;

							InvokeOnMainThread(delegate {
								var alert = NSAlert.WithMessage("Can't upload at this time as you have added schedule in SETTINGS.", "OK", "", "", string.Empty);
                                alert.RunModal();
							});
							return;
						}
					}
					else
					{
						// e.Argument is the worker number given to RunWorkerAsync.
						uploadPhotoFastMulti(Convert.ToInt32(e.Argument.ToString()));
					}
				}
				return;
			}
			else
			{
				// Outside the allowed schedule no file is processed; the worker ends and its
				// completion handler still runs.
				if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
				{
					staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;

					InvokeOnMainThread(delegate {
                        var alert = NSAlert.WithMessage("Can't upload at this time as you have added schedule in SETTINGS.", "OK", "", "", string.Empty);
                        alert.RunModal();
					});
					return;

				}
			}
			return;
		}

		/// <summary>
		/// Raised as each worker finishes; checkIfAllThreadEnded decides whether this is the last
		/// one.
		/// </summary>
		void bgwUpload1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			checkIfAllThreadEnded();
		}
		#endregion


		/// <summary>
		/// Closes the photo run once no worker is busy: counts files whose status is failed, writes
		/// the totals to the activity record and the activity table, then sets
		/// stopWaitHandlePhotoThreaded. E.g. 40 files with 3 failed records Total :40 &gt; Fail :3.
		/// </summary>
		void checkIfAllThreadEnded()
		{
			try
			{
				//if other thread is running then return
				if (bgwUpload1.IsBusy || bgwUpload2.IsBusy || bgwUpload3.IsBusy || bgwUpload4.IsBusy || bgwUpload5.IsBusy
				    || bgwUpload6.IsBusy || bgwUpload7.IsBusy || bgwUpload8.IsBusy || bgwUpload9.IsBusy || bgwUpload10.IsBusy)
				{
					// Returning here also skips updateMessageForActivityReset at the end, so the
					// reset runs only once no worker is busy.
					return;
				}

				TimeSpan timespan = DateTime.Now.Subtract(dtN);

				int countFail = 0;
				// liPhotoUploadListFailed is set from liFilesPhoto in actualUploadPart, so the
				// count covers the whole master list.
				foreach (pbmFiles pbmF in staticGlobalConst1.liPhotoUploadListFailed)
				{
					if (!pbmF.uploadStatusPassOrFail)
					{
						countFail++;
					}
				}
				staticGlobalConst1.pbmUserObj.pbmSpecialActPhotoUpload.updateEndActivity("Total :" + staticGlobalConst1.liPhotoUploadListFailed.Count.ToString() + " > Fail :" + countFail.ToString(), "pass > " + staticGlobalConst1.pbmUserObj.pausePhoto.ToString());

				pbmActivity.insertActivity("Total :" + staticGlobalConst1.liPhotoUploadListFailed.Count.ToString() + " Fail: " + countFail.ToString());


				// Releases whatever waits on this handle once the whole photo run is done.
				stopWaitHandlePhotoThreaded.Set();
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}

			// Placed after the catch, so the activity message resets even if recording the totals
			// threw.
			staticGlobalConst1.updateMessageForActivityReset.Invoke();
		}






		/// <summary>
		/// Starts a photo run: resets the photo progress UI, points liPhotoUploadListFailed at
		/// liFilesPhoto, opens a photo upload activity with the file count and records dtN before
		/// handing off to superFastUpload. The ref counters, tcList and negelected are not touched
		/// here; photo results live in staticGlobalConst1.photosUploaded and the files' status
		/// flags.
		/// </summary>
		void actualUploadPart(ref bool uploadQueued
		       , List<TokenCl> tcList
		       , ref int negelected
		       , ref int failedGross
		       , ref int failedActual
		       , ref int count
		       , ref int uploaded)
		{


			try
			{
				InvokeOnMainThread(delegate {
					nslbarPbarPhoto.StringValue = "";
					nslblPhotoStatus.StringValue = "";
					nspnlPbarPhoto.Hidden = false;
					nspbarPhotoFull.IntValue = 0;
					nspBarPhotoSingle.IntValue = 0;
				});
				staticGlobalConst1.liPhotoUploadListFailed = staticGlobalConst1.pbmUserObj.liFilesPhoto;
				staticGlobalConst1.pbmUserObj.dtPhotoUploadStart = DateTime.Now;


				if (staticGlobalConst1.pbmUserObj.liFilesPhoto.Count == 0)
				{
					// An empty list clears uploadQueued, but superFastUpload still runs; worker 1
					// then finds nothing and its completion closes the activity.
					uploadQueued = false;
				}

				staticGlobalConst1.pbmUserObj.pbmSpecialActPhotoUpload = new pbmSpecialActivity("photo upload", staticGlobalConst1.pbmUserObj.liFilesPhoto.Count.ToString());
				staticGlobalConst1.pbmUserObj.pbmSpecialActPhotoUpload.insertStartActivity();

                // dtN marks the run start that checkIfAllThreadEnded measures from.
                dtN = DateTime.Now;

                // Returns once the tier's workers are started, not when uploads end;
                // stopWaitHandlePhotoThreaded signals the end.
                superFastUpload();
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}


		/// <summary>
		/// Uploads videos one by one on the calling thread, updating the ref counters: count for
		/// each file reached, uploaded for each success, failedActual and failedGross for each
		/// failed attempt. A quota exception from any check ends the whole run in the outer catch,
		/// which also skips the end-activity record.
		/// </summary>
		void actualUploadPartVideo(ref bool uploadQueued
		         , List<TokenCl> tcList
		         , ref int negelected
		         , ref int failedGross
		         , ref int failedActual
		         , ref int count
		         , ref int uploaded)
		{
			try
			{

				InvokeOnMainThread(delegate {
                    nslbarPbarVideo.StringValue = "";
                    nslblVideoStatus.StringValue = "";
					nspnlPbarVideo.Hidden = false;
                    nspbarVideoFull.IntValue = 0;
					nspBarVideoSingle.DoubleValue = 0;
				});

				staticGlobalConst1.pbmUserObj.dtVideoUploadStart = DateTime.Now;
				// Runs before liFilesVideo is read, so the failed list, the activity count and the
				// loop below all use the list as it stands after this call.
				utilityFn.getFilesToUploadNew(false,false);

				staticGlobalConst1.liVideoUploadListFailed = staticGlobalConst1.pbmUserObj.liFilesVideo;

				if (staticGlobalConst1.pbmUserObj.liFilesVideo.Count == 0)
				{
					uploadQueued = false;
				}

				staticGlobalConst1.pbmUserObj.pbmSpecialActVideoUpload= new pbmSpecialActivity("video upload", staticGlobalConst1.pbmUserObj.liFilesVideo.Count.ToString());
				staticGlobalConst1.pbmUserObj.pbmSpecialActVideoUpload.insertStartActivity();



				foreach (pbmFiles pbmF in staticGlobalConst1.pbmUserObj.liFilesVideo)
				{

					// Same free and monthly quota rules as photos, using videoMax and
					// videoMax_monthly, checked before each file.
					if (
                           !staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
                        && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1
                        && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax
                        )
                    {
                        utilityFn.sendDataToNurture("", "Free Video Limit");
                        throw new pbmQuotaExpiredException("videoLimit");
                    }
                    else if (
                            staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
                         && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1
                         && (int)staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == (int)pbmUser.annualMonthlyType.MONTHLY
                         && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax_monthly
                        )
                    {
                        throw new pbmQuotaExpiredException("videoLimit");
                    }

                    staticGlobalConst1.stopWatchVideoUpload.Stop();

                    // A pause, or recent user activity with upload-on-idle enabled, stops the loop
                    // at this file; the end activity below is still recorded.
                    if (staticGlobalConst1.pbmUserObj.pauseVideo
                        || staticGlobalConst1.pbmUserObj.pauseUpload
					    || (staticGlobalConst1.pbmUserObj.uploadOnIdle && utilityFn.GetIdleTime() < staticGlobalConst1.constIdleTime)
					    )
					{
						break;
					}
					staticGlobalConst1.pbmUserObj.videoQueue.Clear();

					count++;
					// A single attempt: j only takes the value 1.
					for (int j = 1; j < 2; j++)
					{
						if (
							staticGlobalConst1.pbmUserObj.pauseVideo
							|| staticGlobalConst1.pbmUserObj.pauseUpload
						)
						{
							break;
						}

						try
						{
							TokenCl tc = null;

							//step: 1
							if (utilityFn.liDefaultTokenSearch(pbmF.uploadTo, tcList) != null)
							{
								tc = utilityFn.liDefaultTokenSearch(pbmF.uploadTo, tcList);
							}

							stopWaitHandleVideo = new AutoResetEvent(false);
							try
							{
								// The upload runs on its own thread, but Join below blocks until
								// it ends, so videos do not overlap.
								videoUploadThread = (new Thread(delegate()
								{
									pbmServiceTokenRelated.uploadPhoto(tc, pbmF);
								}));
								videoUploadThread.Start();
							}
							catch (Exception e2)
							{
							}
							//wait here "until video ends"
							videoUploadThread.Join();

							// Shows 100 % as soon as the thread ends, before the pass or fail
							// status is read.
							InvokeOnMainThread(delegate {
                                nslbarPbarVideo.StringValue = "100 %";
                                nslblVideoStatus.StringValue = "";
							});

							//step: 2  get status message and update in labels and progress bars

							getStatusMessageAfterLoadInfo(pbmF);

							// Failure takes the same path as photos: drop the checksum from the
							// in-progress list, show the retry text, record a failed attempt and
							// throw into the attempt catch.
							if (!pbmF.uploadStatusPassOrFail)
							{
								try
								{
									if (staticGlobalConst1.liUploadInProgressPhoto.Contains(pbmF.checksum5params))
									{
										staticGlobalConst1.liUploadInProgressPhoto.Remove(pbmF.checksum5params);
									}
								}
								catch (Exception ex)
								{
								}

								InvokeOnMainThread(delegate {
									nslbarPbarVideo.StringValue = "retrying..plz wait...";
									nslblVideoStatus.StringValue = "";
								});
								utilityFn.saveChecksumInfoRemoteForFailedAttempts("failedCount");

								throw new Exception();
							}

							uploaded++;
							staticGlobalConst1.videosUploaded++;

							sendDataToMixpanel_Video(staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed);
							// A response saying the checksum already exists on the server skips
							// this check; otherwise the quota is checked again after the upload,
							// and a reached limit throws and ends the run.
							if (!pbmF.responseString.Contains("checksum exist on server, already uploaded"))
							{
								if (
									!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
									&& staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1
									&& staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax
								)
								{
                                    utilityFn.sendDataToNurture("", "Free Video Limit");
                                    throw new pbmQuotaExpiredException("videoLimit");
								}
								else if (
									staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount
									&& staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1
									&& (int)staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == (int)pbmUser.annualMonthlyType.MONTHLY
									&& staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax_monthly
								)
								{
									throw new pbmQuotaExpiredException("videoLimit");
								}
							}

							try
							{
                                int actualCount;
                                actualCount = staticGlobalConst1.pbmUserObj.liFilesVideo.Count;

								// Uses this run's uploaded count against the full list, e.g. 2 of
								// 8 videos gives 2 / 8.0 × 100 = 25.
								int jj = Convert.ToInt16((uploaded / (actualCount * (1.00))) * 100);

								InvokeOnMainThread(delegate {

                                    nspbarVideoFull.IntValue = jj;

								});

							}
							catch (Exception ex1)
							{
							}
							break;
						}
						catch (Exception e1)
						{
							// With one attempt j is 1 here, so each failure adds to both
							// failedActual and failedGross, and a 20-second pause follows before
							// the next file.
							if (j >= 1)
							{
								failedActual++;
								utilityFn.saveChecksumInfoRemoteForFailedAttempts("actualFailedCount");
							}
                            Thread.Sleep(20000);
							failedGross++;
						}
					}//end 2 retry
					// Clears the per-file labels after each file, whether it passed or failed.
					InvokeOnMainThread(delegate {
                        nslbarPbarVideo.StringValue = "";
                        nslblVideoStatus.StringValue = "";
						nslblTimeRemVideo.StringValue = "";
					});
				}


				// Counts failed statuses over the list taken from liFilesVideo and writes Total
				// and Fail to the video activity record, e.g. Total :8 > Fail :1.
				int countFail = 0;
				foreach (pbmFiles pbmF in staticGlobalConst1.liVideoUploadListFailed)
				{
					if (!pbmF.uploadStatusPassOrFail)
					{
						countFail++;
					}
				}

				staticGlobalConst1.pbmUserObj.pbmSpecialActVideoUpload.updateEndActivity("Total :" + staticGlobalConst1.liVideoUploadListFailed.Count.ToString() + " > Fail :" + countFail.ToString(), "pass > " + staticGlobalConst1.pbmUserObj.pauseVideo.ToString());
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}

		}







	}
}
