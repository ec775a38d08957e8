using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DravoTia.Tests
{
	// Linked cloud accounts: Facebook, Foursquare, Instagram, Photobucket, Amazon S3, pCloud; several accounts of one service.
	public class CloudAccountTests2
	{
		const string register = "type nstxtbxRegisterEmail u@x.test\ntype nstxtbxRegisterPwd secret1\ntype nstxtbxRegisterConfPwd secret1\naction nsUi_pbRegister:\nwait\nfocus 1\n";

		// What "> show N" printed, up to the next command.
		static string Shown (string output, string command)
		{
			// Takes the first occurrence of the command and skips "> ", the command and its
			// newline.
			string rest = output.Substring (output.IndexOf ("> " + command + "\n") + command.Length + 3);
			return rest.Substring (0, rest.IndexOf ("\n> "));
		}

		static JArray Accounts (ProgramRun run) => (JArray)JObject.Parse (File.ReadAllText (run.CloudFile ("company", "users", "u@x.test.json"))) ["accounts"];

		[Fact]
		public void FolderRowCheckboxSignsInAndStoresTheAccount ()
		{
			var run = new ProgramRun ();
			Directory.CreateDirectory (run.CloudFile ("s3", "AKIAONE"));
			string pics = Directory.CreateDirectory (Path.Combine (run.Home, "pics")).FullName;
			string output = run.Run (register + "action Phototab:\naction nsML_pbAddFolder_photo:\n" + pics + "\nwait\n"
				+ "click 12.chkbxAmazon\naction pbSave_Click:\n1\ntype txtbxAccessKey AKIANONE\ntype txtbxSecretKey s\naction pbSave_Click:\n1\nclose\nwait\nshow 12\n"
				+ "click 12.chkbxAmazon\ntype txtbxAccessKey AKIAONE\ntype txtbxSecretKey s\naction pbSave_Click:\nwait\n"
				+ "click 12.chkbxpcloud\nwait\nclick 12.nschkbxFacebook\nwait\nclick 12.nschkbxPhotobucket\nwait\nshow 12\nwait");
			Assert.Contains ("Kindly enter Access Key and Access Secret", output);
			Assert.Contains ("The AWS Access Key Id you provided does not exist in our records.", output);
			Assert.Contains ("chkbxAmazon NSButton \"Amazon\" off", Shown (output, "show 12"));
			// From the last "show 12" to the end, where all four boxes must be on.
			string row = output.Substring (output.LastIndexOf ("> show 12"));
			foreach (string box in new[] { "chkbxAmazon NSButton \"Amazon\" on", "chkbxpcloud NSButton \"Pcloud\" on", "nschkbxFacebook NSButton \"Facebook\" on", "nschkbxPhotobucket NSButton \"Photobucket\" on" })
				Assert.Contains (box, row);
			var stored = Accounts (run).Select (a => (string)a ["account_type"] + " " + a ["user_id"] + " " + a ["default_act_new"]).OrderBy (s => s);
			// Each service has a single account here, so each one is its service's default
			// (default_act_new 1).
			Assert.Equal (new[] { "AMAZON AKIAONE 1", "FACEBOOK user1@facebook.test 1", "PCLOUD user1@pcloud.test 1", "PHOTOBUCKET user1@photobucket.test 1" }, stored);
		}

		[Fact]
		public void AccountTabConnectsAndShowsLostConnections ()
		{
			var run = new ProgramRun ();
			string connect = "";
			foreach (int row in new[] { 9, 10, 11 })
				connect += "action " + row + ".nspbAddNewAct_Click_1:\naction nspbAddNewAct_Click:\nwait\nclose\nwait\n";
			string output = run.Run (register + connect + "action Accounttab:\nshow 9\nshow 10\nshow 11");
			foreach (string row in new[] { "show 9", "show 10", "show 11" })
				Assert.Contains ("nslblStatus NSTextField \"Connected\"", Shown (output, row));
			Assert.Contains ("user1@pcloud.test", Shown (output, "show 11"));
			Assert.Equal (3, Accounts (run).Count);

			string instagram = (string)Accounts (run).First (a => (string)a ["account_type"] == "INSTAGRAM") ["auth_token"];
			File.Delete (run.CloudFile ("tokens", instagram));
			// Logging in again checks the stored tokens; with Instagram's file gone, row 10
			// (Instagram) shows the lost connection and row 9 stays connected.
			output = run.Run ("type nstxtbxEmail u@x.test\ntype nstxtbxPwd secret1\naction nsUi_pbLoginAction:\nwait\n1\nwait\nfocus 1\nshow 9\nshow 10");
			Assert.Contains ("INSTAGRAM Connection lost, Disconnect and connect again.", output);
			Assert.DoesNotContain ("FOURSQUARE Connection lost", output);
			Assert.Contains ("nslblStatus NSTextField \"Connected\"", Shown (output, "show 9"));
			Assert.Contains ("nslblStatus NSTextField \"Connection lost.Connect again.\"", Shown (output, "show 10"));
		}

		[Fact]
		public void SeveralAccountsOfOneServiceMakeDefaultAndRemove ()
		{
			var run = new ProgramRun ();
			Directory.CreateDirectory (run.CloudFile ("s3", "AKIAONE"));
			Directory.CreateDirectory (run.CloudFile ("s3", "AKIATWO"));
			string add = "";
			foreach (string key in new[] { "AKIAONE", "AKIATWO" })
				add += "action nspbAddNewAct_Click:\ntype txtbxAccessKey " + key + "\ntype txtbxSecretKey s\naction pbSave_Click:\nwait\n";
			// Row 2, AKIATWO, is made the default, then row 1, AKIAONE, is deleted; the account
			// tab then shows AKIATWO.
			string output = run.Run (register + "action 8.nspbAddNewAct_Click_1:\n" + add + "action 2.activateLblClicked:\n1\nwait\n"
				+ "action 1.pbDeleteAct:\n1\nwait\nviews\nshow 1\nclose\nwait\naction Accounttab:\nshow 8");
			Assert.Contains ("Do you want to make <AKIATWO> as default account?", output);
			Assert.Contains ("Do you want to remove your AMAZON <AKIAONE> ?", output);
			Assert.Contains ("nslblActUser NSTextField \"AKIATWO\"", Shown (output, "show 1"));
			Assert.Contains ("nslblUsername NSTextField \"AKIATWO\"", Shown (output, "show 8"));
			var left = Accounts (run).Single ();
			// After the delete, only AKIATWO remains, and it stays the default.
			Assert.Equal ("AKIATWO 1", left ["user_id"] + " " + left ["default_act_new"]);
		}
	}
}
