/*
 * Runs the macOS status-bar app. On launch it builds a status-item menu, copies a bundled SQLite
 * database into the app's home directory on first run, starts a background update check and opens
 * the main window. The menu handlers toggle upload pausing on the shared user object, open
 * windows, run a manual update check, or quit with an optional exit survey. Both update workers
 * fetch a remote version text and compare it, as a dotless integer, with a fixed local value. They
 * ask the user on the main thread, then download an installer package asynchronously and open it
 * when the download completes. Shared state lives in staticGlobalConst1 and its SQLite command
 * objects.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Security;

namespace DravoTia
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        /// <summary>
        /// Created once in DidFinishLaunching; the Open menu item and a Dock reopen both re-show
        /// this same controller rather than building a new window.
        /// </summary>
        MainWindowController mainWindowController;

        /// <summary>
        /// Manual check from the menu; it is started without an argument, so its DoWork sees a null
        /// Argument and reports when no update exists.
        /// </summary>
        private BackgroundWorker bgwCheckUpdate = new BackgroundWorker();
        /// <summary>
        /// Public and configured in DidFinishLaunching with progress reporting and cancellation;
        /// this class attaches no DoWork handler to it.
        /// </summary>
        public BackgroundWorker bgwActivityMail;
        /// <summary>
        /// Automatic check started once at launch; it shows nothing when no newer version is found.
        /// </summary>
        private BackgroundWorker bgwCheckUpdateAuto = new BackgroundWorker();

        /// <summary>
        /// Toggles between Pause and Resume; it is also published as staticGlobalConst1.pauseG so
        /// code outside this class can reach it.
        /// </summary>
        private NSMenuItem pause;
        private NSMenuItem aboutus;
        private NSMenuItem checkupdate;
        private NSMenuItem debuginfo;
        private NSMenuItem exit;

        private NSMenuItem openpbm;
        /// <summary>
        /// P/Invoke into Foundation's NSHomeDirectory, which returns an NSString pointer; for a
        /// sandboxed app that path is the app's container rather than the user's home folder.
        /// </summary>
        [DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint = "NSHomeDirectory")]
        public static extern IntPtr NSHomeDirectory();

        /// <summary>
        /// Wraps the native pointer as a managed NSString and converts it to a path string; the
        /// database path here and the one in pbmSqliteHelper are both built from it.
        /// </summary>
        public static string ContainerDirectory{
            get {
                return ObjCRuntime.Runtime.GetNSObject (NSHomeDirectory ()).ToString ();
            }
        }

        public AppDelegate()
        {

        }

        /// <summary>
        /// Order matters: the menu and status item are built first, then the database file is
        /// prepared before the update worker and the main window start. Any exception aborts the
        /// remaining steps and is only written to the console.
        /// </summary>
        public override void DidFinishLaunching(NSNotification notification)
        {
            try
            {
                // Handlers are attached once here. BackgroundWorker runs DoWork on a thread-pool
                // thread, which is why the DoWork methods route every alert through
                // InvokeOnMainThread.
                bgwCheckUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwCheckUpdate_DoWork);
                bgwCheckUpdateAuto.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwCheckUpdateAuto_DoWork);
                bgwActivityMail = new BackgroundWorker();
                bgwActivityMail.WorkerReportsProgress = true;
                bgwActivityMail.WorkerSupportsCancellation = true;
                NSMenuItem separatorItem = NSMenuItem.SeparatorItem;
                NSMenu menu = new NSMenu();

                checkupdate = new NSMenuItem("Check Update");
                checkupdate.Image = NSImage.ImageNamed("updates.png");
                // Resizes the loaded image to 16 by 16 points so it fits a menu row.
                checkupdate.Image.Size = new CGSize(16, 16);
                checkupdate.Activated += new EventHandler(HandleActivated5);             
                exit = new NSMenuItem("Quit");
                exit.Image = NSImage.ImageNamed("quite.png");
                exit.Image.Size = new CGSize(16, 16);
                exit.Activated += new EventHandler(HandleActivated4);

                openpbm = new NSMenuItem("Open DravoTia");
                openpbm.Activated += new EventHandler(HandleActivated2);
                pause = new NSMenuItem("Pause");
                pause.Activated += new EventHandler(HandleActivated);
                aboutus = new NSMenuItem("About DravoTia");
                aboutus.Activated += new EventHandler(HandleActivated1);
                debuginfo = new NSMenuItem("Debug Info");
                debuginfo.Activated += new EventHandler(HandleActivated3);

                menu.AddItem(openpbm);
                menu.AddItem(pause);
                menu.AddItem(aboutus);
                menu.AddItem(debuginfo);
                menu.AddItem(checkupdate);
                menu.AddItem(separatorItem);
                menu.AddItem(exit);

                // Fixed 30-point status bar slot; the menu assigned below opens when the icon is
                // clicked, and both are handed to MainWindowController.
                NSStatusItem statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(30.0f);

                statusItem.Menu = menu;
                statusItem.Image = NSImage.ImageNamed("pbm16x16.png");
                statusItem.HighlightMode = true;

                // The writable copy lives in the container directory; the read-only template ships
                // in the bundle's Resources folder.
                string dbFilePath = System.IO.Path.Combine(ContainerDirectory, "dravotiaDb.sqlite");
                string resourceDb = System.IO.Path.Combine(NSBundle.MainBundle.ResourcePath, "dravotiaDb.sqlite");

                // Only constructs the connection, using the same URI=file: form as
                // pbmSqliteHelper; the file it names may not exist until the copy below.
                staticGlobalConst1.conForInsert = new SqliteConnection("URI=file:" + dbFilePath);

                // The bundled bytes are read on every launch, even when the copy is skipped; if
                // the resource is missing this throws, and launch then skips the update check and
                // the main window.
                var fileContent = File.ReadAllBytes(resourceDb);

                Console.WriteLine(new FileInfo(dbFilePath).FullName);

                // Copies only when no file exists, so an existing database holding user data is
                // never overwritten.
                if (!File.Exists(dbFilePath))
                {
                    File.WriteAllBytes(dbFilePath, fileContent);
                }

                // The IsBusy guard avoids the InvalidOperationException that RunWorkerAsync throws
                // when the worker is already running.
                if (!bgwCheckUpdateAuto.IsBusy) {
                    bgwCheckUpdateAuto.RunWorkerAsync();
                }

                // The controller receives the menu and status item; pause is published globally
                // only after the window is shown.
                mainWindowController = new MainWindowController(menu, statusItem);
                mainWindowController.Window.MakeKeyAndOrderFront(this);
                staticGlobalConst1.pauseG = pause;

                // Adds a validation callback that accepts a server certificate only when the
                // platform reports no SSL policy errors; it applies to requests made through
                // ServicePointManager.
                ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Check Update handler: starts the manual worker unless it is already running, so repeated
        /// clicks during a check are ignored.
        /// </summary>
        private void HandleActivated5(object sender, EventArgs e)
        {
            if (!bgwCheckUpdate.IsBusy) {
                bgwCheckUpdate.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Quit handler: asks for confirmation and, on OK, may open the exit survey before
        /// terminating; the block passed to InvokeOnMainThread runs synchronously.
        /// </summary>
        private void HandleActivated4(object sender, EventArgs e)
        {
            try
            {
                bool res = false;
                InvokeOnMainThread(() =>
                {

                    var alertMulti = new NSAlert();
                    alertMulti.AddButton("OK");
                    alertMulti.AddButton("Cancel");
                    alertMulti.MessageText = "Do you want to Exit DravoTia ?";

                    var response = alertMulti.RunModal();
                    // RunModal returns 1000 for the first button and 1001 for the second, so
                    // subtracting 1000 gives 0 for OK and 1 for Cancel; any other value leaves res
                    // false.
                    nint reClicked = response - 1000;

                    if (reClicked == 0)
                    {
                        Console.WriteLine("YES");
                        res = true;
                    }
                    else if (reClicked == 1)
                    {
                        Console.WriteLine("No");
                        res = false;
                    }

                    if (res)
                    {
                        // The survey is offered when no user object is loaded or the subscriber
                        // type is STARTER. It is offered only once, because the pbmSetting row
                        // with id 1 is flagged before the URL opens; an empty surveyUrl skips it.
                        if (staticGlobalConst1.pbmUserObj == null) {
                            if (staticGlobalConst1.surveyUrl != "" && !staticGlobalConst1.dravotiaExitSurveyDone) {
                                pbmSqliteHelper.insertDeleteUpdateQuery ("UPDATE pbmSetting SET dravotiaExitSurveyDone='1' where pbmSettingId = 1");
                                NSWorkspace.SharedWorkspace.OpenUrl (new NSUrl (staticGlobalConst1.surveyUrl));
                            }
                        } else if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER) {
                            if (staticGlobalConst1.surveyUrl != "" && !staticGlobalConst1.dravotiaExitSurveyDone) {
                                pbmSqliteHelper.insertDeleteUpdateQuery ("UPDATE pbmSetting SET dravotiaExitSurveyDone='1' where pbmSettingId = 1");
                                NSWorkspace.SharedWorkspace.OpenUrl (new NSUrl (staticGlobalConst1.surveyUrl));
                            }
                        }
                        // Terminate runs whether or not the survey opened; the database flag is
                        // written first, so the survey is not offered again on a later exit.
                        NSApplication.SharedApplication.Terminate(this);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Each click builds a new DebugInfoController and shows its window; no reference to it is
        /// kept.
        /// </summary>
        private void HandleActivated3(object sender, EventArgs e)
        {
            NSWindowController sfWindow = new DebugInfoController();
            sfWindow.ShowWindow(this);
        }
        /// <summary>
        /// Re-shows the single main window controller created at launch; failures are only logged
        /// to the console.
        /// </summary>
        private void HandleActivated2(object sender, EventArgs e)
        {
            try
            {
                mainWindowController.ShowWindow(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Each click creates a fresh AboutUsController; unlike the main window, nothing is reused.
        /// </summary>
        private void HandleActivated1(object sender, EventArgs e)
        {
            NSWindowController sfWindow = new AboutUsController();
            sfWindow.ShowWindow(this);
        }

		/// <summary>
		/// Pause/Resume toggle: the menu check state, its title and pbmUserObj.pauseUpload are
		/// flipped together. pbmUserObj must be non-null here, unlike in the quit handler, which
		/// checks for null.
		/// </summary>
		private void HandleActivated(object sender, EventArgs e)
        {
            if (pause.State == NSCellStateValue.On)
            {
                pause.State = NSCellStateValue.Off;
                pause.Title = "Pause";
                staticGlobalConst1.pbmUserObj.pauseUpload = false;
            }
            else
            {
                pause.State = NSCellStateValue.On;
                staticGlobalConst1.pbmUserObj.pauseUpload = true;
                pause.Title = "Resume";
            }
        }

        /// <summary>
        /// Queries a public IP geolocation service over plain HTTP, stores country and city in
        /// staticGlobalConst1 and returns the country. Any failure returns an empty string; if only
        /// city is missing from the JSON, countryName is already set when the exception is caught.
        /// </summary>
        public string GetCountry()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("http://ip-api.com/json");

                var response = (HttpWebResponse)request.GetResponse();
                var streamRd = new StreamReader(response.GetResponseStream());
                var responseString = streamRd.ReadToEnd();
                streamRd.Close();

                JObject ipObj = JObject.Parse(responseString);
                staticGlobalConst1.countryName = ipObj["country"].ToString();
                staticGlobalConst1.cityName = ipObj["city"].ToString();
                return staticGlobalConst1.countryName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Downloads the plain-HTTP IP check page, turns its markup into JSON through
        /// utilityFn.XmlToJSON, and returns the part of html.body between the first and second
        /// colons. For a body "Label: value" it returns " value", with the leading space kept.
        /// </summary>
        public string GetExternalIp()
        {
            string url = "http://checkip.dyndns.org:8245/";

            WebClient client = new WebClient();
            var UTF8Encoding = new System.Text.UTF8Encoding();

            string returnString = "";

            try
            {
                returnString = UTF8Encoding.GetString(client.DownloadData(url));
                JObject currentOBj = JObject.Parse(utilityFn.XmlToJSON(returnString));
                return currentOBj["html"]["body"].ToString().Split(':')[1].ToString();
            }
            catch (WebException)
            {

            }

            // Reached only after a WebException, while returnString is still empty; parse or index
            // errors are not caught and propagate to the caller.
            return returnString;

        }

        /// <summary>
        /// Launch-time update check: fetches the version text, strips its dots and compares the
        /// result as an integer with the local value. A non-numeric or too-long text makes
        /// Convert.ToInt32 throw, and the outer catch logs it.
        /// </summary>
        private void bgwCheckUpdateAuto_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("https://www.photo-backup.example/setupfiles/autoupdate/mac_new_pbm_version.txt");

                var response = (HttpWebResponse)request.GetResponse();
                var streamRd = new StreamReader(response.GetResponseStream());
                string responseString = streamRd.ReadToEnd();

                // Kept with its dots for display in the prompt; the copy below has its dots
                // stripped.
                string updateVersionAct = responseString;

                responseString = responseString.Replace(".", "");

                streamRd.Close();

                string versionInfoAct = "1.0.0.0";
                versionInfoAct = versionInfoAct.Replace(".", "");
                string testVersionAdd = "112";

                versionInfoAct += testVersionAdd;

                if (Convert.ToInt32(responseString) > Convert.ToInt32(versionInfoAct))
                {
                    nint response2;
                    bool res = false;
                    // InvokeOnMainThread blocks this worker thread until the block finishes, so
                    // res is already set when it is tested below. The block also fetches the
                    // version text again on the main thread and appends it under the question.
                    InvokeOnMainThread(() =>
                    {

                        request = (HttpWebRequest)WebRequest.Create("https://www.photo-backup.example/setupfiles/autoupdate/mac_new_pbm_version.txt");

                        response = (HttpWebResponse)request.GetResponse();
                        streamRd = new StreamReader(response.GetResponseStream());
                        responseString = streamRd.ReadToEnd();

                        var alertMulti = new NSAlert();
                        alertMulti.AddButton("YES");
                        alertMulti.AddButton("NO");
                        alertMulti.MessageText = "A new version of DravoTia (" + updateVersionAct + ") is available. It may take around 10 mins for update to get downloaded on your machine. After Installing, you will need to Exit and Start DravoTia again. Would you like to proceed with the update? \n\n " + responseString;

                        response2 = alertMulti.RunModal();
                        // YES is the first button, so only a return of 1000 sets res; NO leaves it
                        // false and the worker ends without downloading.
                        nint reClicked = response2 - 1000;

                        if (reClicked == 0)
                        {
                            res = true;
                        }

                       
                    });
                    if (res)
                    {
                        try
                        {
                            // The download starts only after this alert is dismissed, since the
                            // call waits for the main-thread block to finish.
                            InvokeOnMainThread(() =>
                           {
                               NSAlert.WithMessage("DravoTia latest Update downloading,please wait....", "OK", "", "", string.Empty).RunModal();
                           }
                            );
                            // DownloadFileAsync returns at once, so the catch below sees only
                            // errors raised while starting the download; the result arrives later
                            // in client_DownloadFileCompleted.
                            WebClient client = new WebClient();
                            client.DownloadFileCompleted += new
                          System.ComponentModel.AsyncCompletedEventHandler(
                              client_DownloadFileCompleted);
                            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
                            // Path.GetTempPath ends with a directory separator, so plain
                            // concatenation yields a file inside the temp folder.
                            client.DownloadFileAsync(new Uri("https://www.photo-backup.example/setupfiles/DravoTia.pkg"), Path.GetTempPath() + "DravoTia.pkg");
                        }
                        catch (Exception exp)
                        {
                            InvokeOnMainThread(() =>
                            {
                                NSAlert.WithMessage("Sorry, DravoTia could not be updated. Please contact us at team@photo-backup.example for help.", "OK", "", "", string.Empty).RunModal();
                            }
                            );
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }

        /// <summary>
        /// Completion handler shared by both update workers. On error or cancellation it shows a
        /// failure alert and stops; otherwise, after the alert is dismissed, it opens the
        /// downloaded package with its default application and terminates this app.
        /// </summary>
        void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null || e.Cancelled)
                {
                    InvokeOnMainThread(() =>
                    {
                        NSAlert.WithMessage("Sorry, DravoTia update could not be downloaded.", "OK", "", "", string.Empty).RunModal();
                    });
                    return;
                }
                InvokeOnMainThread(() =>
               {
                NSAlert.WithMessage("DravoTia latest Update download complete. Click 'OK' to install the update", "OK", "", "", string.Empty).RunModal();
               NSWorkspace.SharedWorkspace.OpenFile(Path.GetTempPath() + "DravoTia.pkg");
               NSApplication.SharedApplication.Terminate(this);
               });


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Progress is only written to the console; nothing in the UI shows it.
        /// </summary>
        void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Console.WriteLine("Download Percentage" + e.ProgressPercentage);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Manual update check with the same flow as the automatic one; the only difference is the
        /// final branch, which reports an up-to-date version.
        /// </summary>
        private void bgwCheckUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("https://www.photo-backup.example/setupfiles/autoupdate/mac_new_pbm_version.txt");

                var response = (HttpWebResponse)request.GetResponse();
                var streamRd = new StreamReader(response.GetResponseStream());
                string responseString = streamRd.ReadToEnd();

                string updateVersionAct = responseString;

                responseString = responseString.Replace(".", "");

                streamRd.Close();

                string versionInfoAct = "1.0.0.0";
                versionInfoAct = versionInfoAct.Replace(".", "");
                string testVersionAdd = "112";

                versionInfoAct += testVersionAdd;

                if (Convert.ToInt32(responseString) > Convert.ToInt32(versionInfoAct))
                {
                    nint response2;
                  bool res = false;
                    InvokeOnMainThread(() =>
                    {

                        request = (HttpWebRequest)WebRequest.Create("https://www.photo-backup.example/setupfiles/autoupdate/mac_new_pbm_version.txt");

                        response = (HttpWebResponse)request.GetResponse();
                        streamRd = new StreamReader(response.GetResponseStream());
                        responseString = streamRd.ReadToEnd();

                    
                        var alertMulti = new NSAlert();
                        alertMulti.AddButton("YES");
                        alertMulti.AddButton("NO");
                        alertMulti.MessageText = "A new version of DravoTia (" + updateVersionAct + ") is available. It may take around 10 mins for update to get downloaded on your machine. After Installing, you will need to Exit and Start DravoTia again. Would you like to proceed with the update? \n\n " + responseString;

                        response2 = alertMulti.RunModal();
                        nint reClicked = response2 - 1000;

                        if (reClicked == 0)
                        {
                            res = true;
                        }
                    });
                    if (res)
                    {
                        try
                        {
                            InvokeOnMainThread(() =>
                            {
                                NSAlert.WithMessage("DravoTia latest Update downloading,please wait....", "OK", "", "", string.Empty).RunModal();
                            }
                            );
                            WebClient client = new WebClient();
                            client.DownloadFileCompleted += new
                          System.ComponentModel.AsyncCompletedEventHandler(
                              client_DownloadFileCompleted);
                            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
                            client.DownloadFileAsync(new Uri("https://www.photo-backup.example/setupfiles/DravoTia.pkg"), Path.GetTempPath() + "DravoTia.pkg");
                        }
                        catch (Exception exp)
                        {
                            InvokeOnMainThread(() =>
                            {
                                NSAlert.WithMessage("Sorry, DravoTia could not be updated. Please contact us at team@photo-backup.example for help.", "OK", "", "", string.Empty).RunModal();
                            });
                        }
                    }
                }else if (e.Argument == null)
                {
                    // Shown only when RunWorkerAsync was called without an argument, which is how
                    // the menu handler starts this worker; a caller passing any argument gets a
                    // silent check.
                    InvokeOnMainThread(() =>
                   {
                       NSAlert.WithMessage("You are running latest version of DravoTia", "OK", "", "", string.Empty).RunModal();
                   }
                    );
                }


            }
            catch (Exception ex)
            {
                // Every failure in this worker, including network errors and a non-numeric version
                // text, ends up here and is logged without an alert.
                utilityFn.errorLogging(ex);
            }
        }

        /// <summary>
        /// Called when the Dock icon is clicked while the app runs. With no visible windows it
        /// re-shows the main window; returning true lets AppKit continue its default reopen
        /// handling.
        /// </summary>
        public override bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows)
        {
            if (!hasVisibleWindows)
            {
                mainWindowController.ShowWindow(this);
            }
            return true;
        }
    }
}
