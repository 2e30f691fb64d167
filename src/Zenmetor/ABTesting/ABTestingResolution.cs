/*
 * The outcome of an A/B test lookup: the variant this device falls in and the values it sets
 * (Data, over the defaults). Ready once the lookup has ended; Commit keeps it for the runs that
 * cannot reach the content host.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Utils;

namespace Zenmetor.ABTesting
{
	public class ABTestingResolution
	{
		public const string CommittedKey = "ABTestingResolution";

		public bool Ready { get; internal set; }
		public Dictionary<string, string> Data { get; private set; }

		public string VariantId
		{
			get
			{
				string id;
				return Data.TryGetValue("VariantId", out id) ? id : null;
			}
		}

		public ABTestingResolution(Dictionary<string, string> defaults)
		{
			Data = new Dictionary<string, string>(defaults);
		}

		public void Commit()
		{
			PlayerPrefs.SetString(CommittedKey, EW3Json.jsonEncode(new Hashtable(Data)));
			PlayerPrefs.Save();
		}
	}
}
