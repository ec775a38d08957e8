/*
 * Tests of dedupe, migration between linked services and the MigrateMan quote and checkout, each
 * driving ProgramRun with a command script. Write plants files whose bytes are random unless a
 * byte array is passed, so only files given the same array are duplicates. Afterwards the tests
 * inspect the folders on disk, the cloud folders and the SQLite database through Count. Connect
 * registers, adds a photo folder and links Dropbox and OneDrive, which most migrate tests need as
 * sources and destinations.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace DravoTia.Tests
{
	public class MigrateDedupeTests
	{
		const string register = "type nstxtbxRegisterEmail u1@test.example\ntype nstxtbxRegisterPwd secret12\ntype nstxtbxRegisterConfPwd secret12\naction nsUi_pbRegister:\nwait 60\nfocus 1\n";

		// A photo folder row (view 12) whose Dropbox and OneDrive boxes send the user to each sign-in window.
		static string Connect (ProgramRun run) => register + "action nsML_pbAddFolder_photo:\n" + Dir (run, "ph") + "\nwait 30\n" +
			"click 12.nschkbxDropbox\nexpect Enter this code into the app: ([0-9a-f]+)\ntype txtCode $1\naction btnDone_Click:\nwait 30\n" +
			"click 12.nschkbxSkydrive\nwait 30\n";

		static string Dir (ProgramRun run, string name) => Directory.CreateDirectory (Path.Combine (run.Home, name)).FullName;

		static byte[] Write (string dir, string name, byte[] data = null)
		{
			Directory.CreateDirectory (dir);
			// Two Guids give 32 random bytes, so two calls without data never produce equal files.
			data = data ?? Guid.NewGuid ().ToByteArray ().Concat (Guid.NewGuid ().ToByteArray ()).ToArray ();
			File.WriteAllBytes (Path.Combine (dir, name), data);
			return data;
		}

		static long Count (ProgramRun run, string sql)
		{
			// A new connection for each query reads the database as the program left it after Run
			// returned.
			using (var c = new SqliteConnection ("Data Source=" + Path.Combine (run.Home, "dravotiaDb.sqlite"))) {
				c.Open ();
				using (var cmd = new SqliteCommand (sql, c))
					return Convert.ToInt64 (cmd.ExecuteScalar ());
			}
		}

		/// <summary>
		/// Sorted, so comparisons don't depend on the order the file system lists files.
		/// </summary>
		static string[] Names (string dir) => Directory.GetFiles (dir).Select (Path.GetFileName).OrderBy (n => n).ToArray ();

		[Fact]
		public void DedupeMovesThenDeletesDuplicatesOfTheChosenFoldersOnly ()
		{
			var run = new ProgramRun ();
			string pics = Dir (run, "pics"), other = Dir (run, "other"), more = Dir (run, "more");
			// pics holds a.jpg and b.jpg, which are equal, plus a unique c.jpg. other holds x.jpg
			// and y.jpg, which have the same bytes as dup. more holds m1.jpg and m2.jpg, an equal
			// pair of their own.
			var dup = Write (pics, "a.jpg");
			Write (pics, "b.jpg", dup);
			Write (pics, "c.jpg");
			Write (other, "x.jpg", dup);
			Write (other, "y.jpg", dup);
			var dup2 = Write (more, "m1.jpg");
			Write (more, "m2.jpg", dup2);
			string output = run.Run (register +
				"action pbDedupeFolder_Click:\n" + other + "\nwait\naction 12.RemovefolderDedupe:\n1\nwait\n" +
				"action pbDedupeFolder_Click:\n" + pics + "\nwait\naction rbMoveClicked:\n" +
				"action nspbDedupe_Click:\naction nspbPauseDedupe_Click:\n1\nwait 60\n" +
				"action nspbDedupe_Click:\nwait 60\n" +
				"action pbDedupeFolder_Click:\n" + more + "\nwait\naction rbDeleteClicked:\naction nspbDedupe_Click:\nwait 60\n");
			Assert.Contains ("[alert] Do you want to remove <" + other + "> ?", output);
			Assert.Contains ("[alert] Do you want to Pause Dedupe ?", output);
			// The paused run handles no row; the next one moves one of the two equal files into the dedupe folder.
			Assert.Single (Regex.Matches (output, "nslblDedupeStatusLine1: 1 of 3 photos processed"));
			Assert.Contains ("nslblDedupeStatusLine1: 4 of 4 photos processed for dedupe.", output);
			Assert.Contains ("nslblDedupeStatusLine2: 1 photos deduped so far.", output);
			// The count rises from 1 to 2: one file moved in pics, then one deleted in more.
			Assert.Contains ("nslblDedupeStatusLine2: 2 photos deduped so far.", output);
			Assert.Contains ("[label] nslblUsername: 3 photos found in 1 albums. 1 photos deduped.", output);
			string moved = Path.Combine (pics, "DravoTia Dedupe");
			Assert.Single (Names (moved));
			// Exactly one of the two equal files was moved: the names in pics and in the dedupe
			// folder together are still a, b and c, so nothing was lost or copied twice.
			Assert.Equal (new[] { "a.jpg", "b.jpg", "c.jpg" }, Names (pics).Concat (Names (moved)).OrderBy (n => n));
			Assert.Equal (dup, File.ReadAllBytes (Directory.GetFiles (moved) [0]));
			Assert.Equal (new[] { "x.jpg", "y.jpg" }, Names (other));
			Assert.Single (Names (more));
			// In delete mode, one of m1 and m2 is gone and no dedupe folder is made.
			Assert.False (Directory.Exists (Path.Combine (more, "DravoTia Dedupe")));
			// One row for each duplicate handled: the file moved in pics and the file deleted in
			// more.
			Assert.Equal (2, Count (run, "select count(*) from pbmHttpUrlDeduped where deDuped = 1"));
		}

		[Fact]
		public void DedupeOfOnlineAccountsShowsTheCodesMessage ()
		{
			string output = new ProgramRun ().Run (register + "action pbDedupeAccount_Click:\n1\n");
			Assert.Contains ("[alert] Currently we are experiencing issues with Dedupe process for online accounts", output);
		}

		[Fact]
		public void ChosenSourceAccountsAppearOnTheMigrateTabAndUntickedOnesLeaveIt ()
		{
			var run = new ProgramRun ();
			var f1 = Write (run.CloudFile ("facebook", "user1@facebook.test", "Party"), "f1.jpg");
			Write (run.CloudFile ("facebook", "user1@facebook.test", "Videos"), "v1.mp4");
			// Dropbox, OneDrive and Facebook are chosen as sources (3 rows); the window is
			// reopened and OneDrive is unticked (2 rows), then migration starts.
			string output = run.Run (Connect (run) + "click 12.nschkbxFacebook\nwait 30\naction MigrateAction:\n" +
				"action nspbAddAccount_photo_Click:\nshow\nclick nschkbxDropbox\nclick nschkbxSkydrive\nclick nschkbxFacebook\naction nsbtnSave_Click:\nwait\nviews\nshow 13\nshow 14\n" +
				"action nspbAddAccount_photo_Click:\nshow\nclick nschkbxSkydrive\naction nsbtnSave_Click:\nwait\nviews\naction nspbMigrate_Click:\nwait 120\n");
			// Only connected services can be chosen; Google Photos is not connected.
			Assert.Contains ("nschkbxPicasa NSButton \"GooglePhotos\" off disabled", output);
			Assert.Contains ("nslblMigrateStatusLine1: 3 accounts added for migration.", output);
			Assert.Contains ("nslblActualName NSTextField \" (user1@dropbox.test)\"", output);
			Assert.Contains ("nslblActualName NSTextField \" (user1)\"", output);
			// Each row offers the other connected service and My Computer, not its own service.
			Assert.Contains ("nschkbxSkydrive NSButton \"Skydrive\" on", output);
			Assert.Contains ("nschkbxDropbox NSButton \"Dropbox\" off disabled", output);
			Assert.Contains ("nschkbxMycomputer NSButton \"MyComputer\" on", output);
			// Reopened, the window shows all three as chosen; unticking OneDrive removes its row.
			string reopened = output.Substring (output.LastIndexOf ("> action nspbAddAccount_photo_Click:"));
			Assert.Contains ("nschkbxSkydrive NSButton \"Skydrive\" on\n", reopened);
			Assert.Contains ("nschkbxFacebook NSButton \"Facebook\" on\n", reopened);
			Assert.Contains ("nslblMigrateStatusLine1: 2 accounts added for migration.", output);
			// Each chosen source account is stored as an ACCOUNT row whose fullPath names the
			// service.
			Assert.Equal (1, Count (run, "select count(*) from lPathPhoto where FileFolderAccount = 'ACCOUNT' and fullPath = 'Dropbox'"));
			Assert.Equal (0, Count (run, "select count(*) from lPathPhoto where FileFolderAccount = 'ACCOUNT' and fullPath = 'Skydrive'"));
			// The Facebook source lists its video and migrates its photo.
			Assert.Equal (1, Count (run, "select count(*) from pbmHttpUrl where accountType = 'FACEBOOK' and albumName = 'Videos'"));
			// OneDrive is no longer a source but still receives Facebook's photo, under the same
			// album name.
			Assert.Equal (f1, File.ReadAllBytes (run.CloudFile ("onedrive", "user1@onedrive.test", "Party", "f1.jpg")));
		}

		[Fact]
		public void MigrationCopiesEachSourceToEachDestinationAfterAPause ()
		{
			var run = new ProgramRun ();
			string dropbox = run.CloudFile ("dropbox", "user1@dropbox.test", "Trip"), onedrive = run.CloudFile ("onedrive", "user1@onedrive.test", "Holiday");
			var d1 = Write (dropbox, "d1.jpg");
			Write (dropbox, "d2.jpg");
			var o1 = Write (onedrive, "o1.jpg");
			string output = run.Run (Connect (run) + "action MigrateAction:\n" +
				"action nspbAddAccount_photo_Click:\nclick nschkbxDropbox\nclick nschkbxSkydrive\naction nsbtnSave_Click:\nwait\n" +
				"action nspbMigrate_Click:\nexpect Building urls\naction nspbPauseMigrate_Click:\n1\nwait 60\n" +
				"action nspbMigrate_Click:\nexpect REBUILD urls|StatusLine1: 0/\n1\nwait 120\n");
			Assert.Contains ("[alert] Do you want to Pause Migrate?", output);
			// The paused run copies nothing (the URLs it listed before the pause are asked about, and rebuilt);
			// the next one copies each photo to the other service and to My Computer.
			Assert.Single (Regex.Matches (output, "nslblMigrateStatusLine1: 1/\\d+ photos or videos migrated."));
			// Three photos (d1, d2, o1), each copied to two places, the other service and My
			// Computer, give 6.
			Assert.Contains ("nslblMigrateStatusLine1: 6/6 photos or videos migrated.", output);
			Assert.Contains ("nslblMigrateStatus1: 6/500 photos or videos migrated.", output);
			string saved = Path.Combine (run.Home, "Desktop", "DravoTia", "u1@test.example");
			Assert.Equal (d1, File.ReadAllBytes (Path.Combine (saved, "DROPBOX_user1@dropbox.test", "Trip", "d1.jpg")));
			Assert.Equal (o1, File.ReadAllBytes (Path.Combine (saved, "SKYDRIVE_user1@onedrive.test", "Holiday", "o1.jpg")));
			Assert.Equal (d1, File.ReadAllBytes (run.CloudFile ("onedrive", "user1@onedrive.test", "Trip", "d1.jpg")));
			// Both Dropbox photos arrive in OneDrive, and the album holds nothing else.
			Assert.Equal (new[] { "d1.jpg", "d2.jpg" }, Names (run.CloudFile ("onedrive", "user1@onedrive.test", "Trip")));
			Assert.Equal (o1, File.ReadAllBytes (run.CloudFile ("dropbox", "user1@dropbox.test", "Holiday", "o1.jpg")));
			Assert.Equal (6, Count (run, "select count(*) from lUpload where isMigrate = 1 and uploadStatusPassOrFail = 1"));
			Assert.Equal (3, Count (run, "select count(*) from lUpload where uploadedTo = 'MYCOMPUTER'"));
		}

		[Fact]
		public void RebuildingTheUrlsListsTheOneDriveFoldersAgain ()
		{
			var run = new ProgramRun ();
			Write (run.CloudFile ("onedrive", "user1@onedrive.test", "Holiday"), "o1.jpg");
			string output = run.Run (register + "action nsML_pbAddFolder_photo:\n" + Dir (run, "ph") + "\nwait\nclick 12.nschkbxSkydrive\nwait\n" +
				"action nspbAddAccount_photo_Click:\nclick nschkbxSkydrive\naction nsbtnSave_Click:\nwait\n" +
				"action nspbMigrate_Click:\nwait\naction nspbMigrate_Click:\nexpect REBUILD urls\n1\nwait\n");
			// The second start asks before listing again; confirming rebuilds the one URL.
			Assert.Contains ("[alert] 1 photo/video url's found. Do you still want to REBUILD urls?", output);
			// Still one row after the rebuild, so the URL was not listed twice.
			Assert.Equal (1, Count (run, "select count(*) from pbmHttpUrl where accountType = 'SKYDRIVE' and albumName = 'Holiday'"));
			Assert.Equal (1, Count (run, "select count(*) from lUpload where isMigrate = 1"));
		}

		[Fact]
		public void MigrateManQuotesAConnectedSourceAndOpensAnUnpaidCheckout ()
		{
			var run = new ProgramRun ();
			for (int i = 0; i < 3; i++)
				Write (run.CloudFile ("dropbox", "user1@dropbox.test", "Trip"), "d" + i + ".jpg");
			// Dropbox: three photos in Trip and one in Trip/Day2, so 4 photos in 2 albums,
			// counting the subfolder.
			Write (run.CloudFile ("dropbox", "user1@dropbox.test", "Trip", "Day2"), "e.jpg");
			// OneDrive: two folders at the root, one with a subfolder; each is counted once.
			Write (run.CloudFile ("onedrive", "user1@onedrive.test", "Alps"), "a1.jpg");
			Write (run.CloudFile ("onedrive", "user1@onedrive.test", "Alps"), "a2.jpg");
			Write (run.CloudFile ("onedrive", "user1@onedrive.test", "Rome"), "r.jpg");
			Write (run.CloudFile ("onedrive", "user1@onedrive.test", "Rome", "Night"), "n.jpg");
			string output = run.Run (Connect (run) + "action MigrateManAction:\nselect cmbxFrom 9\nselect cmbxTo 4\naction pictureBox2_click:\nwait\nshow\n" +
				"select cmbxFrom 8\nselect cmbxTo 5\naction pictureBox2_click:\nwait\nshow\naction pictureBox3Click:\nwait\nwindows\n");
			// Everything before the second pair is chosen holds the first, OneDrive, quote: Alps,
			// Rome and Rome/Night make 3 albums, with 4 photos.
			string onedrive = output.Substring (0, output.LastIndexOf ("> select cmbxFrom 8"));
			Assert.Contains ("lblTotAlbum NSTextField \"3\"", onedrive);
			Assert.Contains ("lblTotPhoto NSTextField \"4\"", onedrive);
			output = output.Substring (onedrive.Length);
			Assert.Contains ("lblTotAlbum NSTextField \"2\"", output);
			Assert.Contains ("lblTotPhoto NSTextField \"4\"", output);
			// 4 photos of 3 MB at 2.5 per GB round up to 1, plus the setup fee of 19 for fewer than 5000 items.
			Assert.Contains ("lblGrossTot NSTextField \"20\"", output);
			// The checkout page is loaded into the web view, whose "[web]" line logs the address
			// without its query.
			Assert.Contains ("[web] https://www.paypal.com/us/cgi-bin/webscr", output);
			Assert.Contains ("(migrateManCheckoutController)", output);
			// Exactly one task file is written, and its name is the invoice id.
			var task = Directory.GetFiles (run.CloudFile ("company", "migrateman-tasks")).Single ();
			string json = File.ReadAllText (task);
			Assert.Contains ("\"service_from\": \"DROPBOX\"", json);
			Assert.Contains ("\"service_to\": \"SKYDRIVE\"", json);
			Assert.Contains ("\"total\": \"20\"", json);
			Assert.Contains ("\"status\": \"awaiting payment\"", json);
			// The server log ties the checkout request to the task through that invoice id and the
			// same total of 20.
			Assert.Contains ("invoice=" + Path.GetFileNameWithoutExtension (task) + "&amount=20", File.ReadAllText (run.CloudFile ("server.log")));
		}

		[Fact]
		public void MigrateManRefusesAMissingChoiceAndAnUnconnectedSource ()
		{
			string output = new ProgramRun ().Run (register + "action MigrateManAction:\naction pictureBox2_click:\nexpect Kindly select\n1\nwait\n" +
				"select cmbxFrom 1\nselect cmbxTo 4\naction pictureBox2_click:\nexpect connected your\n1\nwait\nshow\n");
			Assert.Contains ("[alert] Kindly select both MIGRATE FROM and MIGRATE TO and then press SUBMIT. Thanks.", output);
			Assert.Contains ("[alert] You haven't connected your FLICKR account. Kindly go to ACCOUNT tab and connect it from there.", output);
			// After a refused submit, no quote is shown and the photo total stays empty.
			Assert.Contains ("boxQuote NSBox hidden", output);
			Assert.Contains ("lblTotPhoto NSTextField \"\"", output);
		}
	}
}
