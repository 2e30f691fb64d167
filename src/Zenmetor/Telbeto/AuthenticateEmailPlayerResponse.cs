/*
 * Receives the identity, session, player info and expiry returned for an email login, and prints
 * them with the base status.
 */
namespace zenmetor.Telbeto
{
	public class AuthenticateEmailPlayerResponse : AbstractGluonResponseMessage
    {
    	public AuthenticateEmailPlayerResponse() {}

		public string zenmetorId { get; set; }
		public string session { get; set; }
		public PlayerInfo playerInfo { get; set; }
		public string loginId { get; set; }
		/// <summary>
		/// An expiry that was never set reads as DateTime.MinValue, because DateTime cannot be
		/// null.
		/// </summary>
		public System.DateTime expireTime { get; set; }

		/// <summary>
		/// The status line comes from StatusToString on the base class and is always printed last.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "AuthenticateEmailPlayerResponse: \n" +
			                      "  zenmetorId: " + zenmetorId + "\n" +
			                      "  session: " + session + "\n" +
			                      "  playerInfo: \n" + playerInfo + "\n" +
			                      "  loginId: " + loginId + "\n" +
			                      "  expireTime: " + expireTime + "\n" +
			                      "  " + StatusToString();
			return outputString;
		}
    }
}
