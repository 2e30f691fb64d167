/*
 * Reply to a rank-range query, holding the leaderboard name, the ranked entries and a total count.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class GetLeaderboardEntriesByRankRangeResponse : AbstractGluonResponseMessage
	{
		public GetLeaderboardEntriesByRankRangeResponse (
		){
		}
		public String leaderboardName {
			get ;
			set ;
		}		
		
		public List< RankedLeaderboardEntry > entries {
			get ;
			set ;
		}		
		
		public long totalEntries {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// Each entry is followed by a newline. With two entries, the text reads the entries
			// label, e1, e2, then the indented totalEntries line on its own; a null list leaves
			// the section empty.
			string entriesString = string.Empty;
			if (null != entries)
			{
				foreach (RankedLeaderboardEntry entry in entries)
				{
					entriesString += entry + "\n";
				}
			}
			
			String s = "GetLeaderboardEntriesByRankRangeResponse: " +
			"\n  leaderboardName: " + leaderboardName +
			"\n  entries: \n" + entriesString + 
			"  totalEntries: " + totalEntries + 
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
