/*
 * Runs Facebook sharing through a fixed chain: each public entry point records whether a
 * screenshot or a feed post is wanted, then starts at the first missing step: initialize, then log
 * in, then share. FB.Init continues into FacebookLogin, and the login callback reads
 * isScreenshotShare to pick the final step, so the flag must be set before the chain starts. A
 * feed share credits coins, updates the top bar and disables the share button. A screenshot share
 * captures the screen as PNG and posts it to the user's photos.
 */
using UnityEngine;
using System.Collections;
using Facebook;


public class MyFacebookManager : MonoBehaviour 
{
	public UILabel TopBarCoinLabel;
	public UIButton FacebookAppShareButton;
	private bool isScreenshotShare; // true: the init and login chain ends in the screenshot share, not the feed

	public void FacebookAppShareForCoins()
	{
		Debug.Log("Facebook. FacebookAppShareForCoins");
		isScreenshotShare = false;
		if (!FB.IsInitialized)
		{
			Debug.Log("Facebook. if (!FB.IsInitialized)");
			FacebookInitialize();
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Facebook. if (!FB.IsLoggedIn)");
			FacebookLogin();
		}
		else
		{
			Debug.Log("Facebook. if (is Initialized and Logged)");
			FacebookFeed();
		}
	}

	public void FacebookAppShareScreenshot()
	{
		Debug.Log("Facebook. FacebookAppShareScreenshot");
		isScreenshotShare = true;
		if (!FB.IsInitialized)
		{
			Debug.Log("Facebook. if (!FB.IsInitialized)");
			FacebookInitialize();
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Facebook. if (!FB.IsLoggedIn)");
			FacebookLogin();
		}
		else
		{
			Debug.Log("Facebook. if (is Initialized and Logged)");
            StartCoroutine(TakeScreenshot());
		}
	}
	
	private void FacebookInitialize()
	{
		Debug.Log("Facebook. FacebookInitialize()");
		// FacebookLogin is the init-complete callback, so a fresh init goes straight on to login.
		FB.Init(FacebookLogin, OnHideUnity);
	}
	
	private void FacebookLogin()
	{
		Debug.Log("Facebook. FacebookLogin()");
		FB.Login("email", FacebookLoginCallback);
	}
	
	private void FacebookFeed()
	{
		Debug.Log("Facebook. FacebookFeed()");
		FB.Feed(link:MyGameConstants.APP_WEB_URL, linkName:MyGameConstants.COMPANY_NAME, linkCaption:MyGameConstants.COMPANY_URL, linkDescription:Localization.Get("AppDescription"), callback:GiveCoinsForFacebookAppShare);
		
		int pCurrentCoinAmount = MyPlayerPrefsManager.loadCoin();
		MyPlayerPrefsManager.saveCoin(pCurrentCoinAmount + MyGameConstants.COIN_FACEBOOK_APP_SHARE);
		if (TopBarCoinLabel != null && TopBarCoinLabel.enabled)
	    { //Update TopBar Coin
			TopBarCoinLabel.text = (pCurrentCoinAmount + MyGameConstants.COIN_FACEBOOK_APP_SHARE).ToString();
	    }
        
		// Stores 1 as the shared-app flag, then switches the share button off;
		// FacebookAppShareButton has to be assigned for that line.
		MyPlayerPrefsManager.saveIfSharedAppUsingFacebook(1);
		
		FacebookAppShareButton.isEnabled = false;
	}

    void FacebookLoginCallback(FBResult result)
    {
        // A cancelled or failed login leaves the user logged out, so the chain stops here and
        // nothing is shared.
        if (!FB.IsLoggedIn)
            return;
        if (isScreenshotShare)
            StartCoroutine(TakeScreenshot());
        else
            FacebookFeed();
    }
	
	void GiveCoinsForFacebookAppShare(FBResult response)
	{
	}
	
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Facebook. OnHideUnity(bool isGameShown) isGameShown=" + isGameShown);
    }

	/// <summary>
	/// Starts the capture and upload directly, without the init and login checks that
	/// FacebookAppShareScreenshot makes.
	/// </summary>
	public void FacebookTakeScreenshot()
	{
		StartCoroutine(TakeScreenshot());	
	}
	
	IEnumerator TakeScreenshot()
	{
		// Waits until rendering of the frame ends so ReadPixels copies the finished screen.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
        byte[] screenshot = tex.EncodeToPNG();
        // The texture is destroyed once its PNG bytes exist, since only the bytes are uploaded.
        Destroy(tex);
 
        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        wwwForm.AddField("message", "herp derp.  I did a thing!  Did I do this right?");
 
        FB.API("me/photos", Facebook.HttpMethod.POST, TakeScreenshotCallback, wwwForm);
	}
	
	void TakeScreenshotCallback(FBResult result)
	{
	}
}
