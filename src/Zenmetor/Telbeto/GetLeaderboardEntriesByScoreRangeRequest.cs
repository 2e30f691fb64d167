/*
 * Asks for a page of leaderboard entries whose scores fall between two bounds, filtered by
 * EntityType and optionally ordered by a LeaderboardSortingOrder. Four constructors cover the
 * combinations of with or without passthrough and with or without sort order. ToString prints
 * every field, sortOrder included.
 */
using System;

namespace zenmetor.Telbeto
{
	public class GetLeaderboardEntriesByScoreRangeRequest : AbstractGluonMessage
	{
		/// <summary>
		/// sortOrder is not assigned here, so it keeps the default value of
		/// LeaderboardSortingOrder.
		/// </summary>
		public GetLeaderboardEntriesByScoreRangeRequest (
		string leaderboardName, 
		long minScore, 
		long maxScore, 
		int page, 
		int pageSize, 
		EntityType type)
		{
			this.leaderboardName = leaderboardName;
			this.minScore = minScore;
			this.maxScore = maxScore;
			this.page = page;
			this.pageSize = pageSize;
			this.type = type;
			this.passthrough = null;
		}
		/// <summary>
		/// Same as the first constructor plus a passthrough, which comes before type in the
		/// argument order; sortOrder again keeps its default.
		/// </summary>
		public GetLeaderboardEntriesByScoreRangeRequest (
		string leaderboardName, 
		long minScore, 
		long maxScore, 
		int page, 
		int pageSize, 
		string passthrough, 
		EntityType type)
		{
			this.leaderboardName = leaderboardName;
			this.minScore = minScore;
			this.maxScore = maxScore;
			this.page = page;
			this.pageSize = pageSize;
			this.type = type;
			this.passthrough = passthrough;
		}
		
		/// <summary>
		/// Sets sortOrder explicitly while passthrough is reset to null.
		/// </summary>
		public GetLeaderboardEntriesByScoreRangeRequest (
		string leaderboardName, 
		long minScore, 
		long maxScore, 
		int page, 
		int pageSize, 
		EntityType type,
		LeaderboardSortingOrder sortOrder)
		{
			this.leaderboardName = leaderboardName;
			this.minScore = minScore;
			this.maxScore = maxScore;
			this.page = page;
			this.pageSize = pageSize;
			this.type = type;
			this.sortOrder = sortOrder;
			this.passthrough = null;
		}
		/// <summary>
		/// The only constructor that sets every field, passthrough included.
		/// </summary>
		public GetLeaderboardEntriesByScoreRangeRequest (
		string leaderboardName, 
		long minScore, 
		long maxScore, 
		int page, 
		int pageSize, 
		string passthrough, 
		EntityType type,
		LeaderboardSortingOrder sortOrder)
		{
			this.leaderboardName = leaderboardName;
			this.minScore = minScore;
			this.maxScore = maxScore;
			this.page = page;
			this.pageSize = pageSize;
			this.type = type;
			this.sortOrder = sortOrder;
			this.passthrough = passthrough;
		}
		public string leaderboardName {
			get ;
			set ;
		}		
		
		public long minScore {
			get ;
			set ;
		}		
		
		public long maxScore {
			get ;
			set ;
		}		
		
		/// <summary>
		/// page and pageSize are ints stored as given; nothing here checks that they are positive
		/// or says whether page counts from zero or one.
		/// </summary>
		public int page {
			get ;
			set ;
		}		
		
		public int pageSize {
			get ;
			set ;
		}		
		
		public EntityType type {
			get ;
			set ;
		}		
		
		public LeaderboardSortingOrder sortOrder {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "GetLeaderboardEntriesByScoreRangeRequest: " + 
			"\n  leaderboardName: " + leaderboardName +
			"\n  minScore: " + minScore +
			"\n  maxScore: " + maxScore +
			"\n  page: " + page +
			"\n  pageSize: " + pageSize +
			"\n  type: " + type + 
			"\n  sortOrder: " + sortOrder + 
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
