// Small working replacement for the NGUI toolkit: only the widgets and helpers that src/ calls.
// Nothing is drawn; each widget keeps the value that the game shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIScrollBar : MonoBehaviour
{
    public float value;
}

// The progress bar on the stage and category buttons.
public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIGrid : MonoBehaviour
{
    // Lays the children out in rows; with nothing drawn there is no position to keep.
    public void Reposition()
    {
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.SetActive(true);
        return go;
    }

    // The engine stand-in's Destroy already detaches the object at once.
    public static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}

// Texts from Resources/Localization.txt: a "KEY,<language>,..." header, then one row for each key.
public static class Localization
{
    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set { PlayerPrefs.SetString("Language", value); }
    }

    private static string[][] rows;

    public static string Get(string key)
    {
        if (rows == null)
            rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources/Localization.txt")).Select(l => l.Split(',')).ToArray();
        int column = Array.IndexOf(rows[0], language);
        string[] row = rows.FirstOrDefault(r => r[0] == key);
        return row != null && column > 0 ? row[column] : key;
    }
}
