/*
 * The analytics client used while no stream client is built in: it takes every event and sends
 * nothing.
 */
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic
{
	/// <summary>
	/// Every member does nothing and keeps no state, so calls may come in any order and any number
	/// of times; the passed event fields and userData dictionaries are never read.
	/// </summary>
	public class AnalyticsClientDummy : IZenmetorAnalytic
	{
		public void LogEvent(string name, string st1, string st2, string st3, int level, int val) { }
		public void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, object> data) { }
		/// <summary>
		/// The user id is an empty string rather than null, so callers that concatenate or compare
		/// it get an ordinary value.
		/// </summary>
		public string GetUserID() { return string.Empty; }
		/// <summary>
		/// The heartbeat period is accepted and dropped; no timer is started.
		/// </summary>
		public void SetHeartbeatPeriod(int seconds) { }
		public void LogIAP(int PriceInUSCents, string productId, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData) { }
		public void LogTutorialStepComplete(string stepName, int stepNumber, int secondsInGame, Dictionary<string, object> userData) { }
		public void LogMissionResolution(MissionResolution resolution, string failureReason, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData) { }
		public void LogCurrencySink(int cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData) { }
		public void LogCurrencySource(int cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData) { }
	}
}
