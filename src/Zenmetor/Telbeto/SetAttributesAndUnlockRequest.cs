/*
 * Builds the request that writes attribute values for players and releases their locks, holding a
 * list of PlayerAndAttributes and an optional passthrough.
 */
using System.Collections.Generic;
namespace zenmetor.Telbeto
{
    public class SetAttributesAndUnlockRequest : AbstractGluonMessage
    {
    	/// <summary>
    	/// The list is kept by reference, and passthrough is null in this form.
    	/// </summary>
    	public SetAttributesAndUnlockRequest(List<PlayerAndAttributes> playerAndAttributes){
    		this.playerAndAttributes = playerAndAttributes;
			passthrough = null;
    	}

		public SetAttributesAndUnlockRequest(List<PlayerAndAttributes> playerAndAttributes, string passthrough){
			this.playerAndAttributes = playerAndAttributes;
			this.passthrough = passthrough;
		}

		public List<PlayerAndAttributes> playerAndAttributes { get; set; }

		/// <summary>
		/// Each entry is rendered by its own ToString followed by a newline; a null list prints
		/// nothing after the label.
		/// </summary>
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

			string outputString = "SetAttributesAndUnlockRequest: \n" +
					              "  playerAndAttributes: " + playerAndAttributesString + "\n" +
					              "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
