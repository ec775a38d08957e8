/*
 * Holds the main window controller's combo-box helpers, the progress-indicator setters for
 * migration and video, the dedupe tab loader, the photo upload trigger and a network test routine.
 * The two combo delegates log the selected item by reading through their own data source. Each
 * data source serves its items from a shared static list, v or v1, so filling those lists changes
 * what every combo backed by them shows. The dedupe loader and the test worker are
 * BackgroundWorker DoWork handlers, but they push all their UI work onto the main thread.
 * pbUpload_Click checks the schedule, idle, pause and busy state, in that order, before it starts
 * bgwUploadPhoto. httpResponseFun returns any request failure as its result string instead of
 * throwing.
 */
using System;
using Foundation;
using AppKit;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Net;
using System.Data;
using CoreImage;
using CoreGraphics;
using System.ComponentModel;
using System.IO.Compression;
using System.Collections.Generic;
using System.Data.SqlClient;
using Mixpanel;
using Dropbox.Api;

namespace DravoTia
{
    public partial class MainWindowController : NSWindowController
	{
        #region "Predefined functions"
		/// <summary>
		/// Combo-box delegate that writes the selected item to the console; the item is read
		/// through its own CountryDataSource, which serves the static list v.
		/// </summary>
		class Delegate : NSObject {
			[Export ("comboBoxSelectionDidChange:")]
			public void SelectionDidChange (NSNotification notification) {
				var comboBox = notification.Object as NSComboBox;
				nint index = comboBox.SelectedIndex;
				// Throws if the notification object is not an NSComboBox.
				if (index < 0)
					return;
				System.Console.WriteLine (dataSource.ObjectValueForItem (comboBox, index));
			}

			/// <summary>
			/// This instance reads the static list v, so the logged value is only the shown item if
			/// the combo lists v's items in the same order.
			/// </summary>
			CountryDataSource dataSource = new CountryDataSource ();
		}

		/// <summary>
		/// Same as Delegate, but the item is read from list v1 through CountryDataSource1.
		/// </summary>
		class Delegate1 : NSObject {
			[Export ("comboBoxSelectionDidChange:")]
			public void SelectionDidChange (NSNotification notification) {
				var comboBox = notification.Object as NSComboBox;
				nint index = comboBox.SelectedIndex;
				if (index < 0)
					return;
				System.Console.WriteLine (dataSourceS3.ObjectValueForItem (comboBox, index));
			}

			CountryDataSource1 dataSourceS3 = new CountryDataSource1 ();
		}

		/// <summary>
		/// Combo data source backed by the static list v; every instance sees the same items.
		/// </summary>
		public class CountryDataSource : NSComboBoxDataSource
		{
			public override string CompletedString (NSComboBox comboBox, string uncompletedString)
			{
				// Returns the first item, in list order, that starts with the typed text ignoring
				// case, or null when none does; with v = ["India", "Indonesia"], typing "ind"
				// completes to "India".
				return v.Find (n => n.StartsWith (uncompletedString, StringComparison.InvariantCultureIgnoreCase));
			}

			public override nint IndexOfItem (NSComboBox comboBox, string value)
			{
				// Whole-value match ignoring case; List.FindIndex gives -1 when the value is
				// absent.
				return v.FindIndex (n => n.Equals (value, StringComparison.InvariantCultureIgnoreCase));
			}

			public override nint ItemCount (NSComboBox comboBox)
			{
				// Count is read from v on every call, so items added to the list later are counted
				// without a new data source.
				return v.Count;
			}

			public override NSObject ObjectValueForItem (NSComboBox comboBox, nint index)
			{
				// The nint index is narrowed to int; an index outside v throws
				// ArgumentOutOfRangeException. The string is wrapped as an NSObject for the combo.
				return NSObject.FromObject (v [(int)index]);
			}
		}

		/// <summary>
		/// Twin of CountryDataSource that serves list v1 with the same matching rules.
		/// </summary>
		public class CountryDataSource1 : NSComboBoxDataSource
		{
			public override string CompletedString (NSComboBox comboBox, string uncompletedString)
			{
				return v1.Find (n => n.StartsWith (uncompletedString, StringComparison.InvariantCultureIgnoreCase));
			}

			public override nint IndexOfItem (NSComboBox comboBox, string value)
			{
				return v1.FindIndex (n => n.Equals (value, StringComparison.InvariantCultureIgnoreCase));
			}

			public override nint ItemCount (NSComboBox comboBox)
			{
				return v1.Count;
			}

			public override NSObject ObjectValueForItem (NSComboBox comboBox, nint index)
			{
				return NSObject.FromObject (v1 [(int)index]);
			}
		}
        #endregion

