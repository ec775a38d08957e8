// Stand-in for the OAuthProtocol helper source file: an OAuth token and its secret.
namespace OAuthProtocol
{
	public class OAuthToken
	{
		public OAuthToken (string token, string secret)
		{
			Token = token;
			Secret = secret;
		}

		public string Token { get; private set; }
		public string Secret { get; private set; }
	}
}
