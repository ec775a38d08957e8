/*
 * Handles the main window's toolbar and settings actions. It switches the visible panel and swaps
 * the tab button images to mark the active tab, and it shows tip balloons beside the clicked
 * control. It also opens the user's account page in the default browser, logs out, and runs the
 * schedule-backup and upload-log windows as modal sessions. The schedule-window action and logout
 * first check the background workers and show an alert instead while a listed one is busy. Panel
 * switching always hides every panel with makeInvisible before showing one with makeVisible.
 */
namespace DravoTia
{
    using AppKit;
    using Foundation;
    using System;

    public partial class MainWindowController : NSWindowController
    {
        [Action("schedulebackupAction:")]
        private void schedulebackupAction(NSObject sender)
        {
            try
            {
                // Only the photo, video and migrate workers are checked here; if any is busy, the
                // schedule window is not opened.
                if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
                {
                    // The arguments are the message, the "OK" default button, the alternate and
                    // other button titles, and the informative text.
                    NSAlert fileAccessAlertTest = NSAlert.WithMessage(
                        "You can't make changes to settings while photo and/or video upload is in progress.",
                        "OK",
                        "",
                        "",
                        string.Empty);
                    fileAccessAlertTest.RunModal();
                    // Returning here skips the whole modal schedule session below.
                    return;
                }

                // The window controller is given this main controller, and its Running flag
                // decides when the loop below ends.
                PbmScheduleBackupWindowController Scheduleview = new PbmScheduleBackupWindowController(this);
                NSModalSession modalSessionSchedule = NSApplication.SharedApplication.BeginModalSession(Scheduleview.Window);
                var resulteSchedule = NSRunResponse.Continues;
                // The loop continues while the schedule window reports Running and the session's
                // last pass returned Continues; either one changing ends it.
                while (Scheduleview.Running && resulteSchedule == NSRunResponse.Continues)
                {
                    resulteSchedule = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(modalSessionSchedule);
                    // One pass of the current run loop waits for input before the next modal pass,
                    // so the loop does not spin.
                    NSRunLoop.Current.RunUntil(0, NSDate.DistantFuture);
                }
                // Every BeginModalSession needs a matching EndModalSession, which closes the modal
                // state once the loop exits.
                NSApplication.SharedApplication.EndModalSession(modalSessionSchedule);
            }
            catch (Exception ex)
            {
            }
        }

        [Action("SettingAction:")]
        private void SettingAction(NSObject sender)
        {
            try
            {
                // Hiding every panel first leaves the settings panel as the only one visible.
                makeInvisible();
                makeVisible(nsflpSettings);
                // Every tab button is reset to its plain image and only the settings button gets
                // its "-act" image; Videotab uses the same pattern for the video button.
                btnPhoto.Image = NSImage.ImageNamed("photoP.png");
                btnVideo.Image = NSImage.ImageNamed("videoP.png");
                btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
                btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
                btnSettings.Image = NSImage.ImageNamed("setting-actP.png");
                btnAccount.Image = NSImage.ImageNamed("accountP.png");
            }
            catch (Exception ex)
            {
            }
        }

        [Action("TipAllowDupe:")]
        private void TipAllowDupe(NSObject sender)
        {
            // Each tip action anchors its balloon to the clicked control, so the sender must be an
            // NSView or the cast throws.
            openTips(
                new SettingsTipBalloonController("When you choose this, DravoTia will not check for duplicate photos in your uploads."),
                (NSView)sender);
        }

        [Action("TipEnableActualFolder:")]
        private void TipEnableActualFolder(NSObject sender)
        {
            openTips(
                new SettingsTipBalloonController("When you choose this, DravoTia uploads your folders and maintains the hierarchy structure."),
                (NSView)sender);
        }

        [Action("TipRetryFailedUpload:")]
        private void TipRetryFailedUpload(NSObject sender)
        {
            openTips(
                new SettingsTipBalloonController("When certain item upload fails, DravoTia tries to upload again ( 3-9 times). Choose this to keep trying. "),
                (NSView)sender);
        }

        [Action("TipReuploadAgain:")]
        private void TipReuploadAgain(NSObject sender)
        {
            openTips(
                new SettingsTipBalloonController("When you choose this, DravoTia automatically re-uploads all modified items. "),
                (NSView)sender);
        }

