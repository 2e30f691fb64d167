// Stands in for the ChartBoost ads SDK: started with the app's id and signature; no ad network is reachable here.
using UnityEngine;

namespace Zenmetor.ChartBoost
{
	public static class ChartBoost
	{
		public static void Init(string appId, string appSignature, string[] locationsToCache)
		{
			Debug.Log("[ChartBoost] " + appId + " started; no ads available");
		}
	}
}
