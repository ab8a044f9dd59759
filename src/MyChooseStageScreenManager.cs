/*
 * Lists the stages of the stored category, unlocks each one once enough levels in that category
 * are solved, and records the stage the player picks. On enable or resume it refreshes the top
 * bar, clears the grid and rebuilds it. First, one query counts the category's solved levels in
 * the game state database; then a second query walks the STAGE rows in the question database.
 * Unlocked stages get a clickable button showing solved-out-of-total progress, while locked ones
 * get a button without a click handler and a message giving the number of solved levels needed. A
 * click saves the stage and opens the level screen.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class MyChooseStageScreenManager : MonoBehaviour {

	public GameObject EnabledStageButton_Prefab;
	public GameObject DisabledStageButton_Prefab;
	public UILabel CoinLabel;
    public UILabel CategoryLabel;
    public UILabel LevelLabel;
	void OnEnable()
	{
        RefreshTopBarText();
		DestroyStageButtons();
		LoadStageButtons();
	}
	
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
        LevelLabel.text = Localization.Get("ChooseStage");
        CoinLabel.text = MyPlayerPrefsManager.loadCoin().ToString();
    }
	void DestroyStageButtons()
	{
		GameObject Grid = GameObject.Find("/UI Root/Camera/ChooseStageScreen/Scrollview/Grid");
		while(Grid.transform.childCount > 0)
		{
			NGUITools.Destroy(Grid.transform.GetChild(0).gameObject);
		}
		Grid.GetComponent<UIGrid>().Reposition();
	}
	
	void LoadStageButtons()
	{
		GameObject StageButtonInstance;
		MyDatabaseManager DBManager;
        SqliteDataReader Reader;
		string SqlQuery;
        // Holds the total of solved levels across every stage of the category, which is compared
        // below against each stage's unlock threshold.
        int HowManyLevelSolved = 0;
        int Category = MyPlayerPrefsManager.loadCategoryToPlay();

        // The game state connection is closed before the question database is opened, so only one
        // connection is open at a time here.
        DBManager = new MyDatabaseManager(MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE);
        SqlQuery = "Select COUNT(*) as NumberOfRows from SOLVEDLEVELS where category='" + Category + "' order by stage";
        Reader = DBManager.ExecuteQuery(SqlQuery);
        // A COUNT query returns exactly one row, so a single Read is enough; the count is 0 when
        // nothing in the category is solved.
        Reader.Read();
        HowManyLevelSolved = int.Parse(Reader["NumberOfRows"].ToString());
        Reader.Close();
        DBManager.CloseSqlConnection();

		DBManager = new MyDatabaseManager(MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION);
		SqlQuery = "Select * from STAGE where category=" + Category + " order by stage";
		Reader = DBManager.ExecuteQuery(SqlQuery);
		GameObject Grid = GameObject.Find("/UI Root/Camera/ChooseStageScreen/Scrollview/Grid");
		while(Reader.Read())
		{
			int LevelsToUnlock = int.Parse(Reader["levels_to_unlock"].ToString());
            int Stage = int.Parse(Reader["stage"].ToString());
            // A stage unlocks when the category's solved total reaches its threshold: with
            // levels_to_unlock at 10, either 10 or 12 solved enables it, while 9 leaves it locked.
            if(LevelsToUnlock <= HowManyLevelSolved)
            {
                StageButtonInstance = NGUITools.AddChild(Grid, EnabledStageButton_Prefab);
                StageButtonInstance.name = (MyGameConstants.PREFIX_STAGE_BUTTON_ID + Stage).ToString();
                // Only unlocked buttons get a listener, so tapping a locked stage does nothing.
                UIEventListener.Get(StageButtonInstance).onClick = StageButtonOnClick;   

				StageButtonInstance.GetComponent<MyStageButtonManager>().StageText = Localization.Get("Stage") + " " + Stage.ToString();

                int NumberOfLevel = MyDatabaseManager.LoadNumberOfLevelsFromDB(Category, Stage);
                int NumberOfSolvedLevel = MyDatabaseManager.GetNumberOfSolvedLevelFromDB(Category, Stage);
                // Gives the fill fraction for the bar: for example, 3 solved of 10 levels gives
                // 0.3, shown beside the text "3/10".
                StageButtonInstance.GetComponent<MyStageButtonManager>().StageProgressValue = (float)NumberOfSolvedLevel/NumberOfLevel;
                StageButtonInstance.GetComponent<MyStageButtonManager>().StageProgressBarText = NumberOfSolvedLevel.ToString() + "/" + NumberOfLevel.ToString();
                // Solved is set only when the solved count equals the stage's level count.
                if(NumberOfSolvedLevel == NumberOfLevel)
                {
                    StageButtonInstance.GetComponent<MyStageButtonManager>().Solved = true;
                }
                else
                {
                    StageButtonInstance.GetComponent<MyStageButtonManager>().Solved = false;
                }            
            }
            else
            {
                StageButtonInstance = NGUITools.AddChild(Grid, DisabledStageButton_Prefab);
                StageButtonInstance.name = (MyGameConstants.PREFIX_STAGE_BUTTON_ID + Stage).ToString();

				StageButtonInstance.GetComponent<MyStageButtonManager>().StageText = Localization.Get("Stage") + " " + Stage.ToString();
				StageButtonInstance.GetComponent<MyStageButtonManager>().StageProgressValue = 0;
				// The localized LockedUntil text is a format string that receives the threshold as
				// its first argument, so the player sees how many solved levels are needed.
				StageButtonInstance.GetComponent<MyStageButtonManager>().StageProgressBarText = string.Format(Localization.Get("LockedUntil"), LevelsToUnlock);
                StageButtonInstance.GetComponent<MyStageButtonManager>().Solved = true; 
            }
		}
		Grid.GetComponent<UIGrid>().Reposition();
        
		GameObject.Find("/UI Root/Camera/ChooseStageScreen/Scrollview").GetComponent<UIScrollBar>().value = 0;
		
		Reader.Close();
		DBManager.CloseSqlConnection();
	}

	void StageButtonOnClick(GameObject ReceivedGO)
	{
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		// Reverses the name built above: parsing the name and subtracting the stage prefix gives
		// the stage number to save.
		int StageToPlay = int.Parse(ReceivedGO.name) - MyGameConstants.PREFIX_STAGE_BUTTON_ID;
		
		// The stage is saved before the level screen opens, since that screen reads it with
		// loadStageToPlay on enable to choose which levels to query.
		MyPlayerPrefsManager.saveStageToPlay(StageToPlay);
		GameObject.Find("GameManager").GetComponent<MyScreensLoader>().OpenSpecificScreen(MyScreensEnum.ChooseLevelScreen);
	}
}
