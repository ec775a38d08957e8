/*
 * Runs the Migrate tab's background work. The tab loader reads migrate path rows into pbmPath
 * objects and stores them in the user's lipathMigrate list. When its argument is true, it also
 * rebuilds one TempOneNSfolderUcController view per row, keeps those views in arlistMigrate and
 * grows the scroll document to fit them. The migrate worker checks the migrate quota, locks those
 * same views and counts stored URLs for default accounts. It then starts bgwLoadHttpUrls and
 * blocks on stopWaitHandleLoadHttpUrl until that wait handle is signalled, and only then calls
 * migratePhotoVideo. The completion handler restores the buttons, clears the pause flag and
 * unlocks the views.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Data;
using System.Net.Http;
using System.Net.Security;
using DravoTia.belsaRen;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{	

		#region "Migrate"

		/// <summary>
		/// Needs a boolean-like argument such as "True" or "False". True also clears and rebuilds
		/// the path views; false only refreshes lipathMigrate.
		/// </summary>
		private void bgwLoadMigrateTab_DoWork (object sender, DoWorkEventArgs e)
		{
			try {				
				// A null argument throws here. The outer catch logs it, and the second block below
				// still runs.
				Boolean addRemovePath = Convert.ToBoolean (e.Argument.ToString ());				
				InvokeOnMainThread (() => {
					if (addRemovePath) {
						foreach (NSView v in nsflpContainer_migrate.Subviews) {							
							v.RemoveFromSuperview ();						
						}
					}
					// lipathMigrate is emptied on every call, so each DataRow re-adds exactly one
					// pbmPath and entries are not duplicated across reloads.
					staticGlobalConst1.pbmUserObj.lipathMigrate.Clear ();

				});

				DataSet ds = utilityFn.getLpathPhotoDatasetMigrate ();
				
				if (ds.Tables.Count > 0) {	
					
					InvokeOnMainThread (() => {
						docView3 = this.migratescroll.DocumentView as NSView;
					});

					foreach (DataRow dr in ds.Tables [0].Rows) {		

						// Convert.ToInt16 throws for ids above 32767. That ends the loop through
						// the catch, and any rows after it are not loaded.
						pbmPath pPath = new pbmPath (Convert.ToInt16 (dr ["lPathPhotoId"].ToString ()), dr ["fullPath"].ToString (),
							            dr ["uploadInFolder"].ToString (), dr ["FileFolderAccount"].ToString (), dr ["pbmUserId_fullPath"].ToString (),
							            Convert.ToBoolean (dr ["uploadSubfolders"].ToString ()), Convert.ToBoolean (dr ["autoAddSubfolder"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInFlickr"].ToString ()), Convert.ToBoolean (dr ["uploadInPicasa"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInSmugmug"].ToString ()), Convert.ToBoolean (dr ["uploadInSkydrive"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInDropbox"].ToString ()), Convert.ToBoolean (dr ["uploadInBox"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInFacebook"].ToString ()), Convert.ToBoolean (dr ["uploadInGoogleDrive"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInMyComputer"].ToString ()), dr ["defaultFolder"].ToString (),
							            Convert.ToBoolean (dr ["photoOrVideo"].ToString ()),
							            Convert.ToBoolean (dr ["uploadInPhotobucket"].ToString ()), Convert.ToBoolean (dr ["uploadInYoutube"].ToString ()), Convert.ToBoolean (dr ["uploadInAmazon"].ToString ()), Convert.ToBoolean (dr ["uploadInPcloud"].ToString ()));

						// InvokeOnMainThread blocks until the block finishes, so views are added
						// in row order before the next row is read.
						InvokeOnMainThread (() => {
							if (addRemovePath) {
								var t = new TempOneNSfolderUcController (pPath, this);								
								arlistMigrate.Add (t);

								this.nsflpContainer_migrate.AddSubview (t.View);
								// When layoutMigrate returns zero or less, the document view grows
								// by the new view's height. For example, 400 plus a 60-high view
								// gives 460.
								if (layoutMigrate () <= 0) {
									docView3.SetFrameSize (new CGSize (docView3.Frame.Size.Width, docView3.Frame.Size.Height + t.View.Frame.Height));
								}
							}
						});

						staticGlobalConst1.pbmUserObj.lipathMigrate.Add (pPath);
					}

					// Runs after the loop, so an empty table shows the boxmigration panel and
					// hides the list. If the dataset has no tables at all, none of these
					// visibility changes happen.
					if (ds.Tables [0].Rows.Count == 0) {
						InvokeOnMainThread (() => {
							nsflpMigrateHeader.Hidden = true;
							boxmigration.Hidden = false;
							migratescroll.Hidden = true;
							vertiMigrate.Hidden = true;
							imageBusyNeed.Hidden = true;
						});
					} else {
						InvokeOnMainThread (() => {
							nsflpMigrateHeader.Hidden = false;
							boxmigration.Hidden = true;
							migratescroll.Hidden = false;
							vertiMigrate.Hidden = false;
							imageBusyNeed.Hidden = true;
						});
					}
				}

				if (addRemovePath) {
					InvokeOnMainThread (() => {
					});
				}

				this.getMigrateStatusMessage (true);
			} catch (Exception ex) {

				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString ());
				utilityFn.errorLogging (ex);
			}

			// Kept as a separate try so per-path status messages are still requested when the load
			// above failed.
			try {
				InvokeOnMainThread (() => {

					foreach (TempOneNSfolderUcController obj in arlistMigrate) {
						// Compares the exact runtime type name, so subclasses of
						// TempOneNSfolderUcController are skipped.
						if (obj.GetType().Name == "TempOneNSfolderUcController") {
							TempOneNSfolderUcController x = obj;							                                             
							// Passes the path upper-cased, together with the same true flag used
							// for the overall status above.
							this.getMigrateStatusMessage (true , x.path.fullPath.ToUpper());
						}

					}

				});
			} catch (Exception ex) {

				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString ());
				utilityFn.errorLogging (ex);
			}

		}

		private void bgwMigrate_DoWork (object sender, DoWorkEventArgs e)
		{
			try {								
				closeNetErrorForm ("migrateLimit");
				staticGlobalConst1.pbmUserObj.loadQuotaInfo (staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
				// A migrateMax of -1 means no limit. Otherwise a free account with, say,
				// migrateMax 100 and migrateUsed 100 throws, and the exception handler at the end
				// receives it.
				if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount == false && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1
					&& staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax) {	
					utilityFn.sendDataToNurture("", "Free Migrate Limit");
					throw new belsaRen.pbmQuotaExpiredException ("migrateLimit");
				}

				// Paid monthly accounts are compared against migrateMax_monthly, but the check is
				// still skipped when migrateMax is -1.
				if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount == true && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax != -1
				    && staticGlobalConst1.pbmUserObj.annualMonthlyTypeObj == pbmUser.annualMonthlyType.MONTHLY
				    && staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed >= staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax_monthly) {					
					throw new belsaRen.pbmQuotaExpiredException ("migrateLimit");
				}

				Console.WriteLine (DateTime.Now.ToString() + " > bgwMigrate_DoWork fired");

				// The failed list is cleared even when the run stops at the pause check below.
				staticGlobalConst1.liMigrateUploadListFailed.Clear ();				

                // Returning here still lets RunWorkerCompleted fire, which resets pauseMigrate to
                // false.
                if (staticGlobalConst1.pbmUserObj.pauseMigrate) {
					return;
				}

				InvokeOnMainThread (() => {
					nspbMigrate.Hidden = true;
					nspbPauseMigrate.Hidden = false;
				});

				//lock controls
				InvokeOnMainThread (() => {
					foreach (object obj in arlistMigrate) {
						TempOneNSfolderUcController x = (TempOneNSfolderUcController)obj;
						x.lockControl ();							
					}
				});

				InvokeOnMainThread (() => {
					nslblMigrateStatusLine1.StringValue = "Building urls, it may take several minutes... please wait...";
				});

				List<TokenCl> accounts = staticGlobalConst1.pbmUserObj.liTokensLoadUrl;
				// Reset before the loader starts, so the waits below don't pass on the last run's signal.
				staticGlobalConst1.stopWaitHandleLoadHttpUrl.Reset ();
				// Sums the stored pbmHttpUrl rows of default accounts that have a matching ACCOUNT
				// folder. The total decides whether the user is asked before URLs are rebuilt.
				var migrateUrlCount = 0;
				foreach (var acct in accounts) {
					try {						
						if (acct.defaultAccount) {
							object objDefaultFolder = null;
							var sqlQuery = "SELECT fullPath from lPathPhoto WHERE fileFolderAccount = 'ACCOUNT' and pbmUserId = " + staticGlobalConst1.pbmUserObj.pbmLoginId + " and fullPath like '" + sqlEscape (acct.accountType) + "'";
							objDefaultFolder = pbmSqliteHelper.scalarQuery (sqlQuery);
							//check case sensitive
							if (objDefaultFolder != null && objDefaultFolder.ToString ().ToUpper () != acct.accountType.ToUpper ()) {
								objDefaultFolder = null;
							}
							if (objDefaultFolder == null) {
								continue;
							}

							sqlQuery = "SELECT COUNT(*) FROM pbmHttpUrl where pbmUserEmail = '" + sqlEscape (staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "' AND sourceActUserId = '" + sqlEscape (acct.userId) + "' AND accountType = '" + sqlEscape (acct.accountType) + "'";
							// A failing query for one account is swallowed by the empty catch, so
							// the count continues with the next account.
							migrateUrlCount = migrateUrlCount + Convert.ToInt32(pbmSqliteHelper.scalarQuery (sqlQuery));
						}
					} catch(Exception)
					{
						
					}
				}

				// Only accounts that are neither ELITE nor STANDARD may be asked about rebuilding.
				// Those two types always rebuild.
				if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ELITE &&
					staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.STANDARD) {
					if (migrateUrlCount > 0) {						
						nint response;
						var res = false;
						// InvokeOnMainThread is synchronous, so res holds the user's choice by the
						// time it is tested below.
						InvokeOnMainThread (() => {
							NSAlert alert = new NSAlert ();
							alert.AddButton ("YES");
							alert.AddButton ("NO");
							alert.MessageText = migrateUrlCount.ToString () + " photo/video url's found. Do you still want to REBUILD urls?";
							response = alert.RunModal ();
							// RunModal returns 1000 for the first added button and 1001 for the
							// second. Subtracting 1000 maps YES to 0 and NO to 1.
							long retVal = response - 1000;
							if (retVal == 0) {
								Console.WriteLine ("YES");
								res = true;
							} else if (retVal == 1) {
								Console.WriteLine ("No");
								res = false;
							}

						});
						// Choosing NO skips the rebuild, and migration continues with the URLs
						// already stored.
						if (res) {							
							// If the loader is already busy it is not started again, but this
							// thread still waits for that loader's signal.
							if (!this.bgwLoadHttpUrls.IsBusy) {
								this.bgwLoadHttpUrls.RunWorkerAsync ("MIGRATE");
							}
							// Blocks this worker thread until the URL loader signals the handle.
							// Migration must not start before the URL list is complete.
							staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne ();
							InvokeOnMainThread (() => {
								nslblMigrateStatusLine1.StringValue = "Urls built... please wait...";
							});
						}

						InvokeOnMainThread (() => {
							nslblMigrateStatusLine1.StringValue = "Urls built... please wait...";
						});
					} else {
						//Call bgworker to load urls
						if (!this.bgwLoadHttpUrls.IsBusy) {
							this.bgwLoadHttpUrls.RunWorkerAsync ("MIGRATE");
						}
						staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne ();
						InvokeOnMainThread (() => {
							nslblMigrateStatusLine1.StringValue = "Urls built... please wait...";
						});
					}
				} else {
					//Call bgworker to load urls
					if (!this.bgwLoadHttpUrls.IsBusy) {
						this.bgwLoadHttpUrls.RunWorkerAsync ("MIGRATE");
					}
					staticGlobalConst1.stopWaitHandleLoadHttpUrl.WaitOne ();
					InvokeOnMainThread (() => {
						nslblMigrateStatusLine1.StringValue = "Urls built... please wait...";
					});
				}

				// Runs only after the URL step finishes, whichever branch was taken.
				migratePhotoVideo (null);
			
			} catch (Exception ex) {			

                // Also receives the pbmQuotaExpiredException thrown above with the "migrateLimit"
                // key.
                pbmExceptionHandler.handleGeneralException (ex);				
			}
		}

		/// <summary>
		/// Fires after DoWork returns, including on the early pause return and after caught
		/// exceptions, so the UI is always restored.
		/// </summary>
		private void bgwMigrate_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			try {
				
				InvokeOnMainThread (() => {
					nspbMigrate.Hidden = false;
					nspbPauseMigrate.Hidden = true;
					nslblTimeRemMigrate.StringValue = string.Empty;					
					nspnlPbarMigrate.Hidden = true;
				});
				// Clears the pause so the next migrate run is not stopped at its pause check.
				staticGlobalConst1.pbmUserObj.pauseMigrate = false;				
				utilityFn.updatePhotoQuotaInfoOnce ();
				getMigrateStatusMessage (true);

				//ublrock control
				InvokeOnMainThread (() => {
					// Reverses the lockControl calls made at the start of the migrate run.
					foreach (object obj in arlistMigrate) {
						TempOneNSfolderUcController x = (TempOneNSfolderUcController)obj;
						x.ublockControl ();							
					}
				});
			} catch (Exception ex) {

				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString () + " > " + ex.ToString () + " > " + ex.StackTrace.ToString ());
				utilityFn.errorLogging (ex);
			}
		}

		#endregion
	}
}
