// Starts the program as a user does (start.sh: the stand-in server and the program), feeds it a script of commands
// on standard input, and gives back what it printed; each run has its own HOME and cloud folder unless one is passed in.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DravoTia.Tests
{
	public class ProgramRun
	{
		public static readonly string Root = Path.GetFullPath (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "../../.."));
		public string Home, Cloud, Output;
		public System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string> ();

		public ProgramRun ()
		{
			Home = Path.Combine (Path.GetTempPath (), "dravotia-test-" + Guid.NewGuid ().ToString ("N"));
			Cloud = Path.Combine (Home, "cloud");
			Directory.CreateDirectory (Cloud);
		}

		public string Run (string script, int timeoutSeconds = 180)
		{
			var psi = new ProcessStartInfo ("bash", Path.Combine (Root, "start.sh")) {
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			psi.EnvironmentVariables ["HOME"] = Home;
			psi.EnvironmentVariables ["DRAVOTIA_CLOUD"] = Cloud;
			psi.EnvironmentVariables ["DRAVOTIA_PROXY_PORT"] = FreePort ().ToString ();
			psi.EnvironmentVariables ["DRAVOTIA_SMTP_PORT"] = FreePort ().ToString ();
			foreach (var e in Env)
				psi.EnvironmentVariables [e.Key] = e.Value;
			using (var p = Process.Start (psi)) {
				var err = p.StandardError.ReadToEndAsync ();
				var output = new StringBuilder ();
				p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine (e.Data); };
				p.BeginOutputReadLine ();
				// "expect REGEX" waits (up to two minutes) until what the lines before it printed matches; "$1" in later lines is its group 1.
				int from = 0;
				Match m = null;
				foreach (string line in (script.Replace ("\r", "") + "\nquit").Split ('\n')) {
					if (line.StartsWith ("expect ")) {
						p.StandardInput.Flush ();
						for (int i = 0; i < 1200 && !p.HasExited && !(m = Regex.Match (Text (output).Substring (from), line.Substring (7))).Success; i++)
							Thread.Sleep (100);
						continue;
					}
					from = Text (output).Length;
					p.StandardInput.WriteLine (m == null ? line : line.Replace ("$1", m.Groups [1].Value));
				}
				p.StandardInput.Close ();
				if (!p.WaitForExit (timeoutSeconds * 1000))
					p.Kill ();
				p.WaitForExit ();
				Output = Text (output) + err.Result;
				File.WriteAllText (Path.Combine (Home, "output.txt"), Output);
			}
			return Output;
		}

		static string Text (StringBuilder sb)
		{
			lock (sb)
				return sb.ToString ();
		}

		public string CloudFile (params string[] parts) => Path.Combine (Cloud, Path.Combine (parts));

		static int FreePort ()
		{
			var l = new TcpListener (IPAddress.Loopback, 0);
			l.Start ();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop ();
			return port;
		}
	}
}
