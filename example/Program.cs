// Example program: does the engine's part. It builds the scene that the game's scripts find by name,
// wakes and starts it, then reads a player's touches from standard input and prints the screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Sets the data folder, loads the scene and prints it, then runs one command per input line
    /// and prints the screen again after each one, whether the command worked or failed.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length > 0)
            Application.persistentDataPath = Path.GetFullPath(args[0]);
        StartGame();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Any failure in a command is reported, and the loop goes on with the next line.
                // This includes an exception thrown inside a script's method.
                Console.WriteLine("error: " + e.Message);
            }
            Print();
        }
    }

    // Loads the scene, as the engine does: the last one's objects go, the new ones wake and start.
    public static void StartGame()
    {
        // The root list is copied first because Destroy removes each object from GameObject.Roots
        // while the loop runs.
        foreach (GameObject old in GameObject.Roots.ToArray())
            Object.Destroy(old);
        GameObject[] roots = BuildScene();
        // The roots come back hidden. Showing them in the returned order wakes the UI first and
        // then the managers. Screens built inactive stay asleep.
        foreach (GameObject root in roots)
            root.SetActive(true);
        // Start goes only to objects shown at this moment, so a screen that is still hidden gets
        // no Start from here.
        SendToShown("Start");
    }

    // click NAME | send NAME METHOD [ARG] | resume
    public static void Run(string line)
    {
        // The line is split into at most four words, so the argument keeps its spaces: "send Title
        // SetText Hello there" gives words[3] = "Hello there". An empty line gives one empty word,
        // then fails on words[1], and the failure is reported.
        string[] words = line.Trim().Split(new[] { ' ' }, 4);
        if (words[0] == "resume")
        {
            SendToShown("OnApplicationPause", false);
            return;
        }
        // Only a shown object is found. It is the first in root order, then depth-first by child
        // order, so when two shown objects share a name the earlier one wins.
        GameObject target = GameObject.Find(words[1]);
        if (target == null)
            throw new ArgumentException("no shown object named " + words[1]);
        if (words[0] == "click")
        {
            // Every component of the target gets OnClick, and a UIEventListener passes it on to
            // its onClick handler.
            target.SendMessage("OnClick");
            return;
        }
        if (words[0] != "send" || words.Length < 3)
            throw new ArgumentException("no such command: " + line);
        // The lookup only checks that some component has a method with that name, private ones
        // included, taking as many parameters as there are arguments. "send X Foo" needs Foo(),
        // and "send X Foo 3" needs a one-parameter Foo.
        MethodInfo method = target.GetComponents<MonoBehaviour>()
            .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3);
        if (method == null)
            throw new ArgumentException(words[1] + " has no method " + words[2]);
        // SendMessage then calls the matching method on every component, not only on the one found
        // above.
        if (words.Length < 4)
            target.SendMessage(words[2]);
        else
        {
            // The argument is converted to the found method's parameter type. An enum goes by
            // member name, so "ChooseStageScreen" gives MyScreensEnum.ChooseStageScreen. Anything
            // else goes through Convert.ChangeType, so "3" becomes 3 for an int.
            Type type = method.GetParameters()[0].ParameterType;
            target.SendMessage(words[2], type.IsEnum ? Enum.Parse(type, words[3]) : Convert.ChangeType(words[3], type));
        }
    }

    /// <summary>
    /// Walks every object under every root in hierarchy order, from a snapshot, so handlers may add
    /// or remove objects. Activity is checked as each object is reached, so an object hidden by an
    /// earlier handler is skipped. Only the first value is passed.
    /// </summary>
    static void SendToShown(string method, params object[] value)
    {
        foreach (GameObject go in GameObject.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToArray())
        {
            if (!go.activeInHierarchy)
                continue;
            if (value.Length == 0)
                go.SendMessage(method);
            else
                go.SendMessage(method, value[0]);
        }
    }

    // The shown objects: labels with their text, bars with their value, shown marks, and "(click)"
    // on the objects that take a click.
    public static void Print()
    {
        Console.WriteLine("----");
        Print(GameObject.Find("/UI Root").transform, "");
    }

    /// <summary>
    /// A hidden object, or one whose own sprite is disabled, is left out together with all its
    /// children; this is how an unset solved or lock mark disappears. activeSelf is enough because
    /// the recursion never goes below a hidden parent.
    /// </summary>
    static void Print(Transform node, string indent)
    {
        GameObject go = node.gameObject;
        UISprite mark = go.GetComponent<UISprite>();
        if (!go.activeSelf || (mark != null && !mark.enabled))
            return;
        string line = indent + go.name;
        UILabel label = go.GetComponent<UILabel>();
        if (label != null)
            line += ": " + label.text;
        UISlider bar = go.GetComponent<UISlider>();
        // "0.##" drops trailing zeros: 0.5 prints "0.5", 1/3 prints "0.33" and 1 prints "1".
        if (bar != null)
            line += ": bar " + bar.value.ToString("0.##");
        UITexture picture = go.GetComponent<UITexture>();
        if (picture != null && picture.mainTexture != null)
            line += ": picture";
        UIButton button = go.GetComponent<UIButton>();
        // A disabled button shows "(disabled)" even when it has a listener. Otherwise "(click)"
        // marks an object carrying a UIEventListener, which UIEventListener.Get adds.
        if (button != null && !button.isEnabled)
            line += " (disabled)";
        else if (go.GetComponent<UIEventListener>() != null)
            line += " (click)";
        Console.WriteLine(line);
        for (int i = 0; i < node.childCount; i++)
            Print(node.GetChild(i), indent + "  ");
    }

    /// <summary>
    /// A new object starts as a root and is then moved under the parent. Under a hidden root it
    /// stays inactive in the hierarchy, so nothing on it wakes yet.
    /// </summary>
    static GameObject Add(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        return Add(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The root is made inactive at once, so no script on or under it wakes while the scene is
    /// still being wired.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // A screen under the camera, hidden until MyScreensLoader opens it, with its scroll view and grid.
    static GameObject AddScreen(GameObject camera, MyScreensEnum screen, bool withGrid)
    {
        // The object is named after the enum member, which is the name MyScreensLoader looks for
        // under "/UI Root/Camera".
        GameObject go = Add(camera, screen.ToString());
        // The screen stays inactive even after its root is shown, so its scripts wake only when it
        // is opened.
        go.SetActive(false);
        if (withGrid)
            Add<UIGrid>(Add<UIScrollBar>(go, "Scrollview").gameObject, "Grid");
        return go;
    }

    static GameObject StageButton(GameObject parent, string name, string mark)
    {
        // With no parent, the button becomes a hidden root that serves as a prefab to copy.
        GameObject go = parent == null ? Hidden(name) : Add(parent, name);
        go.AddComponent<MyStageButtonManager>();
        // Child order matters. MyStageButtonManager takes the first label ("Text") for its text
        // and the second ("ProgressText") for the progress text. It takes the first slider for the
        // bar and the first sprite for the mark.
        Add<UILabel>(go, "Text");
        Add<UISlider>(go, "Progress");
        Add<UILabel>(go, "ProgressText");
        // The mark starts disabled, so Print hides it until Solved turns it on.
        Add<UISprite>(go, mark).enabled = false;
        return go;
    }

    public static GameObject[] BuildScene()
    {
        GameObject uiRoot = Hidden("UI Root"), gameManager = Hidden("GameManager"), soundManager = Hidden("SoundManager");
        GameObject facebookManager = Hidden("FacebookManager"), flurryManager = Hidden("FlurryManager");
        GameObject camera = Add(uiRoot, "Camera");

        GameObject topBar = Add(camera, "TopBar");
        UILabel coinLabel = Add<UILabel>(topBar, "CoinLabel");
        UILabel categoryLabel = Add<UILabel>(topBar, "CategoryLabel");
        UILabel levelLabel = Add<UILabel>(topBar, "LevelLabel");
        UIButton shareButton = Add<UIButton>(topBar, "FacebookShareButton");

        GameObject inAppAd = Add(camera, "InAppAdButton");
        inAppAd.AddComponent<MyInAppAdButtonManager>();
        Add<UILabel>(inAppAd, "Order");
        Add<UILabel>(inAppAd, "Name");
        Add<UILabel>(inAppAd, "Description");
        Add<UITexture>(inAppAd, "Icon");

        GameObject screen = AddScreen(camera, MyScreensEnum.ChooseCategoryScreen, true);
        MyChooseCategoryScreenManager categoryScreen = screen.AddComponent<MyChooseCategoryScreenManager>();
        categoryScreen.CoinLabel = coinLabel;
        categoryScreen.CategoryLabel = categoryLabel;
        categoryScreen.LevelLabel = levelLabel;
        for (int i = 1; i <= 7; i++)
        {
            GameObject button = StageButton(screen.transform.Find("Scrollview").Find("Grid").gameObject, "Button_Category" + i, "SolvedMark");
            button.GetComponentInChildren<UILabel>().text = "Category " + i;
            // Each button is set by reflection into the manager's public field of the same name,
            // Button_Category1 to Button_Category7.
            typeof(MyChooseCategoryScreenManager).GetField("Button_Category" + i).SetValue(categoryScreen, button);
        }

        MyChooseStageScreenManager stageScreen = AddScreen(camera, MyScreensEnum.ChooseStageScreen, true).AddComponent<MyChooseStageScreenManager>();
        stageScreen.CoinLabel = coinLabel;
        stageScreen.CategoryLabel = categoryLabel;
        stageScreen.LevelLabel = levelLabel;
        stageScreen.EnabledStageButton_Prefab = StageButton(null, "EnabledStageButton", "SolvedMark");
        stageScreen.DisabledStageButton_Prefab = StageButton(null, "DisabledStageButton", "LockMark");

        MyChooseLevelScreenManager levelScreen = AddScreen(camera, MyScreensEnum.ChooseLevelScreen, true).AddComponent<MyChooseLevelScreenManager>();
        levelScreen.CoinLabel = coinLabel;
        levelScreen.CategoryLabel = categoryLabel;
        levelScreen.LevelLabel = levelLabel;
        // For the level button prefab, MyLevelButtonManager takes the first label, "Number", and
        // the first sprite, "SolvedMark", which starts hidden.
        levelScreen.LevelButtonWithNumber_Prefab = Hidden("LevelButtonWithNumber");
        levelScreen.LevelButtonWithNumber_Prefab.AddComponent<MyLevelButtonManager>();
        Add<UILabel>(levelScreen.LevelButtonWithNumber_Prefab, "Number");
        Add<UISprite>(levelScreen.LevelButtonWithNumber_Prefab, "SolvedMark").enabled = false;

        AddScreen(camera, MyScreensEnum.PlayScreen, false);

        MyHintDialogBoxManager dialog = AddScreen(camera, MyScreensEnum.HintDialogBox, false).AddComponent<MyHintDialogBoxManager>();
        dialog.SolveHintIcon = Add<UISprite>(dialog.gameObject, "SolveHintIcon");
        dialog.ShowLetterHintIcon = Add<UISprite>(dialog.gameObject, "ShowLetterHintIcon");
        dialog.RemoveLetterHintIcon = Add<UISprite>(dialog.gameObject, "RemoveLetterHintIcon");
        dialog.UILabelTitle = Add<UILabel>(dialog.gameObject, "Title");
        dialog.UILabelMessage = Add<UILabel>(dialog.gameObject, "Message");
        dialog.OkButton = Add(dialog.gameObject, "OkButton");
        dialog.CancelButton = Add(dialog.gameObject, "CancelButton");
        // The play screen asks the dialog; with no play screen here, its answer is logged.
        dialog.dialogBoxDelegate = response => Debug.Log("Hint dialog answered " + response);

        // Components wake in the order they were added. So when this root is shown,
        // MyScreensLoader's Awake and OnEnable run before MyGameManager's.
        gameManager.AddComponent<MyScreensLoader>();
        gameManager.AddComponent<MyGameManager>();
        soundManager.AddComponent<MySoundManager>().SoundClick = Add<AudioSource>(soundManager, "SoundClick");

        MyFacebookManager facebook = facebookManager.AddComponent<MyFacebookManager>();
        facebook.TopBarCoinLabel = coinLabel;
        facebook.FacebookAppShareButton = shareButton;

        MyFlurryManager flurry = flurryManager.AddComponent<MyFlurryManager>();
        flurryManager.AddComponent<MyAdNetworkSelectManager>();
        flurry.AdNetworkSelectManager = flurryManager;
        flurry.VideoAdManager = flurryManager.AddComponent<MyVideoAdManager>();

        // This order is the wake order in StartGame and the search order of GameObject.Find and
        // SendToShown.
        return new[] { uiRoot, gameManager, soundManager, facebookManager, flurryManager };
    }
}
