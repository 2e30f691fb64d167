/*
 * Defines an analytics logging contract and a mission outcome enum. Implementations log generic
 * events, with or without an extra data dictionary, as well as purchases, tutorial steps, mission
 * outcomes, and currency sinks and sources. Most of the typed calls also take HCBalance,
 * SCBalance, seconds in game and a user data dictionary.
 */
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic {
	

	/// <summary>
	/// Zenmetor Analytics of Mission resolution
	/// </summary>
	public enum MissionResolution
	{
		/// <summary>
		/// The explicit values fix the numeric codes, so reordering the members keeps 0, 1 and 2
		/// unchanged.
		/// </summary>
		MISSION_STARTED = 0,
		MISSION_COMPLETED = 1,
		MISSION_FAILED = 2
	}

	public interface IZenmetorAnalytic
	{
		void LogEvent(string name, string st1, string st2, string st3, int level, int val);
		void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary <string,object> data);
		string GetUserID();
		void SetHeartbeatPeriod(int seconds);
		/// <summary>
		/// The price is an int count of US cents, so 4.99 dollars is passed as 499.
		/// </summary>
		void LogIAP(int PriceInUSCents, string productId, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData);
		void LogTutorialStepComplete(string stepName, int stepNumber, int secondsInGame, Dictionary<string, object> userData);
		void LogMissionResolution(MissionResolution resolution, string failureReason, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData);
		void LogCurrencySink(int cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData);
		void LogCurrencySource(int cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData);
	}
}
