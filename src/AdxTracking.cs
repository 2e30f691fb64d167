/*
 * Forwards analytics to the AdX plugin. Each named action becomes a LogEvent call, and each
 * purchase becomes a revenue report in USD, with the price cast from float to decimal.
 */
using UnityEngine;
using Zenmetor.Plugins.AStats;

//
//--------------------------------------------
//
public class AdxTracking
{
	//--------------------------------------------
	public static void Init() 
    {
		// do nothing
	}

	//--------------------------------------------
	public static void TrackAction(string eventName)
    {
        AdX.LogEvent(eventName);
	}

	//--------------------------------------------
	public static void TrackSuccessfulPurchase(float itemPrice, string currencyCode)
    {
        AdX.TrackRevenueInUsd((decimal) itemPrice);
	}
}
