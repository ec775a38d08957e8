/*
 * End-to-end tests that drive the program through ProgramRun with a newline-separated command
 * script and then check three things: the echoed output, where each command appears as "> command"
 * followed by what it printed; the user's accounts JSON under the cloud folder; and the SQLite
 * database in the run's home folder. Code plants a sign-in code as a token file, After slices one
 * command's output, and Accounts and Stored read back the linked accounts. The first test's second
 * Run logs in to the account its first Run registered, so both runs share the same home and cloud
 * folders.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DravoTia.Tests
{
	// Linked cloud accounts: Flickr, Google Photos, SmugMug, OneDrive, Dropbox, Box, Google Drive.
	public class CloudAccountTests
	{
		const string register = "type nstxtbxRegisterEmail c@x.test\ntype nstxtbxRegisterPwd secret1\ntype nstxtbxRegisterConfPwd secret1\naction nsUi_pbRegister:\nwait\nfocus 1\n";

		// A code as the service's sign-in page shows it for the user to paste (it names the account).
		static string Code (ProgramRun run, string service, string account)
		{
			// Format "N" gives 32 hex digits with no hyphens or spaces, so the code fits as one
			// word on a "type" command line.
			string code = Guid.NewGuid ().ToString ("N");
			Directory.CreateDirectory (run.CloudFile ("tokens"));
			File.WriteAllLines (run.CloudFile ("tokens", code), new[] { service, account });
			return code;
		}

		// What the last (or first) "> command" printed, up to the next command.
		static string After (string output, string command, bool last = true)
		{
			// Skips "> ", the command and its newline, which is command.Length + 3 characters; for
			// "show 12" that is 10 characters past the match.
			string rest = output.Substring ((last ? output.LastIndexOf ("> " + command + "\n") : output.IndexOf ("> " + command + "\n")) + command.Length + 3);
			// Appending "\n> " guarantees a match, so the output of the script's final command
			// runs to the end of the text.
			return rest.Substring (0, (rest + "\n> ").IndexOf ("\n> "));
		}

		static JArray Accounts (ProgramRun run) => (JArray)JObject.Parse (File.ReadAllText (run.CloudFile ("company", "users", "c@x.test.json"))) ["accounts"];

		/// <summary>
		/// Each entry is "TYPE user_id", sorted so the comparison doesn't depend on the order the
		/// accounts were linked.
		/// </summary>
		static string[] Stored (ProgramRun run) => Accounts (run).Select (a => a ["account_type"] + " " + a ["user_id"]).OrderBy (s => s).ToArray ();

		[Fact]
		public void FolderRowCheckboxSignsInToEachServiceAndAccountTabShowsALostConnection ()
		{
			var run = new ProgramRun ();
			string pics = Directory.CreateDirectory (Path.Combine (run.Home, "pics")).FullName;
			File.WriteAllText (Path.Combine (pics, "a.jpg"), "x");
			// Flickr is first opened and closed without signing in. Dropbox takes its code from
			// output: the group captured by expect is typed back as $1. SmugMug, OneDrive and Box
			// need no typed code, only two waits.
			string output = run.Run (register + "action Phototab:\naction nsML_pbAddFolder_photo:\n" + pics + "\nwait\n"
				+ "click 12.nschkbxFlickr\nclose\nwait\nshow 12\n"
				+ "click 12.nschkbxFlickr\naction btnConnectFlickr:\ntype txbCode " + Code (run, "flickr", "f@flickr.test") + "\naction btnCompleteAuth:\nwait\n"
				+ "click 12.nschkbxPicasa\ntype textBoxCode " + Code (run, "picasa", "p@gmail.test") + "\naction btnComplete_Click:\nwait\n"
				+ "click 12.nschkbxSmugmug\nwait\nwait\nclick 12.nschkbxSkydrive\nwait\nwait\n"
				+ "click 12.nschkbxDropbox\nexpect Enter this code into the app: (\\w+)\ntype txtCode $1\naction btnDone_Click:\nwait\n"
				+ "click 12.nschkbxBox\nwait\nwait\n"
				+ "click 12.nschkbxGoogleDrive\ntype googledrivecode " + Code (run, "googledrive", "g@gmail.test") + "\naction CompleteGoogleDriveAuth:\nwait\nshow 12");
			// Reads the first "show 12", taken after the Flickr window was closed unused, so the
			// box must still be off.
			Assert.Contains ("nschkbxFlickr NSButton \"Flickr\" off", After (output, "show 12", false));
			foreach (string box in new[] { "Flickr\" on", "GooglePhotos\" on", "Smugmug\" on", "Skydrive\" on", "Dropbox\" on", "Box\" on", "GoogleDrive\" on" })
				Assert.Contains (box, After (output, "show 12"));
			// Services signed in without a planted code are stored as user1@<service>.test; Picasa
			// is stored as GOOGLEPHOTOS and OneDrive as SKYDRIVE.
			Assert.Equal (new[] { "BOX user1@box.test", "DROPBOX user1@dropbox.test", "FLICKR f@flickr.test", "GOOGLEDRIVE g@gmail.test",
				"GOOGLEPHOTOS p@gmail.test", "SKYDRIVE user1@onedrive.test", "SMUGMUG user1@smugmug.test" }, Stored (run));
			using (var db = new SqliteConnection ("Data Source=" + Path.Combine (run.Home, "dravotiaDb.sqlite"))) {
				db.Open ();
				var cmd = new SqliteCommand ("select count(*) from lMigrate where pbmEmail = 'c@x.test'", db);
				// Seven migrate rows for the user, one for each of the seven linked services.
				Assert.Equal (7L, (long)cmd.ExecuteScalar ());
				// In SQLite, || joins strings, so two flags of 1 read as "11"; ExecuteScalar reads
				// only the first row, which is the one folder added above.
				cmd = new SqliteCommand ("select uploadInSmugmug || uploadInDropbox from lPathPhoto", db);
				Assert.Equal ("11", cmd.ExecuteScalar ().ToString ());
			}

			File.Delete (run.CloudFile ("tokens", (string)Accounts (run).First (a => (string)a ["account_type"] == "DROPBOX") ["auth_token"]));
			output = run.Run ("wait\ntype nstxtbxEmail c@x.test\ntype nstxtbxPwd secret1\naction nsUi_pbLoginAction:\nwait\n1\nwait\nfocus 1\nshow 3\nshow 1\nshow 4");
			Assert.Contains ("DROPBOX Connection lost, Disconnect and connect again.", output);
			Assert.DoesNotContain ("FLICKR Connection lost", output);
			// View 3 shows the lost connection, while views 1 and 4 still show a working account.
			Assert.Contains ("nslblStatus NSTextField \"Connection lost.Connect again.\"", After (output, "show 3"));
			Assert.Contains ("nslblStatus NSTextField \"Connected\"", After (output, "show 1"));
			Assert.Contains ("nslblUsername NSTextField \"user1\"", After (output, "show 4"));
		}

		[Fact]
		public void AccountTabWindowSignsInEachServiceAndShowsStorageStats ()
		{
			var run = new ProgramRun ();
			string[] drives = { "dropbox", "onedrive", "googledrive", "box" };
			// File sizes grow by 1 KB per service: Dropbox 1 KB, OneDrive 2 KB, Google Drive 3 KB,
			// Box 4 KB. The stats checked at the end rely on this to show that rows 3 to 6 read
			// their own service.
			for (int i = 0; i < drives.Length; i++)
				File.WriteAllBytes (Path.Combine (Directory.CreateDirectory (run.CloudFile (drives [i], "user1@" + drives [i] + ".test", "Pics")).FullName, "a.jpg"), new byte [1024 * (i + 1)]);
			// Opens the sign-in window for the given account-tab row, then presses that window's
			// add button.
			string open (int row) => "action " + row + ".nspbAddNewAct_Click_1:\naction nspbAddNewAct_Click:\n";
			string output = run.Run (register
				+ open (1) + "action btnConnectFlickr:\ntype txbCode " + Code (run, "flickr", "f@flickr.test") + "\naction btnCompleteAuth:\nwait\nshow 1\nclose\n"
				+ open (2) + "wait\nwait\nshow 1\nclose\n"
				+ open (3) + "expect Enter this code into the app: (\\w+)\naction btnDone_Click:\n1\ntype txtCode $1\naction btnDone_Click:\nwait\nshow 1\nclose\n"
				+ open (4) + "wait\nwait\nshow 1\nclose\n" + open (5) + "type googledrivecode " + Code (run, "googledrive", "user1@googledrive.test")
				+ "\naction CompleteGoogleDriveAuth:\nwait\nclose\n" + open (6) + "wait\nwait\nclose\n"
				+ open (7) + "type textBoxCode " + Code (run, "picasa", "p@gmail.test") + "\naction btnComplete_Click:\nwait\nclose\n"
				+ "action 3.nspbStat_Click:\nwait\naction 4.nspbStat_Click:\nwait\naction 5.nspbStat_Click:\nwait\naction 6.nspbStat_Click:\nwait\nshow 7");
			Assert.Contains ("Please enter verification code and complete authorization.", output);
			// Element 0 is the text before the first "show 1", so shown[1], [2] and [3] are the
			// first three "show 1" outputs (rows 1, 2 and 3), each cut at the next command.
			var shown = output.Split (new[] { "> show 1\n" }, StringSplitOptions.None).Select (t => t.Split (new[] { "\n> " }, StringSplitOptions.None) [0]).ToArray ();
			Assert.Contains ("nslblActStatus NSTextField \"Connected\"", shown [1]);
			Assert.Contains ("nslblActUser NSTextField \"user1\"", shown [2]);
			Assert.Contains ("nslblActUser NSTextField \"user1@dropbox.test\"", shown [3]);
			// Row 4's label is looked for anywhere after the OneDrive window's log line rather
			// than in shown[4].
			Assert.Contains ("nslblActUser NSTextField \"user1\"", output.Substring (output.IndexOf ("[window] (cwcSkydriveController)")));
			Assert.Equal (new[] { "BOX user1@box.test", "DROPBOX user1@dropbox.test", "FLICKR f@flickr.test", "GOOGLEDRIVE user1@googledrive.test",
				"GOOGLEPHOTOS p@gmail.test", "SKYDRIVE user1@onedrive.test", "SMUGMUG user1@smugmug.test" }, Stored (run));
			Assert.Contains ("nslblStatus NSTextField \"Connected\"", After (output, "show 7"));
			// Everything printed between that row's stats action and the next action or show.
			string stats (int row) => output.Split (new[] { "> action " + row + ".nspbStat_Click:" }, StringSplitOptions.None) [1].Split (new[] { "> action", "> show" }, StringSplitOptions.None) [0];
			// Row 3 reports the 1 KB Dropbox file together with the quota.
			Assert.Contains ("[label] tmpnslblNormalUse: 1.000 KB\n[label] tmpnslblQuota: 2.000 GB", stats (3));
			Assert.Contains ("[label] tmpnslblUsed: 2.000 KB", stats (4));
			Assert.Contains ("[label] tmpnslblNormalUse: 3.000 KB", stats (5));
			Assert.Contains ("[label] tmpnslblUsed: 4.000 KB", stats (6));
		}
	}
}
