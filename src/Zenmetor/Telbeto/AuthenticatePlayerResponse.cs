/*
 * Receives the login id, player info, session and expiry returned for a basic login.
 */
namespace zenmetor.Telbeto
{
	public class AuthenticatePlayerResponse : AbstractGluonResponseMessage
    {
    	public AuthenticatePlayerResponse() {}

        public string loginId { get; set; }
		public PlayerInfo playerInfo { get; set; }
		public string session { get; set; }
		public System.DateTime expireTime { get; set; }

		/// <summary>
		/// Unlike the other login responses, there is no zenmetorId line; the status from the base
		/// class is printed last.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "AuthenticatePlayerResponse: \n" +
			                      "  loginId: " + loginId + "\n" +
			                      "  playerInfo: \n" + playerInfo + "\n" +
			                      "  session: " + session + "\n" +
			                      "  expireTime: " + expireTime + "\n" +
			                      "  " + StatusToString();
			return outputString;
		}
    }
}
