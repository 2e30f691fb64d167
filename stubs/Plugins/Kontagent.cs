// Stands in for the Kontagent analytics SDK: sessions and events go to the log; the user id is made once per install.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Zenmetor.Kontagent
{
	public static class Kontagent
	{
		const string UserIdKey = "KontagentUserId";
		static string apiKey;

		public static void StartSession(string key, bool testServer)
		{
			apiKey = key;
			Debug.Log("[Kontagent] session for " + key + (testServer ? " (test server)" : "") + ", user " + GetUserID());
		}

		public static string GetUserID()
		{
			if (!PlayerPrefs.HasKey(UserIdKey))
			{
				PlayerPrefs.SetString(UserIdKey, ((ulong)new System.Random().Next() << 20 ^ (ulong)DateTime.UtcNow.Ticks).ToString());
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetString(UserIdKey);
		}

		public static void LogEvent(string st1, string st2, string st3)
		{
			LogEvent(null, st1, st2, st3, null, null, null);
		}

		public static void LogEvent(string name, string st1, string st2, string st3, int? level, int? value, Dictionary<string, string> data)
		{
			if (apiKey == null)
				return;
			StringBuilder line = new StringBuilder("[Kontagent] evt n=" + name + " st1=" + st1 + " st2=" + st2 + " st3=" + st3 + " l=" + level + " v=" + value);
			if (data != null)
				foreach (KeyValuePair<string, string> e in data)
					line.Append(' ').Append(e.Key).Append('=').Append(e.Value);
			Debug.Log(line.ToString());
		}

		/// <summary>price in US cents.</summary>
		public static void RevenueTracking(int price)
		{
			if (apiKey != null)
				Debug.Log("[Kontagent] mtu v=" + price);
		}
	}
}
