// Stand-in for the mail server the error report is sent to: a small SMTP receiver on 127.0.0.1 ($DRAVOTIA_SMTP_PORT)
// that stores each message it receives, as sent (headers and body), in $DRAVOTIA_CLOUD/mail/<time>.eml.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using StubCloud;

namespace StubServer
{
	/// <summary>
	/// Unlike a real SMTP server, this stub accepts commands in any order, takes DATA without MAIL
	/// or RCPT, checks no sender or recipient, and answers 502 to everything else, AUTH and
	/// STARTTLS included.
	/// </summary>
	static class Smtp
	{
		public static void Listen (int port)
		{
			var listener = new TcpListener (IPAddress.Loopback, port);
			listener.Start ();
			Console.WriteLine ("stand-in SMTP receiver listening on 127.0.0.1:" + port);
			while (true) {
				TcpClient client = listener.AcceptTcpClient ();
				new Thread (() => Serve (client)) { IsBackground = true }.Start ();
			}
		}

		static void Serve (TcpClient client)
		{
			try {
				using (client)
				using (var r = new StreamReader (client.GetStream (), Encoding.UTF8))
				using (var w = new StreamWriter (client.GetStream (), new UTF8Encoding (false)) { NewLine = "\r\n", AutoFlush = true }) {
					w.WriteLine ("220 stand-in SMTP ready");
					string line;
					while ((line = r.ReadLine ()) != null) {
						string cmd = line.Split (' ') [0].ToUpperInvariant ();
						if (cmd == "QUIT") {
							w.WriteLine ("221 bye");
							return;
						}
						if (cmd == "EHLO" || cmd == "HELO" || cmd == "MAIL" || cmd == "RCPT" || cmd == "RSET" || cmd == "NOOP")
							w.WriteLine ("250 OK");
						else if (cmd == "DATA") {
							w.WriteLine ("354 end with <CRLF>.<CRLF>");
							var mail = new StringBuilder ();
							while ((line = r.ReadLine ()) != null && line != ".")
								mail.Append (line.StartsWith (".") ? line.Substring (1) : line).Append ("\r\n");
							string dir = Directory.CreateDirectory (Path.Combine (CloudFolder.Root, "mail")).FullName;
							File.WriteAllText (Path.Combine (dir, DateTime.Now.ToString ("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid ().ToString ("N").Substring (0, 6) + ".eml"), mail.ToString ());
							Console.WriteLine ("SMTP message stored in " + dir);
							w.WriteLine ("250 stored");
						} else
							w.WriteLine ("502 not implemented");
					}
				}
			} catch (Exception ex) {
				Console.Error.WriteLine ("SMTP connection failed: " + ex.Message);
			}
		}
	}
}
