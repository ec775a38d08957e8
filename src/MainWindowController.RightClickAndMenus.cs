/*
 * Runs the main window's background workers and menu handlers for these jobs: requesting a
 * password reset, finishing login, loading the video tab, starting and ending video uploads, and
 * adding a photo or video folder picked by right-click. The DoWork methods run off the main thread
 * and route their UI reads and writes through InvokeOnMainThread. In Xamarin.Mac that call blocks
 * until the delegate has run, so values captured inside it are ready on the next line. Shared
 * state sits on staticGlobalConst1.pbmUserObj: the last photo and video folders, the pause flag
 * and the video path list. Adding a folder saves it through utilityFn.addNewLpathPhoto and then
 * reloads the tab with the argument "true,<path>", the comma format that bgwLoadVideoTab_DoWork
 * splits apart. Most methods catch their exceptions and log them through utilityFn instead of
 * rethrowing.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Data;

using Newtonsoft.Json.Linq;

using AppKit;
using Foundation;
using CoreGraphics;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Worker body for the password reset. It reads the email on the main thread, then calls
		/// the web service on the worker thread so the window stays responsive during the request.
		/// </summary>
		private void bgwResetPwd_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				string email = "";

				// InvokeOnMainThread is synchronous, so email already holds the trimmed text field
				// value when ResetPassword runs below.
				InvokeOnMainThread(delegate
				{
					nspbResetBusy.Hidden = false;

					email = nstxtbxResetPwdEmail.StringValue.Trim();
				});
				String result = pbmWebServiceNew.ResetPassword(email);
				// Only the exact string "true" shows the confirmation sheet. The comparison is
				// case-sensitive, so "True" does not show it.
				if (result == "true")
				{
					InvokeOnMainThread(delegate
					{
						NSAlert.WithMessage("Password Reset mail sent to your email address. Thanks", "OK", "", null, string.Empty).RunSheetModal(this.Window);
					});
				}
				else if (result != "false")
				{
                    InvokeOnMainThread(delegate
                    {
                    });
				}

			}
			catch (Exception ex)
			{
				// The message, the full exception text and the stack trace are joined with " > "
				// into one remote log entry, and the exception is also written to the local error
				// log.
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}

			// This sits outside the try, so the spinner is hidden whether the request succeeded,
			// returned something else or threw.
			InvokeOnMainThread(delegate
			{
				nspbResetBusy.Hidden = true;
			});
		}

		/// <summary>
		/// Runs when the login worker finishes. It hides the login spinner and clears
		/// registeredNow, so the just-registered state is handled once and not on later logins.
		/// </summary>
		private void bgwLogin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			InvokeOnMainThread(delegate
			{
				nspbLoginBusy.Hidden = true;
				if (staticGlobalConst1.registeredNow == true)
				{
					staticGlobalConst1.registeredNow = false;
					InvokeOnMainThread(delegate
					{
                    });
				}
			});
		}

		/// <summary>
		/// e.Argument must be non-null, because ToString() is called on it before loadAccountTab
		/// receives the text.
		/// </summary>
		private void bgwLoadAccountTab_DoWork(object sender, DoWorkEventArgs e)
		{
			loadAccountTab(e.Argument.ToString());
		}

		/// <summary>
		/// Adds a folder chosen by right-click as a photo folder (photoOrVideo true) or a video
		/// folder (false). It checks for a root directory, then for existence, then for a running
		/// upload, and only then saves the folder and reloads the matching tab.
		/// </summary>
		private void addPHotoVideoFolderThroughRightClick(string path, bool photoOrVideo)
		{
			try
			{
				// An empty path returns silently, with no alert.
				if (path == "")
				{
					return;
				}
				// This takes the text after the last backslash. For "D:\" LastIndexOf gives 2, so
				// Substring(3, 0) is "" and the path counts as a root. With no backslash,
				// LastIndexOf is -1 and the whole path is kept, which is never empty here.
				if (path.Substring((path.LastIndexOf("\\")) + 1, (path.Length - (path.LastIndexOf("\\") + 1))) == "")
				{
                    //root directory 
					IEnumerable<DriveInfo> lstRootDrive = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable);
					// A root is accepted only if it equals the Name of a removable drive. Any
					// other root ends with the alert below.
					bool rootDriver = false;
					for (int i = 0; i <= lstRootDrive.Count(); i++)
					{
						if (path == lstRootDrive.ElementAt(i).Name)
						{
							rootDriver = true;
							break;
						}
					}
                    if (!rootDriver)
                    {
						NSAlert.WithMessage("Sorry you cannot select a ROOT directory to associate with DravoTia.", "OK", "", null, string.Empty).RunModal();
                        return;
                    }
				}
				var dirInfo = new DirectoryInfo(path);
                
				// "iPhotos Folder" is a named pseudo-path that skips the existence check. Any
				// other path must exist as a directory.
				if (path != "iPhotos Folder" && !dirInfo.Exists)
				{
					NSAlert.WithMessage("The path you selected is not valid. Try again.", "OK", "", null, string.Empty).RunModal();
					return;
				}

				// The last-used folder is recorded before the busy check, so it is updated even
				// when the add is then refused because an upload is running.
				if (photoOrVideo == true)
				{
					staticGlobalConst1.pbmUserObj.lastPhotoFolder = path;
					if (bgwUploadPhoto.IsBusy)
					{
						NSAlert.WithMessage("Photo upload is in progress. You can't add photo folder when photo upload is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				else
				{
					staticGlobalConst1.pbmUserObj.lastVideoFolder = path;
					if (bgwUploadVideo.IsBusy)
					{
						NSAlert.WithMessage("Video upload is in progress. You can't add Video when video uplaod is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
                
				// The display name is the last path segment from DirectoryInfo.Name.
				string folderName = new DirectoryInfo(path).Name;
				if (photoOrVideo == true)
				{
					// Saves the folder with each upload service's default enabled state from
					// getDefaultActLoggedOrNot. The video call below differs only by passing the
					// "YOUTUBE" default where this photo call passes false.
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, path, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), false, utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}
				else
				{
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, path, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), utilityFn.getDefaultActLoggedOrNot("YOUTUBE"), utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}

				if (photoOrVideo == true)
				{
					// The "true" part asks for the rows to be rebuilt, and the text after the
					// comma names the folder to open, in the format bgwLoadVideoTab_DoWork parses.
					loadPhotoTab("true" + "," + path);
				}
				else
				{
					loadVideoTab("true" + "," + path);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Overload in which path is used only for the empty and root checks. pathUrl is what gets
		/// recorded as the last folder, named, saved and reloaded. This overload has no existence
		/// check.
		/// </summary>
		private void addPHotoVideoFolderThroughRightClick(string path, bool photoOrVideo, string pathUrl)
		{
			try
			{
				if (path == "")
				{
					return;
				}
                
				if (path.Substring((path.LastIndexOf("\\")) + 1, (path.Length - (path.LastIndexOf("\\") + 1))) == "")
				{
					IEnumerable<DriveInfo> lstRootDrive = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable);
					bool rootDriver = false;
					for (int i = 0; i <= lstRootDrive.Count(); i++)
					{
						if (path == lstRootDrive.ElementAt(i).Name)
						{
							rootDriver = true;
							break;
						}
					}
					if (!rootDriver)
					{
						NSAlert.WithMessage("Sorry you cannot select a ROOT directory to associate with DravoTia.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				var dirInfo = new DirectoryInfo(path);
				if (photoOrVideo == true)
				{
					staticGlobalConst1.pbmUserObj.lastPhotoFolder = pathUrl;
					if (bgwUploadPhoto.IsBusy)
					{
						NSAlert.WithMessage("Photo upload is in progress. You can't add photo folder when photo upload is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				else
				{
					staticGlobalConst1.pbmUserObj.lastVideoFolder = pathUrl;
					if (bgwUploadVideo.IsBusy)
					{
						NSAlert.WithMessage("Video upload is in progress. You can't add Video when video uplaod is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				// The display name comes from the last segment of pathUrl, not of path.
				string folderName = new DirectoryInfo(pathUrl).Name;
				if (photoOrVideo == true)
				{
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, pathUrl, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), false, utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}
				else
				{
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, pathUrl, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), utilityFn.getDefaultActLoggedOrNot("YOUTUBE"), utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}

				if (photoOrVideo == true)
				{
					loadPhotoTab("true" + "," + pathUrl);
				}
				else
				{
					loadVideoTab("true" + "," + pathUrl);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Variant for library pseudo-folders. It exempts both "iPhotos Folder" and "Photos Folder"
		/// from the existence check, and it records and saves path itself.
		/// </summary>
		private void addPHotoVideoFolderThroughRightClickPHOTOS(string path, bool photoOrVideo, string pathUrl)
		{
			try
			{
				if (path == "")
				{
					return;
				}
                
				if (path.Substring((path.LastIndexOf("\\")) + 1, (path.Length - (path.LastIndexOf("\\") + 1))) == "")
				{
					//root directory 
					IEnumerable<DriveInfo> lstRootDrive = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable);
					bool rootDriver = false;
					for (int i = 0; i <= lstRootDrive.Count(); i++)
					{
						if (path == lstRootDrive.ElementAt(i).Name)
						{
							rootDriver = true;
							break;
						}
					}
					if (!rootDriver)
					{
						NSAlert.WithMessage("Sorry you cannot select a ROOT directory to associate with DravoTia.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				var dirInfo = new DirectoryInfo(path);
                
				if (path != "iPhotos Folder" && path != "Photos Folder"  && !dirInfo.Exists)
				{
					NSAlert.WithMessage("The path you selected is not valid. Try again.", "OK", "", null, string.Empty).RunModal();
					return;
				}

				if (photoOrVideo == true)
				{
					staticGlobalConst1.pbmUserObj.lastPhotoFolder = path;
					if (bgwUploadPhoto.IsBusy)
					{
						NSAlert.WithMessage("Photo upload is in progress. You can't add photo folder when photo upload is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
				else
				{
					staticGlobalConst1.pbmUserObj.lastVideoFolder = path;
					if (bgwUploadVideo.IsBusy)
					{
						NSAlert.WithMessage("Video upload is in progress. You can't add Video when video uplaod is running.", "OK", "", null, string.Empty).RunModal();
						return;
					}
				}
                
				// Unlike the other overloads, the display name is the whole path string. For
				// "Photos Folder" the stored name is "Photos Folder".
				string folderName = path;
				if (photoOrVideo == true)
				{
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, path, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), false, utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}
				else
				{
					utilityFn.addNewLpathPhoto(staticGlobalConst1.pbmUserObj.pbmLoginId, path, folderName, false, "FOLDER", false,
						utilityFn.getDefaultActLoggedOrNot("FLICKR"), utilityFn.getDefaultActLoggedOrNot("GOOGLEPHOTOS"), utilityFn.getDefaultActLoggedOrNot("SMUGMUG"), utilityFn.getDefaultActLoggedOrNot("SKYDRIVE"),
					   utilityFn.getDefaultActLoggedOrNot("DROPBOX"), utilityFn.getDefaultActLoggedOrNot("BOX"), utilityFn.getDefaultActLoggedOrNot("FACEBOOK"), utilityFn.getDefaultActLoggedOrNot("GOOGLEDRIVE"),
						false, photoOrVideo, utilityFn.getDefaultActLoggedOrNot("PHOTOBUCKET"), utilityFn.getDefaultActLoggedOrNot("YOUTUBE"), utilityFn.getDefaultActLoggedOrNot("AMAZON"), utilityFn.getDefaultActLoggedOrNot("PCLOUD"));
				}

				if (photoOrVideo == true)
				{
					loadPhotoTab("true" + "," + path);
				}
				else
				{
					loadVideoTab("true" + "," + path);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Worker that rebuilds the video folder list. The argument is either "true"/"false" or
		/// "true,&lt;folder&gt;". For "true,/Users/a/Movies" the split gives two parts, so
		/// addRemovePath is true, folderPath is "/Users/a/Movies" and the folder-tree worker is
		/// started at the end.
		/// </summary>
		private void bgwLoadVideoTab_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				//check whetther need to add for remove the controls
				bool addRemovePath;
                
				bool downloadFolder = false;
				string folderPath = "";
				string[] arrArguments = e.Argument.ToString().Split(',');
				// A path containing a comma is cut at that comma, because only element 1 of the
				// split is kept.
				if (arrArguments.Length > 1)
				{
					downloadFolder = true;
					folderPath = arrArguments[1];
					addRemovePath = Convert.ToBoolean(e.Argument.ToString().Split(',')[0]);
				}
				else
				{
					// With no comma, the whole argument must parse as a boolean, or
					// Convert.ToBoolean throws and the catch logs it.
					addRemovePath = Convert.ToBoolean(e.Argument.ToString());
				}
                
				InvokeOnMainThread(delegate
				{
					// A rebuild removes every existing row view before the rows are added back
					// from the database.
					if (addRemovePath)
					{
						foreach (var widgets in nsflpContainer_video.Subviews)
						{
							widgets.RemoveFromSuperview();
						}
					}
				});

				// The in-memory video list is cleared and refilled from the dataset even when
				// addRemovePath is false. The list then matches the stored rows while the visible
				// rows are left alone.
				staticGlobalConst1.pbmUserObj.lipathVideo.Clear();
				var dsFolders = new DataSet();
				dsFolders = utilityFn.getLpathPhotoDataset(false);
				if (dsFolders.Tables.Count > 0)
				{
					InvokeOnMainThread(delegate
					{
						// The scroll view's document view is fetched once, before the loop that
						// grows it row by row.
						docView2 = videoscroll.DocumentView as NSView;
					});
					foreach (DataRow dr in dsFolders.Tables[0].Rows)
					{
						// Each database row becomes a pbmPath. The flag columns go through
						// Convert.ToBoolean on their text, so they must read "True" or "False".
						// The id goes through Convert.ToInt16, so ids above 32767 throw
						// OverflowException.
						pbmPath pPath = new pbmPath(Convert.ToInt16(dr["lPathPhotoId"].ToString()), dr["fullPath"].ToString(), dr["uploadInFolder"].ToString(), dr["FileFolderAccount"].ToString(), dr["pbmUserId_fullPath"].ToString(), Convert.ToBoolean(dr["uploadSubfolders"].ToString()), Convert.ToBoolean(dr["autoAddSubfolder"].ToString()),
							Convert.ToBoolean(dr["uploadInFlickr"].ToString()), Convert.ToBoolean(dr["uploadInPicasa"].ToString()), Convert.ToBoolean(dr["uploadInSmugmug"].ToString()), Convert.ToBoolean(dr["uploadInSkydrive"].ToString()),
							Convert.ToBoolean(dr["uploadInDropbox"].ToString()), Convert.ToBoolean(dr["uploadInBox"].ToString()), Convert.ToBoolean(dr["uploadInFacebook"].ToString()), Convert.ToBoolean(dr["uploadInGoogleDrive"].ToString()),
							Convert.ToBoolean(dr["uploadInMyComputer"].ToString()), dr["defaultFolder"].ToString(), Convert.ToBoolean(dr["photoOrVideo"].ToString()),Convert.ToBoolean(dr["uploadInPhotobucket"].ToString()),
						Convert.ToBoolean(dr["uploadInYoutube"].ToString()), Convert.ToBoolean(dr["uploadInAmazon"].ToString()), Convert.ToBoolean(dr["uploadInPcloud"].ToString()));
						// The row view is created on the main thread. Because the call is
						// synchronous, objFolder is the current row's controller by the time the
						// next row starts.
						InvokeOnMainThread(delegate
						{
							if (addRemovePath)
							{
								objFolder = new TempOneNSfolderUcController(pPath, this);
								arlistFoldersVideo.Add(objFolder);
								nsflpContainer_video.AddSubview(objFolder.View);
								// When layoutVideo() returns zero or less, the document view grows
								// by one row height so the scroll area can reach the new row.
								if (layoutVideo() <= 0)
									docView2.SetFrameSize(new CGSize(docView2.Frame.Size.Width, docView2.Frame.Size.Height + objFolder.View.Frame.Height));
							}
						});

						staticGlobalConst1.pbmUserObj.lipathVideo.Add(pPath);
					}
					// When rebuilding at this row count, one row height of the growth added above
					// is taken back. objFolder is the last row added.
					if (addRemovePath && dsFolders.Tables[0].Rows.Count >= 13) 
					{
						InvokeOnMainThread(delegate
						{
							docView2.SetFrameSize(new CGSize(docView2.Frame.Size.Width, docView2.Frame.Size.Height - objFolder.View.Frame.Height));
						});
					}
					// With no stored folders, the placeholder box is shown and the header and
					// scroll area are hidden. Otherwise the reverse is shown.
					if (dsFolders.Tables[0].Rows.Count == 0)
					{

						InvokeOnMainThread(delegate
						{
							nsflpVideoHeader.Hidden = true;
							boxvideo.Hidden = false;
							videoscroll.Hidden = true;
							vertiVideo.Hidden = true;
							imageBusyNeed.Hidden = true;
						});
					}
					else
					{
						InvokeOnMainThread(delegate
						{
							nsflpVideoHeader.Hidden = false;
							boxvideo.Hidden = true;
							videoscroll.Hidden = false;
							vertiVideo.Hidden = false;
							imageBusyNeed.Hidden = true;
						});
					}
				}
                
				if (addRemovePath)
				{
					InvokeOnMainThread(delegate
					{
					});
				}
				InvokeOnMainThread(delegate
				{
					// These placeholder status texts and the busy indicator stay visible until the
					// status message call below updates them.
					nslblVideoStatusLine1.StringValue = "initializing... pls wait";
					nslblVideoStatusLine2.StringValue = "initializing... pls wait";
					pbBusyVideoCount1.Hidden = false;
				});
				getPhotoStatusMessage(true, false);                
				// Only the comma form of the argument starts the folder-tree worker, with the
				// folder and the "VIDEO" kind. If that worker is already busy, RunWorkerAsync
				// throws InvalidOperationException, which the catch logs.
				if (downloadFolder)
				{
					string[] arrFoldToDownload = new string[] { folderPath, "VIDEO" };
					bgwShowFolderTree.RunWorkerAsync(arrFoldToDownload);
				}
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Worker for a video upload. It first closes the "videoLimit" network error form, clears
		/// last run's failed list, collects the files to upload and refreshes the status. It then
		/// swaps the upload button for pause, locks the folder controls and finally calls
		/// uploadVideo with the worker argument.
		/// </summary>
		private void bgwUploadVideo_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				closeNetErrorForm("videoLimit");
				Console.WriteLine(DateTime.Now.ToString() + " > bgwUploadVideo_DoWork fired");
				// The null-conditional operator lets a list that was never created pass without
				// error.
				staticGlobalConst1.liVideoUploadListFailed?.Clear();
				utilityFn.getFilesToUploadNew(true, false);
				getPhotoStatusMessage(false, false);
				InvokeOnMainThread(delegate
				{
					nspbUploadVideo.Hidden = true;
					nspbPauseVideo.Hidden = false;
				});
				InvokeOnMainThread(delegate
				{
					iphotoVideo.Enabled = false;
					assovideo.Enabled = false;
					btnPhotosVideo.Enabled = false;
					// Every video row is locked so its folder settings cannot change while files
					// from it are uploading. RunWorkerCompleted unlocks them again.
					foreach (TempOneNSfolderUcController controlsX in arlistFoldersVideo)
					{
						controlsX.lockControl();
					}
				});

				uploadVideo(e.Argument);
			}
			catch (Exception ex)
			{
				// Exceptions here go to the general exception handler, not to the utilityFn
				// logging used elsewhere in this file.
				belsaRen.pbmExceptionHandler.handleGeneralException(ex);
			}
		}

		/// <summary>
		/// Undoes what the upload worker set up: it restores the upload button, clears the
		/// time-remaining text, re-enables the add-folder buttons and unlocks the rows. It then
		/// hides the progress panel, refreshes the video status and updates the quota once.
		/// </summary>
		private void bgwUploadVideo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				InvokeOnMainThread(delegate
				{
					nspbUploadVideo.Hidden = false;
					nspbPauseVideo.Hidden = true;

					nslblTimeRemVideo.StringValue = "";
				});
				// The pause flag is cleared so the next upload does not start paused.
				staticGlobalConst1.pbmUserObj.pauseVideo = false;
				InvokeOnMainThread(delegate
				{
					iphotoVideo.Enabled = true;
					assovideo.Enabled = true;
					btnPhotosVideo.Enabled = true;
					foreach (TempOneNSfolderUcController controlsX in arlistFoldersVideo)
					{
						controlsX.ublockControl();
					}
				});
				InvokeOnMainThread(delegate
				{
					nspnlPbarVideo.Hidden = true;
				});
				getVideoStatusMessage(true, true);
				utilityFn.updatePhotoQuotaInfoOnce();
			}
			catch (Exception ex)
			{
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Click handler for password reset. It hides any earlier result panel, validates the email
		/// format and starts the worker only for a valid address.
		/// </summary>
		private void Ui_pbReset_Click(object sender, EventArgs e)
		{
			try
			{
				nspnlResetResult.Hidden = true;
				if (!utilityFn.validateEmailAdd(nstxtbxResetPwdEmail.StringValue))
				{
					InvokeOnMainThread(delegate
					{
						NSAlert.WithMessage("Invalid Email Address.", "OK", "", null, string.Empty).RunSheetModal(this.Window);
					});
					return;
				}
				// Starting the worker while a reset is still running throws
				// InvalidOperationException, which the catch below logs.
				bgwResetPwd.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

		private void ctmAboutUs_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The tips menu item reuses the advertisement feed reader in its "TIP" mode.
		/// </summary>
		private void ctmTips_Click(object sender, EventArgs e)
		{
			try
			{
                showNotification("TIP");
			}
			catch (Exception ex)
			{
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
			}
		}

		/// <summary>
		/// Downloads the advertisement XML feed synchronously, turns it into JSON with
		/// utilityFn.XmlToJSON and collects the entries whose "tip" field is "yes". A network or
		/// parse failure ends up in the catch.
		/// </summary>
		private void showNotification(string showAlwaysEtc)
		{
			try
			{
				#region code

                //reading adverisement
                String RawUrl = "http://www.vendor.example/setupfiles/autoupdate/pbmAds.xml";
                WebRequest wrGETURL;
                wrGETURL = WebRequest.Create(RawUrl);
                Stream objStream;
                objStream = wrGETURL.GetResponse().GetResponseStream();
                StreamReader objReader = new StreamReader(objStream);
                string rawJson = objReader.ReadToEnd();

                JObject rss = JObject.Parse(utilityFn.XmlToJSON(rawJson));

                List<String> lstTip = new List<string>();
                lstTip.Clear();

                // Entries are collected only when showAlwaysEtc is "TIP". For any other value the
                // list stays empty and the method returns below.
                foreach (var data in rss["root"]["Advertisement"])
                {
                    if (showAlwaysEtc == "TIP")
                    {
                        if (data["tip"].ToString() == "yes")
                        {
                            // The four fields are joined with '{'. The values "Try it", "L",
                            // "Open" and "7" give "Try it{L{Open{7".
                            lstTip.Add(data["description"].ToString() + "{" + data["link"].ToString() + "{" + data["linkText"].ToString() + "{" + data["uniqueId"].ToString());
                        }
                    }
                }

                int noOfTips = lstTip.Count();
                if (noOfTips <= 0)
                {
                    return;
                }

                #endregion
                
			}
			catch (Exception ex)
			{
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
			}
		}

		private void ctmPauseUpload_Click(object sender, System.EventArgs e)
		{
		}

		private void ctmCheckUpdate_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The click is recorded as an activity even when a check is already running. The
				// busy test keeps RunWorkerAsync from throwing on a second click.
				belsaRen.pbmActivity.insertActivity("checking for update clicked");
				if (!bgwCheckUpdate.IsBusy)
				{
					bgwCheckUpdate.RunWorkerAsync();
				}
			}
			catch (Exception ex)
			{
                utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
                utilityFn.errorLogging(ex);
			}
		}

		private void chkbxUploadLimit_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void bgwCheckUpdate_DoWork(object sender, DoWorkEventArgs e)
		{
		}
         
		private void lblNetworkMsg_Click(object sender, EventArgs e)
		{
			try
			{
                // Opens the account page in the default browser, with the user's affiliate code
                // appended to the address, and then records the network error activity.
                Process.Start("http://www.vendor.example/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
                belsaRen.pbmActivity.insertActivity("Network error.");
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString() + " > " + ex.ToString() + " > " + ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}

        private void lnklblHistoryFailedUpload_Click(object sender, System.EventArgs e)
        {
        }

	}
}
