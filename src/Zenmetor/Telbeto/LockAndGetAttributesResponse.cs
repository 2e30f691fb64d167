using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for LockAndGetAttributesRequest. One can query this response for:
	/// 1. list of player attributes that we have the lock on
	/// 2. if attribute was locked, the time locked
	/// 3. if attribute was locked, the time after which we will be automatically unlocked
	/// </summary>
   	public class LockAndGetAttributesResponse : AbstractGluonResponseMessage
    {
    	public LockAndGetAttributesResponse() {}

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

			string outputString = "LockAndGetAttributesResponse: \n" +
					              "  playerAndAttributes: " + playerAndAttributesString + "\n" +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
