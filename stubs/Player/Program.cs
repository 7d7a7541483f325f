// Stand-in of the Unity player's part (not the player): places each scene's objects with their inspector values and runs the loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const string InitLevel = "Init", LoginLevel = "Login", LoadingLevel = "Loading", MainLevel = "Main";

    static string s_serverUrl = "http://127.0.0.1:8080/", s_account = "test", s_password = "test";
    static readonly List<GameObject> s_built = new List<GameObject>();

    public static int Main(string[] args)
    {
        int frames = 3000;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") s_serverUrl = "http://" + args[++i] + "/";
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--account") s_account = args[++i];
            else if (args[i] == "--password") s_password = args[++i];
        }
        EngineHost.Reset();
        EngineHost.FrameStep = 1f / 30f;
        // The player's log shows where an exception came from.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Console.Error.WriteLine(stack); };
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(InitLevel);
        int run = 0;
        string state = null;
        bool typed = false, shown = false;
        while (run < frames && !EngineHost.QuitRequested)
        {
            run += EngineHost.RunUntilQuit(1);
            LoginManager login = LoginManager._instance;
            string now = login != null ? login.State.ToString() : null;
            if (now != state) Console.WriteLine("[Player] frame " + run + ": login state " + (state = now));
            // The user's part: once the login screen shows the server, type the account in and press the login button.
            LoginPanel panel = typed ? null : UnityEngine.Object.FindObjectOfType<LoginPanel>();
            if (panel != null && panel.loginMainPanel.loginPanel.IsOpened && !shown)
            {
                Console.WriteLine("[Player] frame " + run + ": login screen shown");
                shown = true;
            }
            if (shown && panel != null && !login.IsDownloadingServerList && !string.IsNullOrEmpty(panel.currentServer.text))
            {
                Console.WriteLine("[Player] frame " + run + ": server " + panel.currentServer.text + " shown; logging in as " + s_account);
                panel.userName.value = s_account;
                panel.passWord.value = s_password;
                EventDelegate.Execute(panel.loginButton.onClick);
                typed = true;
            }
        }
        Console.WriteLine("[Player] stopped after " + run + " frames in scene " + SceneManager.GetActiveScene().name
            + ", login state " + (LoginManager._instance != null ? LoginManager._instance.State.ToString() : "-"));
        return 0;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("[Player] scene " + scene.name + " loaded");
        s_built.Clear();
        if (scene.name == InitLevel) BuildInit();
        else if (scene.name == LoginLevel) BuildLogin();
        else if (scene.name == LoadingLevel) Add<LoadNewLevel>(Root("LoadNewLevel"));
        else if (scene.name == MainLevel) BuildMain();
        // Unity wakes a scene's objects once all are in place.
        foreach (GameObject go in s_built) go.SetActive(true);
    }

    /// <summary>The first scene, and what the first-load prefabs would hold (created here: the player has no prefab files).</summary>
    static void BuildInit()
    {
        GameSubPackManager subPack = Add<GameSubPackManager>(Root("GameSubPackManager"));
        subPack.disableUpdate = true;
        GameInitializer init = Add<GameInitializer>(Root("GameInitializer"));
        init.firstLoadPrefabList = new List<string> { "LoadingPanel" };
        init.firstLevel = LoginLevel;
        init.loginLevel = LoginLevel;
        init.gameStartAsyncPreloadConfigList = new List<string>();
        init.gameStartPreloadConfigList = new List<string>();
        init.gameStartPreloadPrefabList = new List<string>();
        GameManager game = Add<GameManager>(Root("GameManager"));
        game.gameVersion = "1.00.0000";
        LoginManager login = Add<LoginManager>(Root("LoginManager"));
        login.gameServerURL = s_serverUrl;
        login.announcementURL = s_serverUrl;
        LevelManager level = Add<LevelManager>(Root("LevelManager"));
        level.initLevel = InitLevel;
        level.loginLevel = LoginLevel;
        level.mainLevel = MainLevel;
        LevelBackgroundMusic music = Add<LevelBackgroundMusic>(Root("LevelBackgroundMusic"));
        music.musicConfigList = new List<LevelBackgroundMusic.MusicConfig>();
        // The audio prefab's playlist controllers, found by name (LevelBackgroundMusic.OnGameLoaded).
        GameObject audio = Root("MasterAudio");
        UnityEngine.Object.DontDestroyOnLoad(audio);
        foreach (string name in new[] { "BackgroundMusicPlaylistController", "VoicePlaylistController", "GuideVoicePlaylistController" })
            Add<DarkTonic.MasterAudio.PlaylistController>(Child(audio, name));
        GameObject uiGo = Root("UIManager");
        UIManager ui = Add<UIManager>(uiGo);
        ui.mainUIRoot = Add<UIRoot>(Child(uiGo, "UI Root"));
        ui.panelPrefabConfigList = new List<UIManager.PanelPrefabConfig>();
        ui.mainPreloadPanelList = new List<PanelType>();
        ui.mainOtherPanelList = new List<PanelType>();
    }

    /// <summary>The login scene: its initializer and the login UI that lives in the scene.</summary>
    static void BuildLogin()
    {
        Initializer(UIGroupType.Login);
        GameObject root = Root("UI Root Login");
        Add<UIRoot>(root);
        LoginMainPanel main = Add<LoginMainPanel>(root);
        main.loginBackGround = Child(root, "Background");
        GameObject loginGo = Child(root, "LoginPanel");
        main.loginPanel = Add<OpenClosePanel>(loginGo);
        LoginPanel login = Add<LoginPanel>(loginGo);
        login.loginMainPanel = main;
        login.normalLoginPanel = Child(loginGo, "Normal");
        login.userName = Add<UIInput>(Child(login.normalLoginPanel, "UserName"));
        login.passWord = Add<UIInput>(Child(login.normalLoginPanel, "PassWord"));
        login.loginButton = Add<UIButton>(Child(login.normalLoginPanel, "LoginButton"));
        login.browseServerButton = Add<UIButton>(Child(login.normalLoginPanel, "BrowseServerButton"));
        login.quickStartBtn = Add<UIButton>(Child(login.normalLoginPanel, "QuickStartButton"));
        login.currentServer = Add<UILabel>(Child(login.normalLoginPanel, "CurrentServer"));
        login.gameVersionLabel = Add<UILabel>(Child(loginGo, "GameVersion"));
        login.platformLoginPanel = Child(loginGo, "Platform");
        login.quickSDKBtn = Add<UIButton>(Child(login.platformLoginPanel, "QuickSDKButton"));
        login.startGameBtnPlatform = Add<UIButton>(Child(login.platformLoginPanel, "StartGameButton"));
        login.switchAccountBtnPlatform = Add<UIButton>(Child(login.platformLoginPanel, "SwitchAccountButton"));
        login.browseServerBtnPlatform = Add<UIButton>(Child(login.platformLoginPanel, "BrowseServerButton"));
        login.currentServerPlatform = Add<UILabel>(Child(login.platformLoginPanel, "CurrentServer"));
        login.currentServerPlatformId = Add<UILabel>(Child(login.platformLoginPanel, "CurrentServerId"));
        login.platformLoginCheckPanel = Add<OpenClosePanel>(Child(loginGo, "PlatformLoginCheck"));
        main.serverPanel = Add<OpenClosePanel>(Child(root, "ServerPanel"));
        main.createCharacterPanel = Add<OpenClosePanel>(Child(root, "CreateCharacterPanel"));
        LoginSuccessHandler success = Add<LoginSuccessHandler>(Root("LoginSuccessHandler"));
        success.onLoginScuccessCallBack = new EventDelegate(success.LoadMainScene);
    }

    /// <summary>The main city: its preload of the city prefab (woken first, so the city hears the level load), then its initializer.</summary>
    static void BuildMain()
    {
        LevelPreload preload = Add<LevelPreload>(Root("LevelPreload"));
        preload.preloadPrefabList = new[] { new TagNamePair { tag = string.Empty, name = "MainScene" } };
        preload.preloadVoiceList = new int[0];
        Initializer(UIGroupType.Main);
        Add<SetCurLevelAsMainLevel>(Root("SetCurLevelAsMainLevel"));
    }

    static void Initializer(UIGroupType group)
    {
        LevelInitializer init = Add<LevelInitializer>(Root("LevelInitializer"));
        init.uiGroup = group;
        init.preloadPanelList = new List<PanelType>();
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        s_built.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
}
