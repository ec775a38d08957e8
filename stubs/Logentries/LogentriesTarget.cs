// Stand-in for the Logentries NLog target (logentries.nlog): each log line is appended to analytics/logentries.log in the cloud folder.
using System.IO;
using StubCloud;

namespace NLog.Targets
{
	[Target ("Logentries")]
	public class LogentriesTarget : TargetWithLayout
	{
		public string Token { get; set; }
		public bool Ssl { get; set; }
		public bool Debug { get; set; }
		public bool HttpPut { get; set; }

		protected override void Write (LogEventInfo logEvent)
		{
			string dir = Path.Combine (CloudFolder.Root, "analytics");
			Directory.CreateDirectory (dir);
			File.AppendAllText (Path.Combine (dir, "logentries.log"), Layout.Render (logEvent).Replace ("\n", "\u2028") + "\n");
		}
	}
}