        /// <summary>
        /// Static lists shared by every controller instance and every data source; v feeds
        /// CountryDataSource and v1 feeds CountryDataSource1.
        /// </summary>
        public static List<string> v = new List<string>();
        public static List<string> v1 = new List<string>();
        public static List<string> v2 = new List<string>();
        public static string lang = "";

        #region --Methods--

        /// <summary>
        /// Hides the migrate scroll view's vertical scroller; toggleScrollBarMigrateShow turns it
        /// back on.
        /// </summary>
        private void toggleScrollBarMigrate()
        {
            migratescroll.HasVerticalScroller = false;
        }

        private void toggleScrollBarMigrateShow()
        {
            migratescroll.HasVerticalScroller = true;
        }

        /// <summary>
        /// Resets both video bars to zero and unhides the panel, so a new run starts from empty
        /// indicators.
        /// </summary>
        private void setMigrateProgressIndicatorVideo()
        {
            nslbarPbarVideo.StringValue = "";
            nslblVideoStatus.StringValue = "";
            nspnlPbarVideo.Hidden = false;
            nspbarVideoFull.IntValue = 0;
            nspBarVideoSingle.DoubleValue = 0;
        }

        /// <summary>
        /// Only the label text changes; both bars keep whatever values they had.
        /// </summary>
        private void setMigrateProgressIndicatorVideoAt100()
        {
            nslbarPbarVideo.StringValue = "100 %";
            nslblVideoStatus.StringValue = "";
        }

        /// <summary>
        /// Leaves the bars untouched, unlike setMigrateStatusRetrying, which also zeroes the
        /// single-item bar.
        /// </summary>
        private void setMigrateStatusRetryingVideo()
        {
            nslbarPbarVideo.StringValue = "retrying..plz wait...";
            nslblVideoStatus.StringValue = "";
        }

        /// <summary>
        /// Clears text only; the panel's visibility and the bar values stay as they are.
        /// </summary>
        private void resetMigrateVideoValues()
        {
            nslbarPbarVideo.StringValue = "";
            nslblVideoStatus.StringValue = "";
            nslblTimeRemVideo.StringValue = "";
        }

        /// <summary>
        /// Migrate counterpart of setMigrateProgressIndicatorVideo; here the single-item bar is
        /// reset through IntValue rather than DoubleValue.
        /// </summary>
        private void setMigrateProgressIndicator()
        {
            nslbarPbarMigrate.StringValue = "";
            nslblMigrateStatus.StringValue = "";
            nspnlPbarMigrate.Hidden = false;
            nspbarMigrateFull.IntValue = 0;
            nspbarMigrateSingle.IntValue = 0;
        }

        /// <summary>
        /// Fills the single-item bar to 100 but leaves the percentage label unchanged, whereas the
        /// video version sets the label and leaves the bars.
        /// </summary>
        private void setMigrateProgressIndicatorAt100()
        {
            nspbarMigrateSingle.IntValue = 100;
            nslblMigrateStatus.StringValue = "";
        }

        private void setMigrateStatusRetrying()
        {
            nslbarPbarMigrate.StringValue = "retrying..plz wait...";
            nspbarMigrateSingle.IntValue = 0;
            nslblMigrateStatus.StringValue = "";
        }

        /// <summary>
        /// Unlike resetMigrateVideoValues, this also zeroes the single-item bar.
        /// </summary>
        private void resetMigrateValues()
        {
            nslbarPbarMigrate.StringValue = "";
            nslblMigrateStatus.StringValue = "";
            nspbarMigrateSingle.IntValue = 0;
            nslblTimeRemMigrate.StringValue = "";
        }
        #endregion

