/*
 * Sets up the main window after a successful login and drives its tabs. loginSuccess builds the
 * shared user object in staticGlobalConst1, records a first login, and may block on an upgrade
 * dialog. It then runs loadHashSet, the setting, invite and account loaders and the tab loaders in
 * a fixed order. Tab loaders start background workers and skip the start while that worker is
 * busy, and UI changes go through InvokeOnMainThread. loadHashSet fills two global hash sets of
 * upload keys from local SQLite tables, trimming a trailing tick suffix for ELITE and STANDARD
 * users. Other members validate the registration form, fetch migration pricing from the web
 * service, and show or hide limit and error panels.
 */
using System;

using Foundation;
using AppKit;
using System.IO;
using NLog;
using WebKit;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PhotobucketNet;
using System.Linq;


namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Rebuilds staticGlobalConst1.hs_lUpload from passed uploads of this session and user, and
		/// hs_lFailedUpload from failed rows of lUploadFailed. It needs pbmUserObj set first, since
		/// it reads the login id and subscriber type. Each set is cleared before it is refilled, so
		/// an exception midway leaves it partly filled. Any exception is logged, not thrown.
		/// </summary>
		private void loadHashSet()
		{
			try
			{
				// Collecting into a HashSet first drops duplicate uniqueString values before any
				// trimming, so the global set gets each key once.
				var tempFailedFiles = new HashSet<string> { };

				var tempPhnFailedFiles = new HashSet<string> { };

				var dtcount = pbmSqliteHelper.readerQuery("select uniqueString from lUpload where uploadStatusPassOrFail ='1' AND sessionVariable = '" + staticGlobalConst1.sessionVariable + "' " + "and pbmUserId=" + staticGlobalConst1.pbmUserObj.pbmLoginId).Tables[0];
				staticGlobalConst1.hs_lUpload.Clear();
				if (dtcount.Rows.Count > 0)
				{
					for (int i = 0; i < dtcount.Rows.Count; i++)
					{
						try
						{
							tempFailedFiles.Add(dtcount.Rows[i]["uniqueString"].ToString());
						}
						catch (Exception ex)
						{
							// if we are unable to add the value to list - skip and continue
						}
					}
				}

				var tmpStr = "";
				foreach (var itm_tempFailedFiles in tempFailedFiles)
				{
					tmpStr = "";
					// Users who are neither ELITE nor STANDARD keep each key whole; only those two
					// types go through the suffix trimming below.
					if (!(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE || staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD))
					{
						staticGlobalConst1.hs_lUpload.Add(itm_tempFailedFiles);
					}
					else
					{
						// PEAK and STANDARD entries may end in "_<number>": when that last part
						// parses as Int64 ticks with as many digits as the current ticks, it is cut
						// off so the key matches the plain name.
						// Example: "IMG_1234_636500000000000000" becomes "IMG_1234". Any entry
						// whose last part is not such a number is kept whole by the catch below.
						var tempArr = itm_tempFailedFiles.Split('_');
						var count = tempArr.Count();

						// With no underscore in the key, tempArr holds the key itself, so the
						// whole string is tested as the tick value.
						var checkTicks = tempArr[count - 1];
						try
						{
							// The length test compares against the digit count of the current
							// ticks, which is 18 digits now. A shorter number, such as the 4-digit
							// part of "IMG_1234", is rejected through FormatException and the key
							// is kept whole.
							if (checkTicks.Length != DateTime.Now.Ticks.ToString().Length)
								throw new FormatException();
							long unixTimeStampInTicks = Convert.ToInt64(checkTicks);
							// Building the DateTime throws on a negative value, which the catch
							// turns into keeping the key whole. The date itself is not used
							// afterwards.
							var date = new DateTime(unixTimeStampInTicks);

							// Rejoins every part but the last with underscores, so underscores
							// inside the name survive: "a_b_c_<ticks>" becomes "a_b_c".
							for (int i = 0; i < (count - 1); i++)
							{
								tmpStr += tempArr[i] + "_";
							}
							tmpStr = tmpStr.TrimEnd('_');
							staticGlobalConst1.hs_lUpload.Add(tmpStr);
						}
						catch (Exception ex)
						{
							staticGlobalConst1.hs_lUpload.Add(itm_tempFailedFiles);
						}
					}
				}

				// Unlike the first query, this one has no session or user filter and selects
				// status '0'.
				var dtPhnFailedFiles = pbmSqliteHelper.readerQuery("select uniqueString from lUploadFailed where uploadStatusPassOrFail ='0'").Tables[0];
				staticGlobalConst1.hs_lFailedUpload.Clear();
				if (dtPhnFailedFiles.Rows.Count > 0)
				{
					for (int i = 0; i < dtPhnFailedFiles.Rows.Count; i++)
					{
						try
						{
							tempPhnFailedFiles.Add(dtPhnFailedFiles.Rows[i]["uniqueString"].ToString());
						}
						catch (Exception ex)
						{
							// if we are unable to add the value to list - skip and continue
						}
					}
				}

				var phnStr = "";
				foreach (var itm_tempPhnFailedFiles in tempPhnFailedFiles)
				{
					phnStr = "";
					if (!(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE || staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD))
					{
						staticGlobalConst1.hs_lFailedUpload.Add(itm_tempPhnFailedFiles);
					}
					else
					{
						// Same suffix-trimming rule as for hs_lUpload above, applied to the
						// failed-upload keys.
						var tempArr = itm_tempPhnFailedFiles.Split('_');
						var count = tempArr.Count();

						var checkTicks = tempArr[count - 1];
						try
						{
							if (checkTicks.Length != DateTime.Now.Ticks.ToString().Length)
								throw new FormatException();
							long unixTimeStampInTicks = Convert.ToInt64(checkTicks);
							var date = new DateTime(unixTimeStampInTicks);

							for (int i = 0; i < (count - 1); i++)
							{
								phnStr += tempArr[i] + "_";
							}
							phnStr = phnStr.TrimEnd('_');
							staticGlobalConst1.hs_lFailedUpload.Add(phnStr);
						}
						catch (Exception ex)
						{
							staticGlobalConst1.hs_lFailedUpload.Add(itm_tempPhnFailedFiles);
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
		/// Runs the post-login sequence; the count and date strings are stored on the user object
		/// as given, without parsing. Order matters: pbmUserObj must exist before loadHashSet and
		/// the tab loaders, which read it. Any exception stops the rest of the sequence and is only
		/// logged.
		/// </summary>
		private void loginSuccess(int loginId, string loginEmail, string affiliateCode, string pwd, string picUploadCount, string vidUploadCount
			, string lastLogin, string createdDateTime, string installedPbmVersion, string migrateUploadCount, string dedupeCount)
		{
			try
			{
				staticGlobalConst1.pbmUserObj = new pbmUser(loginId, loginEmail, affiliateCode, pwd, this);

				// When FirstLogin is not true, the first login is tracked once, stored as '1' in
				// pbmIndividualSetting and set in memory. Later calls then skip this block.
				if (staticGlobalConst1.pbmUserObj.FirstLogin != true)
				{
					var mixpanel = new Mixpanel.MixpanelClient("YOUR_MIXPANEL_TOKEN");
					var properties = new Dictionary<string, object>()
					{
						{"distinct_id", staticGlobalConst1.pbmUserObj.pbmAffiliateCode} // distinct id is mandatory
					};
					var eventName = "1STLOGIN";
					mixpanel.Track(eventName, properties);

					utilityFn.sendDataToNurture("", "1STLOGIN");
					pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET firstLogin = '1' WHERE pbmLoginId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'");
					staticGlobalConst1.pbmUserObj.FirstLogin = true;
				}

				// ELITE users who have any lUpload row with migrated35_39, isMigrate and isDedupe
				// all '0' see the upgrade window before the tabs load.
				if ((staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE) && (Convert.ToInt32(pbmSqliteHelper.scalarQuery("Select count(*) from lUpload where migrated35_39 = '0' and isMigrate = '0' and isDedupe = '0'").ToString()) > 0))
				{
					// InvokeOnMainThread waits for the delegate to finish, so the login sequence
					// stays blocked until the modal session ends.
					InvokeOnMainThread(delegate {
						PlatinumUpdateWindowController pwc = new PlatinumUpdateWindowController();
						var nSession = NSApplication.SharedApplication.BeginModalSession(pwc.Window);
						NSRunResponse result = NSRunResponse.Continues;

						// Pumps the modal session and the run loop until the window stops running
						// or the session returns anything other than Continues.
						while (pwc.Running && result == NSRunResponse.Continues)
						{
							result = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(nSession);
							NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
						}

						NSApplication.SharedApplication.EndModalSession(nSession);
					});
				}


				staticGlobalConst1.pbmUserObj.totalPhotos = picUploadCount; 
				staticGlobalConst1.pbmUserObj.totalVideos = vidUploadCount;
				staticGlobalConst1.pbmUserObj.totalMigration = migrateUploadCount;
				staticGlobalConst1.pbmUserObj.totalDedupes = dedupeCount;
				staticGlobalConst1.pbmUserObj.lastLogin = lastLogin;
				staticGlobalConst1.pbmUserObj.createdDateTime = createdDateTime;
				staticGlobalConst1.pbmUserObj.installedPbmVersion = installedPbmVersion;
				
				// Tokens are loaded here before performRequiredFunctionsAfterLoginSuccess, and
				// again after the setting and invite tabs load.
				staticGlobalConst1.pbmUserObj.loadTokens();

				performRequiredFunctionsAfterLoginSuccess();

				// Swaps the login panel for the content panel and tab box.
				InvokeOnMainThread(delegate {
					nsvPnlContent.Hidden = false;
					tabBox.Hidden = false;

					csvpnlLogin.Hidden = true;
				});

				loadHashSet();
				loadSettingTab();
				loadInviteNearnTab();
				staticGlobalConst1.pbmUserObj.loadTokens();

				InvokeOnMainThread(delegate {
					// Called directly with null arguments rather than through an event; with
					// pbmUserObj now set, it shows the account panel.
					Ui_pbAccount_Click(null, null);
					popupBtn1.Title = loginEmail;
				});

				loadAccountTab();
				performRequiredFunctionsAfterLoadingActTab();
				// Each tab loader starts its worker only when that worker is idle, so a load
				// already running is not started again.
				loadPhotoTab(true);				
				loadVideoTab(true);
				loadMigrateTab(true);
				getDedupeStatusMessage(true);

				loadMigrateManDetails();
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Replaces the shared migrateManCl with a fresh object, then fills it from two GET calls
		/// keyed by the affiliate code. Fields keep the new object's defaults when a call's status
		/// is not SUCCESS, compared case-insensitively. A missing key, a non-numeric value or a
		/// failed call throws, is logged, and skips the rest, including the payment URL request.
		/// </summary>
		private void loadMigrateManDetails()
		{
			try
			{
				/// START GETTING MIGRATE MAN DETAILS
				staticGlobalConst1.migrameManCLObj = new migrateManCl();
				Dictionary<string, string> dicData;

				dicData = new Dictionary<string, string>()
				{
				};
				string json1 = JsonConvert.SerializeObject(dicData, Formatting.Indented);
				dicData = new Dictionary<string, string>() {
					{"perGbPrice", "" },
					{"setupFees5kPlus", "" },
					{"setupFeesUpto5K", "" },
					{"disc5kPlus", "" },
					{"discUpto5k", "" },
					{"photoSizeInMB", "" },
					{"videoSizeInMB", "" },
					{"videoPercentage", "" }
				};
				string json2 = JsonConvert.SerializeObject(dicData, Formatting.Indented);
				var jObjClient = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MigrateManGet, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));
				if (jObjClient["status"].ToString().ToUpper() == "SUCCESS")
				{
					// float.Parse uses the current culture, so the decimal separator in the
					// response must match the machine's locale.
					staticGlobalConst1.migrameManCLObj.perGbPrice = float.Parse(jObjClient["data"]["per_gb_price"].ToString());
					staticGlobalConst1.migrameManCLObj.setupFees5kPlus = float.Parse(jObjClient["data"]["setup_fees_5k_plus"].ToString());
					staticGlobalConst1.migrameManCLObj.setupFeesUpto5K = float.Parse(jObjClient["data"]["setup_fees_upto_5k"].ToString());
					staticGlobalConst1.migrameManCLObj.disc5kPlus = float.Parse(jObjClient["data"]["disc_5k_plus"].ToString());
					staticGlobalConst1.migrameManCLObj.discUpto5k = float.Parse(jObjClient["data"]["disc_upto_5k"].ToString());
					staticGlobalConst1.migrameManCLObj.photoSizeInMB = float.Parse(jObjClient["data"]["photo_size_in_mb"].ToString());
					staticGlobalConst1.migrameManCLObj.videoSizeInMB = float.Parse(jObjClient["data"]["video_size_in_mb"].ToString());
					// video_percentage must be a whole number; a value such as "12.5" makes
					// int.Parse throw and ends the method.
					staticGlobalConst1.migrameManCLObj.videoPercentage = int.Parse(jObjClient["data"]["video_percentage"].ToString());
				}

				dicData = new Dictionary<string, string>()
				{ };
				json1 = JsonConvert.SerializeObject(dicData, Formatting.Indented);
				dicData = new Dictionary<string, string>() {
					{"migrateManPaymentUrlAbs", "" }
				};

				json2 = JsonConvert.SerializeObject(dicData, Formatting.Indented);
				jObjClient = JObject.Parse(pbmWebServiceNew.NewAPICall(pbmWebServiceNew.MigrateManPaymentGet, "GET", staticGlobalConst1.pbmUserObj.pbmAffiliateCode));
				if (jObjClient["status"].ToString().ToUpper() == "SUCCESS")
				{
					staticGlobalConst1.migrameManCLObj.migrateManPaymentUrlAbs = jObjClient["data"]["migrate_man_payment_url_abs"].ToString();
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString(), ex);
			}
		}

		/// <summary>
		/// Checks the registration fields in order and stops at the first failure. Each failure
		/// shakes the window and shows a sheet alert before returning false.
		/// </summary>
		private bool validateRegistration()
		{
			if (!utilityFn.validateEmailAdd(nstxtbxRegisterEmail.StringValue))
			{
				// Assigning the shake animation under frameOrigin and then setting the same origin
				// through the animator plays the shake without moving the window.
				Window.Animations = NSDictionary.FromObjectAndKey(ShakeAnimation(Window.Frame), new NSString("frameOrigin"));
				((NSWindow)Window.Animator).SetFrameOrigin(Window.Frame.Location);

				var dr = NSAlert.WithMessage(
					"Invalid Email Address.",
					"OK",     // Default
					"",                      // Cancel
					null,                    // Other
					string.Empty
				).RunSheetModal(Window);

				return false;
			}

			// The two fields are compared untrimmed, so a trailing space in only one of them fails
			// the match.
			if (nstxtbxRegisterPwd.StringValue != nstxtbxRegisterConfPwd.StringValue)
			{
				Window.Animations = NSDictionary.FromObjectAndKey(ShakeAnimation(Window.Frame), new NSString("frameOrigin"));
				((NSWindow)Window.Animator).SetFrameOrigin(Window.Frame.Location);

				var dr = NSAlert.WithMessage(
					"Password and Confirm password should match.",
					"OK",     // Default
					"",                      // Cancel
					null,                    // Other
					string.Empty
				).RunSheetModal(Window);

				return false;
			}


			// Uses the trimmed password and accepts 6 to 40 characters inclusive: 5 fails, 6 and
			// 40 pass, 41 fails.
			if (nstxtbxRegisterPwd.StringValue.Trim().Length < 6 || nstxtbxRegisterPwd.StringValue.Trim().Length > 40)
			{
				Window.Animations = NSDictionary.FromObjectAndKey(ShakeAnimation(Window.Frame), new NSString("frameOrigin"));
				((NSWindow)Window.Animator).SetFrameOrigin(Window.Frame.Location);

				var dr = NSAlert.WithMessage(
					"Password should be greater than 6 and less than 40 characters.",
					"OK",     // Default
					"",                      // Cancel
					null,                    // Other
					string.Empty
				).RunSheetModal(Window);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Load function for photo tab
		/// </summary>

		public void loadPhotoTab(bool addRemovePath)
		{
			// Creates the photo worker on first use and attaches its DoWork handler once; later
			// calls reuse it. Calls made while a load is running are ignored. The bool reaches the
			// handler as e.Argument.
			try
			{
				if (bgwLoadPhotoTab == null)
				{
					bgwLoadPhotoTab = new BackgroundWorker();
					bgwLoadPhotoTab.DoWork += bgwLoadPhotoTab_DoWork;
				}

				if (!bgwLoadPhotoTab.IsBusy)
				{
					bgwLoadPhotoTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Relies on the bool overload having created bgwLoadPhotoTab, and passes the path string
		/// as e.Argument instead of a bool.
		/// </summary>
		public void loadPhotoTab(string addRemovePath)
		{
			try
			{
				if (!bgwLoadPhotoTab.IsBusy)
				{
					bgwLoadPhotoTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		public void loadMigrateTab(bool addRemovePath)
		{
			try
			{
				// A request made while the migrate worker is busy is dropped, not queued.
				if (!bgwLoadMigrateTab.IsBusy)
				{
					bgwLoadMigrateTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Load Method for Videos.
		/// </summary>

		public void loadVideoTab(bool addRemovePath)
		{
			try
			{
				if (!bgwLoadVideoTab.IsBusy)
				{
					bgwLoadVideoTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		public void loadVideoTab(string addRemovePath)
		{
			try
			{
				if (!bgwLoadVideoTab.IsBusy)
				{
					// Same as the bool overload but passes a string, so the handler receives a
					// different argument type in e.Argument.
					bgwLoadVideoTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

        /// <summary>
        /// Getting accounts tab loaded
        /// </summary>

		private void loadAccountTab()
		{
			// On the main thread, refreshes the token of each account control whose exact type is
			// NSucAccountController and revalidates it. Subclasses fail the GetType test. It then
			// sets the tab button images.
			try
			{
                InvokeOnMainThread(delegate
                {
					// Holding the lock on the controller keeps this pass from running at the same
					// time as other code that locks the same object.
					lock (this)
					{
						foreach (var nsuc in accusrcnt)
						{
							if (nsuc.GetType() == typeof(NSucAccountController))
							{
								var nsuc2 = nsuc;

								var _tokenCl = utilityFn.liDefaultTokenSearch(nsuc2.accountType);

								nsuc2.setTokenCl(_tokenCl);
								nsuc2.validateAct();
							}
						}
					}

					imageBusyNeed.Hidden = true;
					btnPhoto.Image = NSImage.ImageNamed("photoP.png");
					btnVideo.Image = NSImage.ImageNamed("videoP.png");
					btnDedupe.Image = NSImage.ImageNamed("dedupeP.png");
					btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
					btnSettings.Image = NSImage.ImageNamed("settingP.png");
					btnAccount.Image = NSImage.ImageNamed("account-actP.png");
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		public static string GetPhotosPath(string Photolibpath)
		{
			// Joins the given folder with the fixed library database path, e.g.
			// "/Users/x/Pictures" becomes "/Users/x/Pictures/Photos
			// Library.photoslibrary/Database/apdb/Library.apdb".
			return Path.Combine(Photolibpath, ("Photos Library.photoslibrary/Database/apdb/Library.apdb"));
		}

		private void loadAccountTab(string accountType)
		{
			// Same refresh as loadAccountTab() but only for controls whose accountType equals the
			// argument. It runs on the calling thread, without the lock or the image changes.
			try
			{
				foreach (var nsuc in accusrcnt)
				{
					if (nsuc.GetType() == typeof(NSucAccountController))
					{
						var nsuc2 = nsuc;

						if (nsuc2.accountType == accountType)
						{
							var _tokenCl = utilityFn.liDefaultTokenSearch(nsuc2.accountType);
							nsuc2.setTokenCl(_tokenCl);
							nsuc2.validateAct();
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
		/// logic for background worker loading the act tag. 
		/// </summary>
		private void bgwLoadActTab_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// If the Flickr worker is already running, RunWorkerAsync throws
				// InvalidOperationException, which is logged here.
				bgwLoadFlickr.RunWorkerAsync("FLICKR");
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		private void loadSettingTab()
		{
			try
			{
				// Copies the stored settings to the controls on the main thread; the upload speed
				// combo is set only when throttling is on.
				InvokeOnMainThread(delegate
				{
					nschkbxAllowDupulicate.State = utilityFn.convertBoolToNscellState(staticGlobalConst1.pbmUserObj.allowDuplicate);
					lblMycomputerSavePath.StringValue = staticGlobalConst1.pbmUserObj.myComputerSavePath;
					nschkbxRetryFailedUpload.State = utilityFn.convertBoolToNscellState(staticGlobalConst1.pbmUserObj.retryFailedUpload);
					nschkbxUploadWhenIdle.State = utilityFn.convertBoolToNscellState(staticGlobalConst1.pbmUserObj.uploadOnIdle);

					if (staticGlobalConst1.pbmUserObj.throttleSpeed)
					{
						nscmbxKbpsOrMbps.StringValue = staticGlobalConst1.pbmUserObj.uploadSpeedKbMb;
					}

					// loadDedupeTab is started from inside the main-thread delegate, after the
					// setting controls above are filled.
					loadDedupeTab(true);

					nscmbxUploadInterval.Enabled = false;
					nscmbxUploadInterval.Enabled = true;

					nscmbxMaxCount.Enabled = false;
					nscmbxMaxCount.Enabled = true;

					// A stored count of 0 becomes 5000 in memory only; nothing here writes it
					// back.
					if (staticGlobalConst1.pbmUserObj.maxUploadCount == 0)
					{
						staticGlobalConst1.pbmUserObj.maxUploadCount = 5000;
					}
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		public void loadDedupeTab(bool addRemovePath)
		{
			try
			{
				if (!bgwLoadDedupeTab.IsBusy)
				{
					bgwLoadDedupeTab.RunWorkerAsync(addRemovePath);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		private void loadInviteNearnTab()
		{
			try
			{
				InvokeOnMainThread(delegate
				{
					// Only the base address and the inv value pass through Uri; pbmVersion is
					// appended to the resulting string afterwards.
					nswbInvite.MainFrameUrl = new Uri("http://www.photobackup.example/desk-invitation/?inv=" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode).ToString() + "&pbmVersion=" + staticGlobalConst1.deviceTypeSource;
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		// account settings pressed

		private void Ui_pbAccount_Click(object sender, EventArgs e)
		{
            try
            {
				// Before login there is no user object, so the click does nothing.
				if (staticGlobalConst1.pbmUserObj == null)
				{
					return;
				}

				nspnlAccount.Hidden = false;
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		// Invite and earn

		private void Ui_InviteNEarn_Click(object sender, EventArgs e)
		{
            try
            {
				if (staticGlobalConst1.pbmUserObj == null)
					return;
			}
			catch (Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}
		private void bgwLoadFlickr_DoWork(object sender, DoWorkEventArgs e)
		{
            try
            {
				// Runs on the worker thread and revalidates each account control whose accountType
				// equals the worker argument, e.g. "FLICKR" from bgwLoadActTab_DoWork.
				foreach (var nsuc in accusrcnt)
				{
					if (nsuc.GetType() == typeof(NSucAccountController))
					{
						var nsuc2 = nsuc;

						if (nsuc2.accountType == e.Argument.ToString())
						{
							nsuc2.validateAct();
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
		/// Load failure page in case there is no session connection.
		/// PHOTOS
		/// VIDEO
		/// MIGRATE
		/// DEDUPE
		/// OTHER pages
		/// </summary>

		private void openNetErrorForm(string str, bool showButton)
		{
			try
			{
				// Each of the four limit keys shows its limit panel and hides that tab's source
				// buttons. Any other string is treated as an error message and shown in errorbox.
				InvokeOnMainThread(delegate
				{
					if (str == "photoLimit")
					{
						pnlPhotLimitReached.Hidden = false;

						choosephoto.Hidden = true;
						assophoto.Hidden = true;
						iphotobtn.Hidden = true;
						btnPhotosLib.Hidden = true;
					}
					else if (str == "videoLimit")
					{
						pnlVideoLimitReached.Hidden = false;

						choosevideo.Hidden = true;
						assovideo.Hidden = true;
						iphotoVideo.Hidden = true;
						btnPhotosVideo.Hidden = true;
					}
					else if (str == "migrateLimit")
					{
						pnlMigrateLimitReached.Hidden = false;

						choosemigrate.Hidden = true;
						assoacbtn.Hidden = true;
						btnMigrateMan.Hidden = true;
					}
					else if (str == "dedupeLimit")
					{
						pnlDedupeLimitReached.Hidden = false;

						choosededupe.Hidden = true;
						btnDedupeAccount.Hidden = true;
						btnDedupeFolder.Hidden = true;
						PlatinumIcon.Hidden = true;
					}
					else
					{
						errorbox.Hidden = false;

						interneterror.StringValue = str;
					}
				});
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		public void headerInvisible()
		{
            // Hides the six header links; headerVisible shows the same six.
            lnkteam.Hidden = true;
			lnkdravotia.Hidden = true;
			lnkForum.Hidden = true;
			needhelp.Hidden = true;
			tweetus.Hidden = true;
			discuss.Hidden = true;
		}
		public void headerVisible()
		{
			lnkteam.Hidden = false;
			lnkdravotia.Hidden = false;
			lnkForum.Hidden = false;
			needhelp.Hidden = false;
			tweetus.Hidden = false;
			discuss.Hidden = false;
		}

		private void closeNetErrorForm(string str)
		{
			try
			{
				// Hides only the limit panel for the four keys. The buttons hidden by
				// openNetErrorForm stay hidden, and any other string changes nothing.
				InvokeOnMainThread(delegate
				{
					switch (str)
					{
						case "photoLimit":
							pnlPhotLimitReached.Hidden = true;
							break;
						case "videoLimit":
							pnlVideoLimitReached.Hidden = true;
							break;
						case "migrateLimit":
							pnlMigrateLimitReached.Hidden = true;
							break;
						case "dedupeLimit":
							pnlDedupeLimitReached.Hidden = true;
							break;
					}
				});

                
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}


		public int GetIPhotoTableValue(string path)
		{
			// Counts IPhotoEvents rows for the current user and library path. Double quotes in the
			// path are doubled to fit the quoted SQL literal, and a null path matches the empty
			// string. Convert.ToInt16 throws OverflowException above 32767, and nothing here
			// catches it.
			var result = Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(*) from IPhotoEvents WHERE pbmUserID = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "'" +
				" AND iPhotoLibPath = \"" + (path ?? "").Replace("\"", "\"\"") + "\""));
			return result;
		}
	}
}
