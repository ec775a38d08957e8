// Stand-in for DotNetOpenAuth (OAuth 1.0a consumer): builds requests that carry a real HMAC-SHA1 OAuth Authorization header.
using System;
using System.Linq;
using System.Net;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth.ChannelElements;

namespace DotNetOpenAuth.Messaging
{
	[Flags]
	public enum HttpDeliveryMethods
	{
		None = 0,
		AuthorizationHeaderRequest = 0x1,
		PostRequest = 0x2,
		GetRequest = 0x4
	}

	public interface ITamperProtectionChannelBindingElement
	{
	}

	public class MessageReceivingEndpoint
	{
		public MessageReceivingEndpoint (string locationUri, HttpDeliveryMethods method)
		{
			Location = new Uri (locationUri);
			AllowedMethods = method;
		}

		public Uri Location { get; private set; }
		public HttpDeliveryMethods AllowedMethods { get; private set; }
	}
}

namespace DotNetOpenAuth.OAuth.ChannelElements
{
	public interface IConsumerTokenManager
	{
		string ConsumerKey { get; }
		string ConsumerSecret { get; }
		string GetTokenSecret (string token);
	}

	public class HmacSha1SigningBindingElement : ITamperProtectionChannelBindingElement
	{
	}
}

namespace DotNetOpenAuth.OAuth
{
	public enum ProtocolVersion
	{
		V10a
	}

	public class ServiceProviderDescription
	{
		public MessageReceivingEndpoint RequestTokenEndpoint { get; set; }
		public MessageReceivingEndpoint UserAuthorizationEndpoint { get; set; }
		public MessageReceivingEndpoint AccessTokenEndpoint { get; set; }
		public ITamperProtectionChannelBindingElement[] TamperProtectionElements { get; set; }
		public ProtocolVersion ProtocolVersion { get; set; }
	}

	public class DesktopConsumer
	{
		readonly IConsumerTokenManager tokenManager;

		/// <summary>
		/// The service description is ignored here. The real DesktopConsumer uses its endpoints and
		/// signing elements to obtain and sign tokens.
		/// </summary>
		public DesktopConsumer (ServiceProviderDescription serviceDescription, IConsumerTokenManager tokenManager)
		{
			this.tokenManager = tokenManager;
		}

		public HttpWebRequest PrepareAuthorizedRequest (MessageReceivingEndpoint endpoint, string accessToken)
		{
			var oauth = new global::OAuth.OAuthBase ();
			string method = (endpoint.AllowedMethods & HttpDeliveryMethods.PostRequest) != 0 ? "POST" : "GET";
			string timeStamp = oauth.GenerateTimeStamp (), nonce = oauth.GenerateNonce (), url, parameters;
			string signature = oauth.GenerateSignature (endpoint.Location, tokenManager.ConsumerKey, tokenManager.ConsumerSecret, accessToken,
				tokenManager.GetTokenSecret (accessToken), method, timeStamp, nonce, global::OAuth.OAuthBase.SignatureTypes.HMACSHA1, out url, out parameters);
			var fields = new[] { "oauth_consumer_key", tokenManager.ConsumerKey, "oauth_nonce", nonce, "oauth_signature", signature,
				"oauth_signature_method", "HMAC-SHA1", "oauth_timestamp", timeStamp, "oauth_token", accessToken, "oauth_version", "1.0" };
			var request = (HttpWebRequest)WebRequest.Create (endpoint.Location);
			request.Method = method;
			request.Headers [HttpRequestHeader.Authorization] = "OAuth " + string.Join (",", Enumerable.Range (0, fields.Length / 2)
				.Select (i => fields [i * 2] + "=\"" + oauth.UrlEncode (fields [i * 2 + 1]) + "\""));
			return request;
		}
	}
}
