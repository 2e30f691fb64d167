/*
 * Builds the message that re-authenticates an existing session by login id, session id and game
 * id. It carries no platform or store. The protocol and SDK version fields are fixed, and
 * passthrough is either null or the caller's value.
 */
namespace zenmetor.Telbeto
{
    public class AuthenticateSessionRequest : AbstractGluonMessage
    {
    	/// <summary>
    	/// Short form; passthrough stays null.
    	/// </summary>
    	public AuthenticateSessionRequest(string loginId, string sessionId, string gameId)
    	{
			this.loginId = loginId;
			this.sessionId = sessionId;
			this.gameId = gameId;
			// The same fixed values as every other request here that carries these fields.
			protocolVersion = 1;
			clientSdkVersion = "2.1.7";
			
			passthrough = null;
		}

		/// <summary>
		/// Identical to the short form except for keeping the supplied passthrough.
		/// </summary>
		public AuthenticateSessionRequest(string loginId, string sessionId, string gameId, string passthrough)
		{
			this.loginId = loginId;
			this.sessionId = sessionId;
			this.gameId = gameId;
			protocolVersion = 1;
			clientSdkVersion = "2.1.7";

			this.passthrough = passthrough;
		}
		
		public string loginId { get; set; }
		public string sessionId { get; set; }
		public string gameId { get; set; }
		public int protocolVersion { get; set; }
		public string clientSdkVersion { get; set; }


		/// <summary>
		/// Lists the five data fields and passthrough, one per line; null values print empty.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "AuthenticateSessionRequest: \n" +
			                      "  loginId: " + loginId + "\n" +
			                      "  sessionId: " + sessionId + "\n" +
			                      "  gameId: " + gameId + "\n" +
			                      "  protocolVersion: " + protocolVersion + "\n" +
			                      "  clientSdkVersion: " + clientSdkVersion + "\n" +
								  "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
