/*
 * Runs the window's long transfer jobs and the login and update handlers: migrating files,
 * uploading videos, the photo-upload and login BackgroundWorker bodies, credential storage and the
 * finished-update download. Each upload job first reloads quota info and throws
 * pbmQuotaExpiredException when a free or monthly limit is reached. It then prepares the default
 * tokens, builds its file list and handles files one at a time, checking the pause flags on
 * staticGlobalConst1.pbmUserObj between steps. Shared state lives in staticGlobalConst1 (user
 * object, failed-file lists, repeat flags) and in controller fields such as the wait handles and
 * the upload thread. Every change to AppKit controls goes through InvokeOnMainThread so the code
 * can run on worker threads. Errors are logged through utilityFn; the job bodies also pass them to
 * pbmExceptionHandler instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.Diagnostics;
using System.Timers;
using System.Net;
using System.Threading;

using System.IO;
using Dropbox.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using DravoTia.belsaRen;
using NLog;
using System.Linq;
using Mixpanel;
using System.ComponentModel;
using System.Security.Cryptography;

namespace DravoTia
{
	public partial class MainWindowController :NSWindowController
	{
        #region Migrate

        /// <summary>
        /// Migrates the pending migrate files one by one to the account matching each file's
        /// uploadTo value. Each file gets up to three attempts, with a 20-second wait after each
        /// failed attempt. It returns at once when no user is logged in. Setting pauseMigrate or
        /// pauseUpload ends the run before the next file or attempt. A reached quota throws
        /// pbmQuotaExpiredException, which the inner catch passes to pbmExceptionHandler. The value
        /// argument is not read.
        /// </summary>
        private void migratePhotoVideo(Object value)
        {
            try
            {
                if (staticGlobalConst1.pbmUserObj == null)
                {
                    return;
                }
                try
                {
                    // Refreshes pbmQuotaInfoObj so the limit checks below use current counts.
                    staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
                    // Free-account limit: a migrateMax of -1 disables the check. Otherwise, with
                    // migrateMax 50 and migrateUsed 50, the run stops before any token work; the
                    // catch below hands the exception to handleGeneralException.
                    if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1 &&
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed >=
                         staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax)
                    {
                        utilityFn.sendDataToNurture("", "Free Migrate Limit");
                        throw new pbmQuotaExpiredException("migrateLimit");
                    }
                    // Paid monthly plans are held to migrateMax_monthly instead. Annual paid plans
                    // get no check here, and a migrateMax of -1 still turns this check off.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1 &&
                        (staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.MONTHLY) &&
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed >=
                         staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax_monthly)
                    {
                        throw new pbmQuotaExpiredException("migrateLimit");
                    }

                    MixpanelClient mixpanel = new MixpanelClient("YOUR_MIXPANEL_TOKEN");
                   Dictionary<string, object> mixpanelDict = new Dictionary<string, object>();


                    // The first-upload event is sent once per user: the flag is saved to
                    // pbmIndividualSetting and set in memory, so later runs skip this block.
                    if (!staticGlobalConst1.pbmUserObj.FirstUpload)
                    {
                        mixpanelDict["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
                        mixpanel.Track("1STUPLOAD", mixpanelDict);
                        utilityFn.sendDataToNurture("", "1STUPLOAD");
                        pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstUpload = '1' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
                        staticGlobalConst1.pbmUserObj.FirstUpload = true;
                    }

                    // The MIGRATE event is tracked on every run, reusing the same dictionary with
                    // distinct_id set to the affiliate code.
                    mixpanelDict["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
                    mixpanel.Track("MIGRATE", mixpanelDict);

                    List<TokenCl> lit = null;
                    lit = staticGlobalConst1.pbmUserObj.liTokensMigrate;

                    // Only default tokens for which validationRequiredMigrate returns true are
                    // initialised, validated and have their albums loaded. A failure on one token
                    // is logged and the loop moves on to the next.
                    foreach (TokenCl tk in lit)
                    {
                        try
                        {
                            // A pause here stops the whole run before the file list is built, so
                            // no activity record is written.
                            if (staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                            {
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj == null)
                            {
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pauseUpload == true)
                            {
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                            {
                                return;
                            }
                            if (tk.defaultAccount == true && utilityFn.validationRequiredMigrate(tk, staticGlobalConst1.pbmUserObj.liFilesMigrate) == true)
                            {
                                pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tk);
                                pbmServiceTokenRelated.validateAccount(tk);
                                pbmServiceTokenRelated.loadAlbumNew(tk);
                            }
                        }
                        catch (Exception ex)
                        {
                            utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                            utilityFn.errorLogging(ex);
                        }
                    }

                    // fail counts every failed attempt, failAfter3Attempts counts files whose
                    // third attempt failed, tried counts files started, and counter counts files
                    // uploaded. counter drives the overall progress bar.
                    int fail = 0;
                    int failAfter3Attempts = 0;
                    int tried = 0;
                    int counter = 0;

                    #region "Init"
                    // Resets the migrate progress panel before the run; AppKit controls may only
                    // be changed on the main thread.
                    InvokeOnMainThread(() =>
                        {
                            nslbarPbarMigrate.StringValue = "";
                            nslblMigrateStatus.StringValue = "";
                            nspnlPbarMigrate.Hidden = false;
                            nspbarMigrateFull.IntValue = 0;
                            nspbarMigrateSingle.IntValue = 0;
                        }
                    );

                    // Builds the list of files to migrate; its Count is the denominator of the
                    // overall progress percentage.
                    staticGlobalConst1.pbmUserObj.liFilesMigrate = utilityFn.getFilesToUploadMigrate();

                    getMigrateStatusMessage(true);
                    // liMigrateUploadListFailed refers to the same list object, not a copy. After
                    // the loop it therefore holds every file with its final uploadStatusPassOrFail
                    // and is used to count failures.
                    staticGlobalConst1.liMigrateUploadListFailed = staticGlobalConst1.pbmUserObj.liFilesMigrate;
                    staticGlobalConst1.pbmUserObj.dtMigrateUploadStart = DateTime.Now;
                    var count = staticGlobalConst1.pbmUserObj.liFilesMigrate.Count;



                    // Opens an activity record with the file count. updateEndActivity below closes
                    // it with totals, but only when the loop ends normally, not when a quota
                    // exception is thrown.
                    staticGlobalConst1.pbmUserObj.pbmSpecialActMigrate = new pbmSpecialActivity("migrate", staticGlobalConst1.pbmUserObj.liFilesMigrate.Count.ToString());
                    staticGlobalConst1.pbmUserObj.pbmSpecialActMigrate.insertStartActivity();

                    #endregion

                    foreach (pbmFiles pbmF in staticGlobalConst1.pbmUserObj.liFilesMigrate)
                    {
                        pbmF.isMigrate = true;
                        if (staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                        {
                            break;
                        }

                        // Quota is rechecked before each file with the same free and monthly rules
                        // as at the start. A limit reached mid-run stops the remaining files and
                        // skips the end-of-activity update.
                        if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1 &&
                           staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed >=
                            staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax)
                        {
                            utilityFn.sendDataToNurture("", "Free Migrate Limit");
                            throw new pbmQuotaExpiredException("migrateLimit");
                        }
                        if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1 &&
                            (staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.MONTHLY) &&
                            staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed
                            >=
                            staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax_monthly)
                        {
                            throw new pbmQuotaExpiredException("migrateLimit");
                        }

                        staticGlobalConst1.stopWatchMigrateUpload.Stop();
                        if (staticGlobalConst1.pbmUserObj.pauseUpload == true || staticGlobalConst1.pbmUserObj.pauseMigrate == true)
                        {
                            break;
                        }
                        // migrateQueue is emptied before each file, and tried counts the file
                        // before any attempt is made.
                        staticGlobalConst1.pbmUserObj.migrateQueue.Clear();
                        getMigrateStatusMessage(false);
                        tried++;
                        // Up to three attempts: trycount rises only in the catch, so success
                        // leaves through break on attempt 1, 2 or 3. A third failure sets trycount
                        // to 4 and ends the loop, and a pause leaves before another attempt
                        // starts.
                        for (int trycount = 1; trycount < 4; )
                        {
                            if (staticGlobalConst1.pbmUserObj.pauseMigrate == true || staticGlobalConst1.pbmUserObj.pauseUpload == true)
                            {
                                break;
                            }
                            // A new unsignalled AutoResetEvent is created for each attempt, so a
                            // Set on an earlier instance cannot affect this one.
                            stopWaitHandleMigrate = new AutoResetEvent(false);
                            try
                            {
                                TokenCl tc = null;
                                // tc stays null when no default token in lit matches the file's
                                // uploadTo value; the upload is still started with that null
                                // token.
                                if (utilityFn.liDefaultTokenSearch(pbmF.uploadTo, lit) != null)
                                {
                                    tc = utilityFn.liDefaultTokenSearch(pbmF.uploadTo, lit);
                                }

                                #region Upload
                                try
                                {
                                    // The upload runs on its own thread but is joined at once, so
                                    // files are still handled one at a time. migrateUploadThread
                                    // keeps a reference to the running thread on the controller.
                                    migrateUploadThread = new Thread(() =>
                                    {
                                        pbmServiceTokenRelated.uploadPhoto(tc, pbmF);
                                    });
                                    migrateUploadThread.Start();
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.ToString());
                                }
                                migrateUploadThread.Join();
                                #endregion Upload
                                InvokeOnMainThread(() =>
                                {
                                    nspbarMigrateSingle.IntValue = 100;
                                    nslblMigrateStatus.StringValue = "";
                                });
                                // Refreshes the status text; uploadStatusPassOrFail then decides
                                // whether this attempt passed.
                                getStatusMessageAfterLoadInfo(pbmF);
                                // A failed upload is turned into an exception so it follows the
                                // same retry path as a thrown error. Before that, the file's
                                // checksum5params entry is removed from liUploadInProgressPhoto,
                                // the UI shows a retry message and a failed attempt is recorded.
                                if (pbmF.uploadStatusPassOrFail == false)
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
                                        Console.WriteLine(ex);
                                    }
                                    InvokeOnMainThread(() =>
                                    {
                                        nslbarPbarMigrate.StringValue = "retrying..plz wait...";
                                        nspbarMigrateSingle.IntValue = 0;
                                        nslblMigrateStatus.StringValue = "";
                                    });
                                    utilityFn.saveChecksumInfoRemoteForFailedAttempts("failedCount");
                                    throw new Exception();
                                }

                                counter++;
                                try
                                {
                                    // Overall progress as a percentage of the whole list: 3 of 12
                                    // files gives 25, and 1 of 3 gives 33.33, which
                                    // Convert.ToInt16 rounds to 33. Multiplying the count by 1.0
                                    // forces floating-point division. Errors here are ignored so a
                                    // progress problem never fails the upload.
                                    Int16 bvl = Convert.ToInt16(((counter) / ((staticGlobalConst1.pbmUserObj.liFilesMigrate.Count) * 1.0)) * 100);

                                    InvokeOnMainThread(() =>
                                    {
                                        try
                                        {
                                            nspbarMigrateFull.IntValue = bvl;
                                        }
                                        catch { }
                                    });
                                }
                                catch (Exception eex)
                                {
                                }

                                break;
                            }
                            catch (Exception ex)
                            {
                                // On the third failed attempt the file is counted as finally
                                // failed and reported as actualFailedCount. Every failure, the
                                // last included, then waits 20 seconds before the next attempt or
                                // file.
                                if (trycount >= 3)
                                {
                                    failAfter3Attempts++;
                                    utilityFn.saveChecksumInfoRemoteForFailedAttempts("actualFailedCount");
                                }
                                Thread.Sleep(20000);
                                trycount = trycount + 1;
                                fail++;
                            }


                            // Reached only after a failed attempt, because success breaks out
                            // first. It clears the per-file labels, the single-file bar and the
                            // time-remaining text before the retry.
                            InvokeOnMainThread(() =>
                            {
                                nslbarPbarMigrate.StringValue = "";
                                nslblMigrateStatus.StringValue = "";
                                nspbarMigrateSingle.IntValue = 0;
                                nslblTimeRemMigrate.StringValue = "";
                                
                            });
                        }
                    }
                    // Counts files whose uploadStatusPassOrFail is false; 10 files with 2 failures
                    // gives "Total :10 > Fail :2". Files left unprocessed by a pause are counted
                    // by whatever status they already carry.
                    int watchCount = 0;
                    foreach (pbmFiles pbm in staticGlobalConst1.liMigrateUploadListFailed)
                    {
                        if (pbm.uploadStatusPassOrFail == false)
                            watchCount++;
                    }
                    // The second value records whether the run ended through a pause, as "pass >
                    // True" or "pass > False".
                    staticGlobalConst1.pbmUserObj.pbmSpecialActMigrate.updateEndActivity("Total :" + staticGlobalConst1.liMigrateUploadListFailed.Count.ToString() + " > Fail :" + watchCount.ToString(), "pass > " + staticGlobalConst1.pbmUserObj.pauseMigrate.ToString());
                }
                catch (Exception exc)
                {
                    // Handles pbmQuotaExpiredException from the limit checks and any other error
                    // from the run, logging it first and then passing it to the general handler.
                    utilityFn.pushExeptionDataToLogentires(exc.Message.ToString() + " > " + exc.ToString() + " > " + exc.StackTrace.ToString());
                    utilityFn.errorLogging(exc);

                    pbmExceptionHandler.handleGeneralException(exc);
                }
                finally
                {

                    try
                    {
                        // Refreshes the migrate status however the run ended. Errors are swallowed
                        // so they never reach the outer catch.
                        getMigrateStatusMessage(true);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }

        #endregion "Migrate"

        #region Video

        /// <summary>
        /// Uploads pending videos. It refreshes quota, reports current video usage, enforces the
        /// video limits, builds the video list, prepares default tokens and runs upload passes
        /// through actualUploadPartVideo. After each pass, if uploadAgainRequiredVideo is set, it
        /// waits 30 seconds, resets its counters and runs another pass, until the flag is clear or
        /// a pause flag is on. The value argument is not read.
        /// </summary>
        private void uploadVideo(Object value)
        {
            try
            {
                // firstRun is passed by ref so actualUploadPartVideo can carry its value across
                // repeated passes.
                bool firstRun = true;
                if (staticGlobalConst1.pbmUserObj == null)
                {
                    return;
                }
                try
                {
                    staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

                    // videoUsed is cast to int and sent before the limit checks, so usage is
                    // reported even when the limit is already reached.
                    sendDataToMixpanel_Video((int)staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed);
                    // Same rules as for migration: a videoMax of -1 disables both checks, free
                    // accounts stop at videoMax, and paid monthly plans stop at videoMax_monthly.
                    if (!staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1 &&
                       (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed) >=
                          staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax)
                    {
                        utilityFn.sendDataToNurture("", "Free Video Limit");
                        throw new pbmQuotaExpiredException("videoLimit");
                    }
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax != -1 && (staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.MONTHLY) &&
                        staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed
                         >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax_monthly)
                    {
                        throw new pbmQuotaExpiredException("videoLimit");
                    }

                    // Runs the general file listing with both flags false; getFileToUploadVideo
                    // then fills liFilesVideo. Its items are copied into a new liFilesVideoTemp
                    // list, and the pbmFiles objects themselves are shared between the two lists.
                    utilityFn.getFilesToUploadNew(false, false);
                    liFilesVideoTemp = new List<pbmFiles>();


                    getFileToUploadVideo();


                    foreach (pbmFiles pbmF in staticGlobalConst1.pbmUserObj.liFilesVideo)
                    {
                        liFilesVideoTemp.Add(pbmF);
                    }

                    List<TokenCl> lit = null;
                    lit = staticGlobalConst1.pbmUserObj.liTokensVideo;
                    InvokeOnMainThread(() =>
                       {
                           nslblVideoStatusLine1.StringValue = "Initializing accounts.. plz wait.. it may take few minutes...";
                       });
                    // Token setup as in the migrate job, but using validationRequired with false
                    // as its first argument. Errors for a token are swallowed, while a pause or a
                    // missing user returns before any upload.
                    foreach (TokenCl tk in lit)
                    {
                        try
                        {
                            if (staticGlobalConst1.pbmUserObj == null)
                            {
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pauseUpload == true)
                            {
                                return;
                            }

                            if (staticGlobalConst1.pbmUserObj.pauseVideo == true)
                            {
                                return;
                            }
                            if (tk.defaultAccount == true && utilityFn.validationRequired(false, tk, staticGlobalConst1.pbmUserObj.liFilesVideo) == true)
                            {
                                pbmServiceTokenRelated.initializeTokenReqBeforeValidateEtc(tk);
                                pbmServiceTokenRelated.validateAccount(tk);
                                pbmServiceTokenRelated.loadAlbumNew(tk);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }




                    MixpanelClient mixpanel = new MixpanelClient("YOUR_MIXPANEL_TOKEN");
                    Dictionary<string, object> mixpanelDict = new Dictionary<string, object>();

                    if (!staticGlobalConst1.pbmUserObj.FirstUpload)
                    {
                        mixpanelDict["distinct_id"] = staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
                        mixpanel.Track("1STUPLOAD", mixpanelDict);
                        utilityFn.sendDataToNurture("", "1STUPLOAD");
                        pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstUpload = '1' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
                        staticGlobalConst1.pbmUserObj.FirstUpload = true;
                    }

                    // Counters are passed by ref into each pass and updated in place.
                    // videosUploaded is reset once per job, not per pass.
                    int fail = 0;
                    int failAfter3Attempts = 0;
                    int tried = 0;
                    int counter = 0;
                    int uploaded = 0;
                    staticGlobalConst1.videosUploaded = 0;


                    do
                    {

                        // The pause check comes first, so a pause set during the 30-second wait
                        // stops the job before another pass.
                        if (staticGlobalConst1.pbmUserObj.pauseUpload == true || staticGlobalConst1.pbmUserObj.pauseVideo == true)
                        {
                            break;
                        }
                        actualUploadPartVideo(ref firstRun, lit, ref fail, ref tried, ref failAfter3Attempts, ref counter, ref uploaded);

                        if (staticGlobalConst1.uploadAgainRequiredVideo)
                        {
                            // Waits 30 seconds before repeating, then zeroes the counters so the
                            // next pass counts afresh.
                            Thread.Sleep(30000);

                            fail = 0;
                            tried = 0;
                            failAfter3Attempts = 0;
                            counter = 0;
                            uploaded = 0;

                        }
                    }
                    while (staticGlobalConst1.uploadAgainRequiredVideo);

                }
                catch (Exception exc)
                {
                    utilityFn.pushExeptionDataToLogentires(exc.Message.ToString() + " > " + exc.ToString() + " > " + exc.StackTrace.ToString());
                    utilityFn.errorLogging(exc);

                    pbmExceptionHandler.handleGeneralException(exc);
                }
                finally
                {

                    try
                    {
                        // Refreshes the video status with (true, false) however the job ended,
                        // ignoring any error from the refresh.
                        getVideoStatusMessage(true, false);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }

        #endregion Video

        #region Photo
        /// <summary>
        /// BackgroundWorker body for photo upload. It builds the upload list, locks the photo UI
        /// and starts uploadPhoto with the worker's argument. It then blocks until
        /// stopWaitHandlePhotoThreaded is signalled, so RunWorkerCompleted fires only after that
        /// signal.
        /// </summary>
        void bgwUploadPhoto_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                loadHashSet();
                closeNetErrorForm("photoLimit");

                Console.WriteLine(DateTime.Now.ToString() + " > bgwUploadPhoto_DoWork fired");
                // The failed list is cleared with ?. because it may still be null before the first
                // run.
                staticGlobalConst1.liPhotoUploadListFailed?.Clear();
                staticGlobalConst1.updateMessageForActivity("Getting list of files for upload.");
                utilityFn.getFilesToUploadNew(true, true);

                // The empty loop waits, without sleeping, until utilityFn.bgwGetFilesToUpload is
                // no longer busy, so the file list is ready before uploading starts.
                do
                {

                } while (utilityFn.bgwGetFilesToUpload.IsBusy);

                InvokeOnMainThread(() =>
                {
                    nspbUploadPhoto.Hidden = true;
                    nspbPausePhoto.Hidden = false;
                });

                // Disables the photo source buttons and locks each folder view in
                // arlistFoldersPhoto; RunWorkerCompleted reverses both.
                InvokeOnMainThread(() =>
                {
                    iphotobtn.Enabled = false;
                    photobtn.Enabled = false;
                    btnPhotosLib.Enabled = false;
                    var views = nsflpContainer_photo.Subviews;

                    foreach (var view in arlistFoldersPhoto)
                    {
                        ((TempOneNSfolderUcController)view).lockControl();
                    }
                });
                // The handle is created before uploadPhoto is called so a signal given during or
                // after that call is not lost. An AutoResetEvent stays signalled until WaitOne
                // consumes it.
                stopWaitHandlePhotoThreaded = new AutoResetEvent(false);
                uploadPhoto(e.Argument);
                stopWaitHandlePhotoThreaded.WaitOne();
            }
            catch (Exception ex)
            {
                pbmExceptionHandler.handleGeneralException(ex);
            }
        }

        /// <summary>
        /// Restores the photo UI after the worker ends and refreshes status and quota. If
        /// uploadAgainRequiredPhoto is set, the flag is cleared before pbUpload_Click starts a new
        /// run, so a flag set once leads to one restart.
        /// </summary>
        void bgwUploadPhoto_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    nspbUploadPhoto.Hidden = false;
                    nspbPausePhoto.Hidden = true;
                    nslblTimeRemPhoto.StringValue = "";
                });
                // pausePhoto is reset to false whenever a run ends, whether it was paused or
                // finished.
                staticGlobalConst1.pbmUserObj.pausePhoto = false;

                InvokeOnMainThread(() =>
                {
                    nspnlPbarPhoto.Hidden = true;
                });

                InvokeOnMainThread(() =>
                {
                    iphotobtn.Enabled = true;
                    photobtn.Enabled = true;
                    btnPhotosLib.Enabled = true;
                    foreach (var view in arlistFoldersPhoto)
                    {
                        ((TempOneNSfolderUcController)view).ublockControl();
                    }
                });


                loadHashSet();
                getPhotoStatusMessage(true, true);
                utilityFn.updatePhotoQuotaInfoOnce();
                if (staticGlobalConst1.uploadAgainRequiredPhoto)
                {
                    staticGlobalConst1.uploadAgainRequiredPhoto = false;
                    pbUpload_Click(null, null);
                }
            }
            catch (Exception exc)
            {
                utilityFn.pushExeptionDataToLogentires(exc.Message.ToString() + " > " + exc.ToString() + " > " + exc.StackTrace.ToString());
                utilityFn.errorLogging(exc);
            }
            finally
            {
                try
                {
                    // Refreshes the status again even when the try block failed part way through.
                    getPhotoStatusMessage(true, true);
                }
                catch (Exception ex)
                {

                }
            }
        }

        #endregion Photo
        #region GeneralFunctions
        /// <summary>
        /// Writes the photo status label on the main thread and logs any failure to dispatch.
        /// </summary>
        void updateLblPhotoStatus(string message)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    nslblPhotoStatus.StringValue = message;
                });
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }

        /// <summary>
        /// Same as updateLblPhotoStatus for the video label, but exceptions are dropped without
        /// logging; updateLblMigrateStatus below behaves the same for the migrate label.
        /// </summary>
        void updateLblVideoStatus(string message)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    nslblVideoStatus.StringValue = message;
                });
            }
            catch (Exception ex)
            {

            }
        }
        void updateLblMigrateStatus(string message)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    nslblMigrateStatus.StringValue = message;
                });
            }
            catch (Exception ex)
            {

            }
        }

        #endregion GeneralFunctions
        #region Login Function
        /// <summary>
        /// Loads saved credentials from pbmSetting row 1 and decrypts the password when one is
        /// stored. It fills the login fields and ticks Remember when a login id exists. It returns
        /// {loginId, password}, or null when the read or decryption fails, for example when row 1
        /// is missing.
        /// </summary>
        string[] retrieveLoginInfo()
        {
            try
            {
                DataSet ds = pbmSqliteHelper.readerQuery("select loginId, loginPwd FROM pbmSetting WHERE pbmSettingId=1");
                string[] a = { ds.Tables[0].Rows[0]["loginId"].ToString(), ds.Tables[0].Rows[0]["loginPwd"].ToString() };
                // An empty stored password stays empty. Otherwise the value is Base64 text of a
                // ProtectedData blob scoped to the current user, reversed here the same way
                // savePassword built it.
                if (a[1] != "")
                    a[1] = System.Text.Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(a[1]), null, DataProtectionScope.CurrentUser));
                InvokeOnMainThread(() =>
                   {
                       nstxtbxEmail.StringValue = a[0];
                       nstxtbxPwd.StringValue = a[1];
                       if (a[0] != "")
                           nsUi_chkbxRemember.State = NSCellStateValue.On;
                   });
                return a;
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
            return null;
        }

        /// <summary>
        /// Stores the login id and an encrypted password in pbmSetting row 1, turning null inputs
        /// into empty strings. savePassword("", "") is used to forget credentials, and the stored
        /// password then loads back as empty.
        /// </summary>
        void savePassword(string userid, string pwd)
        {
            try
            {
                // Single quotes are doubled for the SQL literal, so O'Neil becomes O''Neil. The
                // password needs no escaping because Base64 text never contains a quote.
                string safeUserid = (userid ?? "").Replace("'", "''");
                string safePwd = Convert.ToBase64String(ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(pwd ?? ""), null, DataProtectionScope.CurrentUser));
                pbmSqliteHelper.insertDeleteUpdateQuery("update pbmSetting set loginId ='" + safeUserid + "' , loginPwd ='" + safePwd + "' WHERE pbmSettingId=1");
            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }


        /// <summary>
        /// Login worker; e.Argument must be a string array of {email, password}. A SUCCESS reply
        /// with empty data means wrong credentials, and data with exactly 16 properties logs the
        /// user in. Any other status falls back to the legacy check, and a legacy account is
        /// registered with the same credentials and then logged in.
        /// </summary>
        private void bgwLogin_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    nspbLoginBusy.Hidden = false;
                });
                String[] uc = (String[])e.Argument;

                string ret = pbmWebServiceNew.authenticateUser(uc[0], uc[1]);
                if (ret != "")
                {
                    JObject o = JObject.Parse(ret);
                    try
                    {
                        if (o["status"].ToString().ToUpper() == "SUCCESS")
                        {

                           

                            closeNetErrorForm("");

                            // Count() on the data object counts its properties, so only an empty
                            // object or one with exactly 16 properties is handled; other counts do
                            // nothing.
                            if (o["data"].Count() == 0)
                            {
                                loginInvalidLoginPwd();

                            }

                            else if (o["data"].Count() == 16)
                            {
                                NSCellStateValue uirmsc = NSCellStateValue.Off;
                                string uirpwdn = "";
                                // InvokeOnMainThread waits for the block to run, so uirmsc and
                                // uirpwdn hold the checkbox state and trimmed password text when
                                // they are read below.
                                InvokeOnMainThread(() =>
                                {
                                    uirmsc = nsUi_chkbxRemember.State;
                                    uirpwdn = nstxtbxPwd.StringValue.Trim();
                                });
                                // The credentials saved are the ones submitted in uc. pwddb,
                                // passed to loginSuccess, is the trimmed password field text, or
                                // empty when Remember is off.
                                if (uirmsc == NSCellStateValue.On)
                                {
                                    savePassword(uc[0], uc[1]);
                                }
                                else
                                {
                                    savePassword("", "");
                                }

                                string pwddb = uirmsc == NSCellStateValue.On ? uirpwdn : "";
                                // All eleven values come from the data object. A missing key makes
                                // the indexer return null and ToString throw, which the catch
                                // below logs.
                                loginSuccess(Convert.ToInt32(o["data"]["id"].ToString()), o["data"]["email"].ToString(), o["data"]["user_hash"].ToString(), pwddb, o["data"]["pic_upload_count"].ToString(), o["data"]["vid_upload_count"].ToString(), o["data"]["last_login"].ToString(), o["data"]["created_at"].ToString(), o["data"]["installed_version"].ToString(), o["data"]["migrate_count"].ToString(), o["data"]["dedupe_count"].ToString());


                            }
                        }
                        else
                        {
                            // Fallback for accounts known only to the legacy service. A SUCCESS
                            // with non-empty data registers the same credentials; if that reply
                            // has more than one property and reports SUCCESS, the login is
                            // repeated and handled as above.
                            JObject op = JObject.Parse(pbmWebServiceNew.authenticateUserOLD(uc[0], uc[1]));
                            if (op["status"].ToString().ToUpper() == "SUCCESS")
                            {
                                if (op["data"].Count() > 0)
                                {
                                    JObject ot = JObject.Parse(pbmWebServiceNew.register(uc[0], uc[1]));
                                    if (ot.Count > 1)
                                    {
                                        if (ot["status"].ToString().ToUpper() == "SUCCESS")
                                        {
                                            ret = pbmWebServiceNew.authenticateUser(uc[0], uc[1]);
                                            o = JObject.Parse(ret);

                                            NSCellStateValue uirmsc = NSCellStateValue.Off;
                                            string uirpwdn = "";
                                            InvokeOnMainThread(() =>
                                            {
                                                uirmsc = nsUi_chkbxRemember.State;
                                                uirpwdn = nstxtbxPwd.StringValue.Trim();
                                            });
                                            if (uirmsc == NSCellStateValue.On)
                                            {
                                                savePassword(uc[0], uc[1]);
                                            }
                                            else
                                            {
                                                savePassword("", "");
                                            }

                                            string pwddb = uirmsc == NSCellStateValue.On ? uirpwdn : "";
                                        loginSuccess(Convert.ToInt32(o["data"]["id"].ToString()), o["data"]["email"].ToString(), o["data"]["user_hash"].ToString(), pwddb, o["data"]["pic_upload_count"].ToString(), o["data"]["vid_upload_count"].ToString(), o["data"]["last_login"].ToString(), o["data"]["created_at"].ToString(), o["data"]["installed_version"].ToString(), o["data"]["migrate_count"].ToString(), o["data"]["dedupe_count"].ToString());

                                        }
                                    }
                                }
                                else
                                {
                                    // A legacy SUCCESS with empty data is logged at Fatal level
                                    // with the email and external IP; this method shows the user
                                    // no message in that case.
                                    SignInlogger.Fatal("Login Failure Mac : " + uc[0].ToString() + " : " + pbmActivity.externalIP.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while handling the reply are logged locally and also sent through
                        // sendErrorIntoDB with the current pbmUserObj email.
                        utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                        pbmWebServiceNew.sendErrorIntoDB(staticGlobalConst1.pbmUserObj.pbmLoginEmail, ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());

                        utilityFn.errorLogging(ex);
                    }
                }
                else
                {
                    // An empty reply from authenticateUser is treated as a server problem and
                    // shown in a modal alert.
                    InvokeOnMainThread(() =>
                    {
                        var UiErr = NSAlert.WithMessage("We are experiencing a problem with the server. Please try again after a few minutes. If the problem persists, please email us at support@photobackup.example and we will assist right away", "OK", "", "", string.Empty);
                        UiErr.RunModal();
                    });
                }



            }
            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
            }
        }


        #endregion LoginFunctions
        #region Update
        /// <summary>
        /// Runs when the update package download ends. After the user confirms the alert, the
        /// package in the temp folder is opened with its default application and this app
        /// terminates.
        /// </summary>
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                InvokeOnMainThread(() =>
                    {
                        var UiErr = NSAlert.WithMessage("DravoTia latest Update download complete. Click 'OK' to install the update", "OK", "", "", string.Empty);
                        UiErr.RunModal();
                        // Path.GetTempPath returns the folder with a trailing separator, so plain
                        // concatenation forms the full path; the download must be saved under this
                        // same file name.
                        NSWorkspace.SharedWorkspace.OpenFile(System.IO.Path.GetTempPath() + "DravoTia.pkg");
                        NSApplication.SharedApplication.Terminate(this);
                    });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Download progress is written only to the console, using the percentage from
        /// DownloadProgressChangedEventArgs.
        /// </summary>
        void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Console.WriteLine("Download Percentage" + e.ProgressPercentage);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion Update
        #region Git Login Functions
        /// <summary>
        /// Shows a modal alert on the main thread saying the photo storage quota is used up; any
        /// exception is ignored.
        /// </summary>
        public void showGPErrorMsg()
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    var UiErr = NSAlert.WithMessage("You have exhausted your Google Photos storage quota. Please recover/buy storage and try again.", "OK", "", "", "");
                    UiErr.RunModal();
                });

            }

            catch (Exception ex)
            {
            }
        }

        #endregion GitFunctions
        #region  Register

        private void bgwRegister_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        #endregion
    }
}
