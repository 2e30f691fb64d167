/*
 * Holds the player info and currency returned after a currency delta is applied, together with the
 * status that the base class supplies.
 */
namespace zenmetor.Telbeto
{
	public class ApplyCurrencyDeltaResponse : AbstractGluonResponseMessage
    {
		public ApplyCurrencyDeltaResponse() {}

		public PlayerInfo playerInfo { get; set; }
	    public Currency currency { get; set; }

		/// <summary>
		/// playerInfo and currency each start on a new line and are rendered by their own ToString,
		/// so a null one leaves an empty line; the status text from StatusToString comes last.
		/// </summary>
		public override string ToString() {
			string outputStr = "ApplyCurrencyDeltaResponse: \n" +
			                      "  playerInfo: " + "\n" + playerInfo + "\n" +
			                      "  currency: " + "\n" + currency + "\n" +
			                      "  " + StatusToString();
			return outputStr;
		}
    }
}
