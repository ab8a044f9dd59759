/*
 * Drives banner, interstitial and video ads through the Flurry Android plugin and hands each
 * failure to a fallback network. Public calls only request an ad for a space. The plugin's events
 * report back: spaceDidReceiveAdEvent displays the ad, while the two failure events pass control
 * to MyAdNetworkSelectManager or MyVideoAdManager with "flurry" as the network that failed. The
 * banner and interstitial flags make each request display at most once, however many receive
 * events arrive. Handlers are attached in OnEnable and detached in OnDisable, so a disabled
 * manager reacts to no ad events.
 */
using UnityEngine;

public class MyFlurryManager : MonoBehaviour 
{
	public GameObject AdNetworkSelectManager;
	public MyVideoAdManager VideoAdManager;
    private bool isBannerVisible;
	private bool isInterstitialVisible;

	void OnEnable()
	{
		// Every handler added here is removed in OnDisable; keep the two lists matched so no event
		// reaches a disabled object.
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent += onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent += onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent += onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent += onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent += onVideoCompletedEvent;
	}

	void OnDisable()
	{
		FlurryAndroidManager.adAvailableForSpaceEvent -= adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent -= onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent -= onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent -= onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent -= onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent -= onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent -= onVideoCompletedEvent;
	}
	
	void Start () 
	{
		FlurryAndroid.onStartSession(MyGameConstants.FLURRY_APP_API_KEY, true, false);
	}

	public void ShowBanner(MyBannerSizeEnum selectedBannerSize)
	{
		// Only Empty is checked; any other size fetches the same top banner.
		if (selectedBannerSize == MyBannerSizeEnum.Empty)
			return;
		
        // Cleared so the next receive event for the banner space displays it.
        isBannerVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_BANNER, FlurryAdPlacement.BannerTop); // Ad show & fetch.
	}

	public void ShowInterstitial()
	{
		isInterstitialVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_INTERSTITIAL, FlurryAdPlacement.Interstitial); // Ad show & fetch.
	}

	public void PlayVideo()
	{
		// Videos keep no visibility flag, so every receive event for the video space displays the
		// ad again and grants coins again.
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_VIDEO, FlurryAdPlacement.Interstitial); // Ad show & fetch.
	}

	public void DestroyBanner()
	{
		Debug.Log("My Flurry DestroyBanner");
		FlurryAndroid.removeAd(MyGameConstants.FLURRY_ID_BANNER);
	}
	

	// Flurry CallBack
	private void adAvailableForSpaceEvent( string adSpace )
	{
		Debug.Log("My Flurry adAvailableForSpaceEvent: " + adSpace);
	}
	
	/// <summary>
	/// Handles the same three spaces exactly as spaceDidFailToReceiveAdEvent does; a space matching
	/// none of the IDs is only logged.
	/// </summary>
	private void adNotAvailableForSpaceEvent( string adSpace )
	{
		Debug.Log("My Flurry adNotAvailableForSpaceEvent: " + adSpace);
		
		if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER))
		{
			// Banners are not removed before falling back, while interstitial and video spaces
			// are.
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL))
		{
			FlurryAndroid.removeAd(adSpace);
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO))
		{
			FlurryAndroid.removeAd(adSpace);
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	
	private void spaceDidFailToReceiveAdEvent( string adSpace )
	{
		Debug.Log("My Flurry spaceDidFailToReceiveAdEvent: " + adSpace);

        if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER))
        {
            AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
        }
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL))
		{
			FlurryAndroid.removeAd(adSpace);
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO))
		{
			FlurryAndroid.removeAd(adSpace);
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	
	private void spaceDidReceiveAdEvent( string adSpace )
	{
		Debug.Log("My Flurry spaceDidReceiveAdEvent: " + adSpace);
		
		// The space name chooses the ad kind; each branch compares it against an ID from
		// MyGameConstants.
		if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER))
		{
			// Example: a fetch sets the flag false, the first receive displays the banner and sets
			// it true, and a second receive for the same request is ignored.
			if (!isBannerVisible)
			{
				FlurryAndroid.displayAd(MyGameConstants.FLURRY_ID_BANNER, FlurryAdPlacement.BannerTop, 1000);
				isBannerVisible = true;
			}
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL))
		{
			if(!isInterstitialVisible)
			{
				FlurryAndroid.displayAd(MyGameConstants.FLURRY_ID_INTERSTITIAL, FlurryAdPlacement.Interstitial, 1000);
				isInterstitialVisible = true;
			}
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO))
		{
			FlurryAndroid.displayAd(MyGameConstants.FLURRY_ID_VIDEO, FlurryAdPlacement.Interstitial, 1000);
			// Coins are granted as soon as the video is displayed, not in onVideoCompletedEvent.
			VideoAdManager.giveCoinsForPlayingVideo();
		}
	}
	
	private void onVideoCompletedEvent( string adSpace )
	{
		// Completed ads are removed from their space, as closed ones are in onAdClosedEvent.
		FlurryAndroid.removeAd(adSpace);
		Debug.Log("My Flurry onVideoCompletedEvent: " + adSpace);
	}

	private void onAdClosedEvent( string adSpace )
	{
		Debug.Log("My Flurry onAdClosedEvent: " + adSpace);
		FlurryAndroid.removeAd(adSpace);
	}
	
	private void onApplicationExitEvent( string adSpace )
	{
		Debug.Log("My Flurry onApplicationExitEvent: " + adSpace);
	}
	
	private void onRenderFailedEvent( string adSpace )
	{
		Debug.Log("My Flurry onRenderFailedEvent: " + adSpace);
	}

	private void onAdClickedEvent( string adSpace )
	{
		Debug.Log("My Flurry onAdClickedEvent: " + adSpace);
	}
	
	private void onAdOpenedEvent( string adSpace )
	{
		Debug.Log("My Flurry onAdOpenedEvent: " + adSpace);
	}
}
