/// <summary>
/// The screens; each member's name is also the name of its screen object under the camera.
/// </summary>
public enum MyScreensEnum
{
    ChooseCategoryScreen,
    ChooseStageScreen,
    ChooseLevelScreen,
    PlayScreen,
    HintDialogBox
}
