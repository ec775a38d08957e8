// Stand-in for Xamarin.Mac (WebKit): a headless WebView that fetches pages with HTTP GET (proxy from the environment),
// follows server and meta-refresh redirects one by one and raises the load events on the main thread.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;

namespace WebKit
{
	public class WebScriptObject : NSObject { }
	public class DomObject : WebScriptObject { }
	public class DomNode : DomObject { }

	public class DomDocument : DomNode
	{
		public DomDocument(string title) { Title = title; }
		public string Title { get; }
	}

	public class WebFrame : NSObject { }

	public class WebFrameEventArgs : EventArgs
	{
		public WebFrameEventArgs(WebFrame forFrame) { ForFrame = forFrame; }
		public WebFrame ForFrame { get; }
	}

	public class WebPolicyDelegate : NSObject
	{
		public virtual void DecidePolicyForNewWindow(WebView webView, NSDictionary actionInformation, NSUrlRequest request, string newFrameName, NSObject decisionToken) { }
	}

	public class WKWebView : NSView { }

	public class WebView : NSView
	{
		string url;
		int generation;
		readonly WebFrame mainFrame = new WebFrame();
		public WebPolicyDelegate PolicyDelegate { get; set; }
		public DomDocument MainFrameDocument { get; private set; }
		public event EventHandler<WebFrameEventArgs> FinishedLoad;
		public event EventHandler<WebFrameEventArgs> CanceledClientRedirect;

		public string MainFrameUrl
		{
			get => url;
			set
			{
				url = value;
				var ctx = SynchronizationContext.Current;
				int gen = Interlocked.Increment(ref generation);
				Action<Action> post = a => {
					if (ctx != null)
						ctx.Post(_ => { if (gen == generation) a(); }, null);
					else if (gen == generation)
						a();
				};
				Task.Run(() => Load(value, post));
			}
		}

		static string Resolve(Uri page, string location) => Regex.IsMatch(location, "^[a-zA-Z][a-zA-Z0-9+.-]*:") ? location : new Uri(page, location).ToString();

		void Load(string address, Action<Action> post)
		{
			for (int hop = 0; hop < 30 && address != null; hop++) {
				string next = null, title = "";
				if (Uri.TryCreate(address, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")) {
					try {
						var req = (HttpWebRequest)WebRequest.Create(uri);
						req.AllowAutoRedirect = false;
						req.CookieContainer = NSHttpCookieStorage.SharedStorage.Container;
						req.UserAgent = "Mozilla/5.0 (Macintosh) AppleWebKit";
						req.Timeout = 60000;
						HttpWebResponse resp;
						try {
							resp = (HttpWebResponse)req.GetResponse();
						} catch (WebException e) when (e.Response is HttpWebResponse r) {
							resp = r;
						}
						using (resp) {
							NSHttpCookieStorage.SharedStorage.Saw(uri);
							string location = resp.Headers["Location"];
							if ((int)resp.StatusCode / 100 == 3 && location != null) {
								string hopTo = address = Resolve(uri, location);
								post(() => url = hopTo);
								continue;
							}
							string html;
							var enc = string.IsNullOrEmpty(resp.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(resp.CharacterSet);
							using (var sr = new StreamReader(resp.GetResponseStream(), enc))
								html = sr.ReadToEnd();
							var m = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
							title = m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value).Trim() : "";
							// The refresh delay is ignored and the next page loads at once,
							// whereas WebView waits the given seconds first.
							m = Regex.Match(html, @"<meta[^>]+http-equiv=[""']?refresh[""']?[^>]+content=[""']\s*\d+\s*;\s*url=([^""'>]+)", RegexOptions.IgnoreCase);
							if (m.Success)
								next = Resolve(uri, WebUtility.HtmlDecode(m.Groups[1].Value.Trim()));
						}
					} catch (Exception e) when (e is WebException || e is IOException) {
						// A failed request is only logged and still ends in FinishedLoad with an
						// empty title, where WebView reports a failed load instead.
						Console.Error.WriteLine("[web] " + uri.GetLeftPart(UriPartial.Path) + ": " + e.Message);
					}
				}
				string loaded = address;
				post(() => {
					url = loaded;
					MainFrameDocument = new DomDocument(title);
					Console.WriteLine("[web] " + loaded.Split('?', '#')[0] + (title == "" ? "" : " \"" + title + "\""));
					FinishedLoad?.Invoke(this, new WebFrameEventArgs(mainFrame));
				});
				if (next == null)
					return;
				address = next;
				post(() => {
					url = next;
					CanceledClientRedirect?.Invoke(this, new WebFrameEventArgs(mainFrame));
				});
			}
		}
	}
}