        [Action("TipSuperfastUpload:")]
        private void TipSuperfastUpload(NSObject sender)
        {
            openTips(
                new SettingsTipBalloonController("When you choose this, DravoTia uploads 10 items simultaneously, instead of 1."),
                (NSView)sender);
        }

        [Action("TipUploadWhenIdle:")]
        private void TipUploadWhenIdle(NSObject sender)
        {
            openTips(
                new SettingsTipBalloonController("When you choose this, DravoTia will upload photos only when your machine is idle."),
                (NSView)sender);
        }

        [Action("toolbarPopup:")]
        private void toolbarPopup(NSObject sender)
        {
            try
            {
                // Writes a timestamp and the selected tag to the console without a newline.
                Console.Write(DateTime.Now.ToString() + "toolbarPopup clicked " + ((NSPopUpButton)sender).SelectedTag);
                // Tag 1 opens the settings panel, 2 opens the account page, and 3 logs out; any
                // other tag does nothing.
                if (((NSPopUpButton)sender).SelectedTag == 1)
                {
                    makeInvisible();
                    makeVisible(nsflpSettings);
                }
                else if (((NSPopUpButton)sender).SelectedTag == 2)
                {
                    // The user's affiliate code is appended to the page path, so pbmUserObj must
                    // be set when this runs.
                    NSUrl url1 = new NSUrl("http://www.photobackup.example/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
                    NSWorkspace.SharedWorkspace.OpenUrl(url1);
                }
                else if (((NSPopUpButton)sender).SelectedTag == 3)
                {
                    // Unlike the schedule check, logout also waits on the dedupe worker, and if
                    // any of the four is busy the logout is refused.
                    if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy || bgwDedupe.IsBusy)
                    {
                        NSAlert fileAccessAlert2 = NSAlert.WithMessage(
                            "You can't logout while photo and/or video upload is in progress. Pause Upload or Migrate or Dedupe.",
                            "OK",
                            "",
                            "",
                            string.Empty);
                        fileAccessAlert2.RunModal();
                        return;
                    }
                    // Shows the login panel and hides the content view and tab box before the
                    // session state is reset.
                    csvpnlLogin.Hidden = false;
                    nsvPnlContent.Hidden = true;
                    tabBox.Hidden = true;
                    // Refreshes the photo quota info before ResetAfterLogOut clears the logged-in
                    // state.
                    utilityFn.updatePhotoQuotaInfoOnce();
                    // logout
                    ResetAfterLogOut();
                }
            }
            catch (Exception ex11)
            {
                Console.WriteLine(ex11);
            }
        }

        [Action("UpgradeMigrate:")]
        private void UpgradeMigrate(NSObject sender)
        {
            // Opens the same account page as toolbar tag 2.
            NSUrl url1 = new NSUrl("http://www.photobackup.example/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
            NSWorkspace.SharedWorkspace.OpenUrl(url1);
        }

        [Action("Videotab:")]
        private void Videotab(NSObject sender)
        {
            makeInvisible();
            // Shows only the video panel, and the video button gets its "-act" image.
            makeVisible(cswVideopanel);
            btnPhoto.Image = NSImage.ImageNamed("photoP.png");
            btnVideo.Image = NSImage.ImageNamed("video-actP.png");
            btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
            btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
            btnSettings.Image = NSImage.ImageNamed("settingP.png");
            btnAccount.Image = NSImage.ImageNamed("accountP.png");
        }

        [Action("ViewUploadLog:")]
        private void ViewUploadLog(NSObject sender)
        {
            try
            {
                // Runs the upload log window with the same modal loop as the schedule window,
                // ending when the controller stops Running or the session stops returning
                // Continues.
                PbmLogViewController winPbmlogview = new PbmLogViewController(this);
                NSModalSession modalSessionLogview = NSApplication.SharedApplication.BeginModalSession(winPbmlogview.Window);
                var resultLogView = NSRunResponse.Continues;
                while (winPbmlogview.Running && resultLogView == NSRunResponse.Continues)
                {
                    resultLogView = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(modalSessionLogview);
                    NSRunLoop.Current.RunUntil(0, NSDate.DistantFuture);
                }

                NSApplication.SharedApplication.EndModalSession(modalSessionLogview);
            }
            catch (Exception ex31)
            {
                // Exceptions from the log window are written to the console, and the method then
                // returns.
                Console.WriteLine(ex31.ToString());
            }
        }
    }
}
