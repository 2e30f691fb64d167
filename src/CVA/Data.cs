/*
 * Serializable definitions for rewarded-video offers and the player's saved progress toward them.
 * Data is one configured offer: its date window, repeat and cooldown limits, targeting by payer
 * status, placement and mission outcome, and its rewards. OfferSaveData holds one offer's show
 * history, and Save holds mission counters plus that history keyed by offer id.
 */
using System;
using System.Collections.Generic;

namespace CVA {

	public enum PayerType
	{
		None,
		Payer,
		NotPayer
	}

	public enum MissionType
	{
		None,
		Regular,
		Event
	}

	public enum MissionResult
	{
		None,
		Any,
		Success,
		Failure
	}

	public enum PlacementType
	{
		None,
		Heal,
		Summon,
		Energy,
		More,
		Gacha
	}

	public enum PersistantPeriodType
	{
		Timespan,
		Mission,
		Energy
	}

	[Serializable] 
	public class Data
	{
		public string offerId;

		public string startDateStr;
		public string endDateStr;
		public DateTime startDate;
		public DateTime endDate;
	
		public int maxRepeatCount;

		public string resetPeriodStr;
		public TimeSpan resetPeriod;

		public string showPeriodStr;
		public TimeSpan showPeriod; 

		public PayerType payerType;  

		public PlacementType placementType;
		public string missionId;
		public MissionType missionType;
		public MissionResult missionResult;
		public int missionResultCount;
		public int energyAmount;

		public string adZoneId;

		/// <summary>
		/// offerItemIds and rewardCounts are parallel lists: index i gives both the item id and the
		/// amount of one reward, and GetRewardIndex cycles through them one step per show.
		/// </summary>
		public List<string> offerItemIds = new List<string>();
		public List<int> rewardCounts = new List<int>();
		public string currencyName;

		public string offerTitleId;
		public string offerDescriptionId;
		public string offerRewardTitleId;

		public AnalyticTypeId analyticTypeId;

		public bool availableInTutorial;

		/// <summary>
		/// Set only by GenerateGuid, so it stays Guid.Empty until an offer is picked for a mission
		/// result.
		/// </summary>
		private Guid _guid;

		public Guid guid {
			get { return _guid; }
		}

		public void GenerateGuid() {
			_guid = Guid.NewGuid();
		}

		/// <summary>
		/// For example, item "p1" with count 5 at the given index yields { "prop_id":"p1",
		/// "count":"5" }, with the count written as a quoted string.
		/// </summary>
		public string ToItemJSON(int index = 0)
		{
			return "{ \"prop_id\":\"" + offerItemIds[index] + "\", \"count\":\"" + rewardCounts[index] + "\" }";
		}
	}

	[Serializable] 
	public class OfferSaveData
	{
		public DateTime periodBegin;
		public DateTime lastShow;
		public int showCount;
	}

	[Serializable] 
	public class Save
	{
		public Dictionary<string, int> missionsCompleted = new Dictionary<string, int>();
		public Dictionary<string, int> missionsFailed = new Dictionary<string, int>();
		public int missionsCompletedInRow;
		public int missionsFailedInRow;
		public int eventsCompletedInRow;
		public int eventsFailedInRow;

		public Dictionary<string, OfferSaveData> offersData = new Dictionary<string, OfferSaveData>();
	}
}
