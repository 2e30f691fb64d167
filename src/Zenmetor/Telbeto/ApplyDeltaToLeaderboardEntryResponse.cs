/*
 * Reply to the leaderboard delta request, carrying only the leaderboard name besides the base
 * status text, which ToString appends last.
 */
using System;

namespace zenmetor.Telbeto
{
	public class ApplyDeltaToLeaderboardEntryResponse : AbstractGluonResponseMessage
	{
		public ApplyDeltaToLeaderboardEntryResponse (
		){
		}
		public String leaderboardName {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			String s = "ApplyDeltaToLeaderboardEntryResponse: " +
			"\n  leaderboardName: " + leaderboardName +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
