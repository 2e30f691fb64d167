using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for SetAttributesAndUnlockRequest. One can query this response for:
	/// 1. list of player attributes that we have set and unlocked
	/// </summary>
    public class SetAttributesAndUnlockResponse : AbstractGluonResponseMessage
    {
    	public SetAttributesAndUnlockResponse() {}
		
		public List<PlayerAndAttributes> playerAndAttributes { get; set; }

		public override string ToString ()
		{
			string playerAndAttributesString = string.Empty;
			if (playerAndAttributes != null)
			{
				foreach (PlayerAndAttributes player in playerAndAttributes)
				{
					playerAndAttributesString = playerAndAttributesString + player + "\n";
				}
			}

			string outputString = "SetAttributesAndUnlockResponse: \n" +
					              "  playerAndAttributes: " + playerAndAttributesString + "\n" +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
