// Plain stand-in for the Flurry ad service: a fetched ad space is received at once, or fails when
// hasAd is false (set by a test, or by a run with FLURRY_NO_AD in the environment); what would be
// shown or removed is logged.
using System;
using UnityEngine;

public enum FlurryAdPlacement { BannerTop, Interstitial }

public static class FlurryAndroidManager
{
    public static event Action<string> adAvailableForSpaceEvent, adNotAvailableForSpaceEvent, onAdClosedEvent, onApplicationExitEvent,
        onRenderFailedEvent, spaceDidFailToReceiveAdEvent, spaceDidReceiveAdEvent, onAdClickedEvent, onAdOpenedEvent, onVideoCompletedEvent;

    internal static void Fetched(string adSpace, bool received)
    {
        Action<string> handler = received ? spaceDidReceiveAdEvent : spaceDidFailToReceiveAdEvent;
        if (handler != null)
            handler(adSpace);
    }
}

public static class FlurryAndroid
{
    public static bool hasAd = Environment.GetEnvironmentVariable("FLURRY_NO_AD") == null;

    public static void onStartSession(string apiKey, bool enableLogging, bool enableTestAds)
    {
        Debug.Log("Flurry session started: " + apiKey);
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
    {
        Debug.Log("Flurry fetch: " + adSpace);
        FlurryAndroidManager.Fetched(adSpace, hasAd);
    }

    public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
    {
        Debug.Log("Flurry display: " + adSpace + " (" + placement + ")");
    }

    public static void removeAd(string adSpace)
    {
        Debug.Log("Flurry remove: " + adSpace);
    }
}
