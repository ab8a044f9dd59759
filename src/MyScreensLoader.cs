using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one screen at a time. The screens are the children of "/UI Root/Camera" named as the
/// members of MyScreensEnum; the opened ones are remembered so GoBack can return to the one before.
/// </summary>
public class MyScreensLoader : MonoBehaviour
{
    private Stack<MyScreensEnum> OpenedScreens = new Stack<MyScreensEnum>();

    public void StartInterface()
    {
        if (MyGameConstants.USE_CHOOSE_CATEGORY)
            OpenSpecificScreen(MyScreensEnum.ChooseCategoryScreen);
        else if (MyGameConstants.USE_CHOOSE_STAGE)
            OpenSpecificScreen(MyScreensEnum.ChooseStageScreen);
        else if (MyGameConstants.USE_CHOOSE_LEVEL)
            OpenSpecificScreen(MyScreensEnum.ChooseLevelScreen);
        else
            OpenSpecificScreen(MyScreensEnum.PlayScreen);
    }

    public void OpenSpecificScreen(MyScreensEnum screen)
    {
        if (OpenedScreens.Count > 0)
            GetScreen(OpenedScreens.Peek()).SetActive(false);
        OpenedScreens.Push(screen);
        GetScreen(screen).SetActive(true);
    }

    public void GoBack()
    {
        GetScreen(OpenedScreens.Pop()).SetActive(false);
        GetScreen(OpenedScreens.Peek()).SetActive(true);
    }

    private GameObject GetScreen(MyScreensEnum screen)
    {
        return GameObject.Find("/UI Root/Camera").transform.Find(screen.ToString()).gameObject;
    }
}
