/*
 * Picks which rewarded-video offer to present after a mission, at a given energy level or for an
 * item placement, records each offer's shows and cooldowns, and claims the reward from the game
 * server once a video completes. Offer definitions load from an asset in Init, and player counters
 * and show history live in _save, written by Save and restored by Load. TrackMissionResult or
 * SetGetItemsOffer store a selection; RunOffer or RunGetItemsOffer play it, update its history and
 * clear it. RewardHandler then queues the finished offer and registers ServerClaimCVAReward, whose
 * response OnClaimCVAReward applies. The claimed reward index is derived from the show count that
 * RunOffer wrote, so a claim has to follow its own show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;

using UnityEngine;
using Zenmetor;
using Zenmetor.Utils;
using zenmetor.Telbeto;


namespace CVA
{
	/// <summary>
	/// Lazily created singleton; Restart drops it, so the next Instance access builds a fresh
	/// object with an empty _save until Load is called again.
	/// </summary>
	public class Manager : IRestartable
	{
		protected Manager() {
			// Register itself in the global restart manager
			RestartManager.Instance.RegisterRestartable(this);
		}

		public const string DefaultCurrencyName = "Gem";

		private const string assetPath = "Assets/GlobalManagers/Data/StoreData/CVAData.asset";

		/// <summary>
		/// Offer order matters: every GetActive… query returns the first matching offer in this
		/// list.
		/// </summary>
		private List<Data> _offers = new List<Data>();
		private Data _selectedOffer;
		private Data _rewardingOffer;

		private Data _selectedGetItemsOffer;

		/// <summary>
		/// Same offers keyed by offerId, used to resolve reward names and server responses back to
		/// an offer.
		/// </summary>
		private Dictionary<string, Data> _offersMap = new Dictionary<string, Data>();

		private Save _save = new Save();

		/// <summary>
		/// Offers whose video finished but whose server claim has not yet been sent, keyed by
		/// offerId, so a repeat finish of the same offer replaces the earlier entry.
		/// </summary>
		private Dictionary<string, Data> _rewardsProcessed = new Dictionary<string, Data>();
		private static Manager _instance = null;
		public DateTime currentTime
		{
			get { return TimeUtils.GetPSTDateTime(); }
		}

		public bool hasOfferToShow
		{
			get { return _selectedOffer != null; }
		}

		public bool hasGetItemsOfferToShow
		{
			get { return _selectedGetItemsOffer != null; }
		}

		public Data selectedOffer
		{
			get { return _selectedOffer; }
		}

		public Data selectedGetItemsOffer
		{
			get { return _selectedGetItemsOffer; }
		}

		/// <summary>
		/// This and the two properties below prefer the get-items selection over the mission
		/// selection and ask for the upcoming reward (next = true).
		/// </summary>
		public string selectedOfferRewardId
		{
			get {
				Data offer = _selectedGetItemsOffer != null ? _selectedGetItemsOffer : _selectedOffer;
				return GetRewardItemId(offer, true);
			}
		}

		public int selectedOfferRewardCount
		{
			get {
				Data offer = _selectedGetItemsOffer != null ? _selectedGetItemsOffer : _selectedOffer;
				return GetRewardCount(offer, true);
			}
		}

		public int selectedOfferRewardIndex
		{
			get {
				Data offer = _selectedGetItemsOffer != null ? _selectedGetItemsOffer : _selectedOffer;
				return GetRewardIndex(offer, true);
			}
		}

		/// <summary>
		/// With next, the index for the coming show is showCount mod N; without it, the index of
		/// the last show is (N + showCount - 1) mod N. For N = 3 items and showCount 2, next gives
		/// 2 and last gives 1. After RunOffer raises showCount to 3, last gives 2, which matches
		/// what next showed before the video ran.
		/// </summary>
		public int GetRewardIndex(Data offer, bool next = false) {
			OfferSaveData offerSave = null;

			if (_save.offersData.TryGetValue(offer.offerId, out offerSave)) {
				return (next ? offerSave.showCount : offer.offerItemIds.Count + offerSave.showCount - 1) % offer.offerItemIds.Count;
			} 

			// No history means the offer was never run, so the first reward is used.
			return 0;
		}

		public int GetRewardCount(Data offer, bool next = false) {
			int nextIndex = GetRewardIndex(offer, next);
			return offer.rewardCounts[nextIndex];
		}

		public string GetRewardItemId(Data offer, bool next = false) {
			int nextIndex = GetRewardIndex(offer, next);
			return offer.offerItemIds[nextIndex];
		}

		public string GetHiddenMenuText() {
			string[] zones = GetZones();
			string result = string.Empty;
			for (int i=0; i<zones.Length; ++i) {
				// Each zone is appended as a new line, so the text starts with a line break.
				result = string.Format("{0}\nZone {1} video available: {2}", result, zones[i], PluginManager.Instance.IsAdColonyVideoAvailableByZone(zones[i]));
			}

			return result;
		}			

		public static Manager Instance
		{
			get 
			{
				// Init runs once per created instance; Restart sets this back to null so the asset
				// reloads on next access.
				if (_instance == null) 
				{
					_instance = new Manager();
					_instance.Init();
				}
				return _instance;
			}
		}

		public void Restart()
		{
			_instance = null;
		}

		/// <summary>
		/// Dictionary.Add throws if two offers share an offerId, so ids in the asset must be
		/// unique.
		/// </summary>
		public void Init() {
			CVADataList dataList = Zenmetor.AssetBundles.AssetBundles.Load(assetPath) as CVADataList; 
			_offers = dataList.data;
            for (int i = 0; i < _offers.Count; ++i) {
                Data offer = _offers[i];
                _offersMap.Add(offer.offerId, offer);
            }
		}

		/// <summary>
		/// Several offers may share a zone, so duplicates are removed.
		/// </summary>
		public string[] GetZones() {
			List <string> zones = new List<string>();

			for (int i=0; i<_offers.Count; ++i) {
				zones.Add(_offers[i].adZoneId);
			}
			return zones.Distinct().ToArray();
		}

		/// <summary>
		/// Keys are short codes that Load reads back one for one; dictionaries become ArrayLists
		/// via AccountProfile.
		/// </summary>
		public string Save() {
			Hashtable data = new Hashtable();
			data["mc"] = AccountProfile.GetArrayListFromDictionary(_save.missionsCompleted);
			data["mf"] = AccountProfile.GetArrayListFromDictionary(_save.missionsFailed);
			data["mcr"] = _save.missionsCompletedInRow;
			data["mfr"] = _save.missionsFailedInRow;
			data["ecr"] = _save.eventsCompletedInRow;
			data["efr"] = _save.eventsFailedInRow;

			data["od"] = SaveOffersData(_save.offersData);

			string jsonString = EW3Json.jsonEncode(data);
			string encValue = SaveManager.Encrypt(jsonString);
			return jsonString;
		}

		/// <summary>
		/// Each offer becomes a four-element list: id, period start, last show, show count, in the
		/// order FillOfferSave reads them.
		/// </summary>
		private ArrayList SaveOffersData(Dictionary<string, OfferSaveData> data) {
			ArrayList saveData = new ArrayList(data.Count);
			foreach (string key in data.Keys) {
				OfferSaveData value = data[key];

				ArrayList offerSave = new ArrayList(4);
				offerSave.Add(key);
				// The "g" format with the invariant culture keeps only hours and minutes, so
				// reloaded times lose their seconds.
				offerSave.Add(value.periodBegin.ToString("g", CultureInfo.InvariantCulture));
				offerSave.Add(value.lastShow.ToString("g", CultureInfo.InvariantCulture));
				offerSave.Add(value.showCount);

				saveData.Add(offerSave);
			}

			return saveData;
		}

		/// <summary>
		/// A null list, such as from a save with no "od" key, produces an empty history.
		/// </summary>
		private Dictionary<string, OfferSaveData> FillOfferSave(ArrayList save) {
			Dictionary<string, OfferSaveData> data = new Dictionary<string, OfferSaveData>(save == null ? 0 : save.Count);
            if (save == null)
            {
                return data;
            }
            foreach (ArrayList offerSave in save) {
				// The JSON decoder yields numbers as double, hence the cast through double before
				// int.
				data.Add((string) offerSave[0], new OfferSaveData() {
					periodBegin = DateTime.ParseExact((string) offerSave[1], "g", CultureInfo.InvariantCulture),
					lastShow = DateTime.ParseExact((string) offerSave[2], "g", CultureInfo.InvariantCulture),
					showCount = (int) (double) offerSave[3]
				});
			}

			return data;
		}
			
		/// <summary>
		/// An empty or null string is replaced by an empty JSON object; any exception while reading
		/// is swallowed, so fields set before the failure keep their new values and the rest keep
		/// their old ones.
		/// </summary>
		public void Load(string data) {
			if (data == null || data == string.Empty) {
				data = "{}";
			}

			try
			{
				Hashtable decodedResult = (Hashtable)EW3Json.jsonDecode(data);

				AccountProfile.FillDictionary(_save.missionsCompleted, (ArrayList)decodedResult["mc"]);
				AccountProfile.FillDictionary(_save.missionsFailed, (ArrayList)decodedResult["mf"]);
				_save.missionsCompletedInRow = (int) (double) decodedResult["mcr"];
				_save.missionsFailedInRow = (int) (double) decodedResult["mfr"];
				_save.eventsCompletedInRow = (int) (double) decodedResult["ecr"];
				_save.eventsFailedInRow = (int) (double) decodedResult["efr"];

				_save.offersData = FillOfferSave((ArrayList) decodedResult["od"]);
			}
			catch (System.Exception) {}
		}
			
		private bool IsOfferAvailable(Data offer) {
			OfferSaveData offerSave = null;
			DateTime curTime = currentTime;
			
			// Jailbroken devices never get offers.
			if (Integrity.IsJailbroken()) {
				return false;
			}

			// Blocks the offer when now is before startDate or after endDate, and blocks offers
			// not marked availableInTutorial until every tutorial has finished.
			bool today = curTime < offer.startDate || curTime > offer.endDate;
			bool failed = TutorialTownManager.Instance.IfAllTutorialHaveFinish() ? false : true;
			bool fail = !offer.availableInTutorial && failed;
			if (today || fail) {
				return false;
			}
			
			// An offer with no history passes on the window and tutorial checks alone.
			if (_save.offersData.TryGetValue(offer.offerId, out offerSave)) {
				// Blocked when the repeat limit is reached inside a running reset period: with
				// maxRepeatCount 3, resetPeriod one day and showCount 3, it stays hidden until one
				// day after periodBegin. A zero resetPeriod turns this limit off.
				bool hasMaxPeriodShows = offerSave.showCount >= offer.maxRepeatCount
					&& offer.resetPeriod > TimeSpan.Zero 
					&& curTime.Subtract(offerSave.periodBegin) < offer.resetPeriod;
				// Cooldown between shows: with showPeriod one hour and the last show 30 minutes
				// ago, the offer is blocked.
				bool periodElapsed = offer.showPeriod > TimeSpan.Zero
					&& curTime.Subtract(offerSave.lastShow) < offer.showPeriod;
				if (hasMaxPeriodShows || periodElapsed) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Fires only on every Nth matching count, where N is missionResultCount: with N = 3, a
		/// failure streak of 6 passes and 4 does not. N = 0 always passes. Counters come from the
		/// mission-specific tables when the offer names a mission, otherwise from the regular or
		/// event streaks. The switch uses the reported result, so Any always passes.
		/// </summary>
		private bool DoesMissionSatisfyOfferCounterConditions(Data offer, MissionType type, string missionId, MissionResult result) {
			if (offer.missionResultCount == 0) {
				return true;
			}

			if (!string.IsNullOrEmpty(offer.missionId)) {
				switch (result) {
				case MissionResult.Any:
					return true;
				case MissionResult.Success:
					// The indexer needs an entry for missionId; UpdateMissionStatistics adds one
					// for regular missions before offers are queried.
					return _save.missionsCompleted[missionId] % offer.missionResultCount == 0;
				case MissionResult.Failure:
					return _save.missionsFailed[missionId] % offer.missionResultCount == 0;
				default:
					return false;
				}
			}
			else if (type == MissionType.Regular) {
				switch (result) {
				case MissionResult.Any:
					return true;
				case MissionResult.Success:
					return _save.missionsCompletedInRow % offer.missionResultCount == 0;
				case MissionResult.Failure:
					return _save.missionsFailedInRow % offer.missionResultCount == 0;
				default:
					return false;
				}
			}
			else if (type == MissionType.Event) {
				switch (result) {
				case MissionResult.Any:
					return true;
				case MissionResult.Success:
					return _save.eventsCompletedInRow % offer.missionResultCount == 0;
				case MissionResult.Failure:
					return _save.eventsFailedInRow % offer.missionResultCount == 0;
				default:
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A None type or result on the offer, or an empty missionId, acts as a wildcard; the
		/// mission id comparison ignores case.
		/// </summary>
		private bool DoesOfferMeetMissionResult(Data offer, MissionType type, string missionId, MissionResult result) {
			return (offer.missionType == MissionType.None || offer.missionType == type)
				&& (offer.missionResult == MissionResult.None || offer.missionResult == result)
				&& (string.IsNullOrEmpty(offer.missionId) || string.Compare(offer.missionId, missionId, StringComparison.OrdinalIgnoreCase) == 0)
			&& DoesMissionSatisfyOfferCounterConditions(offer, type, missionId, result);
		}

		private Data GetActiveMissionResultOffer(MissionType type, string missionId, MissionResult result) {
            // Payer filter used by all three queries: for payers any payerType other than NotPayer
            // matches, and for non-payers any other than None matches.
            bool isPayer = AnalyticManager.Instance.GetUserMonetization() > 0;

			// Only offers with PlacementType.None are mission offers, and a video must be ready in
			// the offer's ad zone.
			return _offers.Where(
				offer => (offer.placementType == PlacementType.None) 
							&& ((offer.payerType != PayerType.NotPayer && isPayer) || (offer.payerType != PayerType.None && !isPayer))
							&& DoesOfferMeetMissionResult(offer, type, missionId, result)
							&& IsOfferAvailable(offer)
							&& PluginManager.Instance.IsAdColonyVideoAvailableByZone(offer.adZoneId))
				.FirstOrDefault();
		}

        /// <summary>
        /// Matches only offers whose energyAmount equals the current energy exactly.
        /// </summary>
        private Data GetActiveEnergyOffer(int currentEnergy)
        {
            bool isPayer = AnalyticManager.Instance.GetUserMonetization() > 0;

            return _offers.Where(
                offer => (offer.placementType == PlacementType.Energy)
                            && ((offer.payerType != PayerType.NotPayer && isPayer) || (offer.payerType != PayerType.None && !isPayer))
                            && ((offer.energyAmount == currentEnergy) && IsOfferAvailable(offer))
                            && PluginManager.Instance.IsAdColonyVideoAvailableByZone(offer.adZoneId))
                .FirstOrDefault();
        }

		private Data GetActiveGetItemsOffer(PlacementType offerPlacementType) {
            bool isPayer = AnalyticManager.Instance.GetUserMonetization() > 0;

			return _offers.Where(
                offer => (offer.placementType == offerPlacementType)
					&& ((offer.payerType != PayerType.NotPayer && isPayer) || (offer.payerType != PayerType.None && !isPayer))
					&& IsOfferAvailable(offer)
					&& PluginManager.Instance.IsAdColonyVideoAvailableByZone(offer.adZoneId))
				.FirstOrDefault();
		}

		/// <summary>
		/// Per-mission tables are kept only for regular missions with an id. Streaks reset the
		/// opposite counter, so after success, success, failure the completed streak is 0 and the
		/// failed streak is 1. Any result other than Success or Failure leaves every counter
		/// unchanged.
		/// </summary>
		private void UpdateMissionStatistics(MissionType type, string missionId, MissionResult result) {
			if (type == MissionType.Regular) {
				if (!string.IsNullOrEmpty(missionId)) {
					if (result == MissionResult.Success) {
						int counter = 0;
						if (!_save.missionsCompleted.TryGetValue(missionId, out counter)) {
							counter = 0;
						}
						// Pre-increment stores the new count, capped at 255.
						_save.missionsCompleted[missionId] = Mathf.Min(++counter, 255);	// max count just for savings (not half byte)
					}
					else if (result == MissionResult.Failure) {
						int counter = 0;
						if (!_save.missionsFailed.TryGetValue(missionId, out counter)) {
							counter = 0;
						}
						_save.missionsFailed[missionId] = Mathf.Min(++counter, 255);	// max count just for savings (not half byte)
					}
				}

				if (result == MissionResult.Success) {
					++_save.missionsCompletedInRow;
					_save.missionsFailedInRow = 0;
				}
				else if (result == MissionResult.Failure) {
					++_save.missionsFailedInRow;
					_save.missionsCompletedInRow = 0;
				}
			}
			else if (type == MissionType.Event) {
				if (result == MissionResult.Success) {
					++_save.eventsCompletedInRow;
					_save.eventsFailedInRow = 0;
				}
				else if (result == MissionResult.Failure) {
					++_save.eventsFailedInRow;
					_save.eventsCompletedInRow = 0;
				}
			}
		}

		public void SetGetItemsOffer(PlacementType offerPlacementType) {			
			_selectedGetItemsOffer = GetActiveGetItemsOffer(offerPlacementType);
		}

		/// <summary>
		/// A non-empty missionId is checked against the level config, and on a non-Google build or
		/// a level flagged ignoreCVA the selection is cleared and no statistics are recorded.
		/// </summary>
		public void TrackMissionResult(MissionType type, string missionId, MissionResult result) {
            if(!string.IsNullOrEmpty(missionId))
            {
                LevelData levelData = LevelManager.Singleton.LevelsConfig.GetLevelData(missionId);

				// level ignore or
				// not buildgoogle
				if (!AJavaTools.Properties.IsBuildGoogle() || (levelData != null && levelData.ignoreCVA)) {
					InvalidateOffer();
					return;
				}
            }

			// Counters are updated before offers are queried, so the modulo checks see this result
			// included.
			UpdateMissionStatistics(type, missionId, result);

			// Cleared so that TrackEnergyDepletion and the fallback below do not keep a previous
			// selection.
			_selectedOffer = null;
			if (type == MissionType.Event) {
				// After an event an energy offer takes priority, and the mission offer is only
				// looked up if none matched.
				TrackEnergyDepletion();
			}
			_selectedOffer = _selectedOffer != null ? _selectedOffer : GetActiveMissionResultOffer(type, missionId, result);

			if (_selectedOffer != null) {
				// A fresh id per selection ties the displayed and converted analytics events
				// together.
				_selectedOffer.GenerateGuid();
			}
		}

		private void TrackEnergyDepletion() {
            Data energyOffer = GetActiveEnergyOffer((int)TowerManager.Instance.EnergyPoint);
			_selectedOffer = energyOffer != null ? energyOffer : _selectedOffer;
		}			
			
		/// <summary>
		/// If no video is ready, nothing is recorded or shown, but the public RunOffer overloads
		/// still clear the selection.
		/// </summary>
		private void RunOffer(Data offer) {
			if (!PluginManager.Instance.IsAdColonyVideoAvailableByZone(offer.adZoneId)) {
				return;
			}

			OfferSaveData offerSave = null;
			// The first show starts a reset period with showCount 1. Later shows count up; once
			// maxRepeatCount is reached the next show starts a new period at 1, so with
			// maxRepeatCount 3 the counts run 1, 2, 3, 1.
			if (!_save.offersData.TryGetValue(offer.offerId, out offerSave)) {
				offerSave = new OfferSaveData() {
					periodBegin = currentTime,
					lastShow = currentTime,
					showCount = 1
				};
                _save.offersData.Add(offer.offerId, offerSave);
			}
			else {
				if (offerSave.showCount >= offer.maxRepeatCount) {
					offerSave.periodBegin = currentTime;
					offerSave.showCount = 1;
				}
				else {
					++offerSave.showCount;
				}
				offerSave.lastShow = currentTime;
			}

			PluginManager.Instance.ShowAdColonyVideoAvailableByZone(offer.adZoneId);

            Guid guid = offer.guid;
            string offerType = offer.analyticTypeId.ToString();
			
            AnalyticManager.Instance.TrackAD( offerType, "AD_DISPLAYED", "VIDEO", guid, offerType, "ADCOLONY" );
		}

		public void RunGetItemsOffer() {
			RunOffer(_selectedGetItemsOffer);
			InvalidateGetItemsOffer();
		}

		public void InvalidateGetItemsOffer() {
			_selectedGetItemsOffer = null;
		}

		public void RunOffer() {
			RunOffer(_selectedOffer);
			InvalidateOffer();
		}

		public void InvalidateOffer() {
			_selectedOffer = null;
		}

		/// <summary>
		/// name is matched first against the default currency, which is ignored, and then against
		/// offerId; unknown names and failed completions do nothing.
		/// </summary>
		public void RewardHandler(bool success, string name, int amount) {
			if (name.Equals(DefaultCurrencyName, StringComparison.OrdinalIgnoreCase)) {
				return;
			}

            Data offer = null;
            if (!_offersMap.TryGetValue(name, out offer) || offer == null) {
				return;
			}

			if (success) {
				_rewardsProcessed[offer.offerId] = offer;
				// The claim runs through ConnectManager rather than directly, and OnClaimCVAReward
				// acknowledges it with SendACK.
				ConnectManager.Instance.RegisterHandler(ServerClaimCVAReward, true);
			}
		}

		private void ServerClaimCVAReward() {
            // Takes whichever queued offer comes first and removes it before sending.
            KeyValuePair<string, Data> firstOffer = _rewardsProcessed.First();

			Data offer = firstOffer.Value;
			string offerId = offer.offerId;
			// next is false here, so these give the reward of the last recorded show, which is the
			// one the player just watched.
			int rewardIndex = GetRewardIndex(offer);
			string rewardId = GetRewardItemId(offer);
			int rewardCount = GetRewardCount(offer);

            _rewardsProcessed.Remove(offer.offerId);

			string payload = "{\"messageType\":\"tapjoy\", \"op_type\":\"claim_cva\", ";
			// An "energy" reward sends only the encrypted count; any other sends the encrypted
			// item JSON.
			if (rewardId.Equals("energy", StringComparison.OrdinalIgnoreCase)) {
				payload += "\"energy\":\"" + Utils.DesEncrypt(rewardCount.ToString()) + "\"";
			}
			else {
				payload += "\"props\":[\"" + Utils.DesEncrypt(offer.ToItemJSON(rewardIndex)) + "\"]";
			}
			// The whole save JSON is embedded as a string value, so its quotes are escaped.
			payload += ",\"cvaId\":\"" + offerId + "\", \"cvaSave\": \"" + Save().Replace("\"", "\\\"") + "\"}";
			Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnClaimCVAReward);
		}

		private void OnClaimCVAReward(CustomGameServerMessageMessage cgsmm) {
			if (cgsmm.succeeded) {
				// Acknowledged before the response is used.
				ConnectManager.Instance.SendACK(ServerClaimCVAReward, true);

				Hashtable result = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
				GameManager.Instance.ParseCommonReward(result);

				Data offer = null;
                if (result.ContainsKey("cvaId"))
                {
					string offerId = (string) result["cvaId"];
					// An id the server returns that is not in the map leaves offer null, so
					// analytics report "undefined" with Guid.Empty and the default reward title is
					// shown.
					if (!_offersMap.TryGetValue(offerId, out offer)) {
						offer = null;
					}					
				}

				string offerType = "undefined";
				Guid offerGuid = Guid.Empty;
				if (offer != null) {
					offerType = offer.analyticTypeId.ToString();
                    
					offerGuid = offer.guid;
				}

                AnalyticManager.Instance.TrackAD( offerType , "AD_CONVERSION", "VIDEO", offerGuid, offerType, "ADCOLONY" );
                
                
				// The server's energy value replaces the local total rather than being added to
				// it.
				if (result["energy"] != null)
				{
					int energyValue = (int) (double) result["energy"]; 
					TowerManager.Instance.EnergyPoint = (Zenmetor.RuntimeDataProtection.Encrypted<int>)energyValue;

					EnergyManager.Instance.UpdateEnergyStorage();

					UIBattleRewardsHandler.needRefresh = true;
				}

				// Show message box
				string rewardTitle = Localization.instance.Get("IDS_CVA_DEFAULT_REWARD");
				if (offer != null) {
					rewardTitle = Localization.instance.Get(offer.offerRewardTitleId);
				}
				UIMessageBoxManager.Instance.ShowMessageBox(rewardTitle, string.Empty, MB_TYPE.MB_OK);

				UIManager.Instance.SendMessage("OnGachaRewardReceived", SendMessageOptions.DontRequireReceiver);
			} else {
				// With no payload or no error code the claim is acknowledged as failed with a
				// fixed code; a known error code is acknowledged as handled and shown to the
				// player.
				if (cgsmm.response.payload == null) {
					ConnectManager.Instance.SendACK(ServerClaimCVAReward, false,
						"99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
				} else {
					string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload.ToString());
					if (string.IsNullOrEmpty(errorCode)) {
						ConnectManager.Instance.SendACK(ServerClaimCVAReward, false,
							"99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
					} else {
						ConnectManager.Instance.SendACK(ServerClaimCVAReward, true,
							errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
						UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
					}
				}
			}
		}
	}
}
