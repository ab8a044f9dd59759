/*
 * Builds the level list for the stored category and stage, and records the level the player picks.
 * On enable or resume it refreshes the top bar, clears the grid, then adds one numbered button per
 * QUESTION row, marking each as solved or unsolved from the database. A click recovers the level
 * from the button's name, saves it and opens the play screen.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class MyChooseLevelScreenManager : MonoBehaviour {

	public GameObject LevelButtonWithNumber_Prefab;
    public GameObject LevelButtonWithImage_Prefab;
	public UILabel CoinLabel;
    public UILabel CategoryLabel;
    public UILabel LevelLabel;

	void OnApplicationPause(bool pause) 
    {
        if(pause == false)
        {
            OnEnable();    
        }
	}

	void OnEnable()
	{
        RefreshTopBarText();
		DestroyLevelButtons();
		LoadLevelButtons();
	}

    void RefreshTopBarText()
    {
        CategoryLabel.text = Localization.Get("AppName");
        LevelLabel.text = Localization.Get("ChooseLevel");
        CoinLabel.text = MyPlayerPrefsManager.loadCoin().ToString();
    }

	void DestroyLevelButtons()
	{
		GameObject Grid = GameObject.Find("/UI Root/Camera/ChooseLevelScreen/Scrollview/Grid");
		// The loop relies on each destroy removing child 0 from Grid at once; if the removal were
		// deferred, childCount would not drop and the loop would not end.
		while(Grid.transform.childCount > 0)
		{
			NGUITools.Destroy(Grid.transform.GetChild(0).gameObject);
		}
		Grid.GetComponent<UIGrid>().Reposition();
	}
	
	void LoadLevelButtons()
	{
		GameObject LevelButtonInstance;
		MyDatabaseManager DBManager;
        SqliteDataReader Reader;
		string SqlQuery;
        int Category = MyPlayerPrefsManager.loadCategoryToPlay();
        int Stage = MyPlayerPrefsManager.loadStageToPlay();
        
		DBManager = new MyDatabaseManager(MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION);
		// Rows come back ordered by level, so the buttons are added to the grid in ascending level
		// order.
		SqlQuery = "Select * from QUESTION where category='" + Category + "' and stage=" + Stage + " order by level";
		Reader = DBManager.ExecuteQuery(SqlQuery);
		GameObject Grid = GameObject.Find("/UI Root/Camera/ChooseLevelScreen/Scrollview/Grid");
		while(Reader.Read())
		{
            int Level = int.Parse(Reader["level"].ToString());
				LevelButtonInstance = NGUITools.AddChild(Grid, LevelButtonWithNumber_Prefab);
				LevelButtonInstance.GetComponent<MyLevelButtonManager>().LevelText = Level.ToString();
				// The name is the numeric sum of the prefix and the level, written as text;
				// LevelButtonOnClick parses it and subtracts the same prefix to get the level
				// back.
				LevelButtonInstance.name = (MyGameConstants.PREFIX_LEVEL_BUTTON_ID + Level).ToString();
				UIEventListener.Get(LevelButtonInstance).onClick = LevelButtonOnClick;
			
            if(MyDatabaseManager.VerifyIfSolvedLevelFromDB(Category, Stage, Level))
            {
                LevelButtonInstance.GetComponent<MyLevelButtonManager>().IsSolvedLevel = true;
            }
            else
            {
                LevelButtonInstance.GetComponent<MyLevelButtonManager>().IsSolvedLevel = false;
            }
		}
		// Reposition lays out every button added above in a single pass after the loop.
		Grid.GetComponent<UIGrid>().Reposition();
		
		GameObject.Find("/UI Root/Camera/ChooseLevelScreen/Scrollview").GetComponent<UIScrollBar>().value = 0;

		// The reader is closed before the connection it reads from.
		Reader.Close();
		DBManager.CloseSqlConnection();
	}
	
	void LevelButtonOnClick(GameObject ReceivedGO)
	{
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		// This depends on the name keeping the prefix-plus-level form set in LoadLevelButtons; a
		// non-numeric name makes int.Parse throw.
		int LevelToPlay = int.Parse(ReceivedGO.name) - MyGameConstants.PREFIX_LEVEL_BUTTON_ID;
		
		MyPlayerPrefsManager.saveLevelToPlay(LevelToPlay);
		GameObject.Find("GameManager").GetComponent<MyScreensLoader>().OpenSpecificScreen(MyScreensEnum.PlayScreen);
	}
}
