/*
 * Keeps a static PlayHaven-style interface in which Init, OnDestroy, the dismiss and failure
 * callbacks, and ShowBlockedWindow all do nothing. ShowWindow is the only method with behaviour:
 * it hands the placement name to AAds_Wrapper when a network is reachable. GetBadgeNumber always
 * returns an empty string, so callers get no badge count from it.
 */
using UnityEngine;

// -------------------------------------------------------------------------------------------- //
public class PluginPlayHaven
{ 
    // -------------------------------------------------------------------------------------------- //
    public static void Init(string token, string secretKey)
    {
        // do nothing
    }

    // -------------------------------------------------------------------------------------------- //
    public static void OnDestroy()
    {
        // do nothing
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static void PlayHavenContentDidDismiss(string placement)
    {
        // do nothing
    }

    // -------------------------------------------------------------------------------------------- //
    public static void PlayHavenRequestFailedWithError(string placement, string error)
    {
        // do nothing
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static void ShowWindow(string placement)
    {
        // Only NotReachable stops the request; carrier or local-area reachability lets it through,
        // even if the connection later fails.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        AAds_Wrapper.Instance.ShowPlacementAd(placement);
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static void ShowBlockedWindow(string placement)
    {
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static string GetBadgeNumber()
    {
        return string.Empty;
    }
}
