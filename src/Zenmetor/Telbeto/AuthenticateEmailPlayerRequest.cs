/*
 * Builds the login message for an email player: login id, email, password, game, platform and
 * store. Each constructor passes the password through Common.EncodeMD5 and sets the protocol and
 * SDK version fields to fixed values. The two constructors differ only in whether passthrough is
 * null or supplied. ToString lists every field for logging.
 */
namespace zenmetor.Telbeto
{
    public class AuthenticateEmailPlayerRequest : AbstractGluonMessage
    {
    	public AuthenticateEmailPlayerRequest(string loginId, string email, string password, string gameId, PlatformType platform, string store)
    	{
			this.loginId = loginId;
			this.email = email;
			// The stored password is the result of Common.EncodeMD5 on the argument; the ToString
			// below prints that result.
			this.password = Common.EncodeMD5(password);
			this.gameId = gameId;
			this.platform = platform;
			this.store = store;
			protocolVersion = 1;
			// A fixed SDK version string, not taken from the caller.
			clientSdkVersion = "2.1.7";

			passthrough = null;
		}

		/// <summary>
		/// Identical to the first constructor apart from keeping the caller's passthrough.
		/// </summary>
		public AuthenticateEmailPlayerRequest(string loginId, string email, string password, string gameId, PlatformType platform, string store, string passthrough)
		{
			this.loginId = loginId;
			this.email = email;
			this.password = Common.EncodeMD5(password);
			this.gameId = gameId;
			this.platform = platform;
			this.store = store;
			protocolVersion = 1;
			clientSdkVersion = "2.1.7";

			this.passthrough = passthrough;
		}


		public string loginId { get; set; }
		public string email { get; set; }
		public string password { get; set; }
		public string gameId { get; set; }
		public PlatformType platform { get; set; }
		public string store { get; set; }
		public int protocolVersion { get; set; }
		public string clientSdkVersion { get; set; }


		/// <summary>
		/// Fields appear one per line in a fixed order, with passthrough last and no trailing
		/// newline.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "AuthenticateEmailPlayerRequest: \n" +
			                      "  loginId: " + loginId + "\n" +
			                      "  email: " + email + "\n" +
			                      "  password: " + password + "\n" +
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
