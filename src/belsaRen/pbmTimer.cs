/*
 * Schedules recurring background work for the main window controller using System.Timers.Timer
 * instances that the constructor configures and starts. Each handler runs on a thread-pool thread
 * and reads the controller's BackgroundWorker objects and the shared staticGlobalConst1.pbmUserObj
 * state, starting a worker only when its IsBusy flag is false. The upload, token-refresh and
 * photo-info handlers stop their own timer on entry and restart it in a finally block, so each
 * waits a full interval after a run finishes before it can fire again. Exceptions are either
 * passed to utilityFn.pushExeptionDataToLogentires or discarded.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Xml.XPath;


namespace DravoTia.belsaRen
{
    /// <summary>
    /// The timers are public fields, so code outside this class can change their intervals or stop
    /// and start them.
    /// </summary>
    public class pbmTimer
    {
        private static int boolUploadIcon = 0;
        private MainWindowController frmDravotia;

        public System.Timers.Timer tmrAbortIdleThread = new System.Timers.Timer();
        public System.Timers.Timer tmrChangeAds = new System.Timers.Timer();
        public System.Timers.Timer tmrRefreshToken = new System.Timers.Timer();
        public System.Timers.Timer tmrUpdatePhotoInfo = new System.Timers.Timer();
        public System.Timers.Timer tmrUpload = new System.Timers.Timer();
        public System.Timers.Timer tmrUserActivity = new System.Timers.Timer();
        public DateTime dtFacebookRefreshUrl, dtFlickrRefreshUrl, dtFoursquareRefreshUrl, dtInstagramRefreshUrl, dtPhotobucketRefreshUrl, dtPicasaRefreshUrl, dtSmugmugRefreshUrl;

        public pbmTimer(MainWindowController frmDravotiaL)
        {
            // Intervals are in milliseconds: 30 * 60 * 1000 = 1,800,000 ms is 30 minutes, and the
            // following lines give 20 minutes, 30 minutes, 30 minutes, 10 minutes and 20 seconds
            // in turn.
            tmrUpload.Interval = 30 * 60 * 1000;
            tmrUserActivity.Interval = 20 * 60 * 1000;
            tmrChangeAds.Interval = 30 * 60 * 1000;
            tmrRefreshToken.Interval = 1000 * 60 * 30;
            tmrUpdatePhotoInfo.Interval = 1000 * 60 * 10;
            tmrAbortIdleThread.Interval = 20 * 1000;
            // AutoReset keeps its default of true, so a timer not stopped inside its handler fires
            // every interval however long the handler takes.
            tmrUpload.Elapsed += tmrUpload_Elapsed;
            tmrUserActivity.Elapsed += tmrUserActivity_Elapsed;
            tmrChangeAds.Elapsed += tmrChangeAds_Elapsed;
            tmrRefreshToken.Elapsed += tmrRefreshToken_Elapsed;
            tmrUpdatePhotoInfo.Elapsed += TmrUpdatePhotoInfo_Elapsed;
            tmrUpload.Start();
            tmrUserActivity.Start();
            tmrChangeAds.Start();
            tmrRefreshToken.Start();
            tmrUpdatePhotoInfo.Start();
            tmrAbortIdleThread.Start();

            frmDravotia = frmDravotiaL;
        }

        /// <summary>
        /// Starts bgwLoadHttpUrls only when it is idle, because RunWorkerAsync throws
        /// InvalidOperationException on a BackgroundWorker that is still busy.
        /// </summary>
        public void tmrLoadHttpUrl_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (!(frmDravotia.bgwLoadHttpUrls.IsBusy))
                {
                    frmDravotia.bgwLoadHttpUrls.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Passes the message, the full exception text and the stack trace as one ' >
                // '-joined string, together with the exception itself.
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + (ex).ToString() + " > " +
                                           (ex.StackTrace).ToString(), ex);
            }

        }

        /// <summary>
        /// Calls changeAds on every tick; any exception is discarded and the timer keeps firing
        /// every 30 minutes.
        /// </summary>
        private void tmrChangeAds_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                frmDravotia.changeAds();
            }
            catch (Exception)
            {
            }
        }

        private void tmrRefreshToken_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopping first keeps the next tick from starting while refreshes are still
                // running; the finally block restarts the 30-minute countdown.
                tmrRefreshToken.Stop();
                // Only default accounts are refreshed, matched by exact, case-sensitive
                // accountType strings; a token of any other type is skipped.
                foreach (TokenCl useToken in staticGlobalConst1.pbmUserObj.liTokens)
                {
                    try
                    {
                        if (useToken.defaultAccount == true)
                        {
                            if (useToken.accountType == "SKYDRIVE")
                            {
                                // Each refresh has its own empty catch, so one failing service
                                // does not stop the loop from reaching the remaining tokens.
                                try
                                {
                                    pbmServiceTokenRelated.refreshSkydriveAccessTokenDuringUpload(useToken);
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (useToken.accountType == "BOX")
                            {
                                try
                                {
                                    pbmServiceTokenRelated.refreshBoxAccessTokenDuringUpload(useToken);
                                }
                                catch (Exception)
                                {
                                }

                            }

                            if (useToken.accountType == "YOUTUBE")
                            {
                                try
                                {
                                    pbmServiceTokenRelated.refreshYoutubeAccessTokenDuringUpload(useToken);
                                }
                                catch (Exception)
                                {
                                }

                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        // Logs a failure for this token and moves on to the next one.
                        utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + (ex).ToString() + " > " +
                                                   (ex.StackTrace).ToString(), ex);
                    }
                }
            }

            catch (Exception ex)
            {
                // Reached when the token list itself cannot be read, for example when pbmUserObj
                // is null.
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + (ex).ToString() + " > " +
                                           (ex.StackTrace).ToString(), ex);
            }

            finally
            {
                tmrRefreshToken.Start();
            }
        }

        private void TmrUpdatePhotoInfo_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Setting Enabled to false has the same effect as Stop; the finally block turns
                // the timer back on.
                tmrUpdatePhotoInfo.Enabled = false;

                // Quota info is refreshed only while a photo, video, migrate or dedupe worker is
                // running; when all four are idle the tick does nothing.
                if ((frmDravotia.bgwUploadPhoto.IsBusy || frmDravotia.bgwUploadVideo.IsBusy ||
                     frmDravotia.bgwMigrate.IsBusy || frmDravotia.bgwDedupe.IsBusy))
                {
                    utilityFn.updatePhotoQuotaInfoOnce();
                }
            }

            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + (ex).ToString() + " > " +
                                                    (ex.StackTrace).ToString(), ex);
            }

            finally
            {
                tmrUpdatePhotoInfo.Enabled = true;
            }
        }

        private void tmrUpload_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopped for the duration of the handler so a slow check or worker start cannot
                // overlap the next 30-minute tick.
                tmrUpload.Stop();
                System.Console.WriteLine(System.DateTime.Now.ToString() + " > tmrUpload_Elapsed fired");
                // Each early return still passes through finally, so the timer restarts even when
                // nothing is started.
                if (staticGlobalConst1.pbmUserObj == null)
                {
                    return;
                }

                // If either upload worker is still running the whole tick is skipped, so on this
                // tick both workers are started or neither is.
                if ((frmDravotia.bgwUploadPhoto.IsBusy || frmDravotia.bgwUploadVideo.IsBusy))
                {
                    return;
                }

                if (staticGlobalConst1.pbmUserObj.pauseUpload == true)
                {
                    return;
                }

                // With idle-only upload off, both pause flags are cleared before starting, so the
                // workers begin with pausePhoto and pauseVideo false.
                if (staticGlobalConst1.pbmUserObj.uploadOnIdle == false)
                {
                    if (frmDravotia.bgwUploadPhoto.IsBusy == false)
                    {
                        staticGlobalConst1.pbmUserObj.pausePhoto = false;
                        frmDravotia.bgwUploadPhoto.RunWorkerAsync();
                    }

                    if (frmDravotia.bgwUploadVideo.IsBusy == false)
                    {
                        staticGlobalConst1.pbmUserObj.pauseVideo = false;
                        frmDravotia.bgwUploadVideo.RunWorkerAsync();
                    }
                }

                else
                {
                    Console.WriteLine(utilityFn.GetIdleTime().ToString() + " > " + staticGlobalConst1.constIdleTime);
                    // In idle mode both workers start only when GetIdleTime exceeds constIdleTime,
                    // and here the pause flags are left unchanged.
                    if (utilityFn.GetIdleTime() > staticGlobalConst1.constIdleTime)
                    {
                        if (frmDravotia.bgwUploadPhoto.IsBusy == false)
                        {
                            frmDravotia.bgwUploadPhoto.RunWorkerAsync();
                        }

                        if (frmDravotia.bgwUploadVideo.IsBusy == false)
                        {
                            frmDravotia.bgwUploadVideo.RunWorkerAsync();
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires((ex.Message).ToString() + " > " + (ex).ToString() + " > " +
                                           (ex.StackTrace).ToString(), ex);
            }

            finally
            {
                // Restarting here begins a fresh 30-minute countdown measured from the end of this
                // run.
                tmrUpload.Start();
            }
        }

        private void tmrUserActivity_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Records a "running" activity every 20 minutes; any failure is discarded and the
                // timer keeps firing.
                pbmActivity.insertActivity("running");
            }
            catch (Exception)
            {
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern bool DestroyIcon(IntPtr hIcon);
    }
}
