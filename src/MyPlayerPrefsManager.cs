/*
 * Keeps the player's coins, chosen category, stage and level, first-run flag, language and
 * Facebook share flag in PlayerPrefs under fixed keys. A load with no saved value gives its
 * default: 0 coins, category 1, stage 1, flag 0 and an empty language. LevelToPlay and
 * IfSharedAppUsingFacebook are only ever written here.
 */
using UnityEngine;

public class MyPlayerPrefsManager
{
    public static int loadCoin()
    {
        return PlayerPrefs.GetInt("Coin", 0);
    }

    public static void saveCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", coin);
    }

    public static int loadCategoryToPlay()
    {
        return PlayerPrefs.GetInt("CategoryToPlay", 1);
    }

    public static void saveCategoryToPlay(int category)
    {
        PlayerPrefs.SetInt("CategoryToPlay", category);
    }

    public static int loadStageToPlay()
    {
        return PlayerPrefs.GetInt("StageToPlay", 1);
    }

    public static void saveStageToPlay(int stage)
    {
        PlayerPrefs.SetInt("StageToPlay", stage);
    }

    public static void saveLevelToPlay(int level)
    {
        PlayerPrefs.SetInt("LevelToPlay", level);
    }

    public static int loadZeroIfFirstTime()
    {
        return PlayerPrefs.GetInt("ZeroIfFirstTime", 0);
    }

    public static void saveZeroIfFirstTime(int value)
    {
        PlayerPrefs.SetInt("ZeroIfFirstTime", value);
    }

    public static string loadLanguage()
    {
        return PlayerPrefs.GetString("GameLanguage", string.Empty);
    }

    public static void saveLanguage(string language)
    {
        PlayerPrefs.SetString("GameLanguage", language);
    }

    public static void saveIfSharedAppUsingFacebook(int value)
    {
        PlayerPrefs.SetInt("IfSharedAppUsingFacebook", value);
    }
}
