using UnityEngine;

/// <summary>
/// A stage or category button. Each value is shown on the button's own children: the first label
/// takes the text, the second the progress text, the slider the progress and the sprite the mark.
/// </summary>
public class MyStageButtonManager : MonoBehaviour
{
    private string _StageText;
    public string StageText
    {
        get
        {
            return _StageText;
        }
        set
        {
            _StageText = value;
            gameObject.GetComponentsInChildren<UILabel>()[0].text = _StageText;
        }
    }

    private float _StageProgressValue;
    public float StageProgressValue
    {
        get
        {
            return _StageProgressValue;
        }
        set
        {
            _StageProgressValue = value;
            gameObject.GetComponentInChildren<UISlider>().value = _StageProgressValue;
        }
    }

    private string _StageProgressBarText;
    public string StageProgressBarText
    {
        get
        {
            return _StageProgressBarText;
        }
        set
        {
            _StageProgressBarText = value;
            gameObject.GetComponentsInChildren<UILabel>()[1].text = _StageProgressBarText;
        }
    }

    private bool _Solved;
    public bool Solved
    {
        get
        {
            return _Solved;
        }
        set
        {
            _Solved = value;
            gameObject.GetComponentInChildren<UISprite>().enabled = _Solved;
        }
    }
}
