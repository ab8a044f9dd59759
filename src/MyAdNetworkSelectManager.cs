using UnityEngine;

/// <summary>
/// Moves on to the next ad network after one that failed. Flurry is the only network in this
/// project, so after it fails no ad is shown.
/// </summary>
public class MyAdNetworkSelectManager : MonoBehaviour
{
    public void ShowBanner_TryAnother(string failedNetwork)
    {
        Debug.Log("My AdNetworkSelect: banner failed on " + failedNetwork + ", no other network; no banner shown");
    }

    public void ShowInterstitial_TryAnother(string failedNetwork)
    {
        Debug.Log("My AdNetworkSelect: interstitial failed on " + failedNetwork + ", no other network; no interstitial shown");
    }
}
