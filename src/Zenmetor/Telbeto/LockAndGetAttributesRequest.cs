/*
 * Builds the request that locks a set of attributes for a list of players for a number of seconds,
 * with a flag for optimistic locking. The two constructors differ only in passthrough. ToString
 * flattens each list into one space-separated line.
 */
using System.Collections.Generic;
namespace zenmetor.Telbeto
{
    public class LockAndGetAttributesRequest : AbstractGluonMessage
    {
    	/// <summary>
    	/// The lists are kept by reference, so later changes the caller makes to them show up in
    	/// this request; lockDurationSeconds is not range-checked.
    	/// </summary>
    	public LockAndGetAttributesRequest(List<string> attributeNames, int lockDurationSeconds, bool optimisticLocking, List<string> playerIds)
		{
			this.attributeNames = attributeNames;
			this.lockDurationSeconds = lockDurationSeconds;
			this.optimisticLocking = optimisticLocking;
			this.playerIds = playerIds;

			passthrough = null;
		}

    	public LockAndGetAttributesRequest(List<string> attributeNames, int lockDurationSeconds, bool optimisticLocking, List<string> playerIds, string passthrough)
		{
			this.attributeNames = attributeNames;
			this.lockDurationSeconds = lockDurationSeconds;
			this.optimisticLocking = optimisticLocking;
			this.playerIds = playerIds;
			this.passthrough = passthrough;
		}

		public List<string> attributeNames { get; set; }
		public int lockDurationSeconds { get; set; }
		public bool optimisticLocking { get; set; }
		public List<string> playerIds { get; set; }

		/// <summary>
		/// Each name or id gets a trailing space: attributeNames ["hp","gold"] prints as "hp gold
		/// ". A null or empty list leaves just the label.
		/// </summary>
		public override string ToString ()
		{
			string attributeNamesString = string.Empty;
			
			string playerIdsString = string.Empty;

			if (attributeNames != null)
			{
				foreach (string attributeName in attributeNames)
				{
					attributeNamesString = attributeNamesString + attributeName + " ";
				}
			}

			if (playerIds != null)
			{
				foreach (string playerId in playerIds)
				{
					playerIdsString = playerIdsString + playerId + " ";
				}
			}

			string outputString = "LockAndGetAttributesRequest: \n" +
					              "  attributeNames: " + attributeNamesString + "\n" +
			                      "  lockDurationSeconds: " + lockDurationSeconds + "\n" +
			                      "  optimisticLocking: " + optimisticLocking + "\n" +
			                      "  playerIds: " + playerIdsString + "\n" +
					              "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
