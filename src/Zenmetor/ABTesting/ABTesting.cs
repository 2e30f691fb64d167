/*
 * The device's standing in A/B tests: parameters["__RandomId"] is a number from 0 to 99 drawn once
 * per install, which places the device in test variants and staged server rules.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ABTesting
{
	public static class ABTesting
	{
		public const string RandomIdKey = "__RandomId";
		public static readonly Dictionary<string, int> parameters = new Dictionary<string, int>();

		static ABTesting()
		{
			if (!PlayerPrefs.HasKey(RandomIdKey))
			{
				PlayerPrefs.SetInt(RandomIdKey, new System.Random().Next(100));
				PlayerPrefs.Save();
			}
			parameters[RandomIdKey] = PlayerPrefs.GetInt(RandomIdKey);
		}
	}
}
