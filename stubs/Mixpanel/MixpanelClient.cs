// Stand-in for mixpanel-csharp: every tracked event is appended as one JSON line to analytics/mixpanel.log in the cloud folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using StubCloud;

namespace Mixpanel
{
	public class MixpanelClient
	{
		static readonly object fileLock = new object ();
		readonly string token;

		/// <summary>
		/// config and superProperties are ignored here; the library merges superProperties into
		/// every event it sends.
		/// </summary>
		public MixpanelClient (string token, object config = null, object superProperties = null)
		{
			this.token = token;
		}

		public bool Track (string @event, object properties)
		{
			return Track (@event, null, properties);
		}

		public bool Track (string @event, object distinctId, object properties)
		{
			var props = new Dictionary<string, object> { { "token", token }, { "time", (long)(DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalSeconds } };
			if (distinctId != null)
				props ["distinct_id"] = Convert.ToString (distinctId);
			if (properties is IDictionary<string, object> dict)
				foreach (var p in dict)
					props [p.Key] = p.Value == null ? null : Convert.ToString (p.Value);
			else if (properties != null)
				foreach (var p in properties.GetType ().GetProperties ())
					props [p.Name] = Convert.ToString (p.GetValue (properties));
			string line = new JavaScriptSerializer ().Serialize (new Dictionary<string, object> { { "event", @event }, { "properties", props } });
			lock (fileLock) {
				string dir = Path.Combine (CloudFolder.Root, "analytics");
				Directory.CreateDirectory (dir);
				File.AppendAllText (Path.Combine (dir, "mixpanel.log"), line + "\n");
			}
			// This always returns true, while the library returns whether Mixpanel accepted the
			// request.
			return true;
		}
	}
}
