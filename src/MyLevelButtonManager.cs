using UnityEngine;

/// <summary>
/// A numbered level button: its label takes the number, its sprite marks a solved level.
/// </summary>
public class MyLevelButtonManager : MonoBehaviour
{
    private string _LevelText;
    public string LevelText
    {
        get
        {
            return _LevelText;
        }
        set
        {
            _LevelText = value;
            gameObject.GetComponentInChildren<UILabel>().text = _LevelText;
        }
    }

    private bool _IsSolvedLevel;
    public bool IsSolvedLevel
    {
        get
        {
            return _IsSolvedLevel;
        }
        set
        {
            _IsSolvedLevel = value;
            gameObject.GetComponentInChildren<UISprite>().enabled = _IsSolvedLevel;
        }
    }
}
