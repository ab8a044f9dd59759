/*
 * Prepares the game on launch and then opens the interface. Start grants the first-launch coins
 * once, builds the database connection strings and copies the bundled data files into the
 * persistent data path. It then settles the language and category before calling
 * MyScreensLoader.StartInterface. The copy helpers read each file from StreamingAssets through WWW
 * and wait until the read completes.
 */
using System.IO;
using UnityEngine;


[RequireComponent( typeof(MyScreensLoader) )]
public class MyGameManager : MonoBehaviour 
{
    void Start()
    {
        // The first-time flag is saved as 1 right after the coins, so later launches skip the
        // grant.
        if ( MyPlayerPrefsManager.loadZeroIfFirstTime() == 0 ) // Check if First Time
        {
            MyPlayerPrefsManager.saveCoin( MyGameConstants.COIN_FIRST_TIME ); // Initial Coin
            MyPlayerPrefsManager.saveZeroIfFirstTime(1); // Make not First Time anymore
        }


        MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_QUESTION_NAME;
        MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_GAMESTATE_NAME;
        MyGameConstants.DB_CONNECTION_STRING_FILE_HINT = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_HINT_NAME;
        
        CopyFile( MyGameConstants.FILE_QUESTION_NAME ); // even Matching database could already exist. Use latter database.
        // Game-state and hint files are copied only when absent, so data already written there
        // survives a launch; the question file above is rewritten from the bundle each time.
        CopyFileIfNoFile( MyGameConstants.FILE_GAMESTATE_NAME );
        CopyFileIfNoFile( MyGameConstants.FILE_HINT_NAME );
            
        // With no saved language, the system language picks one. Example: SystemLanguage.German
        // gives "German", matched at index 5; a language not in the list leaves i at 7 and falls
        // back to DEFAULT_LANGUAGE.
        if ( MyPlayerPrefsManager.loadLanguage().Equals(string.Empty) )
        {
            string pRootSystemLanguage = Application.systemLanguage.ToString();
            Debug.Log(pRootSystemLanguage);
            
            int i = 0;
            for ( ; i < MyGameConstants.AVAILABLE_LANGUAGES.Length; i++ )
            {
                if ( pRootSystemLanguage.Equals(MyGameConstants.AVAILABLE_LANGUAGES[i]) )
                {
                    Localization.language = MyGameConstants.AVAILABLE_LANGUAGES[i];
                    // The language is saved before SetCategory, which reads it back.
                    MyPlayerPrefsManager.saveLanguage( MyGameConstants.AVAILABLE_LANGUAGES[i] );
                    MyGameConstants.SetCategory();
                    break;
                }
            }
            if ( i >= MyGameConstants.AVAILABLE_LANGUAGES.Length )
            {
                Localization.language = MyGameConstants.DEFAULT_LANGUAGE;
                MyPlayerPrefsManager.saveLanguage( MyGameConstants.DEFAULT_LANGUAGE );
                MyGameConstants.SetCategory();
            }
        }
        else
        {
            MyGameConstants.SetCategory();
        }
            
        GameObject.Find("GameManager").GetComponent<MyScreensLoader>().StartInterface();
    }

    public void CopyFileIfNoFile ( string filename )
    {
        string pPath = Application.persistentDataPath + "/" + filename;
    
        if ( !File.Exists( pPath ) )
        {
            WWW www = new WWW ( Application.streamingAssetsPath + "/" + filename ); // we can use this both for web and mac
            // Spins until the read is done, so Start does not continue until the file has been
            // read.
            while ( !www.isDone )
            {
            }
            // On a read error nothing is written, and no copy is made.
            if ( string.IsNullOrEmpty( www.error ) )
                File.WriteAllBytes( pPath, www.bytes );
        }
    }
    
    public void CopyFile ( string filename )
    {
        string pPath = Application.persistentDataPath + "/" + filename;
        WWW www = new WWW ( Application.streamingAssetsPath + "/" + filename ); // we can use this both for web and mac
        while ( !www.isDone )
        {
        }
        if ( string.IsNullOrEmpty( www.error ) ) // keep the copy already there when the bundled file can't be read
            File.WriteAllBytes( pPath, www.bytes );
    }
}
