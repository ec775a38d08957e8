// Stand-in for the servers the program calls by URL: an HTTP proxy on 127.0.0.1 that serves every request itself.
// Absolute-URI requests are served directly; CONNECT host:443 is answered 200, then TLS with the local CA's
// certificate (.pfx from argument 1 or $DRAVOTIA_SERVER_PFX), and the requests inside are served. Routing by host + path.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace StubServer
{
	class Request
	{
		public string Method, Host, Path, Query = "";
		public NameValueCollection QueryArgs = new NameValueCollection ();
		public Dictionary<string, string> Headers = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];
		public string Text => Encoding.UTF8.GetString (Body);
		public string Header (string name) => Headers.TryGetValue (name, out string v) ? v : null;
		public NameValueCollection Form => HttpUtility.ParseQueryString (Text);
		public bool Tls;
		public string Url => (Tls ? "https://" : "http://") + Host + Path + (Query == "" ? "" : "?" + Query);
	}

	class Response
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public byte[] Body = new byte[0];
		public Dictionary<string, string> Headers = new Dictionary<string, string> ();

		public static Response Of (string text, string type = "application/json", int status = 200) =>
			new Response { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes (text) };
		public static Response NotFound () => Of ("not found", "text/plain", 404);
		public static Response Redirect (string url)
		{
			var r = Of ("", "text/html", 302);
			r.Headers ["Location"] = url;
			return r;
		}
	}

	static class Proxy
	{
		static X509Certificate2 cert;

		static void Main (string[] args)
		{
			string pfx = args.Length > 0 ? args [0] : Environment.GetEnvironmentVariable ("DRAVOTIA_SERVER_PFX");
			if (!string.IsNullOrEmpty (pfx) && File.Exists (pfx))
				cert = new X509Certificate2 (pfx, Environment.GetEnvironmentVariable ("DRAVOTIA_SERVER_PFX_PASS") ?? "dravotia", X509KeyStorageFlags.Exportable);
			int port = int.TryParse (Environment.GetEnvironmentVariable ("DRAVOTIA_PROXY_PORT"), out int p) ? p : 18080;
			// Optional: TLS without CONNECT, for code that opens its own TcpClient to a host (name mapped to 127.0.0.1 outside).
			if (int.TryParse (Environment.GetEnvironmentVariable ("DRAVOTIA_DIRECT_TLS_PORT"), out int direct))
				new Thread (() => Listen (direct, true)) { IsBackground = true }.Start ();
			if (int.TryParse (Environment.GetEnvironmentVariable ("DRAVOTIA_SMTP_PORT"), out int smtp))
				new Thread (() => Smtp.Listen (smtp)) { IsBackground = true }.Start ();
			Listen (port, false);
		}

		static void Listen (int port, bool direct)
		{
			var listener = new TcpListener (IPAddress.Loopback, port);
			listener.Start ();
			Console.WriteLine ("stand-in server listening on 127.0.0.1:" + port + (direct ? " (TLS)" : "") + (cert == null ? " (no certificate: no TLS)" : ""));
			while (true) {
				TcpClient client = listener.AcceptTcpClient ();
				new Thread (() => Serve (client, direct)) { IsBackground = true }.Start ();
			}
		}

		static Stream Tls (Stream s)
		{
			var ssl = new SslStream (s, false);
			// Only TLS 1.0 to 1.2 are offered, and the one local-CA certificate is shown for every
			// host, where each real server presents its own publicly issued certificate.
			ssl.AuthenticateAsServer (cert, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
			return ssl;
		}

		static void Serve (TcpClient client, bool direct)
		{
			try {
				using (client) {
					Stream s = direct ? Tls (client.GetStream ()) : client.GetStream ();
					string[] line = ReadLine (s)?.Split (' ');
					if (line == null || line.Length < 3)
						return;
					var headers = ReadHeaders (s);
					if (line [0] == "CONNECT") {
						if (cert == null) {
							Write (s, Response.Of ("no certificate", "text/plain", 502));
							return;
						}
						Write (s, "HTTP/1.1 200 Connection established\r\n\r\n");
						s = Tls (s);
						string[] inner = ReadLine (s)?.Split (' ');
						if (inner == null || inner.Length < 3)
							return;
						Handle (s, inner [0], inner [1], ReadHeaders (s), line [1].Split (':') [0]);
					} else
						Handle (s, line [0], line [1], headers, null);
					s.Close ();
				}
			} catch (Exception ex) {
				Console.Error.WriteLine ("connection failed: " + ex.Message);
			}
		}

		static void Handle (Stream s, string method, string target, Dictionary<string, string> headers, string tunnelHost)
		{
			var req = new Request { Method = method, Headers = headers, Tls = s is SslStream };
			if (target.StartsWith ("http://") || target.StartsWith ("https://")) {
				var u = new Uri (target);
				req.Host = u.Host;
				target = u.PathAndQuery;
			} else
				req.Host = (req.Header ("Host") ?? tunnelHost ?? "").Split (':') [0];
			int q = target.IndexOf ('?');
			req.Path = q < 0 ? target : target.Substring (0, q);
			req.Query = q < 0 ? "" : target.Substring (q + 1);
			req.QueryArgs = HttpUtility.ParseQueryString (req.Query);
			if ((req.Header ("Expect") ?? "").ToLower () == "100-continue")
				Write (s, "HTTP/1.1 100 Continue\r\n\r\n");
			req.Body = ReadBody (s, req);
			Response resp;
			try {
				resp = Route (req);
			} catch (Exception ex) {
				Console.Error.WriteLine (req.Method + " " + req.Url + " failed: " + ex);
				resp = Response.Of ("{\"error\":\"" + ex.Message.Replace ("\"", "'") + "\"}", "application/json", 500);
			}
			Console.WriteLine (req.Method + " " + req.Url + " -> " + resp.Status);
			Write (s, resp, method == "HEAD");
		}

		static Response Route (Request req)
		{
			return Company.Route (req) ?? SignIn.Route (req) ?? Rest.Route (req) ?? Response.NotFound ();
		}

		static byte[] ReadBody (Stream s, Request req)
		{
			var ms = new MemoryStream ();
			if ((req.Header ("Transfer-Encoding") ?? "").ToLower ().Contains ("chunked")) {
				int size;
				while ((size = Convert.ToInt32 (ReadLine (s).Split (';') [0].Trim (), 16)) > 0) {
					Copy (s, ms, size);
					ReadLine (s);
				}
				ReadHeaders (s);
			} else if (long.TryParse (req.Header ("Content-Length"), out long len))
				Copy (s, ms, len);
			return ms.ToArray ();
		}

		static void Copy (Stream s, Stream to, long len)
		{
			var buf = new byte[65536];
			while (len > 0) {
				int n = s.Read (buf, 0, (int)Math.Min (buf.Length, len));
				if (n <= 0)
					throw new EndOfStreamException ();
				to.Write (buf, 0, n);
				len -= n;
			}
		}

		static string ReadLine (Stream s)
		{
			var sb = new StringBuilder ();
			int b;
			while ((b = s.ReadByte ()) >= 0 && b != '\n')
				if (b != '\r')
					sb.Append ((char)b);
			return b < 0 && sb.Length == 0 ? null : sb.ToString ();
		}

		static Dictionary<string, string> ReadHeaders (Stream s)
		{
			var h = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			string l;
			while (!string.IsNullOrEmpty (l = ReadLine (s))) {
				int c = l.IndexOf (':');
				if (c > 0)
					h [l.Substring (0, c).Trim ()] = l.Substring (c + 1).Trim ();
			}
			return h;
		}

		static void Write (Stream s, string text)
		{
			byte[] b = Encoding.ASCII.GetBytes (text);
			s.Write (b, 0, b.Length);
			s.Flush ();
		}

		static void Write (Stream s, Response r, bool head = false)
		{
			var sb = new StringBuilder ();
			sb.Append ("HTTP/1.1 " + r.Status + " " + ((HttpStatusCode)r.Status) + "\r\n");
			// Each connection carries a single request, even inside a CONNECT tunnel, and every
			// response says Connection: close, so a client cannot reuse a connection as it could
			// with the real HTTP/1.1 servers.
			sb.Append ("Content-Type: " + r.ContentType + "\r\nContent-Length: " + r.Body.Length + "\r\nConnection: close\r\n");
			foreach (var kv in r.Headers)
				sb.Append (kv.Key + ": " + kv.Value + "\r\n");
			Write (s, sb + "\r\n");
			if (!head)
				s.Write (r.Body, 0, r.Body.Length);
			s.Flush ();
		}
	}
}
