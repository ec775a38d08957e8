/*
 * Handles the main window's buttons and checkboxes for choosing photo and video sources, upload
 * settings and panel navigation. Several handlers first check that the user's plan is ADVANCED or
 * ELITE; any other plan gets a Yes/No upgrade prompt and the handler stops there. Sources are
 * picked through NSOpenPanel sheets, and each chosen path goes to
 * addPHotoVideoFolderThroughRightClick and is recorded with belsaRen.pbmActivity. Setting
 * checkboxes check the bgwUploadPhoto, bgwUploadVideo and bgwMigrate workers before changing
 * anything. Some settings are written to the pbmIndividualSetting row for the logged-in user and
 * copied onto staticGlobalConst1.pbmUserObj. Some handlers log exceptions through utilityFn and
 * others drop them.
 */
using System ;
using Google.GData.Client ;
using FlickrNet ;
using System.Diagnostics;
using System.Data.SqlClient;
using Amazon.S3 ;
using Amazon.S3.Model ;
using Amazon ;
using System.Timers ;
using Mono.Data.Sqlite ;
using RestSharp;
using System.Security.Cryptography ;
using Newtonsoft.Json;
using System.Xml.Serialization;
using AppKit ;
using Foundation ;
using Newtonsoft.Json.Linq ;
namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
		/// O'Neil becomes O''Neil. A null value becomes an empty string, because Convert.ToString
		/// returns String.Empty for null.
		/// </summary>
		static string escapeSqlValue(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}//end function 
		
		/// <summary>
		/// Lets an ADVANCED or ELITE user pick a Photos library package as a photo source; users on
		/// other plans get the upgrade prompt instead.
		/// </summary>
		[Action ("AssociatePhotoLibrary:")]
		void AssociatePhotoLibrary (NSObject sender)
		{
			try
			{
				// Only ADVANCED and ELITE subscribers get past this check; every other plan sees
				// the prompt and the method returns without showing a panel.
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					bool opencopyright = false;
					var alert = new NSAlert() {
					MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
					
				        };
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					// RunModal returns 1000 for the first added button and 1001 for the second, so
					// subtracting 1000 maps "Yes" to 0 and "No" to 1.
					result = result - 1000;
				if (result==0){
						  
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						// The upgrade page address ends with the user's affiliate code, so the
						// page opens for that account.
						System.Diagnostics.Process.Start ("https://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

					}
					return ;
				}
				// Only files are selectable, and only those with the photoslibrary type.
				NSOpenPanel openPanel = new NSOpenPanel () {
					CanChooseDirectories = false,
					CanChooseFiles = true,
					AllowedFileTypes = new string [] { "photoslibrary" }
				};
				
				
				// BeginSheet returns at once and the lambda runs after the user closes the sheet;
				// a result of 1 means the user confirmed a selection, and any other value does
				// nothing.
				openPanel.BeginSheet (Window, result => {
					if (result == 1) {
						foreach (string fileName in openPanel.Filenames) {
							Console.WriteLine ("Selected file===>" + fileName);
							// The shared library path is overwritten for each selected entry, so
							// after a multi-selection the last file is the one stored.
							staticGlobalConst1.iPHotoLibPath = fileName;
							addPHotoVideoFolderThroughRightClick("Photos Folder",true,fileName);
							belsaRen.pbmActivity.insertActivity("photos folder photo added");
						}
					}
				});
			}
			catch(System.Exception){}
		}//end function 
		
		/// <summary>
		/// Same flow as AssociatePhotoLibrary, except that it passes false instead of true to
		/// addPHotoVideoFolderThroughRightClick and logs a different activity text.
		/// </summary>
		[Action ("AssociatePhotosVideo:")]
		void AssociatePhotosVideo (NSObject sender)
		{
			try
			{
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					bool opencopyright = false;
					var alert = new NSAlert() {
					MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
					
				        };
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
				if (result==0){
						  
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("https://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

					}
					return ;
				}
				NSOpenPanel openPanel = new NSOpenPanel () {
					CanChooseDirectories = false,
					CanChooseFiles = true,
					AllowedFileTypes = new string [] { "photoslibrary" }
				};
				openPanel.BeginSheet (Window, result => {
					if (result == 1) {
						foreach (string fileName in openPanel.Filenames) {
							Console.WriteLine ("Selected file===>" + fileName);
							staticGlobalConst1.iPHotoLibPath = fileName;
							// The false flag is the only difference from the photo-library
							// handler's call; the source label and path are the same.
							addPHotoVideoFolderThroughRightClick("Photos Folder",false,fileName);
							belsaRen.pbmActivity.insertActivity("photos folder video added");
						}
					}
				});
			}
			catch(System.Exception){}
		}//end function 
		
		/// <summary>
		/// Shows the login/register panel again and hides the reset-result panel, which undoes
		/// ForgotPasswordAction.
		/// </summary>
		[Action ("BackAction:")]
		void BackAction (NSObject sender)
		{
			nsvpnlLoginRegister.Hidden = false;
			nspnlResetResult.Hidden = true;
		}//end function 
		
		/// <summary>
		/// Opens a folder chooser and adds each chosen folder as a source; it is blocked while a
		/// photo upload is running.
		/// </summary>
		[Action ("backButton:")]
		void backButton (NSObject sender)
		{
			try
			{
				// Only the photo worker is checked here, so the chooser still opens while the
				// video or migrate worker is busy.
				if (bgwUploadPhoto.IsBusy)
				{
					NSAlert.WithMessage("Photo upload is in progress.. please wait...","OK","","","").RunModal();
					return;
				}
				
				NSOpenPanel openPanel = new NSOpenPanel () {
					CanChooseDirectories = true,
					CanChooseFiles = false
				};
				openPanel.BeginSheet (Window, result => {
					if (result == 1) {
						foreach (string fileName in openPanel.Filenames) {
							Console.WriteLine ("Selected file===>" + fileName);
							// Passes the folder path as the label and true as the flag, with no
							// third path argument, unlike the library handlers.
							addPHotoVideoFolderThroughRightClick(fileName.ToString(), true);
							belsaRen.pbmActivity.insertActivity("photo folder added");
							// The overlay is hidden once a folder has been added, and this runs
							// again for each selected folder.
							overLayView.Hidden = true;
						}
					}
				});
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 
		
		/// <summary>
		/// Steps the intro screenshots back by one, based on forwardcount. Example: with
		/// forwardcount 2, backwardcount becomes 1, "2.png" is shown and forwardcount drops to 1.
		/// With forwardcount 0, backwardcount would be -1, so it is clamped to 0, the back button
		/// is disabled and the intro image is shown.
		/// </summary>
		[Action ("BackwardAction:")]
		void BackwardAction (NSObject sender)
		{
			backwardcount = forwardcount -1;
			backbtn.Enabled=true;
			if (backwardcount < 0)
			{
				backwardcount = 0;
				backbtn.Enabled=false;
				screenimageview.Image = NSImage.ImageNamed("introNew840.png");
			}
			else if (backwardcount == 0)
			{
				screenimageview.Image = NSImage.ImageNamed("introNew840.png");
				forwardcount--;
			}
			else if (backwardcount == 1)
			{
				screenimageview.Image = NSImage.ImageNamed("2.png");
				forwardcount--;
			}
			else if (backwardcount == 2)
			{
				screenimageview.Image = NSImage.ImageNamed("3.png");
				forwardcount--;
			}
			else if (backwardcount == 3)
			{
				// A backwardcount of 3 shows the intro image and resets forwardcount to 0,
				// matching the wrap-around in ForwardArrowAction.
				screenimageview.Image = NSImage.ImageNamed("introNew840.png");
				forwardcount = 0;
			}
		}//end function 

		
		/// <summary>
		/// Lets an ADVANCED or ELITE user pick an iPhoto or migrated photo library as a photo
		/// source, but only if utilityFn.iPhotoFolderExistNew reports that an iPhoto folder exists;
		/// otherwise an alert is shown.
		/// </summary>
		[Action ("btnAddIPhotoPath:")]
		void btnAddIPhotoPath (NSObject sender)
		{
			try
			{
				
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					bool opencopyright = false;
					var alert = new NSAlert() {
						MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
						
					};
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
					if (result==0){
						
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("http://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

					}
					
					return ;
				}
				// Cleared before the panel opens, so whatever reads doNotShowSelectEvent sees
				// false for this selection.
				staticGlobalConst1.doNotShowSelectEvent = false;
				if (utilityFn.iPhotoFolderExistNew())
				{
					NSOpenPanel openPanel = new NSOpenPanel () {
						CanChooseDirectories = false,
						CanChooseFiles = true,
						AllowedFileTypes = new string [] { "iphotolibrary" , "migratedphotolibrary"}
					};
					openPanel.BeginSheet (Window, result => {
						if (result == 1) {
							foreach (string fileName in openPanel.Filenames) {
								Console.WriteLine ("Selected file===>" + fileName);
								staticGlobalConst1.iPHotoLibPath = fileName;
								// Sets the changed flag together with the new path, so code that
								// reads iPhotoPathChanged can tell that the library location was
								// replaced.
								staticGlobalConst1.iPhotoPathChanged = true;
								addPHotoVideoFolderThroughRightClick("iPhotos Folder",true,fileName);
								belsaRen.pbmActivity.insertActivity("iphoto folder photo added");
							}
						}
					});
				}
				else
				{
					NSAlert.WithMessage("Sorry, DravoTia couldn't find iPhoto folder. Looks like you haven't installed iPhoto."
					                    ,"OK","","","").RunModal();
				}
			}
			catch(System.Exception){}
		}//end function 
		
		/// <summary>
		/// The video counterpart of btnAddIPhotoPath: same plan gate, existence check and panel,
		/// but it passes false to addPHotoVideoFolderThroughRightClick.
		/// </summary>
		[Action ("btnAddiPhotoVideo:")]
		void btnAddiPhotoVideo (NSObject sender)
		{
			try
			{
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					var opencopyright = false;
					var alert = new NSAlert() {
						MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
						
					};
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
					if (result==0){
						
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("http://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

					}
					return ;
				}
				staticGlobalConst1.doNotShowSelectEvent = false;
				if (utilityFn.iPhotoFolderExistNew())
				{
					NSOpenPanel openPanel = new NSOpenPanel () {
						CanChooseDirectories = false,
						CanChooseFiles = true,
						AllowedFileTypes = new string [] { "iphotolibrary" , "migratedphotolibrary"}
					};
					openPanel.BeginSheet (Window, result => {
						if (result == 1) {
							foreach (string fileName in openPanel.Filenames) {
								Console.WriteLine ("Selected file===>" + fileName);
								staticGlobalConst1.iPHotoLibPath = fileName;
								staticGlobalConst1.iPhotoPathChanged = true;
								addPHotoVideoFolderThroughRightClick("iPhotos Folder",false,fileName);
								belsaRen.pbmActivity.insertActivity("iphoto folder photo added");
							}
						}
					});
				}
				else
				{
					NSAlert.WithMessage("Sorry, DravoTia couldn't find iPhoto folder. Looks like you haven't installed iPhoto."
					                    ,"OK","","","").RunModal();
				}
			}
			catch(System.Exception)
			{
				
			}
		}//end function 
		
		/// <summary>
		/// Saves the allow-duplicate checkbox for the current login, both in SQLite and on the
		/// in-memory user object.
		/// </summary>
		[Action ("chkbxAllowDuplicate:")]
		void chkbxAllowDuplicate (NSObject sender)
		{
			try
			{
				// While any upload or migrate worker is busy, the user is warned and the checkbox
				// is flipped back; the code below still runs and saves whatever state the checkbox
				// then shows.
				if(bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					if(nschkbxAllowDupulicate.State == NSCellStateValue.On)
					{
						nschkbxAllowDupulicate.State = NSCellStateValue.Off;
					}
					else
						{
						nschkbxAllowDupulicate.State = NSCellStateValue.On;
					}
				}
				// The login id is escaped with escapeSqlValue before being put into the WHERE
				// clause; the checkbox value comes from utilityFn.convertCheckboxStateToInt.
				pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET allowDuplicate = '"+utilityFn.convertCheckboxStateToInt(nschkbxAllowDupulicate) + "' WHERE pbmLoginId ='" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'");
					// Keeps the in-memory user object in step with the row just written, so later
					// reads don't need to hit the database.
					staticGlobalConst1.pbmUserObj.allowDuplicate = utilityFn.convertCheckboxStateToBool(nschkbxAllowDupulicate);
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 
		
		/// <summary>
		/// Same busy check as the other settings, then a plan gate that decides the checkbox's
		/// final state; nothing is saved to the database here.
		/// </summary>
		[Action ("chkbxEnableActualStructure_CheckedChanged:")]
		void chkbxEnableActualStructure_CheckedChanged (NSObject sender)
		{
			try
			{
				if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					if(nschkboxactualupload.State == NSCellStateValue.On)
					{
						nschkboxactualupload.State = NSCellStateValue.Off;
					}
					else
						{
						nschkboxactualupload.State = NSCellStateValue.On;
					}
				}
				
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					var opencopyright = false;
					var alert = new NSAlert() {
						MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
						
					};
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
					if (result==0){
						
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("http://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
						// When the user chooses to upgrade, the method returns without touching
						// the checkbox, so it keeps the state the click gave it.
						return ;
					}
					// A user who declines the upgrade has the checkbox forced off.
					nschkboxactualupload.State = NSCellStateValue.Off;
					return ;
				}
				else
				{
					// For ADVANCED and ELITE users the checkbox is always set on, so this handler
					// can never leave it unchecked for them.
					nschkboxactualupload.State = NSCellStateValue.On;
				}
			}
			catch(System.Exception x)
			{
				Console.WriteLine(x.ToString());
			}
		}//end function 
		
		/// <summary>
		/// Same busy-check and plan-gate pattern as chkbxEnableActualStructure_CheckedChanged,
		/// applied to the super-fast-upload checkbox; it is not saved here either.
		/// </summary>
		[Action ("chkbxEnableSuperFastUpload_CheckedChanged:")]
		void chkbxEnableSuperFastUpload_CheckedChanged (NSObject sender)
		{
			try
			{
				
				if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					if(nschkboxsuperfastupload.State == NSCellStateValue.On)
					{
						nschkboxsuperfastupload.State = NSCellStateValue.Off;
					}
					else
						{
						nschkboxsuperfastupload.State = NSCellStateValue.On;
					}
				}
				
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					var opencopyright = false;
					var alert = new NSAlert() {
						MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
					};
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
					if (result==0){
						
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("http://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
						return ;
					}
					nschkboxsuperfastupload.State = NSCellStateValue.Off;
					return ;
				}
				else
				{
					nschkboxsuperfastupload.State = NSCellStateValue.On;
				}
			}
			catch(System.Exception x)
			{
				Console.WriteLine(x.ToString());
			}
		}//end function 
		
		
		
		/// <summary>
		/// Passes the checkbox straight to updateMacLoginItems, with no busy check and no plan
		/// gate.
		/// </summary>
		[Action ("chkbxLoadOnStart:")]
		void chkbxLoadOnStart (NSObject sender)
		{
			updateMacLoginItems (nschkbxLoadOnStartup);
		}//end function 
		
		/// <summary>
		/// Same busy-check and plan-gate pattern as the other plan-limited checkboxes, applied to
		/// the re-upload checkbox; for allowed users it always ends up on.
		/// </summary>
		[Action ("chkbxRepupload_CheckedChanged:")]
		void chkbxRepupload_CheckedChanged (NSObject sender)
		{
			try
			{
				if (bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					
					if(nschkboxreupload.State == NSCellStateValue.On)
					{
						nschkboxreupload.State = NSCellStateValue.Off;
					}
					else
						{
						nschkboxreupload.State = NSCellStateValue.On;
					}
				}
				
				if(staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj!=pbmUser.subscriberType.ELITE)
				{
					var opencopyright = false;
					var alert = new NSAlert() {
						MessageText = "This is Elite Plan feature. Would you like to Upgrade?"
					};
					alert.AddButton("Yes");
					alert.AddButton("No");
					var result = alert.RunModal();
					result = result - 1000;
					if (result==0){
						
						Console.WriteLine ("YES");
						opencopyright = true;
						
						
					}else if(result==1){
						Console.WriteLine ("No");
						opencopyright = false;
						
					}
					if(opencopyright){
						System.Diagnostics.Process.Start ("http://www.upgrade-portal.example/loginuser/"+staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
						return ;
					}
					nschkboxreupload.State = NSCellStateValue.Off;
					return ;
				}
				else
				{
					nschkboxreupload.State = NSCellStateValue.On;
				}
			}
			catch(System.Exception x)
			{
				Console.WriteLine(x.ToString());
			}
		}//end function 
		
		

		/// <summary>
		/// Saves the retry-failed-upload setting from the nschkbxRetryFailedUpload outlet, then
		/// refreshes every status message so they reflect the new setting.
		/// </summary>
		[Action ("chkbxRetryFailed:")]
		void chkbxRetryFailed (NSObject sender)
		{
			try
			{
				if(bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					if(nschkbxRetryFailedUpload.State == NSCellStateValue.On)
					{
						nschkbxRetryFailedUpload.State = NSCellStateValue.Off;
					}
					else
						{
						nschkbxRetryFailedUpload.State = NSCellStateValue.On;
					}
				}
				pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET retryFailedUpload = '"+utilityFn.convertCheckboxStateToInt(nschkbxRetryFailedUpload) + "' WHERE pbmLoginId ='" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'");
					staticGlobalConst1.pbmUserObj.retryFailedUpload = utilityFn.convertCheckboxStateToBool(nschkbxRetryFailedUpload);
					// Each status call receives true when its worker is idle, so an idle photo
					// worker gives getPhotoStatusMessage(true, true).
					getPhotoStatusMessage(!bgwUploadPhoto.IsBusy ,true);
					getPhotoStatusMessage(!bgwUploadVideo.IsBusy,false);
					getMigrateStatusMessage(!bgwMigrate.IsBusy);
					getDedupeStatusMessage(!bgwDedupe.IsBusy);
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 
		
		/// <summary>
		/// Same as chkbxRetryFailed, except that it saves the state of the sender checkbox instead
		/// of reading the outlet.
		/// </summary>
		[Action ("chkbxRetryFailedUpload_CheckedChanged:")]
		void chkbxRetryFailedUpload_CheckedChanged (NSObject sender)
		{
			// The cast assumes the sender is an NSButton; because it sits outside the try block,
			// any other sender type throws out of the handler.
			NSButton chkboxObj = (NSButton)sender;
			try
			{
				if(bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					if(nschkbxRetryFailedUpload.State == NSCellStateValue.On)
					{
						nschkbxRetryFailedUpload.State = NSCellStateValue.Off;
					}
					else
						{
						nschkbxRetryFailedUpload.State = NSCellStateValue.On;
					}
				}
				pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET retryFailedUpload = '"+utilityFn.convertCheckboxStateToInt(chkboxObj) + "' WHERE pbmLoginId ='" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'");
					staticGlobalConst1.pbmUserObj.retryFailedUpload = utilityFn.convertCheckboxStateToBool(chkboxObj);
					getPhotoStatusMessage(!bgwUploadPhoto.IsBusy ,true);
					getPhotoStatusMessage(!bgwUploadVideo.IsBusy,false);
					getMigrateStatusMessage(!bgwMigrate.IsBusy);
					getDedupeStatusMessage(!bgwDedupe.IsBusy);
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 
		
		/// <summary>
		/// Saves the upload-when-idle setting from the sender checkbox to SQLite and the user
		/// object, then records the new value as an activity.
		/// </summary>
		[Action ("chkbxUploadWhenIdle_CheckedChanged:")]
		void chkbxUploadWhenIdle_CheckedChanged (NSObject sender)
		{
			NSButton chkboxObj = (NSButton)sender;
			try
			{
				if(bgwUploadPhoto.IsBusy || bgwUploadVideo.IsBusy || bgwMigrate.IsBusy)
				{
					NSAlert.WithMessage("You can't make changes to settings while photo and/or video upload is in progress.","OK","","","").RunModal();
					
					if(nschkbxUploadWhenIdle.State == NSCellStateValue.On)
					{
						nschkbxUploadWhenIdle.State = NSCellStateValue.Off;
					}
					else
						{
						nschkbxUploadWhenIdle.State = NSCellStateValue.On;
					}
				}
				pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET uploadOnIdle = '"+utilityFn.convertCheckboxStateToInt(chkboxObj) + "' WHERE pbmLoginId ='" + escapeSqlValue(staticGlobalConst1.pbmUserObj.pbmLoginId) + "'");
					staticGlobalConst1.pbmUserObj.uploadOnIdle = utilityFn.convertCheckboxStateToBool(chkboxObj);
					// The activity text ends with the boolean, so a checked box is recorded with
					// True appended.
					belsaRen.pbmActivity.insertActivity("upload when idle selected > "+utilityFn.convertCheckboxStateToBool(chkboxObj));
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 
		
		/// <summary>
		/// Closes the dedupe limit-reached panel and shows the dedupe choice controls again.
		/// </summary>
		[Action ("crossdedupe:")]
		void crossdedupe (NSObject sender)
		{
			pnlDedupeLimitReached.Hidden = true;
			choosededupe.Hidden = false;
			btnDedupeAccount.Hidden = false;
			btnDedupeFolder.Hidden = false;
			PlatinumIcon.Hidden = false;
		}//end function 
		
		/// <summary>
		/// Hides the header error box.
		/// </summary>
		[Action ("crossHeader:")]
		void crossHeader (NSObject sender)
		{
			errorbox.Hidden = true;
		}//end function 
		
		/// <summary>
		/// Closes the migrate limit-reached panel and shows the migrate choice buttons again.
		/// </summary>
		[Action ("crossmigrate:")]
		void crossmigrate (NSObject sender)
		{
			pnlMigrateLimitReached.Hidden = true;
			choosemigrate.Hidden = false;
			assoacbtn.Hidden = false;
			btnMigrateMan.Hidden = false;
		}//end function 
		
		/// <summary>
		/// Closes the photo limit-reached panel and shows the four photo source buttons again.
		/// </summary>
		[Action ("crossphoto:")]
		void crossphoto (NSObject sender)
		{
			pnlPhotLimitReached.Hidden = true;
			choosephoto.Hidden = false;
			assophoto.Hidden = false;
			iphotobtn.Hidden = false;
			btnPhotosLib.Hidden = false;
		}//end function 
		
		/// <summary>
		/// Closes the video limit-reached panel and shows the four video source buttons again.
		/// </summary>
		[Action ("crossvideo:")]
		void crossvideo (NSObject sender)
		{
			pnlVideoLimitReached.Hidden = true;
			choosevideo.Hidden = false;
			assovideo.Hidden = false;
			iphotoVideo.Hidden = false;
			btnPhotosVideo.Hidden = false;
		}//end function 
		
		/// <summary>
		/// Switches to the dedupe panel: makeInvisible hides the other panels first, then the
		/// dedupe panel is shown and only the dedupe tab gets its active image.
		/// </summary>
		[Action ("DedupeAction:")]
		void DedupeAction (NSObject sender)
		{
        	makeInvisible(); 
			makeVisible(pnlDedupeView);
			btnPhoto.Image = NSImage.ImageNamed("photoP.png");
			btnVideo.Image = NSImage.ImageNamed("videoP.png");
			btnDedupe.Image = NSImage.ImageNamed("dedupe-actP.png");
			btnMigrate.Image = NSImage.ImageNamed("migrateP.png");
			btnSettings.Image = NSImage.ImageNamed("settingP.png");
			btnAccount.Image = NSImage.ImageNamed("accountP.png");
		}//end function 
		
		/// <summary>
		/// Swaps the login/register panel for the password-reset panel; BackAction reverses this.
		/// </summary>
		[Action ("ForgotPasswordAction:")]
		void ForgotPasswordAction (NSObject sender)
		{
			nsvpnlLoginRegister.Hidden = true;
			nspnlResetResult.Hidden = false;
		}//end function 
		
		/// <summary>
		/// Moves the intro screenshots forward, wrapping around after three steps. Example:
		/// forwardcount 0 becomes 1 and shows "2.png", 1 becomes 2 and shows "3.png", and 2 becomes
		/// 3, which shows the intro image and resets the count to 0.
		/// </summary>
		[Action ("ForwardArrowAction:")]
		void ForwardArrowAction (NSObject sender)
		{
			backbtn.Enabled = true;
			forwardcount = forwardcount + 1;
			if (forwardcount == 1)
			{
				screenimageview.Image = NSImage.ImageNamed("2.png");
			}
			else if (forwardcount == 2)
			{
				screenimageview.Image = NSImage.ImageNamed("3.png");
			}
			else if (forwardcount == 3)
			{
				screenimageview.Image = NSImage.ImageNamed("introNew840.png");
				forwardcount = 0;
			}
		}//end function 
		
		/// <summary>
		/// Does the same as backButton: opens a folder chooser, blocked while the photo worker is
		/// busy, and adds each chosen folder with the true flag.
		/// </summary>
		[Action ("frontButtton:")]
		void frontButtton (NSObject sender)
		{
			try
			{
				
				if (bgwUploadPhoto.IsBusy)
				{
					NSAlert.WithMessage("Photo upload is in progress.. please wait...","OK","","","").RunModal();
					return;
				}
				
				NSOpenPanel openPanel = new NSOpenPanel () {
					CanChooseDirectories = true,
					CanChooseFiles = false
				};
				openPanel.BeginSheet (Window, result => {
					if (result == 1) {
						foreach (string fileName in openPanel.Filenames) {
							Console.WriteLine ("Selected file===>" + fileName);
							addPHotoVideoFolderThroughRightClick(fileName.ToString(), true);
							belsaRen.pbmActivity.insertActivity("photo folder added");
							overLayView.Hidden = true;
						}
					}
				});
			}
			catch (System.Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging(ex);
			}
		}//end function 

	}//end class
}//end namespace
