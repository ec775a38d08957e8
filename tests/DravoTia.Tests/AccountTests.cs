/*
 * Each test drives the program through a fresh ProgramRun, handing Run a newline-separated script
 * of commands such as type, action, click, select, menu, wait, focus, windows, views and show. It
 * then checks three things: the text Run returns, files that CloudFile locates in the cloud
 * folder, and values the Setting helper reads from the program's SQLite database under run.Home.
 * Some tests call Run again on the same object to check what carries over from one run to the
 * next.
 */
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace DravoTia.Tests
{
	public class AccountTests
	{
		/// <summary>
		/// The line printed when the exit survey is opened, matched whole so that its presence or
		/// absence shows whether the survey was offered.
		/// </summary>
		const string survey = "[workspace] open http://www.photobackup.example/exit-survey/";

		/// <summary>
		/// The defaults match, so only callers passing different values exercise the
		/// refused-password paths.
		/// </summary>
		static string SignUp (string email, string pwd = "secret12", string confirm = "secret12") =>
			"type nstxtbxRegisterEmail " + email + "\ntype nstxtbxRegisterPwd " + pwd + "\ntype nstxtbxRegisterConfPwd " + confirm + "\naction nsUi_pbRegister:\n";

		static string Login (string email, string pwd) => "type nstxtbxEmail " + email + "\ntype nstxtbxPwd " + pwd + "\naction nsUi_pbLoginAction:\nwait 60\nfocus 1\n";

		// The last state `show` printed for an outlet.
		static string Shown (string output, string outlet) => output.Split ('\n').Last (l => l.StartsWith ("  " + outlet + " "));

		/// <summary>
		/// The column text is spliced into the SQL, so a caller may pass a parenthesized subquery
		/// instead (see the legacy-user test); a NULL column comes back as DBNull, whose ToString
		/// is empty.
		/// </summary>
		static string Setting (ProgramRun run, string column)
		{
			using (var c = new SqliteConnection ("URI=file:" + Path.Combine (run.Home, "dravotiaDb.sqlite"))) {
				c.Open ();
				using (var cmd = new SqliteCommand ("select " + column + " from pbmSetting where pbmSettingId = 1", c))
					return cmd.ExecuteScalar ().ToString ();
			}
		}

		[Fact]
		public void SignUpCreatesTheAccountAndLogsIn ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("wait\n" + SignUp ("new@user.test") + "wait 60\nfocus 1\nwindows\nshow");
			Assert.True (File.Exists (run.CloudFile ("company", "users", "new@user.test.json")));
			Assert.Contains ("1* \"DravoTia Starter\" (MainWindowController)", output);
			Assert.EndsWith ("hidden", Shown (output, "csvpnlLogin"));
		}

		/// <summary>
		/// Three runs: sign up, log out and log in with Remember ticked; start again with no login
		/// steps; then log out, click Remember again to untick it and log in, after which the
		/// stored login id is empty.
		/// </summary>
		[Fact]
		public void LogInShowsTheAccountTabAndRememberMeLogsInAtTheNextStart ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("wait\n" + SignUp ("me@user.test") + "wait 60\nfocus 1\nselect popupBtn 2\nclick nsUi_chkbxRemember\n" + Login ("me@user.test", "secret12") + "views\nshow");
			Assert.Contains ("1  NSucAccountController\n", output);
			Assert.DoesNotContain ("hidden", Shown (output, "nspnlAccount"));
			Assert.EndsWith ("hidden", Shown (output, "csvpnlLogin"));
			Assert.Equal ("me@user.test", Setting (run, "loginId"));
			// Only proves the stored password is not the plain text typed in.
			Assert.NotEqual ("secret12", Setting (run, "loginPwd"));
			output = run.Run ("wait 60\nfocus 1\nwindows\nshow");
			Assert.Contains ("1* \"DravoTia Starter\" (MainWindowController)", output);
			Assert.EndsWith ("hidden", Shown (output, "csvpnlLogin"));
			Assert.EndsWith ("on", Shown (output, "nsUi_chkbxRemember"));
			Assert.Equal ("me@user.test", Setting (run, "loginId"));
			output = run.Run ("wait 60\nfocus 1\nwindows\nselect popupBtn 2\nclick nsUi_chkbxRemember\n" + Login ("me@user.test", "secret12") + "show");
			Assert.Contains ("1* \"DravoTia Starter\" (MainWindowController)", output);
			Assert.EndsWith ("hidden", Shown (output, "csvpnlLogin"));
			Assert.Equal ("", Setting (run, "loginId"));
		}

		/// <summary>
		/// No sign-up here: the user exists only in legacy-users, so the new users file must come
		/// from the login itself.
		/// </summary>
		[Fact]
		public void LogInRegistersAUserOnlyTheOldSiteHolds ()
		{
			var run = new ProgramRun ();
			Directory.CreateDirectory (run.CloudFile ("company", "legacy-users"));
			File.WriteAllText (run.CloudFile ("company", "legacy-users", "gina@old.test.json"), "{\"loginId\":\"gina@old.test\",\"password\":\"oldsite55\"}");
			string output = run.Run ("wait\nclick nsUi_chkbxRemember\n" + Login ("gina@old.test", "oldsite55") + "windows\nshow");
			Assert.True (File.Exists (run.CloudFile ("company", "users", "gina@old.test.json")));
			Assert.Contains ("1* \"DravoTia Starter\" (MainWindowController)", output);
			Assert.EndsWith ("hidden", Shown (output, "csvpnlLogin"));
			// group_concat over email || '|' || pbmPwd gives exactly one row with this email and
			// an empty password; a NULL password would make the concatenation NULL and the result
			// empty.
			Assert.Equal ("gina@old.test|", Setting (run, "(select group_concat (pbmLoginEmail || '|' || pbmPwd) from pbmIndividualSetting)"));
		}

		[Fact]
		public void ResetPasswordSendsTheMailForAnAccount ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("wait\n" + SignUp ("reset@user.test") + "wait 60\nfocus 1\nselect popupBtn 2\naction ForgotPasswordAction:\ntype nstxtbxResetPwdEmail reset@user.test\naction nsUi_pbReset:\nwait\n1\naction BackAction:\nshow");
			Assert.Contains ("[alert] Password Reset mail sent to your email address. Thanks", output);
			Assert.True (File.Exists (run.CloudFile ("company", "password-resets", "reset@user.test.json")));
			Assert.DoesNotContain ("hidden", Shown (output, "nsvpnlLoginRegister"));
		}

		/// <summary>
		/// Selecting item 2 of popupBtn logs out; Trim drops the two-space indent that show puts
		/// before each outlet.
		/// </summary>
		[Fact]
		public void LogOutBringsBackTheLoginPanel ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("wait\n" + SignUp ("out@user.test") + "wait 60\nfocus 1\nselect popupBtn 2\nwait\nshow");
			Assert.DoesNotContain ("hidden", Shown (output, "csvpnlLogin"));
			Assert.EndsWith ("hidden", Shown (output, "tabBox"));
			Assert.Equal ("nstxtbxEmail NSTextField \"\"", Shown (output, "nstxtbxEmail").Trim ());
		}

		[Fact]
		public void CheckUpdateDownloadsANewerVersionAndOpensIt ()
		{
			var run = new ProgramRun ();
			// The package text embeds run.Home, so the copy in the temp folder can be traced to
			// this run, and deleting it first means its existence proves the download.
			string pkg = Path.Combine (Path.GetTempPath (), "DravoTia.pkg"), bytes = "pkg " + run.Home;
			Directory.CreateDirectory (run.CloudFile ("company", "setupfiles", "autoupdate"));
			File.WriteAllText (run.CloudFile ("company", "setupfiles", "autoupdate", "mac_new_pbm_version.txt"), "1.0.0.1.113");
			File.WriteAllText (run.CloudFile ("company", "setupfiles", "DravoTia.pkg"), bytes);
			File.Delete (pkg);
			string output = run.Run ("wait\n1\nwait\n1\nwait\n1\nwait\nwindows");
			Assert.Contains ("[alert] A new version of DravoTia (1.0.0.1.113) is available.", output);
			Assert.Contains ("[alert] DravoTia latest Update download complete.", output);
			Assert.Contains ("[workspace] open " + pkg, output);
			Assert.Equal (bytes, File.ReadAllText (pkg));
			// The closing windows command leaves no echo, so the run ended before reaching it.
			Assert.DoesNotContain ("> windows", output);
			File.Delete (pkg);
		}

		[Fact]
		public void QuitConfirmsAndOpensTheExitSurveyOnceForAFreeUser ()
		{
			var run = new ProgramRun ();
			// The first Quit is answered 2 and the windows after it runs; the second is answered 1
			// and the following windows never runs, which gives the single "> windows" line.
			string output = run.Run ("wait\n" + SignUp ("bye@user.test") + "wait 60\nfocus 1\nmenu Quit\n2\nwindows\nmenu Quit\n1\nwindows");
			Assert.Contains ("[alert] Do you want to Exit DravoTia ?", output);
			Assert.Single (output.Split ('\n').Where (l => l == "> windows"));
			Assert.Contains (survey, output);
			Assert.Equal ("True", Setting (run, "dravotiaExitSurveyDone"));
			// Same object again: with the survey already marked done, quitting opens nothing.
			output = run.Run ("wait\nmenu Quit\n1\nwindows");
			Assert.DoesNotContain (survey, output);
			Assert.DoesNotContain ("> windows", output);
		}

		[Fact]
		public void IntroSlideshowStepsForwardAndBack ()
		{
			string output = new ProgramRun ().Run ("wait\naction ForwardArrowAction:\naction ForwardArrowAction:\nshow\naction BackwardAction:\nshow\naction ForwardArrowAction:\nshow\n"
				+ "action BackwardAction:\naction BackwardAction:\naction BackwardAction:\nshow\naction ForwardArrowAction:\nshow");
			// Takes the text after "image=" (six characters) from each show. Two forwards reach
			// 3.png; a back gives 2.png; a forward gives 3.png again; three backs stop at
			// introNew840.png; a forward gives 2.png.
			var images = output.Split ('\n').Where (l => l.StartsWith ("  screenimageview ")).Select (l => l.Substring (l.IndexOf ("image=") + 6)).ToArray ();
			Assert.Equal (new[] { "3.png", "2.png", "3.png", "introNew840.png", "2.png" }, images);
			Assert.Contains ("backbtn NSButton \"\" off disabled", output);
		}

		[Fact]
		public void SignUpRefusesMismatchedOrShortPasswordsAndATakenEmail ()
		{
			var run = new ProgramRun ();
			// The short password "abc" has three characters. The taken email is signed up, logged
			// out and then signed up again.
			string output = run.Run ("wait\n" + SignUp ("x@user.test", "secret12", "secret13") + "1\n" + SignUp ("x@user.test", "abc", "abc") + "1\n"
				+ SignUp ("taken@user.test") + "wait 60\nfocus 1\nselect popupBtn 2\n" + SignUp ("taken@user.test") + "1\nwindows");
			Assert.Contains ("[alert] Password and Confirm password should match.", output);
			Assert.Contains ("[alert] Password should be greater than 6 and less than 40 characters.", output);
			Assert.Contains ("[alert] Username already exists. Please choose another username.", output);
			Assert.False (File.Exists (run.CloudFile ("company", "users", "x@user.test.json")));
		}

		[Fact]
		public void LogInAndResetRefuseAWrongPasswordAndAnUnknownEmail ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("wait\n" + SignUp ("pw@user.test") + "wait 60\nfocus 1\nselect popupBtn 2\n" + Login ("pw@user.test", "wrong123") + "1\nshow\n"
				+ "action ForgotPasswordAction:\ntype nstxtbxResetPwdEmail nobody@user.test\naction nsUi_pbReset:\nwait\nwindows");
			Assert.Contains ("[alert] Login email and/or password are incorrect. Please try again.", output);
			Assert.DoesNotContain ("hidden", Shown (output, "csvpnlLogin"));
			Assert.DoesNotContain ("[alert] Password Reset mail sent", output);
			// The folder is never even created, so the refused reset wrote nothing.
			Assert.False (Directory.Exists (run.CloudFile ("company", "password-resets")));
		}

		[Fact]
		public void UpdateCheckWithoutANewerVersionOffersNothingAtLaunchAndSaysSoFromTheMenu ()
		{
			// No version file is written. Single fails unless the menu check produces the only
			// alert.
			string output = new ProgramRun ().Run ("wait\nmenu Check Update\nwait\n1");
			Assert.Equal ("[alert] You are running latest version of DravoTia", output.Split ('\n').Single (l => l.StartsWith ("[alert]")));
		}

		[Fact]
		public void QuitOpensNoExitSurveyForAPaidUser ()
		{
			var run = new ProgramRun ();
			Directory.CreateDirectory (run.CloudFile ("company", "paid"));
			// An empty file named for the email is enough to make the account paid, which shows up
			// as the Elite window title.
			File.WriteAllText (run.CloudFile ("company", "paid", "paid@user.test.json"), "");
			string output = run.Run ("wait\n" + SignUp ("paid@user.test") + "wait 60\nfocus 1\nwindows\nmenu Quit\n1\nwindows");
			Assert.Contains ("1* \"DravoTia Elite\" (MainWindowController)", output);
			Assert.Contains ("[alert] Do you want to Exit DravoTia ?", output);
			Assert.DoesNotContain (survey, output);
			Assert.Single (output.Split ('\n').Where (l => l == "> windows"));
		}
	}
}
