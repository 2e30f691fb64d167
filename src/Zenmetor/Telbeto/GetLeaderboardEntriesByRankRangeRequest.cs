/*
 * Asks for leaderboard entries between two ranks, filtered by an EntityType. The two constructors
 * differ only in whether a passthrough is supplied. In the longer one, passthrough comes before
 * type, so positional arguments must follow that order.
 */
using System;

namespace zenmetor.Telbeto
{
	public class GetLeaderboardEntriesByRankRangeRequest : AbstractGluonMessage
	{
		public GetLeaderboardEntriesByRankRangeRequest (
		string leaderboardName, 
		long minRank, 
		long maxRank, 
		EntityType type)
		{
			this.leaderboardName = leaderboardName;
			this.minRank = minRank;
			this.maxRank = maxRank;
			this.type = type;
			this.passthrough = null;
		}
		public GetLeaderboardEntriesByRankRangeRequest (
		string leaderboardName, 
		long minRank, 
		long maxRank, 
		string passthrough, 
		EntityType type)
		{
			this.leaderboardName = leaderboardName;
			this.minRank = minRank;
			this.maxRank = maxRank;
			this.type = type;
			this.passthrough = passthrough;
		}
		public string leaderboardName {
			get ;
			set ;
		}		
		
		/// <summary>
		/// Both rank bounds are stored as given; nothing here compares minRank with maxRank or
		/// checks their sign.
		/// </summary>
		public long minRank {
			get ;
			set ;
		}		
		
		public long maxRank {
			get ;
			set ;
		}		
		
		public EntityType type {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "GetLeaderboardEntriesByRankRangeRequest: " + 
			"\n  leaderboardName: " + leaderboardName +
			"\n  minRank: " + minRank +
			"\n  maxRank: " + maxRank +
			"\n  type: " + type + 
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
