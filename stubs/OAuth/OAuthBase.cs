// Stand-in for the OAuthBase helper class (OAuth 1.0 signing, with the added includeVersion switch):
// HMAC-SHA1 signatures as RFC 5849 describes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OAuth
{
	public class OAuthBase
	{
		public enum SignatureTypes
		{
			/// <summary>
			/// Only HMACSHA1 exists here; the usual helper also lists PLAINTEXT and RSASHA1.
			/// </summary>
			HMACSHA1
		}

		static readonly RandomNumberGenerator random = RandomNumberGenerator.Create ();

		// Whether oauth_version=1.0 is part of the signed parameters.
		public bool includeVersion { get; set; } = true;

		public string GenerateNonce ()
		{
			// The nonce here is 32 hex digits from a cryptographic generator, while the usual
			// helper returns a random integer written in decimal.
			var bytes = new byte[16];
			random.GetBytes (bytes);
			return string.Concat (bytes.Select (b => b.ToString ("x2")));
		}

		public string GenerateTimeStamp ()
		{
			return ((long)(DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString ();
		}

		public string GenerateSignature (Uri url, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod,
			string timeStamp, string nonce, SignatureTypes signatureType, out string normalizedUrl, out string normalizedRequestParameters)
		{
			var parameters = new List<KeyValuePair<string, string>> ();
			foreach (string pair in url.Query.TrimStart ('?').Split (new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf ('=');
				string name = Decode (eq < 0 ? pair : pair.Substring (0, eq));
				if (name != "oauth_signature")
					parameters.Add (new KeyValuePair<string, string> (name, eq < 0 ? "" : Decode (pair.Substring (eq + 1))));
			}
			parameters.Add (new KeyValuePair<string, string> ("oauth_consumer_key", consumerKey));
			parameters.Add (new KeyValuePair<string, string> ("oauth_nonce", nonce));
			parameters.Add (new KeyValuePair<string, string> ("oauth_signature_method", "HMAC-SHA1"));
			parameters.Add (new KeyValuePair<string, string> ("oauth_timestamp", timeStamp));
			if (!string.IsNullOrEmpty (token))
				parameters.Add (new KeyValuePair<string, string> ("oauth_token", token));
			if (includeVersion)
				parameters.Add (new KeyValuePair<string, string> ("oauth_version", "1.0"));

			normalizedUrl = url.Scheme + "://" + url.Host + (url.IsDefaultPort ? "" : ":" + url.Port) + url.AbsolutePath;
			normalizedRequestParameters = string.Join ("&", parameters.Select (p => UrlEncode (p.Key) + "=" + UrlEncode (p.Value ?? ""))
				.OrderBy (p => p.Substring (0, p.IndexOf ('=')), StringComparer.Ordinal).ThenBy (p => p, StringComparer.Ordinal));
			string signatureBase = httpMethod.ToUpperInvariant () + "&" + UrlEncode (normalizedUrl) + "&" + UrlEncode (normalizedRequestParameters);
			using (var hmac = new HMACSHA1 (Encoding.ASCII.GetBytes (UrlEncode (consumerSecret ?? "") + "&" + UrlEncode (tokenSecret ?? ""))))
				return Convert.ToBase64String (hmac.ComputeHash (Encoding.ASCII.GetBytes (signatureBase)));
		}

		// Percent-encodes the UTF-8 bytes of everything but the unreserved characters (RFC 3986), with upper-case hex.
		public string UrlEncode (string value)
		{
			var sb = new StringBuilder ();
			foreach (byte b in Encoding.UTF8.GetBytes (value ?? "")) {
				char c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
					sb.Append (c);
				else
					sb.Append ('%').Append (b.ToString ("X2"));
			}
			return sb.ToString ();
		}

		static string Decode (string value)
		{
			return Uri.UnescapeDataString (value.Replace ('+', ' '));
		}
	}
}
