using System;
using System.Collections.Generic;
using DotNetOpenAuth.OAuth.ChannelElements;

namespace DravoTia
{
	/// <summary>
	/// Keeps the consumer key and secret and the secret of each stored access token in memory, for
	/// DotNetOpenAuth to sign SmugMug requests with.
	/// </summary>
	public class InMemoryTokenManager : IConsumerTokenManager
	{
		private Dictionary<string, string> tokensAndSecrets = new Dictionary<string, string> ();

		public string ConsumerKey { get; set; }
		public string ConsumerSecret { get; set; }
		public string AccessToken { get; set; }

		public void StoreNewAccessToken (string accessToken, string accessTokenSecret)
		{
			tokensAndSecrets [accessToken] = accessTokenSecret;
		}

		public string GetTokenSecret (string token)
		{
			return tokensAndSecrets [token];
		}
	}
}
