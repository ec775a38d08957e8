/*
 * Shows the storage quota of a Picasa Web Albums account. The token constructor stores a token
 * object and wires a background worker. AwakeFromNib starts that worker, which fetches the user
 * feed, converts its XML to JSON and posts the formatted quota, used and available sizes to the
 * labels on the main thread. With no token, no request is made and both the busy indicator and the
 * stats panel are hidden. The other public methods call the same API synchronously: they read the
 * feed into quota values or an album map, create an album from a fixed Atom entry, and post files
 * as raw, form-data or multipart/related bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation;
using AppKit;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Google.GData.Client;
using Google.GData.Photos;
using System.Xml;
using System.Net;

namespace DravoTia
{
	public partial class cswStatsPicassaController : NSViewController
	{
		/// <summary>
		/// Supplies auth_Token for each request's access_token query parameter, and userId for URLs
		/// that name the user. It stays null when the controller is built from a handle or coder.
		/// </summary>
		TokenCl tc;
		/// <summary>
		/// Created and given its DoWork handler only by the token constructor.
		/// </summary>
		System.ComponentModel.BackgroundWorker bgwRetrieveStats;

		public cswStatsPicassaController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public cswStatsPicassaController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the cswStatsPicassa nib from the main bundle. Only this constructor sets tc and
		/// creates the worker.
		/// </summary>
		public cswStatsPicassaController (TokenCl tcL) : base ("cswStatsPicassa", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
			bgwRetrieveStats = new System.ComponentModel.BackgroundWorker ();
			bgwRetrieveStats.DoWork += new System.ComponentModel.DoWorkEventHandler (bgwRetrieveStats_DoWork);
		}

		void Initialize ()
		{
		}

		//strongly typed view accessor
		public new cswStatsPicassa View {
			get {
				return (cswStatsPicassa)base.View;
			}
		}

		/// <summary>
		/// With no token there is nothing to fetch, so both views are hidden. Otherwise the worker
		/// starts unless an earlier run is still busy, because RunWorkerAsync throws if the worker
		/// is already running.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			if (tc == null) {
				tmpnspbBusy.Hidden = true;
				tmpnsflowLayoutPanel1.Hidden = true;
				return;
			}
			if (!bgwRetrieveStats.IsBusy) {
				bgwRetrieveStats.RunWorkerAsync ();
			}
		}

		/// <summary>
		/// Runs on the worker thread, so the labels are changed only inside InvokeOnMainThread. Any
		/// failure, whether from the network, the parsing or a missing quota field, is logged. The
		/// busy indicator is then hidden and the stats panel is left as it was.
		/// </summary>
		private void bgwRetrieveStats_DoWork (object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			string quotalimit;
			string quotacurrent;
			string mpnslblAvailable;
			try {
				string res = string.Empty;
				// GETs the authenticated user's feed with the GData-Version 2 header, passing the
				// token in the query string.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/default" +
				"?access_token=" + tc.auth_Token);
				request.Method = "GET";

				request.Headers.Add ("GData-Version", "2");
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse ()) {
					using (StreamReader reader = new StreamReader (response.GetResponseStream ())) {
						res = reader.ReadToEnd ();
						XmlDocument xmldoc = new XmlDocument ();
						xmldoc.LoadXml (res);
						// Serializing the XmlDocument gives a root feed object whose child
						// elements keep their namespace prefix in the property name, so the quota
						// fields are looked up as gphoto:quotacurrent and gphoto:quotalimit.
						string jsonText = JsonConvert.SerializeObject (xmldoc);
						// The feed object is parsed again from its own string form so it can be
						// indexed by property name.
						JToken userJson = JObject.Parse (JObject.Parse (jsonText) ["feed"].ToString ());
						quotacurrent = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotacurrent"].ToString ()));
						quotalimit = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotalimit"].ToString ()));
						// Available is limit minus current, taken in raw bytes before formatting.
						// For example, a limit of 1073741824 with 268435456 in use leaves
						// 805306368 bytes to format.
						mpnslblAvailable = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotalimit"].ToString ()) - Convert.ToDouble (userJson ["gphoto:quotacurrent"].ToString ()));
					}
				}
				// The panel is shown only after all three labels have been filled.
				InvokeOnMainThread (delegate {
					tmpnslblQuota.StringValue = quotalimit;
					tmpnslblUsed.StringValue = quotacurrent;
					tmpnslblAvailable.StringValue = mpnslblAvailable;
					tmpnspbBusy.Hidden = true;
					tmpnsflowLayoutPanel1.Hidden = false;
				});
			} catch (Exception ex) {
				utilityFn.errorLogging (ex);
				InvokeOnMainThread (delegate { tmpnspbBusy.Hidden = true; });
			}
		}

		/// <summary>
		/// Does the same feed fetch as the worker, but synchronously: it blocks the calling thread
		/// and lets any exception reach the caller. It then passes the converted JSON to
		/// CalculateQuota.
		/// </summary>
		public void LoadUserStats ()
		{
			string res = string.Empty;
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/default" +
			"?access_token=" + tc.auth_Token);
			request.Method = "GET";

			request.Headers.Add ("GData-Version", "2");
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse ()) {
				using (StreamReader reader = new StreamReader (response.GetResponseStream ())) {
					res = reader.ReadToEnd ();
					XmlDocument xmldoc = new XmlDocument ();
					xmldoc.LoadXml (res);
					string jsonText = JsonConvert.SerializeObject (xmldoc);
					CalculateQuota (jsonText);
				}
			}
		}



		/// <summary>
		/// Maps album title to album id and is filled by LoadJson. Titles must be unique, because
		/// Dictionary.Add throws on a key that is already present. Entries build up across calls.
		/// </summary>
		public Dictionary<string, string> picasaAlbums = new Dictionary<string, string> ();

		/// <summary>
		/// Fetches the user feed and hands the converted JSON to LoadJson. Every exception is
		/// caught and dropped, including a duplicate title raised inside LoadJson, so the only
		/// outcome is what picasaAlbums holds afterwards.
		/// </summary>
		public void LoadPicAlbum ()
		{
			string res = string.Empty;
			try {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/default" +
				"?access_token=" + tc.auth_Token);
				request.Method = "GET";

				request.Headers.Add ("GData-Version", "2");
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse ()) {
					using (StreamReader reader = new StreamReader (response.GetResponseStream ())) {
						res = reader.ReadToEnd ();
						XmlDocument xmldoc = new XmlDocument ();
						xmldoc.LoadXml (res);
						string jsonText = JsonConvert.SerializeObject (xmldoc);
						LoadJson (jsonText);
					}
				}
			} catch (Exception ex) {

			}
		}

		public void LoadJson (string res)
		{
			JObject json = JObject.Parse (JObject.Parse (res) ["feed"].ToString ());
			JArray UploadFiles = new JArray ();
			// Each entry is one album, read for its title and gphoto:id. When converted from XML,
			// a single entry becomes an object rather than an array, and with no entries
			// SelectToken returns null; the cast throws in both cases.
			foreach (JToken item in ((JArray)json.SelectToken ("entry")).Children()) {
				var title = item ["title"].ToString ();
				var albumId = item ["gphoto:id"].ToString ();
				picasaAlbums.Add (title, albumId);
			}
			// Writes each title and id pair to the console.
			foreach (var entry in picasaAlbums) {
				Console.WriteLine (entry.Key + "------>" + entry.Value);
			}
		}

		/// <summary>
		/// Takes the JSON text of a converted feed and computes the same three formatted sizes as
		/// the worker, using the same field names and the same limit-minus-current rule.
		/// </summary>
		public void CalculateQuota (string res)
		{
			JToken userJson = JObject.Parse (JObject.Parse (res) ["feed"].ToString ());
			var quotacurrent = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotacurrent"].ToString ()));
			var quotalimit = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotalimit"].ToString ()));
			var Available = utilityFn.formatByteSize (Convert.ToDouble (userJson ["gphoto:quotalimit"].ToString ()) - Convert.ToDouble (userJson ["gphoto:quotacurrent"].ToString ()));
		}


		/// <summary>
		/// Divides by 1024 while the count is at least 1024, moving one suffix up each time, and
		/// prints at most two decimals. For example, 1536 loops once, giving 1.5 at index 1, so
		/// "1.5 KB"; 1023 gives "1023 B".
		/// </summary>
		static string FormatBytes (long bytes)
		{
			string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
			int i;
			double dblSByte = bytes;
			for (i = 0; i < Suffix.Length && bytes >= 1024; i++, bytes /= 1024) {
				dblSByte = bytes / 1024.0;
			}
			return String.Format ("{0:0.##} {1}", dblSByte, Suffix [i]);
		}

		/// <summary>
		/// Creates an album by POSTing a fixed Atom entry to the user's feed, then calls
		/// PostPicasaPhotoWithOutMetaData. The entry sets the title, summary, location, private
		/// access, timestamp, keywords and album category. Returns the server's response body, or
		/// prints the exception and returns null.
		/// </summary>
		public string postXMLData ()
		{
			try {
				string photoxmlstring = @"<entry xmlns='http://www.w3.org/2005/Atom'
xmlns:media='http://search.yahoo.com/mrss/'
xmlns:gphoto='http://schemas.google.com/photos/2007'>
<title type='text'>Trip To Pune</title>
<summary type='text'>This was the recent trip I took to Italy.</summary>
 <gphoto:location>Italy</gphoto:location>
<gphoto:access>private</gphoto:access>
<gphoto:timestamp>1152255600000</gphoto:timestamp>
 <media:group>
<media:keywords>italy, vacation</media:keywords>
</media:group>
<category scheme='http://schemas.google.com/g/2005#kind'
term='http://schemas.google.com/photos/2007#album'></category>
</entry>";
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/" + tc.userId +
				"?access_token=" + tc.auth_Token);
				// ContentLength comes from this ASCII byte array, so it matches exactly what is
				// written to the stream.
				byte[] byteArray = Encoding.ASCII.GetBytes (photoxmlstring);

				// Set the ContentType property of the WebRequest.
				request.ContentType = "application/atom+xml";
				// Set the ContentLength property of the WebRequest.
				request.ContentLength = byteArray.Length;

				request.Headers.Add ("GData-Version", "2");
				// Headers and method are set before GetRequestStream, because HttpWebRequest
				// refuses such changes once the request stream is open.
				request.Method = "POST";
				// Get the request stream.
				Stream dataStream = request.GetRequestStream ();
				// Write the data to the request stream.
				dataStream.Write (byteArray, 0, byteArray.Length);
				// Close the Stream object.
				dataStream.Close ();

				// Get the response.
				WebResponse response = request.GetResponse ();

				// Get the stream containing content returned by the server.
				Stream reads = response.GetResponseStream ();

				// Open the stream using a StreamReader for easy access.
				StreamReader reader = new StreamReader (reads);

				// Read the content.
				string responseFromServer = reader.ReadToEnd ();
				PostPicasaPhotoWithOutMetaData ();
				return responseFromServer;
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
			return null;
		}

		/// <summary>
		/// Sends one file's bytes as the whole POST body to a fixed album, labelled image/jpeg,
		/// with ContentLength equal to the file size. The response body is read but not returned,
		/// and exceptions are printed.
		/// </summary>
		public void PostPicasaPhotoWithOutMetaData ()
		{
			try {
				// load file in memory
				string albumId = "6150508893827643953";
				byte[] photoBytes = System.IO.File.ReadAllBytes ("/Users/devuser/Desktop/Screen Shot 2015-05-12 at 12.13.47 PM.png");
				int photoSize = photoBytes.Length;
				string text = "Content-Type: image/jpegContent-Length:" + photoSize + "Slug: " + "plz-to-love-realcat.jpg" + photoBytes;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/" + tc.userId + "/albumid/" + albumId +
				"?access_token=" + tc.auth_Token);
				request.ContentType = "image/jpeg";

				request.ContentLength = photoSize;

				request.Headers.Add ("GData-Version", "2");
				request.Method = "POST";

				Stream dataStream = request.GetRequestStream ();

				// Write the data to the request stream.
				dataStream.Write (photoBytes, 0, photoBytes.Length);

				// Close the Stream object.
				dataStream.Close ();

				// Get the response.
				WebResponse response = request.GetResponse ();

				// Get the stream containing content returned by the server.
				Stream reads = response.GetResponseStream ();

				// Open the stream using a StreamReader for easy access.
				StreamReader reader = new StreamReader (reads);

				// Read the content.
				string responseFromServer = reader.ReadToEnd ();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		/// <summary>
		/// Streams a single form-data part to a fixed album: the opening delimiter, the part
		/// headers, the file, then the closing delimiter. ContentLength is computed from the
		/// delimiter, header and file sizes before any bytes are written.
		/// </summary>
		public void trial ()
		{
			var boundary = "END_OF_PART";

			var encoding = new ASCIIEncoding ();
			var start = "\r\n--" + boundary + "\r\n";
			var startBytes = encoding.GetBytes (start);
			var end = "\r\n--" + boundary + "--\r\n";
			var endBytes = encoding.GetBytes (end);

			var attachmentPath = "/Users/devuser/Desktop/Mac web 5000 photos/Screen Shot 2015-02-23 at 11.12.18 AM copy 964.png";

			var headers = string.Format ("Content-Disposition: form-data;name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", "myFile", Path.GetFileName (attachmentPath), Path.GetExtension (attachmentPath));
			var headerBytes = encoding.GetBytes (headers);

			var fi = new FileInfo (attachmentPath);
			long contentLength = startBytes.Length * 2 + endBytes.Length + headerBytes.Length + fi.Length;
			var request = (HttpWebRequest)WebRequest.Create ("https://picasaweb.google.com/data/feed/api/user/" + tc.userId + "/albumid/6150508893827643953?access_token=" + tc.auth_Token);
			request.ContentLength = contentLength;
			using (var stream = request.GetRequestStream ()) {
				stream.Write (startBytes, 0, startBytes.Length);
				stream.Write (headerBytes, 0, headerBytes.Length);
				var buffer = new byte[1024];
				var read = 0;
				var fileStream = new FileStream (attachmentPath, FileMode.Open, FileAccess.Read);
				// Copies until Read returns 0 at end of file, and writes only the count just read,
				// so the last short buffer adds no extra bytes.
				while ((read = fileStream.Read (buffer, 0, buffer.Length)) != 0) {
					stream.Write (buffer, 0, read);
				}
				fileStream.Close ();
				stream.Write (endBytes, 0, endBytes.Length);
			}
		}

		/// <summary>
		/// POSTs a multipart/related body to a fixed album of the default user. The first part is
		/// an Atom entry with title, summary and photo category, the second is the file's bytes as
		/// video/3gpp, and the footer closes the boundary. Exceptions are printed.
		/// </summary>
		public void PostPicasaPhotoWithMetaData ()
		{
			try {
				byte[] photoBytes = System.IO.File.ReadAllBytes ("/Users/devuser/Downloads/shadman raza 2012 nohay - sehra lahoo lahoo hay-1.3gp");
				int photoSize = photoBytes.Length;
				// The server splits parts on this boundary, so it must not appear inside the entry
				// or the file bytes.
				string boundary = ("0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ");
				Console.WriteLine ("BOUNDARY:" + boundary);

				StringBuilder headerBuilder = new StringBuilder ();
				headerBuilder.Append ("--").Append (boundary).Append ("\r\n");
				headerBuilder.Append ("Content-Type: application/atom+xml;\r\n\r\n");
				headerBuilder.Append ("<entry xmlns='http://www.w3.org/2005/Atom'>\r\n");
				headerBuilder.Append ("<title>plz-to-love-realcat.3gp</title>\r\n");
				headerBuilder.Append ("<summary>Real cat wants attention too.</summary>\r\n");
				headerBuilder.Append ("<category scheme=\"http://schemas.google.com/g/2005#kind\"\r\n");
				headerBuilder.Append ("term=\"http://schemas.google.com/photos/2007#photo\"/>\r\n");
				headerBuilder.Append ("</entry>\r\n");
				headerBuilder.Append ("--").Append (boundary).Append ("\r\n");
				headerBuilder.Append ("Content-type: video/3gpp\r\n\r\n");
				StringBuilder footerBuilder = new StringBuilder ();
				footerBuilder.Append ("\r\n--").Append (boundary).Append ("--");

				// The StringBuilder character counts match the byte counts, because both builders
				// hold only ASCII text and are encoded at one byte per character.
				long length = headerBuilder.Length + photoSize + footerBuilder.Length;

				// Adding the token to the Uri turns it into a string and concatenates, so url is a
				// string when it reaches WebRequest.Create.
				var url = new Uri  (
					"https://picasaweb.google.com/data/feed/api/user/default/albumid/6150508893827643953?access_token=")
					+ tc.auth_Token;

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create (url);
				request.Method = "POST";

				byte[] header = System.Text.Encoding.ASCII.GetBytes (headerBuilder.ToString ());
				byte[] footer = System.Text.Encoding.ASCII.GetBytes (footerBuilder.ToString ());

				request.ContentType = "multipart/related; boundary=\"" + boundary + "\"";
				request.ContentLength = length;
				request.Headers.Add ("GData-Version", "2");
				request.Headers.Add ("MIME-Version", "1.0");

				Stream dataStream = request.GetRequestStream ();
				dataStream.Write (header, 0, header.Length);
				dataStream.Write (photoBytes, 0, photoBytes.Length);
				dataStream.Write (footer, 0, footer.Length);

				// Get the response.
				HttpWebResponse response = (HttpWebResponse)request.GetResponse ();
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		/// <summary>
		/// A general form-data upload. It writes each nvc pair as a text part, then a file part
		/// named paramName with the given content type, streamed in 4096-byte chunks, then the
		/// closing delimiter. Failures while building the request go to the caller. A failure
		/// getting the response is caught, and the response is closed if it exists.
		/// </summary>
		public static void HttpUploadFile (string url, string file, string paramName, string contentType, System.Collections.Specialized.NameValueCollection nvc)
		{
			// The boundary is a run of dashes plus the current tick count in hex, so it changes
			// from call to call.
			string boundary = "---------------------------" + DateTime.Now.Ticks.ToString ("x");
			// Each delimiter starts with a CRLF that also ends the previous part. The trailer adds
			// two dashes to mark the last part.
			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes ("\r\n--" + boundary + "\r\n");

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create (url);
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Method = "POST";
			wr.KeepAlive = true;
			// Sends the current security context's default credentials if the server asks for
			// authentication.
			wr.Credentials = System.Net.CredentialCache.DefaultCredentials;

			Stream rs = wr.GetRequestStream ();

			string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
			foreach (string key in nvc.Keys) {
				rs.Write (boundarybytes, 0, boundarybytes.Length);
				string formitem = string.Format (formdataTemplate, key, nvc [key]);
				byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes (formitem);
				rs.Write (formitembytes, 0, formitembytes.Length);
			}
			rs.Write (boundarybytes, 0, boundarybytes.Length);

			string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
			string header = string.Format (headerTemplate, paramName, file, contentType);
			byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes (header);
			rs.Write (headerbytes, 0, headerbytes.Length);

			FileStream fileStream = new FileStream (file, FileMode.Open, FileAccess.Read);
			byte[] buffer = new byte[4096];
			int bytesRead = 0;
			while ((bytesRead = fileStream.Read (buffer, 0, buffer.Length)) != 0) {
				rs.Write (buffer, 0, bytesRead);
			}
			fileStream.Close ();

			byte[] trailer = System.Text.Encoding.ASCII.GetBytes ("\r\n--" + boundary + "--\r\n");
			rs.Write (trailer, 0, trailer.Length);
			rs.Close ();

			WebResponse wresp = null;
			try {
				wresp = wr.GetResponse ();
				Stream stream2 = wresp.GetResponseStream ();
				StreamReader reader2 = new StreamReader (stream2);
			} catch (Exception ex) {
				if (wresp != null) {
					wresp.Close ();
					wresp = null;
				}
			} finally {
				wr = null;
			}
		}
	}
}
