/*
 * Builds the login message for a Facebook player: access token, client id and secret, game,
 * platform and store. Both constructors set every one of these fields and the fixed protocol and
 * SDK version values. They differ only in passthrough, which the short form leaves null. ToString
 * lists every field for logging.
 */
namespace zenmetor.Telbeto
{
    public class AuthenticateFacebookPlayerRequest : AbstractGluonMessage
    {
    	/// <summary>
    	/// The token and client credentials are stored exactly as passed; nothing here checks for
    	/// null or empty values.
    	/// </summary>
    	public AuthenticateFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId, PlatformType platform, string store)
    	{
			this.loginId = loginId;
			this.accessToken = accessToken;
			this.clientId = clientId;
			this.clientSecret = clientSecret;
			this.gameId = gameId;
			this.platform = platform;
			this.store = store;
			protocolVersion = 1;
			// Set to a fixed string on every instance, regardless of arguments.
			clientSdkVersion = "2.1.7";

			passthrough = null;
		}

		/// <summary>
		/// Same assignments as the constructor above, plus the caller's passthrough.
		/// </summary>
		public AuthenticateFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId, PlatformType platform, string store, string passthrough)
		{
			this.loginId = loginId;
			this.accessToken = accessToken;
			this.clientId = clientId;
			this.clientSecret = clientSecret;
			this.gameId = gameId;
			this.platform = platform;
			this.store = store;
			protocolVersion = 1;
			clientSdkVersion = "2.1.7";

			this.passthrough = passthrough;
		}

		public string loginId { get; set; }
		public string accessToken { get; set; }
		public string clientId { get; set; }
		public string clientSecret { get; set; }
		public string gameId { get; set; }
		public PlatformType platform { get; set; }
		public string store { get; set; }
		public int protocolVersion { get; set; }
		public string clientSdkVersion { get; set; }


		/// <summary>
		/// Null string fields print as nothing after their label, and the enum platform prints as
		/// its member name.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "AuthenticateFacebookPlayerRequest: \n" +
			                      "  loginId: " + loginId + "\n" +
			                      "  accessToken: " + accessToken + "\n" +
			                      "  clientId: " + clientId + "\n" +
			                      "  clientSecret: " + clientSecret + "\n" +
			                      "  gameId: " + gameId + "\n" +
			                      "  platform: " + platform + "\n" +
			                      "  store: " + store + "\n" +
			                      "  protocolVersion: " + protocolVersion + "\n" +
			                      "  clientSdkVersion: " + clientSdkVersion + "\n" +
								  "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
