using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for SetMatchmakingScoresRequest. One can query this response for:
	/// 1. the list of matchmaking IDs corresponding to the list of matchmaking scores that we failed to set.
	/// </summary>
	public class SetMatchmakingScoresResponse : AbstractGluonResponseMessage
    {
        public SetMatchmakingScoresResponse() {}

        public List<string> matchmakingIds { get; set; }

		public override string ToString ()
		{
			string matchmakingIdsString = string.Empty;
			if (matchmakingIds != null)
			{
				foreach (string id in matchmakingIds)
				{
					matchmakingIdsString = matchmakingIdsString + id + "\n";
				}
			}

			string outputString = "SetMatchmakingScoresResponse: \n" +
					              "  matchmakingIds: \n" + matchmakingIdsString +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