        /// <summary>
        /// The whole body is marshalled to the main thread because it touches views. e.Argument
        /// must convert to a boolean, and true means the folder rows are rebuilt.
        /// </summary>
        private void bgwLoadDedupeTab_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.InvokeOnMainThread(delegate
                {
                    // The radio buttons are disabled while their state is set from the user's
                    // dedupe preference, then enabled again.
                    nsrbDupeMove.Enabled = false;
                    nsrbDupeDelete.Enabled = false;
                    // Converts the argument's text, so a bool or the strings "True"/"False" work;
                    // any other text throws FormatException.
                    bool addRemovePath = Convert.ToBoolean(e.Argument.ToString());
                    DataSet dataSetFolders;
                    if (addRemovePath == true)
                    {
                        // Existing rows are removed only when rebuilding; with false the current
                        // rows stay, and only the buttons, visibility and status message are
                        // refreshed.
                        foreach (NSView view in dedupecstm.Subviews)
                        {
                            view.RemoveFromSuperview();
                        }
                    }
                    // dedupeDeleteUpload true selects Delete, otherwise Move, so exactly one of
                    // the two radios ends up On.
                    if (staticGlobalConst1.pbmUserObj.dedupeDeleteUpload == true)
                    {
                        nsrbDupeDelete.State = NSCellStateValue.On;
                        nsrbDupeMove.State = NSCellStateValue.Off;
                    }
                    else
                    {
                        nsrbDupeMove.State = NSCellStateValue.On;
                        nsrbDupeDelete.State = NSCellStateValue.Off;
                    }
                    nsrbDupeMove.Enabled = true;
                    nsrbDupeDelete.Enabled = true;
                    dataSetFolders = utilityFn.getLpathPhotoDatasetDedupe();
                    // When no table comes back, visibility is left as it is and only the status
                    // message further down runs.
                    if (dataSetFolders.Tables.Count > 0)
                    {
                        this.InvokeOnMainThread(delegate
                        {
                            // docView1 is the scroll view's document view, which grows as rows are
                            // added.
                            docView1 = dedupescroll.DocumentView as NSView;

                        });                  
                        foreach (DataRow dr in dataSetFolders.Tables[0].Rows)
                        {

                            this.InvokeOnMainThread(delegate
                            {
                                if (addRemovePath == true)
                                {
                                    // The lAccountFolder text must convert to a boolean. Each row
                                    // controller is kept in arlistFoldersDedupe, and its view is
                                    // added to dedupecstm.
                                    objDedupe = new NSUcPbmDedupeController(dr["lName"].ToString(), Convert.ToBoolean(dr["lAccountFolder"].ToString()), this);
                                    arlistFoldersDedupe.Add(objDedupe);
                                    dedupecstm.AddSubview(objDedupe.View);

                                    // layoutDedupe is called after each add; when it returns zero
                                    // or less, the document view grows by that row's height. For
                                    // example, three 40-point rows added this way make it 120
                                    // points taller.
                                    if (layoutDedupe() <= 0)
                                    {
                                        docView1.SetFrameSize(new CGSize(docView1.Frame.Size.Width, docView1.Frame.Size.Height + objDedupe.View.Frame.Height));
                                        Console.WriteLine("Scroll bar will be shown" + (docView1.Frame.Size.Height + objDedupe.View.Frame.Height));
                                        
                                    }
                                    else
                                    {
                                        Console.WriteLine("Scroll bar will be NOT BE shown" + (docView1.Frame.Size.Height + objDedupe.View.Frame.Height));
                                    }
                                }
                            });
                        }
                        // When the views were re-added and there are 9 rows or more, one row's
                        // height is taken back off the document view.
                        // objDedupe is the last view added and is only set when addRemovePath is
                        // true.
                        if (addRemovePath == true && dataSetFolders.Tables[0].Rows.Count >= 9)
                        {
                            this.InvokeOnMainThread(delegate
                            {
                            docView1.SetFrameSize(new CGSize(docView1.Frame.Size.Width, docView1.Frame.Size.Height - objDedupe.View.Frame.Height));
                            });
                        }
                        // Zero rows hides the list and its vertical companion; in both branches
                        // the busy image is hidden.
                        if (dataSetFolders.Tables[0].Rows.Count == 0)
                        {
                            this.InvokeOnMainThread(delegate
                            {
                                dedupescroll.Hidden = true;
                                vertiDedupe.Hidden = true;
                                imageBusyNeed.Hidden = true;
                            });
                        }
                        else
                        {
                            this.InvokeOnMainThread(delegate
                            {
                                dedupescroll.Hidden = false;
                                vertiDedupe.Hidden = false;
                                imageBusyNeed.Hidden = true;
                            });
                        }
                    }
                    // Runs on every pass, including when the dataset had no table.
                    getDedupeStatusMessage(true);
                });
            }
            catch (Exception eL)
            {
                utilityFn.errorLogging(eL);
            }
        }

        /// <summary>
        /// Runs the upload click on the main thread, since pbUpload_Click shows NSAlert modals and
        /// AppKit expects those on the main thread.
        /// </summary>
        private void bgwRunTest_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                InvokeOnMainThread(delegate
                {
                    pbUpload_Click(null, null);
                });
            }
            catch (Exception eL)
            {
                utilityFn.errorLogging(eL);
            }
        }

        /// <summary>
        /// Resets the per-run counters, then checks in order the schedule, upload-on-idle, pause
        /// and a running bgwUploadPhoto. The first check that blocks shows an alert and returns,
        /// and the worker starts only when all of them pass.
        /// </summary>
        private void pbUpload_Click(object sender, EventArgs e)
        {
            try
            {

                // These are cleared before any check, so a blocked click still leaves the photo
                // counter at zero.
                staticGlobalConst1.uploadAgainRequiredPhoto = false;
                staticGlobalConst1.photosUploaded = 0;
                staticGlobalConst1.pbmUserObj.pausePhoto = false;
                staticGlobalConst1.uploadPossibleThisTimeFlagShown = false;
                // When utilityFn.uploadPossibleAtThisTime reports false, the alert is shown and
                // the click ends before the activity is logged.
                if (utilityFn.uploadPossibleAtThisTime() == false)
                {
                    if (staticGlobalConst1.uploadPossibleThisTimeFlagShown == false)
                    {
                        staticGlobalConst1.uploadPossibleThisTimeFlagShown = true;
                        var returnValue2 = NSAlert.WithMessage("Can't upload at this time as you have added sechedule in SETTINGS.", "OK", "", "", "").RunModal();
                    }
                    return;
                }

                // Logged only after the schedule check passes, so clicks blocked by the schedule
                // are not recorded.
                DravoTia.belsaRen.pbmActivity.insertActivity("photo upload clicked");

                if (staticGlobalConst1.pbmUserObj.uploadOnIdle == true)
                {
                    var returnValue2 = NSAlert.WithMessage("You have checked <upload when idle> , Kindly uncheck it to proceed.", "OK", "", "", "").RunModal();
                    return;
                }
                else if (staticGlobalConst1.pbmUserObj.pauseUpload == true)
                {
                    var returnValue2 = NSAlert.WithMessage("You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon.", "OK", "", "", "").RunModal();
                    return;
                }
                else if (bgwUploadPhoto.IsBusy == false)
                {
                    // The in-progress list is cleared just before the worker starts, so the new
                    // run begins empty; a busy worker keeps its list.
                    staticGlobalConst1.liUploadInProgressPhoto.Clear();
                    bgwUploadPhoto.RunWorkerAsync();
                }
                else
                {
                    var returnValue2 = NSAlert.WithMessage("Photo upload is in progress, please wait.", "OK", "", "", "").RunModal();
                }

            }
            catch (Exception eL)
            {
                // The message, full text and stack trace go to remote logging before the local
                // error log.
                utilityFn.pushExeptionDataToLogentires(eL.Message.ToString() + " > " + eL.ToString() + " > " + eL.StackTrace.ToString());

                utilityFn.errorLogging(eL);
            }
        }

        /// <summary>
        /// Static test routine that makes two calls and prints one mark per success, so repeated
        /// runs draw a row of "#" and "$" on the console.
        /// </summary>
        private static void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            string s1 = httpResponseFun("https://www.appvendor.example/api/?fn=authenticateUser&key=YOUR_API_KEY&loginemail=user@example.com&psw=YOUR_PASSWORD");
            // Only an exact "8" reply counts as success for the first call.
            if (s1 == "8")
            {
                Console.Write("#");
            }
            else if (s1.ToUpper().Contains("REMOTE NAME COULD NOT BE RESOLVED"))
            {
                // A failed name lookup comes back as exception text from httpResponseFun. It is
                // matched by substring, ignoring case, and logged without the FAIL banner.
                Console.WriteLine(DateTime.Now.ToString() + " :" + s1);
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString() + " :****************** FAIL ******************");
                Console.WriteLine(DateTime.Now.ToString() + " :" + s1);
            }

            string s = httpResponseFun("https://www.appvendor.example/api/?fn=insertCompletedChecksumOnlyExif&key=YOUR_API_KEY&checksum=673_180923581_keywordrank_948151057b5c094acdea33c5a699cb03&uploadedToAccount=box&uploadedFileDesc=3771833899;india.png;460883047&uploadToAccountFormat=response.UploadedFileStatus.ElementAt(0).Key.ID.ToString();response.UploadedFileStatus.ElementAt(0).Key.Name.ToString();response.FolderID.ToString()");
            try
            {
                // A positive integer reply prints "$", and zero or a negative number prints the
                // error text. Non-numeric text, including an exception string, makes
                // Convert.ToInt32 throw and ends in the catch.
                if (Convert.ToInt32(s) > 0)
                {
                    Console.Write("$");
                }
                else
                {
                    Console.Write("Error checksum");
                }
            }
            catch (Exception)
            {
                Console.Write("error checksum catch");
            }
        }

        /// <summary>
        /// Performs a GET and returns the trimmed body. On any failure it returns the exception's
        /// ToString text instead, so callers can only tell an error from a body by its content.
        /// </summary>
        static string httpResponseFun(string url)
        {
            StreamReader sr = null;
            string strJson = "";
            WebResponse wr = null;
            try
            {
                var webRequest = WebRequest.Create(url);
                // The timeout is in milliseconds: 60000 is 60 seconds.
                webRequest.Timeout = 60000;
                wr = webRequest.GetResponse();
                webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                sr = new StreamReader(wr.GetResponseStream());
                strJson = sr.ReadToEnd().Trim();
            }
            catch (Exception ex)
            {
                strJson = ex.ToString();
            }
            finally
            {
                // Response and reader are closed in finally whether or not the read worked; either
                // can still be null if an earlier step failed.
                if (wr != null)
                    wr.Close();

                if (sr != null)
                    sr.Close();
            }
            return strJson;
        }
    }
}
