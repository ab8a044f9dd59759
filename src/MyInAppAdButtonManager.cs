/*
 * Fills one in-app ad button from four properties. Order, name and description go to the first
 * three UILabel children, and setting the icon name starts a coroutine that loads the icon image.
 * The icon is read from the persistent data path when a copy exists there; otherwise it is
 * downloaded and then saved there. appURL is only stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MyInAppAdButtonManager : MonoBehaviour
{
	private string _order;
	public string appOrder
	{
		get
		{
			return _order;
		}
		
		set
		{
			_order = value;
			// Label index follows GetComponentsInChildren order, so the button needs at least
			// three UILabel children in the order: order label, name label, description label.
			gameObject.GetComponentsInChildren<UILabel>()[0].text = _order;
		}
	}
	
	
	
	private string _icon;
	public string appIcon
	{
		get
		{
			return _icon;
		}
		
		set
		{
			_icon = value;
			StartCoroutine(ChangeIcon());
		}
	}
	
	
	
	private string _name;
	public string appName
	{
		get
		{
			return _name;
		}
		
		set
		{
			_name = value;
			gameObject.GetComponentsInChildren<UILabel>()[1].text = _name;
		}
	}
	
	
	
	private string _description;
	public string appDescription
	{
		get
		{
			return _description;
		}
		
		set
		{
			_description = value;
			gameObject.GetComponentsInChildren<UILabel>()[2].text = _description;
		}
	}

	
	
	private string _url;
	public string appURL
	{
		get
		{
			return _url;
		}
		
		set
		{
			_url = value;
		}
	}

	
	IEnumerator ChangeIcon()
	{
        string localFilePath = Application.persistentDataPath + "/" + _icon;
        if ( File.Exists( localFilePath ) )
        {
            WWW www = new WWW ("file:///" + Application.persistentDataPath + "/" + _icon);
            yield return www;
            
            UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
            texture_icon.mainTexture = www.texture;
        }
        else
        {
    	    // The downloaded texture is assigned even if the request failed; only the cache write
    	    // waits for an error-free result.
    	    string iconURL = "http://dratavan.example/icons/" + _icon;
    	    WWW www = new WWW (iconURL);
			yield return www;
    	    
    	    UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
			texture_icon.mainTexture = www.texture;
            
            if (string.IsNullOrEmpty(www.error))
                File.WriteAllBytes(localFilePath, www.bytes);
        }
        
        yield return null;
	}
}
