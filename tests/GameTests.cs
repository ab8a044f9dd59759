/*
 * xUnit tests that run the game as a new player and check what it saves, shows and logs. NewPlayer
 * points Application.persistentDataPath at a fresh temporary folder and starts the game. Solve
 * then writes progress straight into the game-state SQLite database, and Program.Run sends
 * scripted send, click and resume commands. The remaining helpers read back the scene through
 * GameObject.Find, the coins through MyPlayerPrefsManager, and console output through Log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

// PlayerPrefs, the persistent folder and the scene are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A new player: an empty persistent folder, then the game started as the example program starts it.
    static string NewPlayer(string culture = "en-US")
    {
        // The culture must be set before StartGame reads it: es-ES starts the game in Spanish,
        // while ja-JP falls back to English.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        // A new GUID folder per call means the databases are copied into an empty folder on each
        // start, so no earlier test's progress can leak in.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soundquiz-test-" + Guid.NewGuid());
        // Returns what the start printed, which the Flurry test searches for its session message.
        return Log(Program.StartGame);
    }

    /// <summary>
    /// Inserts a solved row without going through the game, so a screen already shown only reflects
    /// it after a "resume" command or after being opened again.
    /// </summary>
    static void Solve(int category, int stage, int level)
    {
        using (SqliteConnection connection = new SqliteConnection(MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE))
        {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = "insert into SOLVEDLEVELS (category, stage, level) values (@category, @stage, @level)";
            command.Parameters.AddWithValue("@category", category);
            command.Parameters.AddWithValue("@stage", stage);
            command.Parameters.AddWithValue("@level", level);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Console.Out is restored in the finally block, so a throwing action doesn't leave later
    /// output captured. In that case the exception propagates and the captured text is not
    /// returned.
    /// </summary>
    static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    static string Shown()
    {
        // Single throws when no screen name or more than one is found under the camera, so this
        // also checks that exactly one screen is present.
        return Enum.GetNames(typeof(MyScreensEnum)).Single(n => GameObject.Find("/UI Root/Camera/" + n) != null);
    }

    static string Label(string name, int index)
    {
        // Indexes labels in child order: 0 is the title (for example "Stage 2") and 1 is the
        // progress or lock text.
        return GameObject.Find(name).GetComponentsInChildren<UILabel>()[index].text;
    }

    static float Bar(string name)
    {
        // The first slider's value is the completed fraction. For category 4 with two of six
        // levels solved, it is 2/6.
        return GameObject.Find(name).GetComponentInChildren<UISlider>().value;
    }

    static bool Mark(string name)
    {
        // The first child sprite's enabled state serves as the solved mark.
        return GameObject.Find(name).GetComponentInChildren<UISprite>().enabled;
    }

    static int Coins()
    {
        return MyPlayerPrefsManager.loadCoin();
    }

    [Fact]
    public void StartGivesFirstCoinsCopiesDatabasesAndKeepsLanguageAndProgress()
    {
        NewPlayer("es-ES");
        string folder = Application.persistentDataPath;
        Assert.Equal(1000, Coins());
        Assert.True(new[] { "libquest.dll", "libgamestate.dll", "libhint.dll" }.All(f => File.Exists(Path.Combine(folder, f))));
        Assert.Equal("Spanish", MyPlayerPrefsManager.loadLanguage());
        Assert.Equal("Spanish", Localization.language);
        Assert.Equal(2, MyPlayerPrefsManager.loadCategoryToPlay());
        Assert.Equal("ChooseStageScreen", Shown());
        Assert.Equal("Elige una etapa", GameObject.Find("LevelLabel").GetComponent<UILabel>().text);

        // After a restart, coins (10), solved rows and the saved language are kept even though the
        // culture is now German.
        MyPlayerPrefsManager.saveCoin(10);
        Solve(2, 1, 1);
        // The copied quest database is emptied. Six levels after the restart show that it was
        // copied again from the bundle.
        File.WriteAllText(Path.Combine(folder, "libquest.dll"), "");
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        Program.StartGame();
        Assert.Equal(10, Coins());
        Assert.Equal(1, MyDatabaseManager.GetNumberOfSolvedLevelFromDB(2));
        Assert.Equal(6, MyDatabaseManager.LoadNumberOfLevelsFromDB(2));
        Assert.Equal("Spanish", MyPlayerPrefsManager.loadLanguage());

        // A bundled database that can't be read leaves the copied one as it was.
        string bundled = Path.Combine(Application.streamingAssetsPath, "libquest.dll");
        // The bundled file is moved back in finally so the following tests still find it.
        File.Move(bundled, bundled + ".away");
        try
        {
            Program.StartGame();
        }
        finally
        {
            File.Move(bundled + ".away", bundled);
        }
        Assert.Equal(6, MyDatabaseManager.LoadNumberOfLevelsFromDB(2));

        // A culture with no matching language gives English and category 1, whereas Spanish gave
        // category 2.
        NewPlayer("ja-JP");
        Assert.Equal("English", MyPlayerPrefsManager.loadLanguage());
        Assert.Equal(1, MyPlayerPrefsManager.loadCategoryToPlay());
    }

    [Fact]
    public void DatabaseCountsSolvedAndAllLevelsByCategoryAndStage()
    {
        NewPlayer();
        // Category 1 gets two rows, one in stage 1 and one in stage 2, so its total is 2 and stage
        // 2 alone counts 1.
        Solve(1, 1, 1);
        Solve(1, 2, 4);
        Solve(3, 1, 2);
        Assert.Equal(2, MyDatabaseManager.GetNumberOfSolvedLevelFromDB(1));
        Assert.Equal(1, MyDatabaseManager.GetNumberOfSolvedLevelFromDB(1, 2));
        Assert.Equal(0, MyDatabaseManager.GetNumberOfSolvedLevelFromDB(2));
        Assert.Equal(6, MyDatabaseManager.LoadNumberOfLevelsFromDB(1));
        // Six levels in category 1, three of them in stage 2.
        Assert.Equal(3, MyDatabaseManager.LoadNumberOfLevelsFromDB(1, 2));
        Assert.True(MyDatabaseManager.VerifyIfSolvedLevelFromDB(1, 2, 4));
        // All three keys must match: level 4 is solved only in stage 2, and category 3 has only
        // level 2 solved.
        Assert.False(MyDatabaseManager.VerifyIfSolvedLevelFromDB(1, 1, 4));
        Assert.False(MyDatabaseManager.VerifyIfSolvedLevelFromDB(3, 1, 1));
    }

    [Fact]
    public void CategoryScreenShowsCompletionRefreshesOnResumeAndOpensStageScreen()
    {
        NewPlayer();
        Solve(4, 1, 1);
        Solve(4, 2, 4);
        Program.Run("send GameManager OpenSpecificScreen ChooseCategoryScreen");
        // 2 of 6 is 33.3%, shown as 33. After one more solve, 1 of 6 (16.7%) shows 16, so the
        // percentage is truncated, not rounded.
        Assert.Equal("Completed:33%", Label("Button_Category4", 1));
        Assert.Equal(2f / 6, Bar("Button_Category4"), 3);
        Assert.Equal("Completed:0%", Label("Button_Category1", 1));

        Solve(1, 1, 1);
        Program.Run("resume");
        Assert.Equal("Completed:16%", Label("Button_Category1", 1));

        Program.Run("click Button_Category4");
        Assert.Equal(4, MyPlayerPrefsManager.loadCategoryToPlay());
        Assert.Equal("ChooseStageScreen", Shown());
        // Stage 1 of category 4 has one of its three levels solved from the row above.
        Assert.Equal("1/3", Label("5001", 1));
    }

    [Fact]
    public void StageScreenLocksBelowThresholdMarksSolvedStagesAndOpensLevelScreen()
    {
        NewPlayer();
        Assert.Equal("Stage 2", Label("5002", 0));
        Assert.Equal("Solve 2 levels to unlock", Label("5002", 1));
        // Clicking a stage that is still locked leaves the stage screen shown.
        Program.Run("click 5002");
        Assert.Equal("ChooseStageScreen", Shown());

        Solve(1, 1, 1);
        Solve(1, 1, 2);
        Program.Run("resume");
        // Two stage buttons exist: once two levels are solved, stage 2 shows its own count "0/3"
        // instead of the lock text.
        Assert.Equal(2, GameObject.Find("/UI Root/Camera/ChooseStageScreen/Scrollview/Grid").transform.childCount);
        Assert.Equal("2/3", Label("5001", 1));
        Assert.Equal(2f / 3, Bar("5001"), 3);
        Assert.False(Mark("5001"));
        Assert.Equal("0/3", Label("5002", 1));

        // Solving the third level of stage 1 completes it and enables its mark. The click after
        // that shows stage 2 is open.
        Solve(1, 1, 3);
        Program.Run("resume");
        Assert.True(Mark("5001"));
        Program.Run("click 5002");
        Assert.Equal(2, MyPlayerPrefsManager.loadStageToPlay());
        Assert.Equal("ChooseLevelScreen", Shown());
    }

    [Fact]
    public void LevelScreenNumbersAndMarksLevelsAndOpensPlayScreen()
    {
        NewPlayer();
        Solve(1, 1, 2);
        Program.Run("click 5001");
        Transform grid = GameObject.Find("/UI Root/Camera/ChooseLevelScreen/Scrollview/Grid").transform;
        // Level buttons are numbered 1 to 3 within the stage, in grid order.
        Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject.GetComponentInChildren<UILabel>().text));
        Assert.True(Mark("6002"));
        Assert.False(Mark("6003"));

        Program.Run("click 6003");
        // The chosen level is stored under the PlayerPrefs key "LevelToPlay" before the play
        // screen opens.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelToPlay", 0));
        Assert.Equal("PlayScreen", Shown());
    }

    [Fact]
    public void HintDialogShowsItsIconAndAnswersOneClickThenGoesBack()
    {
        NewPlayer();
        bool? answer = null;
        Program.Run("send GameManager OpenSpecificScreen HintDialogBox");
        MyHintDialogBoxManager dialog = GameObject.Find("HintDialogBox").GetComponent<MyHintDialogBoxManager>();
        dialog.dialogBoxDelegate = response => answer = response;
        Program.Run("send HintDialogBox set_HintType HINT_SHOW_LETTER");
        // Only the show-letter icon is enabled for HINT_SHOW_LETTER.
        Assert.Equal(new[] { false, true, false }, new[] { dialog.SolveHintIcon.enabled, dialog.ShowLetterHintIcon.enabled, dialog.RemoveLetterHintIcon.enabled });

        // OK plays the click sound, answers true and returns to the stage screen.
        Assert.Contains("AudioSource plays SoundClick", Log(() => Program.Run("click OkButton")));
        Assert.True(answer);
        Assert.Equal("ChooseStageScreen", Shown());
        answer = null;
        // A second click after the answer doesn't call the delegate again, so answer stays null.
        dialog.CancelButton.SendMessage("OnClick");
        Assert.Null(answer);

        Program.Run("send GameManager OpenSpecificScreen HintDialogBox");
        // Reopening and cancelling answers false.
        Program.Run("click CancelButton");
        Assert.False(answer);
    }

    [Fact]
    public void FacebookShareForCoinsLogsInPostsAndPays()
    {
        NewPlayer();
        FB.IsInitialized = FB.IsLoggedIn = false;
        // Starting logged out and uninitialised, the share logs in and posts a feed.
        Assert.Contains("FB.Feed", Log(() => Program.Run("send FacebookManager FacebookAppShareForCoins")));
        Assert.True(FB.IsLoggedIn);
        // The share pays 250 coins on top of the starting 1000, updates the coin label, records
        // the share and disables the share button.
        Assert.Equal(1250, Coins());
        Assert.Equal("1250", GameObject.Find("CoinLabel").GetComponent<UILabel>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("IfSharedAppUsingFacebook", 0));
        Assert.False(GameObject.Find("FacebookShareButton").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void FacebookScreenshotIsPostedToMyPhotosOnceLoggedIn()
    {
        NewPlayer();
        FB.IsInitialized = FB.IsLoggedIn = false;
        string first = Log(() => Program.Run("send FacebookManager FacebookAppShareScreenshot"));
        Assert.Contains("FB.Login", first);
        // The screenshot share logs in and posts to me/photos without a feed and without paying
        // coins. Once logged in, a repeat call posts again.
        Assert.Contains("FB.API me/photos POST message=", first);
        Assert.DoesNotContain("FB.Feed", first);
        Assert.Equal(1000, Coins());
        Assert.Contains("FB.API me/photos POST message=", Log(() => Program.Run("send FacebookManager FacebookAppShareScreenshot")));
        Assert.Contains("image: ", Log(() => Program.Run("send FacebookManager FacebookTakeScreenshot")));
    }

    [Fact]
    public void FlurryShowsReceivedAdsOnceHandsFailuresOnAndPaysForVideo()
    {
        Assert.Contains("Flurry session started", NewPlayer());
        string log = Log(() =>
        {
            Program.Run("send FlurryManager ShowInterstitial");
            // The interstitial requested first is displayed once its ad event arrives. An "Empty"
            // banner request never uses the banner ID.
            Program.Run("send FlurryManager spaceDidReceiveAdEvent " + MyGameConstants.FLURRY_ID_INTERSTITIAL);
            Program.Run("send FlurryManager ShowBanner Empty");
        });
        Assert.Single(log.Split('\n'), l => l.StartsWith("Flurry display"));
        Assert.DoesNotContain(MyGameConstants.FLURRY_ID_BANNER, log);

        // Without an ad, both requests report failure and pay nothing. hasAd is restored in
        // finally for the rest of the test.
        FlurryAndroid.hasAd = false;
        try
        {
            log = Log(() =>
            {
                Program.Run("send FlurryManager ShowInterstitial");
                Program.Run("send FlurryManager PlayVideo");
            });
        }
        finally
        {
            FlurryAndroid.hasAd = true;
        }
        Assert.Contains("My AdNetworkSelect: interstitial failed on flurry", log);
        Assert.Contains("My VideoAd: video failed on flurry", log);
        Assert.Equal(1000, Coins());

        Program.Run("send FlurryManager PlayVideo");
        // A played video adds 30 coins.
        Assert.Equal(1030, Coins());
    }

    [Fact]
    public void InAppAdButtonFillsItsLabelsAndReadsACachedIcon()
    {
        NewPlayer();
        byte[] icon = { 137, 80, 78, 71 };
        // The icon file is written to the persistent folder under the name the button is then
        // given.
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "other.png"), icon);
        MyInAppAdButtonManager button = GameObject.Find("InAppAdButton").GetComponent<MyInAppAdButtonManager>();
        button.appOrder = "1";
        button.appName = "Other game";
        button.appDescription = "Another quiz";
        string log = Log(() => button.appIcon = "other.png");
        Assert.Equal(new[] { "1", "Other game", "Another quiz" }, button.gameObject.GetComponentsInChildren<UILabel>().Select(l => l.text));
        // The loaded texture, encoded again, must give back the same four bytes that were written.
        Assert.Equal(icon, ((Texture2D)button.gameObject.GetComponentInChildren<UITexture>().mainTexture).EncodeToPNG());
        // Setting the icon from the cached file prints nothing.
        Assert.Equal("", log);
    }
}
