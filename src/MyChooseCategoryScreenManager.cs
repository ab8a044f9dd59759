/*
 * Shows seven fixed category buttons with their completion progress and a top bar, then hands the
 * chosen category to the stage screen. Awake binds each button to a handler that passes a category
 * number from 1 to 7 into ExecuteSelectCategory. That method plays a click, stores the number in
 * player prefs and opens the stage selection screen. OnEnable, and a resume from pause, refresh
 * the top bar, recompute each button's progress from database counts and scroll the list back to
 * its start.
 */
using UnityEngine;

public class MyChooseCategoryScreenManager : MonoBehaviour {

	public UILabel CoinLabel;
    public UILabel CategoryLabel;
    public UILabel LevelLabel;
    /// <summary>
    /// Each button is tied to a fixed category number by its field name, so Button_Category3 both
    /// selects and displays category 3.
    /// </summary>
    public GameObject Button_Category1;
    public GameObject Button_Category2;
    public GameObject Button_Category3;
    public GameObject Button_Category4;
    public GameObject Button_Category5;
    public GameObject Button_Category6;
    public GameObject Button_Category7;

    /// <summary>
    /// Runs once before any click can arrive; assigning onClick replaces any handler already on the
    /// listener rather than adding to it.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(Button_Category1).onClick = Button_Category1_OnClick;
        UIEventListener.Get(Button_Category2).onClick = Button_Category2_OnClick;
        UIEventListener.Get(Button_Category3).onClick = Button_Category3_OnClick;
        UIEventListener.Get(Button_Category4).onClick = Button_Category4_OnClick;
        UIEventListener.Get(Button_Category5).onClick = Button_Category5_OnClick;
        UIEventListener.Get(Button_Category6).onClick = Button_Category6_OnClick;
        UIEventListener.Get(Button_Category7).onClick = Button_Category7_OnClick;
    }

    /// <summary>
    /// The clicked object is not used; the category comes only from which handler fired.
    /// </summary>
    void Button_Category1_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(1);
    }
	
	void Button_Category2_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(2);
    }

	void Button_Category3_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(3);
    }
	
	void Button_Category4_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(4);
    }
	
	void Button_Category5_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(5);
    }
	
	void Button_Category6_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(6);
    }
	
	void Button_Category7_OnClick(GameObject receivedGO)
    {
        ExecuteSelectCategory(7);
    }	
	/// <summary>
	/// The category is saved before the stage screen is opened, because that screen's manager reads
	/// it with loadCategoryToPlay when it is enabled to decide which stages to list.
	/// </summary>
	void ExecuteSelectCategory(int category)
	{
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		MyPlayerPrefsManager.saveCategoryToPlay(category);
        GameObject.Find("GameManager").GetComponent<MyScreensLoader>().OpenSpecificScreen(MyScreensEnum.ChooseStageScreen);
	}
	
	/// <summary>
	/// Unity calls this each time the screen object becomes active, so coins, labels and progress
	/// are read fresh on every visit rather than once.
	/// </summary>
	void OnEnable()
	{
        RefreshTopBarText();
        RefreshCategoriesCompletion();
		// Setting the scroll bar value to 0 puts the list back at its starting position on every
		// visit.
		GameObject.Find("/UI Root/Camera/ChooseCategoryScreen/Scrollview").GetComponent<UIScrollBar>().value = 0;
	}
	
	/// <summary>
	/// Unity passes false when the app returns from the background; calling OnEnable then picks up
	/// coins or progress that may have changed in the meantime.
	/// </summary>
	void OnApplicationPause(bool pause) 
    {
        if(pause == false)
        {
            OnEnable();    
        }
	}

    void RefreshTopBarText()
    {
        CategoryLabel.text = Localization.Get("AppName");
        LevelLabel.text = Localization.Get("ChooseCategory");
        // The coin count is read from player prefs each time, so a change made on another screen
        // shows up when this one is enabled again.
        CoinLabel.text = MyPlayerPrefsManager.loadCoin().ToString();
    }
	
	/// <summary>
	/// Repeats the same steps for categories 1 to 7: it reads solved and total level counts from
	/// the database, then sets a fill fraction for the bar and a whole percentage for its label.
	/// </summary>
	void RefreshCategoriesCompletion()
	{
		int NumberOfSolvedLevel;
		int NumberOfLevel;
		int CompletionValueInPercentage;
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(1);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(1);
		// The solved count is cast to float, because integer division would give 0 for any
		// partial progress, such as 1 of 3.
		Button_Category1.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		// The cast to int truncates rather than rounds: 2 solved of 3 gives 0.6667 × 100 = 66.67,
		// which is shown as 66.
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		// The label joins the localized "Completed" text, a colon and the percentage, with no
		// space before the number.
		Button_Category1.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(2);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(2);
		Button_Category2.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category2.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(3);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(3);
		Button_Category3.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category3.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(4);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(4);
		Button_Category4.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category4.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(5);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(5);
		Button_Category5.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category5.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(6);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(6);
		Button_Category6.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category6.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";
		
		NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(7);
		NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(7);
		Button_Category7.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
		CompletionValueInPercentage = (int)((float)NumberOfSolvedLevel/NumberOfLevel*100);
		Button_Category7.GetComponent<MyStageButtonManager>().StageProgressBarText = Localization.Get("Completed") + ":" + CompletionValueInPercentage.ToString() + "%";		
	}
}
