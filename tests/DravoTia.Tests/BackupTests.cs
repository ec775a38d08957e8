// Backing up photo and video folders: each job driven from the start command as a user does, logged in as a
// free user whose cloud accounts were connected earlier (linked on the company service, tokens in the cloud folder).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DravoTia.Tests
{
	/// <summary>
	/// Each test makes a fresh ProgramRun, so HOME, the SQLite database and the cloud folder start
	/// empty; the helpers below write files into that run before the program is started.
	/// </summary>
	public class BackupTests
	{
		/// <summary>
		/// The login script types this address, and the user file under company/users is named
		/// after it, so both must stay the same.
		/// </summary>
		const string Email = "u1@b.test";
		/// <summary>
		/// Each entry is "TYPE:folder": Login stores the left part as account_type and uses the
		/// right part as the folder name under the cloud folder, e.g. GOOGLEPHOTOS is kept under
		/// picasa. The upload test ticks all eight, so adding an entry changes its expected counts.
		/// </summary>
		static readonly string[] services = { "AMAZON:s3", "PCLOUD:pcloud", "BOX:box", "DROPBOX:dropbox", "GOOGLEDRIVE:googledrive",
			"GOOGLEPHOTOS:picasa", "SKYDRIVE:onedrive", "SMUGMUG:smugmug" };

		// Links the accounts ("TYPE:folder") to a new free user and returns the login lines; each account's folder is
		// <folder>/<account>, an S3 account's is s3/<access key id>.
		static string Login (ProgramRun run, params string[] accounts)
		{
			// Collects one linked-account object per entry; with no accounts the user is saved
			// with an empty accounts array.
			var linked = new JArray ();
			foreach (var a in accounts) {
				string[] f = a.Split (':');
				string token = Guid.NewGuid ().ToString ("N"), account = "user1@" + f [1] + ".test";
				// For S3 the token and account are the same key: "AKIA" plus the first 12 GUID
				// characters upper-cased, 16 characters in all, so the token file name and the
				// account folder match.
				if (f [1] == "s3")
					account = token = "AKIA" + token.Substring (0, 12).ToUpper ();
				Directory.CreateDirectory (run.CloudFile ("tokens"));
				// The token file holds the service folder and the account on separate lines, so a
				// token leads to its account folder.
				File.WriteAllText (run.CloudFile ("tokens", token), f [1] + "\n" + account + "\n");
				// The account folder is created empty, which is where later tests look for
				// uploaded files through Account.
				Directory.CreateDirectory (run.CloudFile (f [1], account));
				linked.Add (new JObject { ["email"] = Email, ["account_type"] = f [0], ["user_id"] = account, ["user_name"] = account,
					["auth_token"] = token, ["auth_secret_ticket_refresh"] = token, ["auth_authorization_code"] = "", ["auth_subdomain"] = "",
					["auth_user_home_url"] = "", ["default_act_new"] = "1", ["device_type"] = "mac" });
			}
			// Free-plan limits of 500 photos and 50 videos with nothing used; the upload tests
			// expect "14/500" and "3/50", and the quota test sets photo_used to 500 to reach the
			// limit.
			var quota = new JObject { ["photo_max"] = 500, ["video_max"] = 50, ["photo_max_monthly"] = 500, ["video_max_monthly"] = 50,
				["migrate_max"] = 500, ["migrate_max_monthly"] = 500, ["dedupe_max"] = 500, ["dedupe_max_monthly"] = 500, ["multi_act_max"] = 2,
				["photo_used"] = 0, ["video_used"] = 0, ["migrate_used"] = 0, ["dedupe_used"] = 0 };
			// Lower-case hex SHA-256 of the same password the login script types, two digits per
			// byte, 64 characters.
			string hash = string.Concat (SHA256.Create ().ComputeHash (Encoding.UTF8.GetBytes ("secret12")).Select (b => b.ToString ("x2")));
			Directory.CreateDirectory (run.CloudFile ("company", "users"));
			// Writing the user file again replaces any earlier one, so a second Login on the same
			// run resets the quota and the linked accounts.
			File.WriteAllText (run.CloudFile ("company", "users", Email + ".json"), new JObject { ["id"] = 1, ["email"] = Email, ["password_sha256"] = hash,
				["user_hash"] = "h" + Guid.NewGuid ().ToString ("N"), ["pbm_source"] = "", ["pbm_platform"] = "", ["installed_version"] = "",
				["created_at"] = "2024-01-01 00:00:00", ["updated_at"] = "2024-01-01 00:00:00", ["last_login"] = "", ["quota"] = quota, ["accounts"] = linked }.ToString ());
			// The script ends with a newline so callers can append further commands directly.
			return "type nstxtbxEmail " + Email + "\ntype nstxtbxPwd secret12\naction nsUi_pbLoginAction:\nwait 60\nfocus 1\n";
		}

		// photos/a.jpg and b.jpg, photos/sub/c.jpg (JPEGs with an EXIF DateTimeOriginal) and videos/clip.mp4 under HOME/media.
		static string Media (ProgramRun run)
		{
			// Everything goes under the run's HOME, so Home's deletion or reuse carries the media
			// with it.
			string media = Path.Combine (run.Home, "media");
			Directory.CreateDirectory (Path.Combine (media, "photos", "sub"));
			Directory.CreateDirectory (Path.Combine (media, "videos"));
			File.WriteAllBytes (Path.Combine (media, "photos", "a.jpg"), Jpeg (Color.Red, "2019:05:04 10:11:12"));
			File.WriteAllBytes (Path.Combine (media, "photos", "b.jpg"), Jpeg (Color.Green, "2018:01:02 03:04:05"));
			File.WriteAllBytes (Path.Combine (media, "photos", "sub", "c.jpg"), Jpeg (Color.Blue, "2017:07:07 07:07:07"));
			// A 24-byte (0x18) ftyp box: size, "ftyp", major brand, minor version and two
			// compatible brands, 4+4+4+4+8 bytes.
			var mp4 = new List<byte> (new byte[] { 0, 0, 0, 0x18 });
			mp4.AddRange (Encoding.ASCII.GetBytes ("ftypmp42\0\0\0\0mp42isom"));
			// 4000 filler bytes of i*7 truncated to a byte, so the clip is not all zeros.
			mp4.AddRange (new byte[4000].Select ((b, i) => (byte)(i * 7)));
			File.WriteAllBytes (Path.Combine (media, "videos", "clip.mp4"), mp4.ToArray ());
			return media;
		}

		/// <summary>
		/// Draws an 8x8 bitmap in one colour and saves it as JPEG; distinct colours keep the
		/// photos' contents apart.
		/// </summary>
		static byte[] Jpeg (Color color, string date)
		{
			var ms = new MemoryStream ();
			using (var bmp = new Bitmap (8, 8)) {
				using (var g = Graphics.FromImage (bmp))
					g.Clear (color);
				bmp.Save (ms, ImageFormat.Jpeg);
			}
			// APP1 Exif: little-endian TIFF, IFD0 pointing at an Exif IFD holding DateTimeOriginal (0x9003, ASCII[20]).
			var tiff = new List<byte> { 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x69, 0x87, 4, 0, 1, 0, 0, 0, 26, 0, 0, 0, 0, 0, 0, 0,
				1, 0, 0x03, 0x90, 2, 0, 20, 0, 0, 0, 44, 0, 0, 0, 0, 0, 0, 0 };
			// The date string must be 19 characters ("yyyy:MM:dd HH:mm:ss") so that with its NUL
			// it fills the 20 bytes the IFD entry declares.
			tiff.AddRange (Encoding.ASCII.GetBytes (date + "\0"));
			// The segment length counts its own two bytes, the six-byte "Exif\0\0" header and the
			// TIFF data; only the low byte is written, so the total must stay below 256: 8 + 42 +
			// 20 = 70 here.
			var app1 = new List<byte> { 0xFF, 0xE1, 0, (byte)(8 + tiff.Count) };
			app1.AddRange (Encoding.ASCII.GetBytes ("Exif\0\0"));
			app1.AddRange (tiff);
			byte[] jpg = ms.ToArray ();
			// The APP1 segment is spliced in right after the two-byte start-of-image marker, ahead
			// of everything the encoder wrote.
			return jpg.Take (2).Concat (app1).Concat (jpg.Skip (2)).ToArray ();
		}

		/// <summary>
		/// Reads the program's own database in the run's HOME, so it reflects only what the program
		/// stored during earlier Run calls on the same run.
		/// </summary>
		static string Sql (ProgramRun run, string query)
		{
			using (var c = new SqliteConnection ("Data Source=" + Path.Combine (run.Home, "dravotiaDb.sqlite"))) {
				c.Open ();
				using (var cmd = new SqliteCommand (query, c))
					return Convert.ToString (cmd.ExecuteScalar ());
			}
		}

		/// <summary>
		/// Reads the quota back from the user file that Login wrote; the upload tests expect
		/// photo_used and video_used to have risen after a run.
		/// </summary>
		static JObject Quota (ProgramRun run) => (JObject)JObject.Parse (File.ReadAllText (run.CloudFile ("company", "users", Email + ".json"))) ["quota"];

		// The account folders of one service, e.g. Cloud/s3/AKIA.../
		static string Account (ProgramRun run, string service) => Directory.GetDirectories (run.CloudFile (service)).Single ();

		[Fact]
		public void AddingPhotoAndVideoFoldersTicksTheConnectedDefaultServices ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string output = run.Run (Login (run, "AMAZON:s3", "PCLOUD:pcloud") + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action nspbAddFolder_video_Click:\n" + media + "/videos\nwait 30\nviews\nshow 12\nshow 13\n");
			// Checked against the views listing printed after both folders were added.
			Assert.Contains ("4 photos [", output);
			Assert.Contains ("2 videos [", output);
			Assert.Contains ("chkbxAmazon NSButton \"Amazon\" on", output);
			Assert.Contains ("chkbxpcloud NSButton \"Pcloud\" on", output);
			Assert.Contains ("nschkbxBox NSButton \"Box\" off", output);
			// The photo folder row: Amazon and pCloud ticked, Box not, photoOrVideo 1 and one
			// visibility row.
			Assert.Equal ("1|1|0|1|1", Sql (run, "select uploadInAmazon||'|'||uploadInPcloud||'|'||uploadInBox||'|'||photoOrVideo||'|'||(select count(*) from lVisibility v where v.lPathPhotoId = p.lPathPhotoId) from lPathPhoto p where fullPath = '" + media + "/photos'"));
			// The video folder row has photoOrVideo 0, which separates it from the photo row.
			Assert.Equal ("1|1|0", Sql (run, "select uploadInAmazon||'|'||uploadInPcloud||'|'||photoOrVideo from lPathPhoto where fullPath = '" + media + "/videos'"));
		}

		[Fact]
		public void AFreeUserIsOfferedTheUpgradeForThePhotosLibrary ()
		{
			var run = new ProgramRun ();
			string output = run.Run (Login (run) + "action AssociatePhotoLibrary:\n2\naction btnAddIPhotoPath:\n2\naction AssociatePhotosVideo:\n2\n");
			// Splitting on the prompt gives one more piece than there are prompts, so three
			// prompts mean one for each of the three actions, each answered with 2.
			Assert.Equal (3, output.Split (new[] { "This is Elite Plan feature. Would you like to Upgrade?" }, StringSplitOptions.None).Length - 1);
			Assert.DoesNotContain ("[open panel]", output);
			// Declining the upgrade must leave the folder table empty.
			Assert.Equal ("0", Sql (run, "select count(*) from lPathPhoto"));
		}

		[Fact]
		public void DestinationsArePickedPerRowWithTheServiceRules ()
		{
			var run = new ProgramRun ();
			string media = Media (run), big = Path.Combine (media, "big");
			Directory.CreateDirectory (big);
			byte[] jpg = Jpeg (Color.Gray, "2020:01:01 00:00:00");
			// i runs from 0 to 1000 inclusive, 1001 photos, one over the Facebook album limit
			// checked below.
			for (int i = 0; i <= 1000; i++)
				File.WriteAllBytes (Path.Combine (big, i + ".jpg"), jpg);
			// Amazon checks the names of the folders above the chosen one: letters only here, and "dravotia-test-<id>" above media.
			string letters = Path.Combine (Path.GetTempPath (), "z" + new string (Guid.NewGuid ().ToString ("N").Select (c => (char)('a' + c % 26)).ToArray ()));
			string summer = Directory.CreateDirectory (Path.Combine (letters, "Summer")).FullName;
			File.WriteAllBytes (Path.Combine (summer, "s.jpg"), jpg);
			// Facebook is linked here so the photos row can be checked with it ticked; the later
			// assertions expect the Amazon refusal exactly once across both Amazon clicks.
			string output = run.Run (Login (run, "AMAZON:s3", "PCLOUD:pcloud", "FACEBOOK:facebook") + "action nsML_pbAddFolder_photo:\n" + summer + "\nwait 30\n"
				+ "click 12.chkbxAmazon\nclick 12.chkbxAmazon\nwait 10\naction nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\nshow 12\n"
				+ "click 12.chkbxpcloud\nwait 10\nclick 12.chkbxAmazon\n1\nwait 10\n"
				+ "action nsML_pbAddFolder_photo:\n" + big + "\nwait 60\nclick 12.nschkbxFacebook\n1\nwait 10\n");
			// Removed before the assertions, so a failing one does not leave the folder in the
			// temp directory.
			Directory.Delete (letters, true);
			// Columns come out in pCloud, Amazon, Facebook order, unlike the other queries in this
			// class.
			string row (string path) => Sql (run, "select uploadInPcloud||'|'||uploadInAmazon||'|'||uploadInFacebook from lPathPhoto where fullPath = '" + path + "'");
			Assert.Equal ("1|1|1", row (summer));
			Assert.Single (System.Text.RegularExpressions.Regex.Matches (output, "Can't add this folder for Amazon upload."));
			// Cuts the output to what the "show 12" command printed: from its echoed "> show 12"
			// to the next "\n> " prompt.
			Assert.Contains ("nschkbxFacebook NSButton \"Facebook\" on", output.Substring (output.IndexOf ("> show 12")).Split (new[] { "\n> " }, StringSplitOptions.None) [0]);
			Assert.Equal ("0|0|1", row (media + "/photos"));
			Assert.Contains ("Can't add folder [" + big + "] for Facebook upload. Facebook only allows 1000 photos per album.", output);
			// The big folder keeps pCloud and Amazon but is refused for Facebook, since its 1001
			// photos exceed the limit.
			Assert.Equal ("1|1|0", row (big));
		}

		[Fact]
		public void FolderRowsTakeSubfoldersBackUpAgainAndGoAway ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string output = run.Run (Login (run, "AMAZON:s3") + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action 12.nspbSubfolder_click:\n1\nwait 30\naction NSpbUpload_click:\nwait 120\n"
				+ "action 12.pbBackupAgain_Click:\n1\nwait 10\naction NSpbUpload_click:\nwait 120\naction 12.fldrTextClick:\n"
				+ "action 12.nspbRemoveFolder:\n1\nwait 30\nviews\n");
			// With the subfolder included, a, b and sub/c make three photos.
			Assert.Contains ("3 photos [", output);
			Assert.True (File.Exists (Path.Combine (Account (run, "s3"), "sub", "c.jpg")));
			// Three photos uploaded to the one S3 account in each of the two runs give 6
			// successful uploads.
			Assert.Equal ("6", Sql (run, "select count(*) from lUpload where uploadStatusPassOrFail = '1'"));
			Assert.Contains ("Do you want to remove this folder <photos> ?", output);
			// Removing the folder deletes its row and its visibility row.
			Assert.Equal ("0|0", Sql (run, "select (select count(*) from lPathPhoto)||'|'||(select count(*) from lVisibility)"));
			// Only the last views listing counts, since earlier ones still show the folder row.
			Assert.DoesNotContain ("TempOneNSfolderUcController", output.Substring (output.LastIndexOf ("> views")));
		}

		[Fact]
		public void AFreeUserIsOfferedTheUpgradeForFolderVisibilityAndAnEliteUserKeepsTheFlickrPrivacy ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string output = run.Run (Login (run, "AMAZON:s3") + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action 12.pbmVisibilityAction:\nclick rbSmugMugAlbumIsPublic\naction btnSave_Click:\n2\nwindows\n");
			Assert.Contains ("[window] (PbmVisibilityWindowController)", output);
			Assert.Contains ("This is Elite Plan feature. Would you like to Upgrade?", output);
			// Declining the upgrade keeps SmugMug unchanged: not public, protected.
			Assert.Equal ("0|1", Sql (run, "select smugmugAlbumIsPublic||'|'||smugmugAlbumIsProtected from lVisibility"));
			// A file under company/paid makes the second run's user an Elite user.
			Directory.CreateDirectory (run.CloudFile ("company", "paid"));
			File.WriteAllText (run.CloudFile ("company", "paid", Email + ".json"), "{}");
			// The second run uses the same HOME, so the folder row from the first run is still
			// there and is not added again.
			output = run.Run (Login (run, "AMAZON:s3") + "action 12.pbmVisibilityAction:\nclick aleevery\nclick phAF\naction btnSave_Click:\naction 12.pbmVisibilityAction:\nshow\n");
			// After ticking aleevery and phAF and saving, the six Flickr columns read 1|0|0|0|1|0.
			Assert.Equal ("1|0|0|0|1|0", Sql (run, "select flickrAlbumIsPublic||'|'||flickrAlbumIsFriend||'|'||flickrAlbumIsFamily||'|'||flickrPhotoIsPublic||'|'||flickrPhotoIsFriend||'|'||flickrPhotoIsFamily from lVisibility"));
			// Reopening the window shows both choices still ticked, read back from storage.
			Assert.Contains ("  aleevery NSButton \"\" on\n", output);
			Assert.Contains ("  phAF NSButton \"\" on\n", output);
		}

		[Fact]
		public void TheGooglePhotosAlbumChooserShowsItsRows ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string output = run.Run (Login (run, "GOOGLEPHOTOS:picasa") + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action 12.chooseGPClick:\nviews\naction doneClick:\n1\naction refreshImageClick:\n1\n");
			Assert.Contains ("[window] (chooseGPalbumsController)", output);
			// Counts output lines naming the album row controller, which must be exactly 15.
			Assert.Equal (15, output.Split ('\n').Count (l => l.Contains ("ucGooglePhotosAlbumsController")));
			Assert.Contains ("[alert] Done", output);
			Assert.Contains ("[alert] Ref", output);
		}

		[Fact]
		public void PhotosGoToEveryTickedDestinationOnceAndPauseStopsARun ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string login = Login (run, services);
			// A .refuse file naming jpg makes that account's uploads of JPEG files fail, here for
			// pCloud.
			File.WriteAllText (Path.Combine (Account (run, "pcloud"), ".refuse"), "jpg");
			string output = run.Run (login + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action NSpbUpload_click:\naction nspbPause_click:\n1\nwait 60\n#paused\naction NSpbUpload_click:\nwait 120\n#first\naction NSpbUpload_click:\nwait 120\n");
			// part[0] holds the paused start, part[1] the first full run, part[2] the second run.
			string[] part = output.Split (new[] { "#paused", "#first" }, StringSplitOptions.None);
			Assert.Contains ("Do you want to Pause Photo Upload ?", part [0]);
			// Pausing straight after starting must stop the run before any upload begins.
			Assert.DoesNotContain ("UPLOADDING start", part [0]);
			// Only photos and sub are added without subfolders, so a.jpg and b.jpg go to each of
			// the seven services other than pCloud.
			foreach (var s in services.Select (s => s.Split (':') [1]).Where (s => s != "pcloud"))
				foreach (var f in new[] { "a.jpg", "b.jpg" })
					Assert.True (File.Exists (Path.Combine (Account (run, s), "photos", f)), s + " " + f);
			Assert.False (Directory.Exists (Path.Combine (Account (run, "pcloud"), "photos", "a.jpg")));
			// 7 services × 2 photos = 14 successful uploads, counted against the 500 photo limit.
			Assert.Contains ("14/500 photos backed up.", part [1]);
			Assert.Equal ("14", Sql (run, "select count(*) from lUpload where uploadStatusPassOrFail = '1'"));
			// One checksum row per successful upload, so failed pCloud attempts add none.
			Assert.Equal ("14", Sql (run, "select count(*) from pic_pbmTUploadedChecksum"));
			Assert.Equal ("0", Sql (run, "select count(*) from lUpload where uploadStatusPassOrFail = '0' and uploadedTo <> 'PCLOUD'"));
			Assert.NotEqual ("0", Sql (run, "select count(*) from lUpload where uploadStatusPassOrFail = '0' and uploadedTo = 'PCLOUD'"));
			Assert.Equal (14, (int)Quota (run) ["photo_used"]);
			// The second run must not upload to Amazon again, since its photos are already backed
			// up.
			Assert.DoesNotContain ("to amazon", part [2]);
		}

		[Fact]
		public void AFolderNamedWithAnAmpersandReachesPcloudAndARefusedBoxUploadStaysFailed ()
		{
			var run = new ProgramRun ();
			string folder = Path.Combine (run.Home, "Tom & Jerry");
			Directory.CreateDirectory (folder);
			File.WriteAllBytes (Path.Combine (folder, "a.jpg"), Jpeg (Color.Red, "2019:05:04 10:11:12"));
			string login = Login (run, "PCLOUD:pcloud", "BOX:box");
			// Box refuses JPEG files here, while pCloud accepts them.
			File.WriteAllText (Path.Combine (Account (run, "box"), ".refuse"), "jpg");
			run.Run (login + "action nsML_pbAddFolder_photo:\n" + folder + "\nwait 30\naction NSpbUpload_click:\nwait 120\n");
			// The folder name with a space and an ampersand must arrive unchanged as the pCloud
			// folder name.
			Assert.True (File.Exists (Path.Combine (Account (run, "pcloud"), "Tom & Jerry", "a.jpg")));
			// The highest status among Box rows is 0, so the refused upload stays failed and is
			// not marked passed.
			Assert.Equal ("0", Sql (run, "select max(uploadStatusPassOrFail) from lUpload where uploadedTo = 'BOX'"));
		}

		[Fact]
		public void VideosGoToEveryTickedDestinationOnceAndPauseStopsARun ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string output = run.Run (Login (run, "AMAZON:s3", "PCLOUD:pcloud", "DROPBOX:dropbox") + "action nspbAddFolder_video_Click:\n" + media + "/videos\nwait 30\n"
				+ "action nspbUploadVideo_Click:\naction nspbPauseVideo_Click:\n1\nwait 60\n#paused\naction nspbUploadVideo_Click:\nwait 120\n#first\naction nspbUploadVideo_Click:\nwait 120\n");
			string[] part = output.Split (new[] { "#paused", "#first" }, StringSplitOptions.None);
			Assert.DoesNotContain ("clip.mp4 to", part [0]);
			foreach (var s in new[] { "s3", "pcloud", "dropbox" })
				Assert.True (File.Exists (Path.Combine (Account (run, s), "videos", "clip.mp4")), s);
			// One clip to three services gives 3 of the 50 allowed videos.
			Assert.Contains ("3/50 videos backed up.", part [1]);
			Assert.Equal ("3", Sql (run, "select count(*) from lUpload where uploadStatusPassOrFail = '1' and photoOrVideo = '0'"));
			Assert.Equal (3, (int)Quota (run) ["video_used"]);
			Assert.DoesNotContain ("clip.mp4 to", part [2]);
		}

		[Fact]
		public void TheTimerStartsABackupByItself ()
		{
			const string faketime = "/usr/lib/x86_64-linux-gnu/faketime/libfaketime.so.1";
			// The libfaketime library must be installed at this path for the clock to run fast.
			Assert.True (File.Exists (faketime), "faketime is needed to let 30 minutes pass");
			var run = new ProgramRun ();
			string media = Media (run), login = Login (run, "AMAZON:s3");
			// A first start makes the certificates at the real time; made under the faster clock they could begin after the login.
			run.Run ("");
			// Env is applied to every later Run on this object, so only runs after the first start
			// get the fast clock.
			run.Env ["LD_PRELOAD"] = faketime;
			// libfaketime reads "+0 x30" as no offset with the clock running 30 times faster, so
			// 60 real seconds pass as 30 minutes.
			run.Env ["FAKETIME"] = "+0 x30";
			// "expect" holds back the final wait until the timer's message appears in the output.
			string output = run.Run (login + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\n"
				+ "action nspbAddFolder_video_Click:\n" + media + "/videos\nwait 30\nexpect tmrUpload_Elapsed fired\nwait 60\n");
			Assert.Contains ("tmrUpload_Elapsed fired", output);
			// The timer's run uploads both kinds of media from their folders without an upload
			// click.
			foreach (var f in new[] { "photos/a.jpg", "photos/b.jpg", "videos/clip.mp4" })
				Assert.True (File.Exists (Path.Combine (Account (run, "s3"), f)), f);
		}

		[Fact]
		public void TheSaveFolderChangesOnlyToAnExistingNonRootFolder ()
		{
			var run = new ProgramRun ();
			string save = Path.Combine (run.Home, "save");
			Directory.CreateDirectory (save);
			// Each refused path is answered with 1; only the third, existing folder should be
			// accepted.
			string output = run.Run (Login (run) + "action lblChangePath:\n/\n1\naction lblChangePath:\n" + save + "-missing\n1\naction lblChangePath:\n" + save + "\n");
			Assert.Contains ("Sorry you cannot select a ROOT directory to associate with DravoTia.", output);
			Assert.Contains ("The path you selected is not valid. Try again.", output);
			Assert.Contains ("[label] lblMycomputerSavePath: " + save, output);
			// The accepted path is stored in the settings table as well as shown in the label.
			Assert.Equal (save, Sql (run, "select myComputerSavePath from pbmIndividualSetting"));
		}

		[Fact]
		public void AUsedUpFreeQuotaShowsTheLimitPanelAndUploadsNothing ()
		{
			var run = new ProgramRun ();
			string media = Media (run);
			string login = Login (run, "AMAZON:s3");
			// Changed after Login writes the file and before the run, so the program starts with
			// 500 of 500 photos used.
			var user = JObject.Parse (File.ReadAllText (run.CloudFile ("company", "users", Email + ".json")));
			user ["quota"] ["photo_used"] = 500;
			File.WriteAllText (run.CloudFile ("company", "users", Email + ".json"), user.ToString ());
			string output = run.Run (login + "action nsML_pbAddFolder_photo:\n" + media + "/photos\nwait 30\nshow\n#first\naction NSpbUpload_click:\nwait 120\nshow\n");
			string[] part = output.Split (new[] { "#first" }, StringSplitOptions.None);
			// With the quota used up nothing reaches the S3 account, not even the photos folder.
			Assert.False (Directory.Exists (Path.Combine (Account (run, "s3"), "photos")));
			Assert.Equal ("0", Sql (run, "select count(*) from lUpload"));
			Assert.DoesNotContain ("UPLOADDING start", part [1]);
			// The panel takes the place of the add-folder controls.
			Assert.Contains ("choosephoto NSTextField \"\"\n", part [0]);
			// After the upload click the add-folder text field is hidden and the limit panel is
			// shown.
			Assert.Contains ("choosephoto NSTextField \"\" hidden\n", part [1]);
			Assert.Contains ("pnlPhotLimitReached NSBox\n", part [1]);
			// No run may be reported as busy anywhere in the output.
			Assert.DoesNotContain ("still busy", output);
		}
	}
}
