// Stands in for the GWallet payment SDK (a wallet of store credit and subscription offers): the wallet service is not supported on this device, so the balance stays 0 and no offer is made.
using System.Collections.Generic;
using UnityEngine;

public class GWSubscriptionRecommendation_Unity
{
	public string m_storeSkuCode;
	public string m_displayUrl;
}

public static class GWalletHelper
{
	public static List<GWSubscriptionRecommendation_Unity> subscription_recommendations = new List<GWSubscriptionRecommendation_Unity>();
	static int balance;

	/// <summary>Changes come back as onGWalletBalanceChanged / onGWalletSubscriptionRecommendationsChanged to the given object.</summary>
	public static void Init(GameObject callbackObject, string playerId)
	{
		Debug.Log("[GWallet] not supported on this device");
	}

	public static bool IsDeviceSupported() { return false; }
	public static bool IsSubscriptionRecommendationAvailable() { return subscription_recommendations.Count > 0; }
	public static int GetBalance() { return balance; }

	public static void SubtractCurrency(int amount, string reason, string item)
	{
		balance -= amount;
	}
}

public static class GWallet
{
	/// <summary>Starts the wallet's subscription flow, which cannot run here: nothing is bought.</summary>
	public static void Subscribe(string subscriptionJson, string playerId)
	{
		Debug.Log("[GWallet] subscription not available: " + subscriptionJson);
	}
}
