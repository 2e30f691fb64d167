/*
 * Carries a list of MatchmakingScore entries to be set, with an optional passthrough.
 */
using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// This object represents the request to set matchmaking scores.
	/// </summary>
	public class SetMatchmakingScoresRequest : AbstractGluonMessage
    {
		/// <summary>
		/// The list is stored by reference, and passthrough is null in this form.
		/// </summary>
		public SetMatchmakingScoresRequest(List<MatchmakingScore> matchmakingScores)
		{
			this.matchmakingScores = matchmakingScores;
			passthrough = null;
		}

		public SetMatchmakingScoresRequest(List<MatchmakingScore> matchmakingScores, string passthrough)
		{
			this.matchmakingScores = matchmakingScores;
			this.passthrough = passthrough;
		}

        public List<MatchmakingScore> matchmakingScores { get; set; }

		/// <summary>
		/// Each score is rendered by MatchmakingScore.ToString and then followed by a newline,
		/// because that method adds none; a null list prints only the label.
		/// </summary>
		public override string ToString ()
		{
			string matchmakingScoresString = string.Empty;
			if (matchmakingScores != null)
			{
				foreach (MatchmakingScore score in matchmakingScores)
				{
					matchmakingScoresString = matchmakingScoresString + score + "\n";
				}
			}

			string outputString = "SetMatchmakingScoresRequest: \n" +
					              "  matchmakingScores: \n" + matchmakingScoresString +
					              "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
