/*
 * Drives the program with ProgramRun scripts, then checks the printed text and the SQLite database
 * the run leaves in its HOME. Paid and UploadRows prepare state before a run, and Query reads the
 * database back afterwards as one string so that assertions can compare whole results. Tests that
 * need a second session call Run twice on the same ProgramRun, which keeps HOME and so keeps what
 * the first run saved.
 */
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace DravoTia.Tests
{
	// Settings tab, backup schedule, upload log, status menu windows, error report, upgrade and invite pages,
	// live chat help and the one-time Elite migration, driven as a user does.
	public class SettingsTests
	{
		/// <summary>
		/// SignUp, LogIn, Paid and the error-report mail check all use this one address.
		/// </summary>
		const string Email = "set@b.test";
		// Signs up (which logs in), then closes the help window that opens at login.
		const string SignUp = "type nstxtbxRegisterEmail " + Email + "\ntype nstxtbxRegisterPwd secret1\ntype nstxtbxRegisterConfPwd secret1\naction nsUi_pbRegister:\nwait\nclose\n";
		/// <summary>
		/// Logs the same user in again, for a second Run on a ProgramRun whose first run signed up.
		/// </summary>
		const string LogIn = "type nstxtbxEmail " + Email + "\ntype nstxtbxPwd secret1\naction nsUi_pbLoginAction:\nwait\nclose\n";

		/// <summary>
		/// Writes an empty JSON object for Email under company/paid in the cloud folder; the Elite
		/// tests call it before their first Run, and the free-user test does not.
		/// </summary>
		static void Paid (ProgramRun run)
		{
			Directory.CreateDirectory (run.CloudFile ("company", "paid"));
			File.WriteAllText (run.CloudFile ("company", "paid", Email + ".json"), "{}");
		}

		// The program's database with upload log rows already in it, as earlier uploads left them (user id 1 = first user).
		static void UploadRows (ProgramRun run, string migrated, params string[] rows)
		{
			// Must be called before the first Run: File.Copy without overwrite throws if the
			// program has already copied its database into HOME, which StartTests checks it does.
			string db = Path.Combine (run.Home, "dravotiaDb.sqlite");
			File.Copy (Path.Combine (ProgramRun.Root, "bin", "dravotiaDb.sqlite"), db);
			using (var c = new SqliteConnection ("URI=file:" + db)) {
				c.Open ();
				foreach (var r in rows) {
					// Each row has six fields split on '|': uploadedTo, fullPath, responseString,
					// uploadStatusPassOrFail, photoOrVideo and uniqueString, so
					// "FLICKR|/p/a.jpg|ok|1|1|a" is a passed upload of /p/a.jpg to FLICKR with
					// unique string a.
					var f = r.Split ('|');
					// The other columns get fixed values, and every row gets the same migrated
					// argument for migrated35_39.
					var cmd = new SqliteCommand ("insert into lUpload (uploadedTo, fullPath, uploadedInFolder, sizeOfFile, responseString, uploadDuration, uploadStatusPassOrFail, uploadEndTime, photoOrVideo, pbmUserId, uniqueString, isMigrate, isDedupe, migrated35_39) values (@to, @path, 'f', 1, @resp, '1', @ok, 't', @photo, 1, @us, '0', '0', @mig)", c);
					foreach (var (n, v) in new[] { ("@to", f [0]), ("@path", f [1]), ("@resp", f [2]), ("@ok", f [3]), ("@photo", f [4]), ("@us", f [5]), ("@mig", migrated) })
						cmd.Parameters.AddWithValue (n, v);
					cmd.ExecuteNonQuery ();
				}
			}
		}

		static string Query (ProgramRun run, string sql)
		{
			using (var c = new SqliteConnection ("URI=file:" + Path.Combine (run.Home, "dravotiaDb.sqlite"))) {
				c.Open ();
				// Joins columns with '|' and rows with ';' and reads at most 100 rows; no rows
				// gives an empty string, and booleans print as True or False.
				using (var r = new SqliteCommand (sql, c).ExecuteReader ())
					return string.Join (";", Enumerable.Range (0, 100).TakeWhile (_ => r.Read ()).Select (_ => string.Join ("|", Enumerable.Range (0, r.FieldCount).Select (i => r.GetValue (i)))));
			}
		}

		[Fact]
		public void UploadOptionsAreSavedAndReadBackAtTheNextLogin ()
		{
			// Both Run calls share this ProgramRun, so the second starts from the database the
			// first left.
			var run = new ProgramRun ();
			// A bare 1 after an action is the reply fed to whatever the program asks next.
			string first = run.Run (SignUp + "select popupBtn 0\nclick nschkbxAllowDupulicate\nclick nschkbxRetryFailedUpload\nclick nschkbxUploadWhenIdle\naction NSpbUpload_click:\n1\n" +
				"click nschkbxLoadOnStartup\naction TipAllowDupe:\naction TipRetryFailedUpload:");
			Assert.Contains ("You have checked <upload when idle> , Kindly uncheck it to proceed.", first);
			Assert.Contains ("make login item at end with properties {path:\"/Applications/DravoTia.app\"", first);
			Assert.Contains ("[popover] SettingsTipBalloon: When you choose this, DravoTia will not check for duplicate photos in your uploads.", first);
			Assert.Contains ("[popover] SettingsTipBalloon: When certain item upload fails, DravoTia tries to upload again", first);
			Assert.Equal ("True|True|True", Query (run, "select allowDuplicate, retryFailedUpload, uploadOnIdle from pbmIndividualSetting"));

			// This run clicks none of the boxes, so only the stored settings can show them as on.
			string second = run.Run (LogIn + "show");
			Assert.Contains ("nschkbxAllowDupulicate NSButton \"Allow duplicates\" on", second);
			Assert.Contains ("nschkbxRetryFailedUpload NSButton \"Retry Failed Uploads\" on", second);
			Assert.Contains ("nschkbxUploadWhenIdle NSButton \"Upload when idle\" on", second);
		}

		[Fact]
		public void FreeUserGetsTheElitePromptForPremiumOptionsScheduleAndLogCopies ()
		{
			var run = new ProgramRun ();
			// Each premium box is clicked and the Upgrade prompt declined with 2; the schedule
			// save and both log copy buttons are tried the same way.
			string output = run.Run (SignUp + "click nschkboxactualupload\n2\nclick nschkboxsuperfastupload\n2\nclick nschkboxreupload\n2\nshow\n" +
				"action schedulebackupAction:\nclick chkbxMon\ntype dtpStart 09:00\ntype dtpEnd 17:00\naction btnSave_Click:\n2\nclose\n" +
				"action ViewUploadLog:\naction btnCopyFailPhotos_Click:\n2\naction btnCopySuccVideos_Click:\n2\nclose");
			// Splitting gives one more piece than there are matches: 7 pieces means 6 prompts,
			// from three boxes, one schedule save and two copy buttons.
			Assert.Equal (7, output.Split (new[] { "This is Elite Plan feature. Would you like to Upgrade?" }, 0).Length);
			Assert.Contains ("nschkboxactualupload NSButton \"Enable Actual Structure\" off", output);
			Assert.Contains ("nschkboxsuperfastupload NSButton \"Enable Superfast Upload\" off", output);
			Assert.Contains ("nschkboxreupload NSButton \"Re-upload again when file is edited or changes\" off", output);
			Assert.DoesNotContain ("Schedule settings saved.", output);
			Assert.DoesNotContain ("open panel", output);
			// An empty string means the table has no rows, so no schedule was saved.
			Assert.Equal ("", Query (run, "select * from lBackupSchedule"));
		}

		[Fact]
		public void EliteUserSavesTheBackupScheduleAndTheWindowLoadsItAgain ()
		{
			var run = new ProgramRun ();
			Paid (run);
			// The first save, ending at 09:00 before its 17:00 start, must be rejected; the
			// second, 09:00 to 17:30, is saved; the window is then closed and opened again.
			string output = run.Run (SignUp + "action schedulebackupAction:\nclick chkbxMon\nclick chkbxFri\nclick chkbxEnableSchedule\nclick rbInclude\n" +
				"type dtpStart 17:00\ntype dtpEnd 09:00\naction btnSave_Click:\n1\ntype dtpStart 09:00\ntype dtpEnd 17:30\naction btnSave_Click:\n1\nclose\n" +
				"action schedulebackupAction:\nshow");
			Assert.Contains ("Second date should be greater than first date", output);
			Assert.Contains ("Schedule settings saved.", output);
			// Only the dump after the last show, taken from the reopened window, is checked, so
			// values left in the first window can't satisfy the assertions.
			string reopened = output.Substring (output.LastIndexOf ("> show"));
			Assert.Contains ("chkbxMon NSButton \"\" on", reopened);
			Assert.Contains ("chkbxFri NSButton \"\" on", reopened);
			Assert.Contains ("chkbxTue NSButton \"\" off", reopened);
			Assert.Contains ("chkbxEnableSchedule NSButton \"\" on", reopened);
			Assert.Contains ("rbInclude NSButtonCell on", reopened);
			Assert.Contains ("rbExclude NSButtonCell off", reopened);
			// Only the time is fixed; the date part is whatever the picker holds.
			Assert.Matches ("dtpStart NSDatePicker \"[0-9-]+ 09:00\"", reopened);
			Assert.Matches ("dtpEnd NSDatePicker \"[0-9-]+ 17:30\"", reopened);
			Assert.Equal ("True", Query (run, "select includeExcludeTime from lBackupSchedule"));
		}

		[Fact]
		public void UploadLogShowsSuccessfulAndFailedPhotosAndVideosBySession ()
		{
			var run = new ProgramRun ();
			// Four rows, all marked migrated: a passed photo (a), a failed photo (b), a passed
			// video (c) and a failed video (d).
			UploadRows (run, "1", "FLICKR|/p/a.jpg|ok|1|1|a", "FLICKR|/p/b.jpg|quota exceeded|0|1|b", "DROPBOX|/v/c.mp4|ok|1|0|c", "DROPBOX|/v/d.mp4|timeout|0|0|d");
			string output = run.Run (SignUp + "action ViewUploadLog:\naction btnShow_Click:\nshow\nselect cmbxSession 2\nselect cmbxMediaType 1\nselect cmbxStatus 1\nshow\nselect cmbxSession 0\nshow");
			// Piece 0 is everything before the first show, so pieces 1 to 3 hold the three
			// listings in order.
			string[] shows = output.Split (new[] { "> show" }, 0);
			// With the filters as the window opens, only a.jpg, the passed photo, is listed.
			Assert.Contains ("rows=1", shows [1]);
			Assert.Contains ("0: 1 | FLICKR | /p/a.jpg | f | 1 | ok | 1 | True | t", shows [1]);
			// Session 2, media type 1 and status 1 together leave only d.mp4, the failed video.
			Assert.Contains ("rows=1", shows [2]);
			Assert.Contains ("0: 4 | DROPBOX | /v/d.mp4 | f | 1 | timeout | 1 | False | t", shows [2]);
			Assert.Contains ("rows=0", shows [3]);
		}

		[Fact]
		public void StatusMenuPausesAndResumesAndOpensTheAboutAndMainWindows ()
		{
			var run = new ProgramRun ();
			// About is opened before login; after login, Upload and Migrate are each tried while
			// paused, and Upload again after Resume.
			string output = run.Run ("menu About DravoTia\nshow\nclose\n" + SignUp + "menu Pause\naction NSpbUpload_click:\n1\naction nspbMigrate_Click:\n1\nmenu Resume\naction NSpbUpload_click:\nwait\n" +
				"menu About DravoTia\nwindows\nmenu Open DravoTia\nwindows");
			Assert.Contains ("macVersion NSTextField \"Version 1.0.0.0 Build 112\"", output);
			// Three pieces means the paused warning appeared twice, once for Upload and once for
			// Migrate.
			Assert.Equal (3, output.Split (new[] { "You have paused DravoTia, Kindly select <resume> by right clicking DravoTia icon." }, 0).Length);
			// Searching only after the Resume command shows that the upload worker ran after
			// resuming.
			Assert.Contains ("bgwUploadPhoto_DoWork", output.Substring (output.IndexOf ("> menu Resume")));
			Assert.Contains ("2* (AboutUsController)", output);
			// Only the last windows listing is checked, so this reflects the state after Open
			// DravoTia.
			Assert.Contains ("1* \"DravoTia Starter\" (MainWindowController)", output.Substring (output.LastIndexOf ("> windows")));
		}

		[Fact]
		public void ErrorReportIsMailedToTheStandInMailServer ()
		{
			var run = new ProgramRun ();
			string output = run.Run (SignUp + "menu Debug Info\nshow\ntype txtbx1 The upload stopped at 40%\nclick chkdebug\nclick senderrorbtn\nwait\n1\nwindows");
			Assert.Contains ("txtemailaddress NSTextField \"" + Email + "\"", output);
			Assert.Contains ("Thanks for your feedback.", output);
			Assert.Contains ("[window closed] (DebugInfoController)", output);
			// Single fails unless the run wrote exactly one .eml file into the cloud mail folder.
			string mail = File.ReadAllText (Directory.GetFiles (run.CloudFile ("mail"), "*.eml").Single ());
			Assert.Contains ("Subject: DravoTia Error Report " + Email, mail);
			Assert.Contains ("team@dravotia.com", mail);
			Assert.Contains ("The upload stopped at 40%", mail);
			Assert.Contains ("Debug file attached in dropbox : " + Email + "_", mail);
		}

		[Fact]
		public void UpgradeLinksOpenTheirPagesAndInviteShowsItsPage ()
		{
			var run = new ProgramRun ();
			string output = run.Run (SignUp + "select popupBtn 1\naction UpgradeMigrate:\nclick photoGoPremium\nclick upgaccountlink\naction pbmInviteAction:\nshow");
			// The invite code changes with each run, so it is taken from the first inv= parameter
			// in the output and reused in the checks below.
			string code = System.Text.RegularExpressions.Regex.Match (output, @"inv=([^&\s]+)").Groups [1].Value;
			Assert.NotEqual ("", code);
			// Three pieces means the photobackup.example login page was opened twice.
			Assert.Equal (3, output.Split (new[] { "[workspace] open http://www.photobackup.example/loginuser/" + code }, 0).Length);
			Assert.Contains ("[workspace] open http://www.dravotia.com/loginuser/" + code, output);
			Assert.Contains ("  nspnlInviteEarn NSView\n", output.Replace ("\r", ""));
			Assert.Contains ("nswbInvite WebView http://www.photobackup.example/desk-invitation/?inv=" + code, output);
			// The server log shows that the invite page was actually requested, not only set on
			// the web view.
			Assert.Contains ("GET http://www.photobackup.example/desk-invitation/?inv=" + code, File.ReadAllText (run.CloudFile ("server.log")));
		}

		[Fact]
		public void LiveChatHelpOpensAtLoginUntilItsShowOnStartBoxIsCleared ()
		{
			var run = new ProgramRun ();
			// Removing every close line keeps the help window that opens at login on screen; the
			// final close comes after its show-on-start box is clicked off.
			string first = run.Run (SignUp.Replace ("close\n", "") + "windows\nshow\nclick nschkbxlearnPbm\nclose");
			Assert.Contains ("2* (learnPbmChatController)", first);
			Assert.Contains ("nschkbxlearnPbm NSButton \"\" on", first);
			Assert.Contains ("webview WebView https://livesupport.example/CheckIP/LiveSupport.html", first);
			Assert.Contains ("GET https://livesupport.example/CheckIP/LiveSupport.html -> 200", File.ReadAllText (run.CloudFile ("server.log")));
			Assert.Equal ("False", Query (run, "select showHelpOnStart from pbmIndividualSetting"));

			// Logging in again in the same HOME must not reopen the help window.
			string second = run.Run (LogIn.Replace ("close\n", "") + "windows");
			Assert.DoesNotContain ("learnPbmChatController", second);
		}

		[Fact]
		public void EliteUserGetsTheOneTimeDataMigrationAtLogin ()
		{
			var run = new ProgramRun ();
			Paid (run);
			string photo = Path.Combine (run.Home, "a.jpg");
			File.WriteAllText (photo, "jpeg");
			// Both rows start unmigrated and differ only in how their unique strings end.
			UploadRows (run, "0", "FLICKR|" + photo + "|ok|1|1|5_1_a.jpg", "FLICKR|" + photo + "|ok|1|1|6_1_637000000000000000");
			// The wait 3 gives the migration window time to open, finish and close on its own.
			string output = run.Run (SignUp.Replace ("close\n", "") + "wait 3\nwindows");
			Assert.Contains ("[window] (PlatinumUpdateWindowController)", output);
			Assert.Contains ("label2: Migration complete.", output);
			Assert.Contains ("[window closed] (PlatinumUpdateWindowController)", output);
			// The unique string ending in a file name gains an underscore and the photo's
			// last-write time in UTC ticks; the other string is unchanged; both rows end with
			// migrated35_39 True.
			Assert.Equal ("5_1_a.jpg_" + File.GetLastWriteTimeUtc (photo).Ticks + "|True;6_1_637000000000000000|True", Query (run, "select uniqueString, migrated35_39 from lUpload"));
		}
	}
}
