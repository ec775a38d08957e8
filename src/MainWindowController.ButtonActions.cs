/*
 * Handles the main window's button and menu actions: switching tabs, picking folders, starting and
 * pausing the photo, video, dedupe and migrate background workers, and logging in, registering and
 * resetting the password. The handlers share state through staticGlobalConst1 and its pbmUserObj.
 * Start handlers clear a pause flag, then check the upload schedule, the idle-upload setting and
 * the global pause flag in that order before starting a worker. Pause handlers only set a flag
 * that the running worker is expected to read later. Folder choices arrive through NSOpenPanel
 * sheet callbacks, which run after the handler has returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		#region "Event Handling Functions"

		/// <summary>
		/// Lets the user choose the local save folder, then stores it in staticGlobalConst1, in
		/// pbmUserObj, in the on-screen label and in the pbmIndividualSetting row for the logged-in
		/// user. Nothing changes unless the user confirms a non-root directory that exists.
		/// </summary>
		[Action ("lblChangePath:")]
		private void lblChangePath(NSObject sender)
		{
            try
            {
                String strcomputersavepath = "";

                // The save path cannot change while any photo upload, video upload or migration
                // worker is busy, because those workers may be using it.
                if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
                {
                    NSAlert okAlert1 = NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.", "OK", "", "", string.Empty);
                    okAlert1.RunModal();
                    return;
                }

                // Only folders can be chosen. Multiple selection is not turned on, so Filenames
                // holds at most one entry.
                NSOpenPanel openPanel = new NSOpenPanel()
                {
                    CanChooseDirectories = true,
                    CanChooseFiles = false,
                };

                // BeginSheet returns at once, and the delegate runs later with the panel's
                // response. The surrounding try/catch does not wrap this callback.
                openPanel.BeginSheet(Window, delegate(nint result)
                {
                    if (result == 1)
                    {
                        // The loop keeps the last entry. With single selection that is the one
                        // folder picked, and the closure variable strcomputersavepath carries it
                        // out of the loop.
                        foreach (String url1 in openPanel.Filenames)
                        {
                            Console.WriteLine("Selected file===>" + url1);
                            strcomputersavepath = url1.ToString();
                        }
                        // An empty path means the panel returned no filename, so nothing is saved.
                        if (strcomputersavepath == "")
                        {
                            return;
                        }
                        // Takes the text after the last separator. For "/" the index is 0 and
                        // Substring(1) is "", so the root is refused. For "/Users/x/Pictures" the
                        // result is "Pictures" and the check passes.
                        if (strcomputersavepath.Substring(strcomputersavepath.LastIndexOf(Path.DirectorySeparatorChar) + 1) == "")
                        {
                            NSAlert.WithMessage("Sorry you cannot select a ROOT directory to associate with DravoTia.", "OK", "", null, string.Empty).RunModal();
                            return;
                        }
                        // Rechecks on disk that the chosen path is an existing directory before
                        // anything is stored.
                        if (!new DirectoryInfo(strcomputersavepath).Exists)
                        {
                            NSAlert.WithMessage("The path you selected is not valid. Try again.", "OK", "", null, string.Empty).RunModal();
                            return;
                        }
                        // The global copy, the label, the database row and pbmUserObj are all
                        // updated here so they agree. The global is written first because the
                        // query and the pbmUserObj copy both read it.
                        staticGlobalConst1.myComputerSavePath = strcomputersavepath;
                        lblMycomputerSavePath.StringValue = strcomputersavepath;
                        // Single quotes are doubled so they can sit inside the SQL string literal,
                        // for example "o'n" becomes "o''n". The row is chosen by the current
                        // pbmLoginId.
                        pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET myComputerSavePath = '" + staticGlobalConst1.myComputerSavePath.Replace("'", "''") + "' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
                        staticGlobalConst1.pbmUserObj.myComputerSavePath = staticGlobalConst1.myComputerSavePath;

                    }
                });
            }
            catch (Exception e)
            {
                // Same error path as the other handlers: the message, full text and stack trace go
                // to the remote log, then errorLogging records the exception locally.
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Shows the migrate panel and marks the migrate button as the active tab with its "-act"
		/// image, while every other tab button gets its plain image.
		/// </summary>
		[Action ("MigrateAction:")]
		private void MigrateAction(NSObject sender)
		{
			// makeInvisible hides the panels first, so only the panel passed to makeVisible stays
			// shown.
			this.makeInvisible (); this.makeVisible (this.flpMigrate);
			this.btnPhoto.Image = NSImage.ImageNamed("photoP.png");
			this.btnVideo.Image = NSImage.ImageNamed("videoP.png");
			this.btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
			this.btnMigrate.Image = NSImage.ImageNamed("migrate-actP.png");
			this.btnSettings.Image = NSImage.ImageNamed("settingP.png");
			this.btnAccount.Image = NSImage.ImageNamed("accountP.png");
		}

		/// <summary>
		/// Opens the MigrateManFrmController window as an application-modal session and stays in
		/// this method until that window stops running or the session stops returning Continues.
		/// </summary>
		[Action ("MigrateManAction:")]
		private void MigrateManAction(NSObject sender)
		{
            try {
                belsaRen.pbmActivity.insertActivity("MIGRATEMAN REQUESTED MAC");
                nint session;
                NSRunResponse rr;

                // The form receives this controller, so it can call back into the main window
                // while it is open.
                MigrateManFrmController migrateManFrm = new MigrateManFrmController(this);
                session = NSApplication.SharedApplication.BeginModalSession(migrateManFrm.Window);
                rr = NSRunResponse.Continues;

                // Each pass runs one step of the modal session and pumps the current run loop. The
                // loop ends when the form clears Running or RunModalSession returns anything other
                // than Continues.
                while (migrateManFrm.Running && rr == NSRunResponse.Continues)
                {
                    rr = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession(session);
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
                }
                // EndModalSession must pair with BeginModalSession, so it runs after the loop ends
                // either way.
                NSApplication.SharedApplication.EndModalSession(session);
            }
            catch(Exception e1){
                Console.WriteLine(e1.ToString());
            }
        }

		/// <summary>
		/// Adds each folder picked in the panel as a photo folder through
		/// addPHotoVideoFolderThroughRightClick (true selects photo) and records an activity for
		/// each one.
		/// </summary>
		[Action ("nsML_pbAddFolder_photo:")]
		private void nsML_pbAddFolder_photo(NSObject sender)
		{
            try
            {
                // Folders cannot be added while the photo worker is busy, which keeps the folder
                // set unchanged during an upload pass.
                if (bgwUploadPhoto.IsBusy)
                {
                    NSAlert.WithMessage("Photo upload is in progress.. please wait...", "OK", "", "", string.Empty).RunModal();
                    return;
                }
                NSOpenPanel openPanel = new NSOpenPanel()
                {
                    CanChooseDirectories = true,
                    CanChooseFiles = false,
                };

                // Result 1 is the panel's OK response. Cancel gives another value and nothing is
                // added.
                openPanel.BeginSheet(Window, delegate(nint result)
                {
                    if (result == 1)
                    {
                        foreach (String url1 in openPanel.Filenames)
                        {
                            Console.WriteLine("Selected file===>" + url1);
                            // The second argument picks the media type: true here for photos,
                            // false in the video handler.
                            addPHotoVideoFolderThroughRightClick(url1.ToString(), true);
                            DravoTia.belsaRen.pbmActivity.insertActivity("photo folder added");
                        }
                    }
                });

            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Opens the source-accounts window as a modal session, using the same session loop as
		/// MigrateManAction, but refuses while the migrate worker is busy.
		/// </summary>
		[Action ("nspbAddAccount_photo_Click:")]
		private void nspbAddAccount_photo_Click(NSObject sender)
		{
            try {
                // Source accounts cannot be edited while a migration is running.
                if(bgwMigrate.IsBusy)
                {
                    NSAlert.WithMessage("Migration is in progress.. please wait...", "OK", "", "", string.Empty).RunModal();
                    return;
                }
                nint session;
                NSRunResponse rr;

                // The controller receives this window, and its Running flag is what ends the loop
                // below.
                NS_SourceAccountsController sourceAccountsController = new NS_SourceAccountsController(this);
                session = NSApplication.SharedApplication.BeginModalSession(sourceAccountsController.Window);
                rr = NSRunResponse.Continues;

                while (sourceAccountsController.Running && rr == NSRunResponse.Continues)
                {
                    rr = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession(session);
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
                }
                NSApplication.SharedApplication.EndModalSession(session);
            }
            catch (Exception e1) {
                utilityFn.pushExeptionDataToLogentires(e1.Message.ToString() + " > " + e1.ToString() + " > " + e1.StackTrace.ToString());
                utilityFn.errorLogging(e1);
            }
        }
        
		/// <summary>
		/// Video version of the add-folder handler. It refuses while the video worker is busy and
		/// passes false as the media flag.
		/// </summary>
		[Action ("nspbAddFolder_video_Click:")]
		private void nspbAddFolder_video_Click(NSObject sender)
		{
            try
            {
                // Folders cannot be added while the video worker is busy.
                if (bgwUploadVideo.IsBusy)
                {
                    NSAlert.WithMessage("Video upload is in progress.. please wait...", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                NSOpenPanel openPanel = new NSOpenPanel()
                {
                    CanChooseDirectories = true,
                    CanChooseFiles = false,
                };

                openPanel.BeginSheet(Window, delegate(nint result)
                {
                    if (result == 1)
                    {
                        foreach (String url1 in openPanel.Filenames)
                        {
                            Console.WriteLine("Selected file===>" + url1);
                            // false marks the folder as a video folder for
                            // addPHotoVideoFolderThroughRightClick.
                            addPHotoVideoFolderThroughRightClick(url1, false);
                            DravoTia.belsaRen.pbmActivity.insertActivity("video folder added");
                        }
                    }
                });
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Starts the dedupe worker after clearing pauseDedupe and passing the schedule, idle,
		/// pause and migration checks. Each refusal shows an alert and returns without starting
		/// anything.
		/// </summary>
		[Action ("nspbDedupe_Click:")]
		private void nspbDedupe_Click(NSObject sender)
		{
            try
            {
                pbmSqliteHelper.scalarQuery("select lDedupeId from lDedupe where lpbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + " and lAccountFolder = '0'");

                // Clears any earlier pause request before starting, so a worker that reads
                // pauseDedupe does not stop straight away. The flag is cleared even when a check
                // below refuses the start.
                staticGlobalConst1.pbmUserObj.pauseDedupe = false;
                staticGlobalConst1.uploadPossibleThisTimeFlagShown = false;

                // uploadPossibleThisTimeFlagShown was just set to false, so the schedule alert
                // appears on every refused click. The flag is then set so other code that reads it
                // can tell the alert was shown.
                if (!utilityFn.uploadPossibleAtThisTime())
                {
                    if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
                    {
                        staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;
                        NSAlert.WithMessage("Can't upload at this time as you have added sechedule in SETTINGS.", "OK", "", "", string.Empty).RunModal();
                    }
                    return;
                }

                belsaRen.pbmActivity.insertActivity("dedupe clicked");

                // Starting by hand is blocked while upload-on-idle is on, and the alert tells the
                // user to turn that setting off first.
                if (staticGlobalConst1.pbmUserObj.uploadOnIdle)
                {
                    NSAlert.WithMessage("You have checked <upload when idle> , Kindly uncheck it to proceed.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                {
                    NSAlert.WithMessage("You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                // Dedupe and migrate never run together: each start handler checks the other
                // worker's IsBusy.
                if (bgwMigrate.IsBusy)
                {
                    NSAlert.WithMessage("Migration and Dedupe can't run at the same time. Migration is running hence dedupe won't continue.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                // BackgroundWorker.RunWorkerAsync throws if the worker is already running, so the
                // IsBusy check runs first, and a busy worker gets an alert.
                if (!bgwDedupe.IsBusy)
                {
                    bgwDedupe.RunWorkerAsync();
                }
                else
                {
                    NSAlert.WithMessage("Dedupe is in progress, please wait.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}
        
        /// <summary>
        /// Starts the migrate worker after the same checks as dedupe, with the dedupe worker as the
        /// conflicting job.
        /// </summary>
        [Action ("nspbMigrate_Click:")]
        private void nspbMigrate_Click(NSObject sender)
		{
            try
            {
                // Clears an earlier pause request so the new run is not paused at once.
                staticGlobalConst1.pbmUserObj.pauseMigrate = false;

                // This handler does not reset uploadPossibleThisTimeFlagShown first. The schedule
                // alert shows only if no earlier path has already set the flag.
                if (!utilityFn.uploadPossibleAtThisTime())
                {
                    if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
                    {
                        staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;
                        NSAlert.WithMessage("Can't upload at this time as you have added sechedule in SETTINGS.", "OK", "", null, string.Empty).RunModal();
                    }
                    return;
                }

                if (staticGlobalConst1.pbmUserObj.uploadOnIdle)
                {
                    NSAlert.WithMessage("You have checked <upload when idle> , Kindly uncheck it to proceed.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                {
                    NSAlert.WithMessage("You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon.","OK", "", null, string.Empty).RunModal();
                    return;
                }
                // Refuses to start while dedupe runs, the mirror of the check in nspbDedupe_Click.
                if (bgwDedupe.IsBusy)
                {
                    NSAlert.WithMessage("Migration and Dedupe can't run at the same time. Dedupe is running hence migration won't continue.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                if (!bgwMigrate.IsBusy)
                {
                    bgwMigrate.RunWorkerAsync();
                }
                else
                {
                    NSAlert.WithMessage("Migration is in progress, please wait.", "OK", "", "", string.Empty).RunModal();
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Asks the user to confirm, then sets pausePhoto. The photo worker is expected to read
		/// that flag and stop later, so pausing does not cancel the worker directly.
		/// </summary>
		[Action ("nspbPause_click:")]
		private void nspbPause_click(NSObject sender)
		{
			Boolean doYouWantToPauseVal = false;
            try
            {
                // pausePhoto already being true means a pause was requested and is still pending,
                // so the user is told to wait instead of being asked again.
                if (staticGlobalConst1.pbmUserObj.pausePhoto)
                {
                    NSAlert.WithMessage("Please wait a moment... Photo upload will be paused in a short while", "OK", "", "", string.Empty).RunModal();
                    return;
                }

                NSAlert confirm = new NSAlert();
                confirm.AddButton("OK");
                confirm.AddButton("Cancel");
                confirm.MessageText = "Do you want to Pause Photo Upload ?";
                // NSAlert returns 1000 for the first button and 1001 for the second. Subtracting
                // 1000 maps OK to 0 and Cancel to 1.
                nint iClickedAt1 = confirm.RunModal() - 1000;

                if (iClickedAt1 == 0)
                {
                    Console.WriteLine("YES");
                    doYouWantToPauseVal = true;
                }
                else if (iClickedAt1 == 1)
                {
                    Console.WriteLine("No");
                    doYouWantToPauseVal = false;
                }

                // Only a confirmed OK sets the flag. Cancel, or any other response, leaves
                // pausePhoto false.
                if (doYouWantToPauseVal)
                {
                    staticGlobalConst1.pbmUserObj.pausePhoto = true;
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Confirms and sets pauseDedupe, the flag the dedupe worker reads. It uses the same
		/// pending-pause check and button mapping as nspbPause_click.
		/// </summary>
		[Action ("nspbPauseDedupe_Click:")]
		private void nspbPauseDedupe_Click(NSObject sender)
		{
			Boolean doYouWantToPauseVal = false;
            try
            {
                // A pause is already pending, so the user is told to wait.
                if (staticGlobalConst1.pbmUserObj.pauseDedupe)
                {
                    NSAlert.WithMessage("Please wait a moment... Dedupe will be paused in a short while", "OK", "", "", string.Empty).RunModal();
                    return;
                }

                NSAlert confirm = new NSAlert();
                confirm.AddButton("OK");
                confirm.AddButton("Cancel");
                confirm.MessageText = "Do you want to Pause Dedupe ?";
                nint iClickedAt1 = confirm.RunModal() - 1000;

                if (iClickedAt1 == 0)
                {
                    Console.WriteLine("YES");
                    doYouWantToPauseVal = true;
                }
                else if (iClickedAt1 == 1)
                {
                    Console.WriteLine("No");
                    doYouWantToPauseVal = false;
                }

                // After a confirmed pause, deduperadio is turned back on so the delete or move
                // choice can be changed.
                if (doYouWantToPauseVal)
                {
                    staticGlobalConst1.pbmUserObj.pauseDedupe = true;
                    // deduperadio is enabled only when arlistFoldersDedupe has at least one entry,
                    // because the assignment sits inside this loop.
                    foreach (NSUcPbmDedupeController c1 in arlistFoldersDedupe)
                    {
                        deduperadio.Enabled = true;
                    }
                }
            }
            catch(Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}
        
        /// <summary>
        /// Confirms and sets pauseMigrate, following the same pattern as the other pause handlers.
        /// NSPbUpload_click and nspbMigrate_Click clear their flags again when a run starts.
        /// </summary>
        [Action ("nspbPauseMigrate_Click:")]
        private void nspbPauseMigrate_Click(NSObject sender)
		{
			Boolean doYouWantToPauseVal  = false;
            try
            {
                if (staticGlobalConst1.pbmUserObj.pauseMigrate)
                {
                    //Already asked for pausing hence showing user a message that the migrate activity will get paused soon
                    NSAlert.WithMessage("Please wait a moment... Migrate will be paused in a short while", "OK", "", "", string.Empty).RunModal();
                    return;
                }

                NSAlert confirm = new NSAlert();
                confirm.AddButton("OK");
                confirm.AddButton("Cancel");
                confirm.MessageText = "Do you want to Pause Migrate?";
                nint iClickedAt1 = confirm.RunModal() - 1000;

                if (iClickedAt1 == 0)
                {
                    Console.WriteLine("YES");
                    doYouWantToPauseVal = true;
                }
                else if (iClickedAt1 == 1)
                {
                    Console.WriteLine("No");
                    doYouWantToPauseVal = false;
                }

                // Only OK (0 after the 1000 offset) requests the pause.
                if (doYouWantToPauseVal == true)
                {
                    staticGlobalConst1.pbmUserObj.pauseMigrate = true;
                }
            }
            catch (Exception e) {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Video version of the pause handler. It sets pauseVideo, which nspbUploadVideo_Click
		/// clears when the next upload starts.
		/// </summary>
		[Action ("nspbPauseVideo_Click:")]
		private void nspbPauseVideo_Click(NSObject sender)
		{
			Boolean doYouWantToPauseVal = false;
            try
            {
                if (staticGlobalConst1.pbmUserObj.pauseVideo)
                {
                    NSAlert.WithMessage("Please wait a moment... Video upload will be paused in a short while", "OK", "", "", string.Empty).RunModal();
                    return;
                }

                NSAlert confirm = new NSAlert();
                confirm.AddButton("OK");
                confirm.AddButton("Cancel");
                confirm.MessageText = "Do you want to Pause Video Upload ?";
                nint iClickedAt1 = confirm.RunModal() - 1000;

                if (iClickedAt1 == 0)
                {
                    Console.WriteLine("YES");
                    doYouWantToPauseVal = true;
                }
                else if (iClickedAt1 == 1)
                {
                    Console.WriteLine("No");
                    doYouWantToPauseVal = false;
                }

                if (doYouWantToPauseVal)
                {
                    // The video worker is expected to read this flag and pause on its own
                    // schedule.
                    staticGlobalConst1.pbmUserObj.pauseVideo = true;
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}		
		
		/// <summary>
		/// Starts the photo upload worker after resetting the photo counters and flags and passing
		/// the schedule, idle and pause checks. Alerts after the schedule check are sheets on the
		/// main window, not application-modal dialogs.
		/// </summary>
		[Action ("NSpbUpload_click:")]
		private void NSpbUpload_click(NSObject sender)
		{
            try
            {
                // The uploaded-photo count and the pause flag are reset before the checks, so they
                // stay reset even when the start is refused.
                staticGlobalConst1.photosUploaded = 0;
                staticGlobalConst1.pbmUserObj.pausePhoto = false;
                staticGlobalConst1.uploadPossibleThisTimeFlagShown = false;
                // The schedule check comes first, so the "photo upload clicked" activity is
                // recorded only for clicks that pass it.
                if (!utilityFn.uploadPossibleAtThisTime())
                {
                    if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
                    {
                        staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;
                        NSAlert.WithMessage("Can't upload at this time as you have added sechedule in SETTINGS.", "OK", "", "", string.Empty).RunModal();
                    }
                    return;
                }
                belsaRen.pbmActivity.insertActivity("photo upload clicked");

                // RunSheetModal attaches the alert to this window instead of showing a separate
                // modal dialog.
                if (staticGlobalConst1.pbmUserObj.uploadOnIdle)
                {
                    NSAlert.WithMessage("You have checked <upload when idle> , Kindly uncheck it to proceed.", "OK", "", null, string.Empty).RunSheetModal(this.Window);
                    return;
                }
                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                {
                    NSAlert.WithMessage("You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon.","OK", "", null, string.Empty).RunSheetModal(this.Window);
                    return;
                }
                // The in-progress list is cleared only when a new run actually starts, never while
                // the worker is busy.
                if(!bgwUploadPhoto.IsBusy)
                {
                    // liUploadInProgressPhoto is emptied before RunWorkerAsync, so the new run
                    // starts with an empty list.
                    staticGlobalConst1.liUploadInProgressPhoto.Clear();
                    bgwUploadPhoto.RunWorkerAsync(); 
                }
                else
                {
                    NSAlert.WithMessage("Photo upload is in progress, please wait.", "OK", "", null, string.Empty).RunSheetModal(this.Window);
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Video counterpart of NSpbUpload_click. It resets videosUploaded and pauseVideo, then
		/// uses the same checks, and its alerts are application-modal.
		/// </summary>
		[Action ("nspbUploadVideo_Click:")]
		private void nspbUploadVideo_Click(NSObject sender)
		{
            try
            {
                // The counter and pause flag reset happens before the checks, as in the photo
                // handler.
                staticGlobalConst1.videosUploaded = 0;
                staticGlobalConst1.pbmUserObj.pauseVideo = false;
                staticGlobalConst1.uploadPossibleThisTimeFlagShown = false;
                if (!utilityFn.uploadPossibleAtThisTime())
                {
                    if (!staticGlobalConst1.uploadPossibleThisTimeFlagShown)
                    {
                        staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;
                        NSAlert.WithMessage("Can't upload at this time as you have added sechedule in SETTINGS.", "OK", "", "", string.Empty).RunModal();
                    }
                    return;
                }
                if (staticGlobalConst1.pbmUserObj.uploadOnIdle)
                {
                    NSAlert.WithMessage("You have checked <upload when idle> , Kindly uncheck it to proceed.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
                if (staticGlobalConst1.pbmUserObj.pauseUpload)
                {
                    NSAlert.WithMessage("You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon.","OK", "", null, string.Empty).RunModal();
                    return;
                }
                // Prevents RunWorkerAsync on a worker that is already running, since that call
                // throws.
                if (!bgwUploadVideo.IsBusy)
                {
                    bgwUploadVideo.RunWorkerAsync(); 
                }
                else
                {
                    NSAlert.WithMessage("Video upload is in progress, please wait for it to finish or pause upload.", "OK", "", null, string.Empty).RunModal();
                    return;
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Reads and trims the email and password, checks the email format, and hands both to the
		/// login worker. nsUi_pbRegisterAction also calls this method directly after a successful
		/// registration.
		/// </summary>
		[Action ("nsUi_pbLoginAction:")]
		private void nsUi_pbLoginAction(NSObject sender)
		{
            try
            {
                belsaRen.pbmActivity.insertActivity("login clicked");
                String email = "";
                String pwd = "";
                // InvokeOnMainThread runs the lambda on the main thread and waits for it, so email
                // and pwd are filled in before the validation below reads them.
                this.InvokeOnMainThread(new Action(() => { email = nstxtbxEmail.StringValue.Trim();}));
                this.InvokeOnMainThread(new Action(() => { pwd = nstxtbxPwd.StringValue.Trim();}));
                // An invalid email never reaches the worker. loginEmailValidateErrorLogin handles
                // the error display instead.
                if (utilityFn.validateEmailAdd(email))
                {
                    //As it makes an API call we need to start a background thread which we did here
                    if (!bgwLogin.IsBusy)
                    {
                        // Email and password travel to the worker as a two-element array: index 0
                        // is the email and index 1 is the password.
                        String[] loginArr = { email, pwd };
                        bgwLogin.RunWorkerAsync(loginArr);
                    }
                    else
                    {
                        NSAlert.WithMessage("Please wait..", "OK", "", null, string.Empty).RunSheetModal(this.Window);
                        return;
                    }
                }
                else
                {
                    // Reached only when validateEmailAdd rejects the trimmed email.
                    loginEmailValidateErrorLogin();
                }
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Registers through pbmWebServiceNew.register. On success it copies the credentials into
		/// the login fields and logs in through nsUi_pbLoginAction.
		/// </summary>
		[Action ("nsUi_pbRegister:")]
		private void nsUi_pbRegisterAction(NSObject sender)
		{
            try
            {
                // validateRegistration decides whether the form can be sent. On false it returns,
                // and it handles any messages itself.
                if(!validateRegistration()){
                    return;
                }
                Dictionary<String, String> dict1 = new Dictionary<String, String>();
                dict1.Add("loginEmail", nstxtbxRegisterEmail.StringValue.Trim().ToString());
					
                String json1 = JsonConvert.SerializeObject(dict1, Formatting.Indented);

                Dictionary<String, String> dict = new Dictionary<String, String>();
                dict.Add("loginId", "");
					
                String json = JsonConvert.SerializeObject(dict, Formatting.Indented);

                // register receives the untrimmed field values, and its string reply is parsed as
                // a JSON object. JObject.Parse throws on text that is not an object, and the catch
                // below handles that.
                JObject rss = JObject.Parse(pbmWebServiceNew.register(nstxtbxRegisterEmail.StringValue, nstxtbxRegisterPwd.StringValue));

                // A reply with one property or fewer is taken to mean the username exists. A
                // larger reply whose status is not SUCCESS shows no message.
                if (rss.Count > 1)
                {
                    // ToUpper makes the status match case-insensitive, so "success" and "Success"
                    // both pass.
                    if (rss["status"].ToString().ToUpper() == "SUCCESS")
                    {
                        // The credentials are copied into the login fields first because
                        // nsUi_pbLoginAction reads its input from those fields, not from the
                        // register fields.
                        nstxtbxEmail.StringValue = nstxtbxRegisterEmail.StringValue;
                        nstxtbxPwd.StringValue = nstxtbxRegisterPwd.StringValue;
                        utilityFn.sendDataToNurture(nstxtbxRegisterEmail.StringValue, "Registered");
                        // For recording the register event for mixpanel
                        belsaRen.pbmActivity.insertActivity(nstxtbxRegisterEmail.StringValue + " Registered");
                        // Setting this flag true for push notification to create user
                        staticGlobalConst1.registeredNow = true;
                        // Passing null is fine here because nsUi_pbLoginAction never uses sender.
                        nsUi_pbLoginAction(null);
                    }
                }
                else
                {
                    // Shown as a sheet on the main window for any reply with one property or
                    // fewer.
                    NSAlert.WithMessage("Username already exists. Please choose another username.", "OK", "", null, string.Empty).RunSheetModal(this.Window);
                }
            }
            catch (Exception e) {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}
        
		/// <summary>
		/// Validates the reset email, then starts bgwResetPwd, which is expected to read the
		/// address itself because no argument is passed.
		/// </summary>
		[Action ("nsUi_pbReset:")]
		private void nsUi_pbResetAction(NSObject sender)
		{
            try
            {
                // The raw field value is validated without trimming, unlike the login handler.
                if (!utilityFn.validateEmailAdd(nstxtbxResetPwdEmail.StringValue))
                {
                    this.InvokeOnMainThread(new Action(() => { NSAlert.WithMessage("Invalid Email Address.", "OK", "", null, string.Empty).RunSheetModal(this.Window); }));
                    return;
                }
                // No argument is passed, so the worker has to take the address from elsewhere,
                // such as nstxtbxResetPwdEmail.
                bgwResetPwd.RunWorkerAsync();
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Shows a fixed alert and starts nothing, so dedupe for online accounts goes no further
		/// than this message.
		/// </summary>
		[Action ("pbDedupeAccount_Click:")]
		private void pbDedupeAccount_Click(NSObject sender)
		{
            try{
                NSAlert.WithMessage("Currently we are experiencing issues with Dedupe process for online accounts, we will release an update once it will get resolved. Sorry for the inconvenience.", "OK", "", "", "").RunModal();
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Adds each chosen folder as a dedupe folder and reloads the dedupe tab. It refuses while
		/// the dedupe worker is busy so the folder list stays stable during a run.
		/// </summary>
		[Action ("pbDedupeFolder_Click:")]
		private void pbDedupeFolder_Click(NSObject sender)
		{
            try
            {
                if (bgwDedupe.IsBusy)
                {
                    NSAlert.WithMessage("Dedupe is in progress.. please wait...", "OK", "", "", string.Empty).RunModal();
                    return;
                }
                NSOpenPanel openPanel = new NSOpenPanel()
                {
                    CanChooseDirectories = true,
                    CanChooseFiles = false,
                };

                openPanel.BeginSheet(Window,delegate(nint result)
                {
                    if (result == 1)
                    {
                        // For each folder, the add, the tab reload and the activity record happen
                        // in that order. The reload therefore shows the folder just added.
                        foreach (String url1 in openPanel.Filenames)
                        {
                            addDedupeFolderThroughRightClick(url1, false);
                            // loadDedupeTab(true) rebuilds the dedupe view after each addition.
                            loadDedupeTab(true);
                            belsaRen.pbmActivity.insertActivity("dedupe folder added");
                        }
                    }
                });
            }
            catch (Exception e)
            {
                utilityFn.pushExeptionDataToLogentires(e.Message.ToString() + " > " + e.ToString() + " > " + e.StackTrace.ToString());
                utilityFn.errorLogging(e);
            }
		}

		/// <summary>
		/// Shows the invite panel. The tab button images are left unchanged.
		/// </summary>
		[Action ("pbmInviteAction:")]
		private void pbmInviteAction(NSObject sender)
		{
			this.makeInvisible (); this.makeVisible (this.nspnlInviteEarn);
		}

		/// <summary>
		/// Refreshes quota info once, resets the session through ResetAfterLogOut, then shows only
		/// the login panel. Errors here are only written to the console.
		/// </summary>
		[Action ("pbmLogoutAction:")]
		private void pbmLogoutAction(NSObject sender)
		{
            try
            {
                // The quota refresh runs before ResetAfterLogOut.
                utilityFn.updatePhotoQuotaInfoOnce();
                ResetAfterLogOut();
                this.makeInvisible(); this.makeVisible(this.csvpnlLogin);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
            }
        }

		/// <summary>
		/// Shows the settings panel and sets the settings button to its active image. Any exception
		/// is swallowed, so the view may be left partly switched.
		/// </summary>
		[Action ("pbmSettingAction:")]
		private void pbmSettingAction(NSObject sender)
		{
            try
            {
                this.makeInvisible(); this.makeVisible(this.nsflpSettings);
                // Only the settings button uses an "-act" image, and every other tab button is
                // reset to its plain image.
                this.btnPhoto.Image = NSImage.ImageNamed("photoP.png");
                this.btnVideo.Image = NSImage.ImageNamed("videoP.png");
                this.btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
                this.btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
                this.btnSettings.Image = NSImage.ImageNamed("setting-actP.png");
                this.btnAccount.Image = NSImage.ImageNamed("accountP.png");
            }
            catch (Exception)
            {
            }
		}
        
		/// <summary>
		/// Shows the photo panel and marks the photo button active, with the same image pattern as
		/// the other tab handlers.
		/// </summary>
		[Action ("Phototab:")]
		private void Phototab(NSObject sender)
		{
            try
            {
                this.makeInvisible(); this.makeVisible(this.nsflpPhotoOuter);
                this.btnPhoto.Image = NSImage.ImageNamed("photo-actP.png");
                this.btnVideo.Image = NSImage.ImageNamed("videoP.png");
                this.btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
                this.btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
                this.btnSettings.Image = NSImage.ImageNamed("settingP.png");
                this.btnAccount.Image = NSImage.ImageNamed("accountP.png");
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Persists the delete choice ('1') for dedupe and mirrors it in pbmUserObj. Any exception
		/// is swallowed.
		/// </summary>
		[Action ("rbDeleteClicked:")]
		private void rbDeleteClicked(NSObject sender)
		{
            try{
                // The database is written before the in-memory flag. If the query throws,
                // pbmUserObj keeps its old value.
                pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET dedupeDeleteUpload = '1' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
                staticGlobalConst1.pbmUserObj.dedupeDeleteUpload = true;
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Move choice: stores '0' in dedupeDeleteUpload and sets the in-memory flag to false, the
		/// inverse of rbDeleteClicked.
		/// </summary>
		[Action ("rbMoveClicked:")]
		private void rbMoveClicked(NSObject sender)
		{
            try
            {
                pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET dedupeDeleteUpload = '0' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
                staticGlobalConst1.pbmUserObj.dedupeDeleteUpload = false;
            }
            catch (Exception)
            {
            }
		}

		#endregion
    }
}
