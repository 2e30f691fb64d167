/*
 * Holds the fields of a request that applies a signed delta to one owner's entry in a named
 * leaderboard. Either constructor fills them; the shorter one sets the inherited passthrough to
 * null.
 */
using System;

namespace zenmetor.Telbeto
{
	public class ApplyDeltaToLeaderboardEntryRequest : AbstractGluonMessage
	{
		public ApplyDeltaToLeaderboardEntryRequest (
		string leaderboardName, 
		string ownerId, 
		long delta)
		{
			this.leaderboardName = leaderboardName;
			this.ownerId = ownerId;
			this.delta = delta;
			this.passthrough = null;
		}
		public ApplyDeltaToLeaderboardEntryRequest (
		string leaderboardName, 
		string ownerId, 
		long delta, 
		string passthrough)
		{
			this.leaderboardName = leaderboardName;
			this.ownerId = ownerId;
			this.delta = delta;
			this.passthrough = passthrough;
		}
		public string leaderboardName {
			get ;
			set ;
		}		
		
		public string ownerId {
			get ;
			set ;
		}		
		
		public long delta {
			get ;
			set ;
		}		
		
		/// <summary>
		/// Null strings concatenate as empty text, so an unset name or passthrough prints as a
		/// blank after its label.
		/// </summary>
		public override string ToString() 
		{
			String s = "ApplyDeltaToLeaderboardEntryRequest: " +
			"\n  leaderboardName: " + leaderboardName +
			"\n  ownerId: " + ownerId +
			"\n  delta: " + delta +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
