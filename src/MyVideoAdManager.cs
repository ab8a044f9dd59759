using UnityEngine;

public class MyVideoAdManager : MonoBehaviour
{
    // Flurry is the only video network in this project, so after it fails no video is shown.
    public void ShowVideo_TryAnother(string failedNetwork)
    {
        Debug.Log("My VideoAd: video failed on " + failedNetwork + ", no other network; no video shown");
    }

    public void giveCoinsForPlayingVideo()
    {
        MyPlayerPrefsManager.saveCoin(MyPlayerPrefsManager.loadCoin() + MyGameConstants.COIN_WATCH_VIDEO);
    }
}
