/*
 * Runs the program without signing in and checks for the login panel in the main window and for
 * the database copied into HOME.
 */
using Xunit;

namespace DravoTia.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsTheLoginPanelAndCopiesTheDatabase ()
		{
			var run = new ProgramRun ();
			string output = run.Run ("windows\nshow");
			Assert.Contains ("MainWindowController", output);
			Assert.Contains ("nstxtbxEmail", output);
			Assert.True (System.IO.File.Exists (System.IO.Path.Combine (run.Home, "dravotiaDb.sqlite")));
		}
	}
}
