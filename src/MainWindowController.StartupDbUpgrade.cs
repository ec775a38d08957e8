/*
 * Runs the main window's start-up work off the UI thread. A background worker brings the local
 * SQLite database up to the current schema, logs in automatically when saved login details exist,
 * and on completion records a launch activity. The upgrade can be rerun safely because it probes
 * before acting: tables are created by statements that fail harmlessly when the table already
 * exists, columns are added only after a SELECT on them throws, and two tables are rebuilt when a
 * marker column is missing. Each schema helper catches and logs its own exceptions, so one failed
 * step does not stop the steps after it. A separate post-login routine sets the window title,
 * upload check boxes, panels and upgrade link on the main thread, updates the user record through
 * the web service, and may open the help window.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Linq;
using Foundation;
using AppKit;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CoreGraphics;
using System.ComponentModel;
using Mono.Data.Sqlite;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Runs on a worker thread, so anything reached from here that touches AppKit must go
		/// through InvokeOnMainThread. Exceptions are caught here rather than left in e.Error, so
		/// the completed handler always sees a normal completion.
		/// </summary>
		private void bgwPbmStart_DoWork(object sender, DoWorkEventArgs e)
		{
			try {	
				autoLoginAtStart();
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}

		/// <summary>
		/// Fires after DoWork returns. Because DoWork swallows its own errors, the launch activity
		/// is recorded whether or not the upgrade and auto-login went through.
		/// </summary>
		private void bgwPbmStart_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try {
				belsaRen.pbmActivity.insertActivity("dravotia launch successful");
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}

		/// <summary>
		/// Executes one DDL statement. Several callers pass CREATE TABLE without IF NOT EXISTS, and
		/// on later launches SQLite rejects those with a table-exists error. That error is caught
		/// and logged here so the upgrade carries on. Only the query text decides whether an
		/// existing table is tolerated.
		/// </summary>
		private void createTableIfNotExit(string query){
			try{
				pbmSqliteHelper.scalarQuery(query);
			}
			catch (Exception ex) { 
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging (ex);
			}
		}

		/// <summary>
		/// Adds a column only when selecting it throws. The parameter named alterQuery is the
		/// column's type and constraints, appended after the column name: ("lUpload", "BOOL DEFAULT
		/// 0", "isMigrate") becomes alter table lUpload add column isMigrate BOOL DEFAULT 0. Table
		/// and column names are concatenated into the SQL, so they must be plain identifiers.
		/// </summary>
		private void addColumnNameIfNotExist(string tableName, string alterQuery, string columnName){
			try{
				// A missing column or missing table makes SQLite reject this SELECT, which sends
				// control to the ALTER below.
				pbmSqliteHelper.scalarQuery("SELECT "+columnName+" FROM "+tableName+" LIMIT 1");
			}
			catch (Exception ex) { 
				// When the table itself is missing, the ALTER fails too and is swallowed here. In
				// either outcome, the probe's exception is the one that gets logged.
				try{
					pbmSqliteHelper.scalarQuery("alter table "+tableName+" add column "+columnName+" "+alterQuery);
				}catch(Exception){
					utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
					utilityFn.errorLogging (ex);
				}
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging (ex);
			}
		}

		/// <summary>
		/// Runs every schema step in a fixed order on each launch. Each step is idempotent, so on
		/// an up-to-date database it changes nothing and at most logs errors. pbmHttpUrlDeduped and
		/// pic_pbmTUploadedChecksum must exist before their rebuilds run, and those rebuilds test
		/// for a marker column that nothing earlier in this list adds.
		/// </summary>
		private void updateDbToLatestVersion(){
			try{
				string createMigrateTable = "CREATE TABLE IF NOT EXISTS 'lMigrate' ('lMigrateId' INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL , 'pbmEmail' VARCHAR, 'pbmActUserId' VARCHAR, 'accountType' VARCHAR, 'startTime' DATETIME, 'endTime' DATETIME, 'priority' BOOL DEFAULT 0, 'userId' VARCHAR, 'pbmActUserName' VARCHAR)";	
				createTableIfNotExit(createMigrateTable);				
				// This is the table that alterTablePbmHttpUrlDedupe rebuilds further down, so it
				// has to be created before that call.
				string pbmHttpUrlDeduped_query = "CREATE TABLE IF NOT EXISTS 'pbmHttpUrlDeduped' ('pbmHttpUrlId' INTEGER PRIMARY KEY  NOT NULL ,'pbmUserEmail' VARCHAR,'sourceActUserId' VARCHAR,'url' VARCHAR,'accountType' VARCHAR,'checksum' VARCHAR,'photoId' VARCHAR,'photoVideoTitle' VARCHAR,'albumName' VARCHAR,'photoVideoDate' DATETIME,'folderId' VARCHAR,'deDuped' BOOL DEFAULT (0) ,'picSize' INTEGER,'checksumSimple' VARCHAR,'dedupeProcessed' BOOL DEFAULT (0) , 'comment' VARCHAR)";		
				createTableIfNotExit(pbmHttpUrlDeduped_query);
				string pbmHttpUrlRecord_query = "CREATE TABLE IF NOT EXISTS 'pbmHttpUrlRecord' ('pbmHttpUrlRecordId' INTEGER PRIMARY KEY  NOT NULL ,'pbmLoginEmail' VARCHAR,'sourceAccountId' VARCHAR,'endTime' DATETIME, 'sourceAct' VARCHAR, 'sourceActName' VARCHAR)";
				createTableIfNotExit(pbmHttpUrlRecord_query);
				// Columns on tables that already exist. Each call does nothing once its column
				// exists, so entries can be appended to this list without any version check.
				addColumnNameIfNotExist("lUpload","BOOL DEFAULT 0","isMigrate");
				addColumnNameIfNotExist("lUpload","BOOL DEFAULT 0","isDedupe");
				addColumnNameIfNotExist("lUploadFailed","BOOL DEFAULT 0","isMigrate");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","photoVideoTitle");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","albumName");
				addColumnNameIfNotExist("pbmHttpUrl","DATETIME","photoVideoDate");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","folderId");
				addColumnNameIfNotExist("pbmHttpUrl","BOOL DEFAULT (0)","deDuped");
				addColumnNameIfNotExist("pbmHttpUrl","INTEGER","picSize");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","checksumSimple");
				addColumnNameIfNotExist("pbmHttpUrl","BOOL DEFAULT (0)","dedupeProcessed");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","comment");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","flickrDedupe");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","picasaDedupe");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","smugmugDedupe");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","facebookDedupe");	
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","dedupeDeleteUpload");	
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT 0","runningPhotoUploadCount");
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT 0","runningVideoUploadCount");
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT 0","runningMigrateUploadCount");
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT 0","runningDedupeUploadCount");
				// When SQLite adds a column that has a default, existing rows take that default,
				// so current settings rows receive 1800000 and 5000 here.
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT (1800000)","uploadDuration");
				addColumnNameIfNotExist("pbmIndividualSetting","INTEGER DEFAULT (5000)","maxUploadCount");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","firstLogin");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","firstUpload");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 0","firstPaid");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 1","enableActualStructure");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 1","enableSFUpload");
				addColumnNameIfNotExist("pbmIndividualSetting","BOOL DEFAULT 1","enableReUploadWhenMetaDataChanges");
				// From here on, several CREATE TABLE statements lack IF NOT EXISTS. After the
				// first launch they fail and are logged by createTableIfNotExit, which leaves the
				// existing table untouched.
				string lBackupSchedule_query = "CREATE TABLE 'lBackupSchedule' ('lBackupScheduleId' INTEGER PRIMARY KEY  NOT NULL ,'loginEmail' VARCHAR,'monBackup' BOOL,'tueBackup' BOOL,'wedBackup' BOOL,'thursBackup' BOOL,'friBackup' BOOL,'satBackup' BOOL,'sunBackup' BOOL,'includeExcludeTime' BOOL,'startTime' DATETIME,'endTime' DATETIME,'scheduleEnabled' BOOL DEFAULT (0) ,'ScheduleEnabledTime' BOOL DEFAULT (0) )"; 
				createTableIfNotExit(lBackupSchedule_query);
				string lDedupe_query = "CREATE TABLE 'lDedupe' ('lDedupeId' INTEGER PRIMARY KEY  NOT NULL ,'lName' VARCHAR,'lAccountFolder' BOOL,'lpbmUserId' INTEGER)"; 
				createTableIfNotExit(lDedupe_query);
				string lUploadSession_query = "CREATE TABLE 'lUploadSession' ('lUploadSessionId' INTEGER PRIMARY KEY  NOT NULL  DEFAULT (null) ,'lUploadSessionDateTime' DATETIME,'sessionVariable' VARCHAR,'pbmLoginEmail' VARCHAR)";
				createTableIfNotExit(lUploadSession_query);
				string lVisibility_query ="CREATE TABLE 'lVisibility' ('lVisibilityID' INTEGER PRIMARY KEY  NOT NULL ,'lPathPhotoId' INTEGER,'flickrPhotoTagText' VARCHAR DEFAULT (null) ,'flickrPhotoDescText' VARCHAR DEFAULT (null) ,'flickrPhotoIsPublic' BOOL DEFAULT (null) ,'flickrPhotoIsFamily' BOOL DEFAULT (null) ,'flickrPhotoIsFriend' BOOL DEFAULT (null) ,'lVisibilityTs' DATETIME DEFAULT (CURRENT_TIMESTAMP) ,'flickrUploadInFolder' VARCHAR,'flickrAlbumTitle' VARCHAR DEFAULT (200) ,'flickrAlbumDesc' VARCHAR DEFAULT (500) ,'picasaAlbumTitle' VARCHAR DEFAULT (200) ,'picasaAlbumIsPublic' BOOL DEFAULT (0) ,'picasaAlbumIsUnlisted' BOOL DEFAULT (0) ,'picasaAlbumIsPrivate' BOOL DEFAULT (1) ,'picasaUploadInFolder' VARCHAR DEFAULT (200) ,'smugmugAlbumIsPublic' BOOL DEFAULT (0) ,'smugmugAlbumIsProtected' BOOL DEFAULT (1) ,'smugmugAlbumIsSearchable' BOOL DEFAULT (0) ,'smugmugUploadInFolder' VARCHAR DEFAULT (200) ,'skydriveAlbumDesc' VARCHAR DEFAULT (500) ,'skydriveUploadInFolder' VARCHAR DEFAULT (200) ,'facebookAlbumPrivEveryone' BOOL DEFAULT (0) ,'facebookAlbumPrivFoF' BOOL DEFAULT (0) ,'facebookAlbumPrivAllF' BOOL DEFAULT (0) ,'facebookAlbumPrivSelf' BOOL DEFAULT (1) ,'facebookPhotoPrivEveryone' BOOL DEFAULT (0) ,'facebookPhotoPrivFoF' BOOL DEFAULT (0) ,'facebookPhotoPrivAllF' BOOL DEFAULT (0) ,'facebookPhotoPrivSelf' BOOL DEFAULT (1) ,'facebookUploadInFolder' VARCHAR DEFAULT (200) ,'gdriveAlbumDesc' VARCHAR DEFAULT (500) ,'gdriveUploadInFolder' VARCHAR DEFAULT (200) ,'pbucketPhotoDesc' VARCHAR DEFAULT (200) ,'pbucketUploadInFolder' VARCHAR DEFAULT (200) ,'flickrAlbumIsPublic' BOOL DEFAULT (0) ,'flickrAlbumIsFamily' BOOL DEFAULT (0) ,'flickrAlbumIsFriend' BOOL DEFAULT (0) )";
				createTableIfNotExit(lVisibility_query);
				// This definition has a UNIQUE checksum and an AUTOINCREMENT key.
				// alterTablepic_pbmTUploadedChecksum below rebuilds the table without them
				// whenever its marker column is missing, so a fresh install also ends up with the
				// rebuilt shape.
				string pic_pbmTUploadedChecksum_query = "CREATE TABLE 'pic_pbmTUploadedChecksum' ('pbmUploadedChecksumId' INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL , 'pbmUploadedChecksum' VARCHAR UNIQUE , 'pbmGuid' VARCHAR, 'uploadedChecksumTs' DATETIME NOT NULL  DEFAULT CURRENT_TIMESTAMP)";
				createTableIfNotExit(pic_pbmTUploadedChecksum_query);
				addColumnNameIfNotExist("lPathPhoto","VARCHAR DEFAULT ''","sessionVariable");
				// A NOT NULL column can be added only because it carries a non-null default;
				// SQLite rejects ADD COLUMN NOT NULL without one.
				addColumnNameIfNotExist("lUpload","VARCHAR NOT NULL DEFAULT ''","sessionVariable");
				addColumnNameIfNotExist("lUpload","VARCHAR","fileTimeStamp");
				addColumnNameIfNotExist("lUploadFailed","VARCHAR NOT NULL DEFAULT ''","sessionVariable");
				addColumnNameIfNotExist("lUploadFailed","VARCHAR","fileTimeStamp");
				addColumnNameIfNotExist("lUploadFailed","BOOL DEFAULT 0","isDedupe");
				addColumnNameIfNotExist("pbmIndividualSetting","VARCHAR NOT NULL DEFAULT ''","sessionVariable");
				addColumnNameIfNotExist("pbmSetting","BOOL DEFAULT 0","migrate35to38Complete");
				addColumnNameIfNotExist("lUpload","BOOL DEFAULT 0","migrated35_39");
				addColumnNameIfNotExist("lUploadFailed","BOOL DEFAULT 0","migrated35_39");
				addColumnNameIfNotExist("lPathPhoto","BOOL DEFAULT 0","uploadInYoutube");
				addColumnNameIfNotExist("lPathPhoto","BOOL DEFAULT 0","uploadInAmazon");
				addColumnNameIfNotExist("lPathPhoto","BOOL DEFAULT 0","uploadInPcloud");
				// The rebuilds run here, after both tables are certain to exist. Each one adds its
				// marker column only when its batch of statements returns without an exception.
				alterTablePbmHttpUrlDedupe();
				alterTablepic_pbmTUploadedChecksum();
				// On databases that needed the first rebuild, this column was already added there.
				// The call is repeated so that databases whose pbmHttpUrlDeduped already had the
				// marker also get it on pbmHttpUrl.
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","altered");
				addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","pcloudFileCode");
				string lUploadInFolder_query = "CREATE TABLE 'lUploadInFolder' ('lUploadInFolderId' INTEGER PRIMARY KEY  NOT NULL ,'lPathPhotoId' INTEGER DEFAULT (null) ,'uploadInFolder' VARCHAR)";
				createTableIfNotExit(lUploadInFolder_query);
				// The table is created with IF NOT EXISTS and photokey is added as a separate
				// step, so databases that already had the table gain the column too.
				string SmugMugImageInfo = "CREATE TABLE IF NOT EXISTS 'SmugMugImageInfo' ('id' INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL , 'userEmail' VARCHAR, 'sourceActId' VARCHAR, 'photoId' VARCHAR, 'imageTitle' VARCHAR, 'imageCaption' VARCHAR,'imageKeywords' VARCHAR)";	
				createTableIfNotExit(SmugMugImageInfo);
				addColumnNameIfNotExist("SmugMugImageInfo","VARCHAR","photokey");
			}
			catch (Exception ex) { 
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging (ex);
			}	
		}
		/// <summary>
		/// Rebuilds pbmHttpUrlDeduped when its altered column is missing; on a rebuilt database the
		/// SELECT succeeds and nothing else runs. The rebuild renames the old table and creates a
		/// new one in which pbmHttpUrlId is a plain NOT NULL integer with no primary key. It then
		/// copies the 16 named columns across and drops the renamed table. The marker is added only
		/// when that batch does not throw.
		/// </summary>
		private void alterTablePbmHttpUrlDedupe(){
			try{
				pbmSqliteHelper.scalarQuery("SELECT altered FROM pbmHttpUrlDeduped LIMIT 1");	
			}
			catch (Exception ex) { 
				try{
					// All four statements are sent in a single call. The explicit column list
					// follows the new table's column order, so the old table needs these columns
					// but not any particular layout.
					pbmSqliteHelper.scalarQuery("ALTER TABLE 'main'.'pbmHttpUrlDeduped' RENAME TO 'oXHFcGcd04oXHFcGcd04_pbmHttpUrlDeduped' ; CREATE TABLE 'main'.'pbmHttpUrlDeduped' ('pbmHttpUrlId' INTEGER NOT NULL  DEFAULT (null) ,'pbmUserEmail' VARCHAR,'sourceActUserId' VARCHAR,'url' VARCHAR,'accountType' VARCHAR,'checksum' VARCHAR,'photoId' VARCHAR,'photoVideoTitle' VARCHAR,'albumName' VARCHAR,'photoVideoDate' DATETIME,'folderId' VARCHAR,'deDuped' BOOL DEFAULT (0) ,'picSize' INTEGER,'checksumSimple' VARCHAR,'dedupeProcessed' BOOL DEFAULT (0) ,'comment' VARCHAR) ; INSERT INTO 'main'.'pbmHttpUrlDeduped' SELECT pbmHttpUrlId,pbmUserEmail,sourceActUserId,url,accountType,checksum,photoId,photoVideoTitle,albumName,photoVideoDate,folderId,deDuped,picSize,checksumSimple,dedupeProcessed,comment FROM 'main'.'oXHFcGcd04oXHFcGcd04_pbmHttpUrlDeduped' ; DROP TABLE 'main'.'oXHFcGcd04oXHFcGcd04_pbmHttpUrlDeduped';");
					addColumnNameIfNotExist("pbmHttpUrlDeduped","VARCHAR","altered");
					// pbmHttpUrl receives the same marker column at this point.
					addColumnNameIfNotExist("pbmHttpUrl","VARCHAR","altered");
				}catch(Exception subEx){
					utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
					utilityFn.errorLogging (subEx);
				}
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// The same marker-guarded rebuild for pic_pbmTUploadedChecksum. The new definition drops
		/// the UNIQUE constraint on pbmUploadedChecksum and the AUTOINCREMENT keyword, and lets
		/// uploadedChecksumTs be null, so duplicate checksums can be stored afterwards.
		/// </summary>
		private void alterTablepic_pbmTUploadedChecksum(){
			try{
				pbmSqliteHelper.scalarQuery("SELECT altered FROM pic_pbmTUploadedChecksum LIMIT 1");	
			}
			catch (Exception ex) { 
				try{
					// INSERT with SELECT * needs the renamed table to have exactly the new table's
					// four columns in the same order. That holds for the definition created above,
					// since this branch runs only while the fifth column, the marker, is absent.
					pbmSqliteHelper.scalarQuery("ALTER TABLE 'main'.'pic_pbmTUploadedChecksum' RENAME TO 'oXHFcGcd04oXHFcGcd04_pic_pbmTUploadedChecksum' ; CREATE TABLE 'main'.'pic_pbmTUploadedChecksum' ('pbmUploadedChecksumId' INTEGER PRIMARY KEY  NOT NULL  DEFAULT (null) ,'pbmUploadedChecksum' VARCHAR,'pbmGuid' VARCHAR,'uploadedChecksumTs' DATETIME NULL  DEFAULT (CURRENT_TIMESTAMP)) ; INSERT INTO 'main'.'pic_pbmTUploadedChecksum' SELECT * FROM 'main'.'oXHFcGcd04oXHFcGcd04_pic_pbmTUploadedChecksum' ; DROP TABLE 'main'.'oXHFcGcd04oXHFcGcd04_pic_pbmTUploadedChecksum';");
					addColumnNameIfNotExist("pic_pbmTUploadedChecksum","VARCHAR","altered");
				}catch(Exception subEx){
					utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
					utilityFn.errorLogging (subEx);
				}
				utilityFn.pushExeptionDataToLogentires (ex.Message.ToString()+" > "+ex.ToString()+" > "+ex.StackTrace.ToString());
				utilityFn.errorLogging (ex);
			}
		}

		/// <summary>
		/// The schema upgrade runs first so the login path works against the current tables. A
		/// non-empty first entry from retrieveLoginInfo triggers the login action with a null
		/// sender. An empty returned array raises IndexOutOfRangeException, which is caught and
		/// logged.
		/// </summary>
		private void autoLoginAtStart(){
			try {
				updateDbToLatestVersion ();		
				string[] loginDetails = retrieveLoginInfo ();
				if (loginDetails [0] != "") {
					nsUi_pbLoginAction (null);
				}
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}

		private void Ui_pbFolder_Click(object sender, EventArgs e)
		{
			try {
				pbmUser objPbmUser = staticGlobalConst1.pbmUserObj;
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}

		/// <summary>
		/// Shakes the window and shows the wrong-credentials sheet on the main thread, because
		/// callers may be on the worker thread. The shake installs the animation from
		/// ShakeAnimation under the frameOrigin key and then sets the origin through the animator
		/// proxy. The target is the current origin, so the window ends where it started.
		/// </summary>
		private void loginEmailValidateErrorLogin(){
			InvokeOnMainThread (delegate{
				Window.Animations = NSDictionary.FromObjectAndKey(ShakeAnimation(Window.Frame), new NSString("frameOrigin"));                           
				((NSWindow)Window.Animator).SetFrameOrigin(Window.Frame.Location);
				NSAlert alert5 = NSAlert.WithMessage ("Login email and/or password are incorrect. Please try again.", "OK", "", null, "");			
				alert5.RunSheetModal (Window);	
			});
		}

		/// <summary>
		/// Same shake and alert as loginEmailValidateErrorLogin, but wrapped in a try so that a
		/// failure is logged.
		/// </summary>
		private void loginInvalidLoginPwd(){
			try {
				InvokeOnMainThread (delegate {
					Window.Animations = NSDictionary.FromObjectAndKey(ShakeAnimation(Window.Frame), new NSString("frameOrigin"));                           
					((NSWindow)Window.Animator).SetFrameOrigin(Window.Frame.Location);
					NSAlert alert5 = NSAlert.WithMessage ("Login email and/or password are incorrect. Please try again.", "OK", "", null, "");			
					alert5.RunSheetModal (Window);	
				});
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}		

		/// <summary>
		/// Looks up the default token stored under the service key given; a null result skips the
		/// album load.
		/// </summary>
		private void performRequiredFunctionsAfterLoadingActTab () {
			try {
				TokenCl lidToken = utilityFn.liDefaultTokenSearch ("SMUGMUG");
				if (lidToken != null) {
					belsaRen.pbmServiceTokenRelated.loadAlbumNew(lidToken);
				}
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
			}
		}


		/// <summary>
		/// Subtracts now from the stored trial end date, so the result is negative once the trial
		/// has ended. On an exception, the zero TimeSpan set up first is returned, and the title
		/// logic shows that as expired.
		/// </summary>
		public TimeSpan getHowManyTrailDaysLeft(){
			TimeSpan difInDays = new TimeSpan();
			try{
				difInDays = staticGlobalConst1.trailEndDate - DateTime.Now;
				return difInDays;
			}catch(Exception){
				return difInDays;
			}			
		}

		/// <summary>
		/// TimeSpan.Days truncates toward zero. So 1 day 20 hours shows 1 day left, while 20 hours
		/// and -0.5 days both give Days 0 and show expired. 3 days 2 hours gives "3 days Trial
		/// left". Title updates go to the main thread, and any exception is ignored.
		/// </summary>
		public void changeWindowTitleOnTrail(TimeSpan timeleft){
			try {
				if (timeleft.Days < 0 || timeleft.Days == 0) {
					InvokeOnMainThread(delegate{
						Window.Title = "DravoTia - Trial Expired.";
					});
				} else if (timeleft.Days == 1) {
					InvokeOnMainThread(delegate{
						Window.Title = "DravoTia - " + timeleft.Days + " day Trial left";
					});
				} else if (timeleft.Days.ToString ().Contains ("-")) {
					InvokeOnMainThread(delegate{
						Window.Title = "DravoTia - Trial Expired.";
					});
				} else {
					InvokeOnMainThread(delegate{
						Window.Title = "DravoTia - " + timeleft.Days + " days Trial left";
					});
				}
			} catch (Exception) {
			}
		}


		/// <summary>
		/// Everything that touches controls runs in one main-thread block, while the web-service
		/// calls after it run on the calling thread.
		/// </summary>
		private void performRequiredFunctionsAfterLoginSuccess(){
			try{
				InvokeOnMainThread (delegate {
					staticGlobalConst1.pbmUserObj.loadQuotaInfo(staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
					// STARTER, STANDARD and ADVANCED each pick one title, ELITE is tested
					// separately, and any other subscriber type leaves the title as it was.
					if(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STARTER){
						Window.Title = "DravoTia Free";
					}else if(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.STANDARD){
						Window.Title = "DravoTia Standard";
					}
					else if(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ADVANCED){
						Window.Title = "DravoTia Advanced";
					}
					if(staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE){
						Window.Title = "DravoTia Elite";
					}
					// Advanced and Elite get all three upload options switched on and locked.
					// Other types get them switched off without any change to Enabled, so a
					// STANDARD user's boxes end up off but keep their current enabled state.
					if(staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ADVANCED && staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ELITE){
						nschkboxactualupload.State = NSCellStateValue.Off;
						nschkboxsuperfastupload.State = NSCellStateValue.Off;
						nschkboxreupload.State = NSCellStateValue.Off;
					}else{
						nschkboxactualupload.State = NSCellStateValue.On;
						nschkboxsuperfastupload.State = NSCellStateValue.On;
						nschkboxreupload.State = NSCellStateValue.On;
						nschkboxactualupload.Enabled = false;
						nschkboxsuperfastupload.Enabled = false;
						nschkboxreupload.Enabled = false;
					}
					resize_flpVarContent_photo(false,false);
					resize_flpVarContent_video(false,false);
					getDedupeStatusMessage (true);
					getMigrateStatusMessage (true);
					getStatusMessageAfterLoadInfo (null);
					nspnlPbarPhoto.Hidden = true;
					nspnlPbarVideo.Hidden = true;
					nsflpPhotoOuter.Hidden = true;
					nsflpSettings.Hidden = true;
					nspnlInviteEarn.Hidden = true;
					cswVideopanel.Hidden = true;
					pnlDedupeView.Hidden = true;
					flpMigrate.Hidden = true;
					nspnlPbarMigrate.Hidden = true;
					nspnlPbarDedupe.Hidden = true;
					// Builds the Upgrade link. The whole string gets the link, blue colour and a
					// single underline, plus the label's own font, line-break mode and alignment
					// so it matches the surrounding text.
					string upgradeURLString = "http://www.dravotia.com/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
					NSMutableAttributedString astring = new NSMutableAttributedString ("Upgrade");
					NSRange upgradeRange = new NSRange (0, astring.Length);
					NSUrl targetUrl = new NSUrl (upgradeURLString);
					NSFont upgradeFont = upgaccountlink.Font;
					NSMutableParagraphStyle style = new NSMutableParagraphStyle ();
					style.LineBreakMode = upgaccountlink.Cell.LineBreakMode;
					style.Alignment = upgaccountlink.Alignment;
					astring.BeginEditing ();
					astring.AddAttribute (NSStringAttributeKey.Link, targetUrl, upgradeRange);
					astring.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Blue, upgradeRange);
					astring.AddAttribute (NSStringAttributeKey.UnderlineStyle, new NSNumber (1), upgradeRange);
					astring.AddAttribute (NSStringAttributeKey.Font, upgradeFont, new NSRange (0, astring.Length));
					astring.AddAttribute (NSStringAttributeKey.ParagraphStyle, style, new NSRange (0, astring.Length));
					astring.EndEditing ();
					upgaccountlink.AttributedStringValue = astring;
					// An NSTextField follows links in attributed text only when it is selectable
					// and allows editing text attributes, so both flags are set.
					upgaccountlink.Selectable = true;
					upgaccountlink.AllowsEditingTextAttributes = true;
					this.mybusybox.Hidden = false;
					// Reset puts the wait handle in the unsignalled state, so code waiting on it
					// blocks until it is set again.
					staticGlobalConst1.stopWaitHandleLoadHttpUrl.Reset();	
					// This runs after the plan titles above, so any unpaid account ends up with
					// the "DravoTia Starter" title whatever its subscriber type.
					if(staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount){
						this.accupdatebox.Hidden = true;
					}else{
						this.accupdatebox.Hidden = false;

						staticGlobalConst1.albumDescripton = "";
						Window.Title = "DravoTia Starter";
					}
				});	
				var loginInfoJson = new Dictionary<string, string> {
					{"loginEmail", staticGlobalConst1.pbmUserObj.pbmLoginEmail},
				};
				string jsonGet = JsonConvert.SerializeObject(loginInfoJson, Newtonsoft.Json.Formatting.Indented);
				var pbmSourceJson = new Dictionary<string, string> {
					{"pbmSource",""},
				};
				string jsonPost = JsonConvert.SerializeObject(pbmSourceJson, Newtonsoft.Json.Formatting.Indented);
				// A GET by affiliate code fetches the user record. When the status is SUCCESS in
				// any letter case, a PUT sends the installed version together with the source if
				// pbm_source is empty, or with the platform if it is filled. Missing keys, bad
				// JSON and network errors all end in the empty catch, so control still reaches the
				// help step.
				string getResult1 = pbmWebServiceNew.NewAPICall(pbmWebServiceNew.DravotiaGet, "GET",staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
				JObject getResult = JObject.Parse(getResult1);		
				if(((getResult["status"].ToString()).ToUpper()=="SUCCESS")){	
					if(getResult["data"]["pbm_source"] .ToString()== ""){						
						var loginInfoJsonUpdate = new Dictionary<string, string> {
							{ "email",staticGlobalConst1.pbmUserObj.pbmLoginEmail}
						};
						string jsonGetUpdate = JsonConvert.SerializeObject(loginInfoJsonUpdate, Newtonsoft.Json.Formatting.Indented);
						var updJson = new Dictionary<string, string> {
							{ "installed_pbm_version", staticGlobalConst1.deviceType },
							{ "pbm_source", staticGlobalConst1.pbmSource  }
						};
						string jsonPostUpdate = JsonConvert.SerializeObject(updJson, Newtonsoft.Json.Formatting.Indented);
						pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.UpdateUserPut,"PUT", jsonPostUpdate);
					} else{
						var loginInfoJsonUpdate = new Dictionary<string, string> {
							{ "email",staticGlobalConst1.pbmUserObj.pbmLoginEmail}
						};
						string jsonGetUpdate = JsonConvert.SerializeObject(loginInfoJsonUpdate, Newtonsoft.Json.Formatting.Indented);
						var updJson = new Dictionary<string, string> {
							{ "installed_pbm_version", staticGlobalConst1.deviceType },
							{ "pbm_platform", staticGlobalConst1.deviceTypeSource }
						};
						string jsonPostUpdate = JsonConvert.SerializeObject(updJson, Newtonsoft.Json.Formatting.Indented);
						pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.UpdateUserPut,"PUT", jsonPostUpdate);
					}
				}
			}catch(Exception){}
			// Kept in its own try so a failure in the account update above cannot block the help
			// window. A new help controller is created only when the help page is not flagged
			// open; otherwise the existing learn instance is shown again. Errors here also go to
			// the general exception handler.
			try {
				if (staticGlobalConst1.pbmUserObj.showHelpOnStart) {
					InvokeOnMainThread (delegate {
						if (!staticGlobalConst1.helpPageOpen)
							learn = new learnPbmChatController (this);
						learn.ShowWindow (this);
					});
				}
			} catch (Exception error) { 
				utilityFn.pushExeptionDataToLogentires (error.Message.ToString()+" > "+error.ToString()+" > "+error.StackTrace.ToString());
				utilityFn.errorLogging (error);
				DravoTia.belsaRen.pbmExceptionHandler.handleGeneralException (error);
			}
		}
	}
}
