// Stand-in of the Unity player's part (not the player): places each scene's objects with their inspector values and runs the loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameUpdate;

public static class Program
{
    const string InitLevel = "Init", LoginLevel = "Login", LoadingLevel = "Loading", MainLevel = "Main", BattleLevel = "Level";

    static string s_serverUrl = "http://127.0.0.1:8080/", s_account = "test", s_password = "test";
    static bool s_update;
    static readonly List<GameObject> s_built = new List<GameObject>();
    static LoginManager s_loginPrefab;

    public static int Main(string[] args)
    {
        int frames = 3000;
        string script = null, scriptAt = "city", server = "127.0.0.1:8080", account = "test", password = "test";
        bool update = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--account") account = args[++i];
            else if (args[i] == "--password") password = args[++i];
            else if (args[i] == "--script") script = args[++i];
            else if (args[i] == "--script-at") scriptAt = args[++i];
            else if (args[i] == "--update") update = true;
        }
        if (script != null) Hands.Load(script);
        // The player's log shows where an exception came from.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Console.Error.WriteLine(stack); };
        Boot(server, account, password, scriptAt == "city", update);
        int run = 0;
        while (run < frames && !EngineHost.QuitRequested)
        {
            run += Step();
            // Once the city (--script-at login: the login screen; start: the first frame) shows, the script's lines in order; the run ends with the script.
            if ((scriptAt == "start" || (s_logIn ? s_city : s_shown)) && script != null && !Hands.RunScript()) break;
        }
        Console.WriteLine("[Player] stopped after " + run + " frames in scene " + SceneManager.GetActiveScene().name
            + ", login state " + (LoginManager._instance != null ? LoginManager._instance.State.ToString() : "-"));
        return 0;
    }

    /// <summary>Starts the player as Unity does (a fixed frame step): a fresh engine, each scene built as it loads, the
    /// first scene loaded; the user will log in at `server` (host:port of its HTTP) with the account given, unless
    /// `logIn` is false: then the login screen is left to the script's or the test's hands. With `update`, the launch's
    /// resource update runs first (GameSubPackManager's update on, against the server's HTTP).</summary>
    public static void Boot(string server, string account, string password, bool logIn = true, bool update = false)
    {
        s_logIn = logIn;
        s_update = update;
        s_serverUrl = "http://" + server + "/";
        s_account = account;
        s_password = password;
        s_state = null;
        s_typed = s_shown = s_city = s_updated = false;
        EngineHost.Reset();
        EngineHost.FrameStep = 1f / 30f;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(InitLevel);
    }

    /// <summary>Runs frames until `done` holds (true) or `maxFrames` have run (false).</summary>
    public static bool RunUntil(Func<bool> done, int maxFrames)
    {
        for (int run = 0; run < maxFrames && !EngineHost.QuitRequested; run += Step())
            if (done()) return true;
        return done();
    }

    /// <summary>Whether the city shows (see Hands.CityShown), as the player last saw it.</summary>
    public static bool CityShown { get { return s_city; } }

    static UnityNetWork s_network;
    static bool s_locked;

    /// <summary>The host's pace: a frame takes at least a millisecond of real time, and while a locking request waits for
    /// its reply (UnityNetWork's lock) a frame takes its own 1/30 s, so the lock's timeout is counted in real seconds.</summary>
    static void Pace()
    {
        UnityNetWork network = UnityNetWork._instance;
        if (network != null && !ReferenceEquals(network, s_network))
        {
            s_network = network;
            s_locked = false;
            network.OnLockMsgStatusChangeEvent += status => s_locked = status == LockMsgStatus.Lock;
        }
        System.Threading.Thread.Sleep(s_locked ? (int)(EngineHost.FrameStep * 1000) : 1);
    }

    /// <summary>Whether the login screen has shown (its login panel opened).</summary>
    public static bool LoginShown { get { return s_shown; } }

    static string s_state;
    static bool s_typed, s_shown, s_city, s_logIn, s_updated, s_home;
    static int s_createWait;

    /// <summary>One frame, then the user's part: once the login screen shows the server, type the account in and press
    /// the login button; note when the city shows.</summary>
    public static int Step()
    {
        Pace();
        int run = Hands.Step();
        LoginManager login = LoginManager._instance;
        string now = login != null ? login.State.ToString() : null;
        if (now != s_state) Console.WriteLine("[Player] frame " + Hands.Frame + ": login state " + (s_state = now));
        LoginPanel panel = s_typed ? null : UnityEngine.Object.FindObjectOfType<LoginPanel>();
        if (panel != null && panel.loginMainPanel.loginPanel.IsOpened && !s_shown)
        {
            Console.WriteLine("[Player] frame " + Hands.Frame + ": login screen shown");
            s_shown = true;
        }
        if (s_logIn && s_shown && panel != null && !login.IsDownloadingServerList && !string.IsNullOrEmpty(panel.currentServer.text))
        {
            Console.WriteLine("[Player] frame " + Hands.Frame + ": server " + panel.currentServer.text + " shown; logging in as " + s_account);
            Hands.Type("UserName", s_account);
            Hands.Type("PassWord", s_password);
            Hands.Tap("LoginButton");
            s_typed = true;
        }
        // With the update on, the user confirms the update panel's notice once the resources are up to date.
        GameUpdatePanel update = s_logIn && s_update && !s_updated ? UnityEngine.Object.FindObjectOfType<GameUpdatePanel>() : null;
        if (update != null && update.confirmObj.activeInHierarchy && ResourceUpdateManager._instance.UpdateResult == ResourceUpdateResult.Success)
        {
            s_updated = true;
            Console.WriteLine("[Player] frame " + Hands.Frame + ": update done; " + update.confirmLab.text.Replace("\n", " "));
            Hands.Tap("ConfirmButton");
        }
        // A new account: the user confirms the name the create-character screen shows; with none (the code's tip shows),
        // rolls one and confirms again.
        CreateCharacterPanel create = s_logIn && now == "LoginSuccessNoPlayer" ? UnityEngine.Object.FindObjectOfType<CreateCharacterPanel>() : null;
        if (create != null && create.loginPanelManager.createCharacterPanel.IsOpened && ++s_createWait % 30 == 0)
        {
            if (s_createWait > 30)
            {
                Console.Write(Hands.Screen());
                Hands.Tap("RandomNameButton");
            }
            Console.WriteLine("[Player] frame " + Hands.Frame + ": creating the character named '" + create.nameInput.value + "'");
            Hands.Tap("CreateCharacterButton");
        }
        // A new player: the game starts him in the first level; the user taps through its dialogues (a line a second) and,
        // once its result shows, goes home to the city.
        if (s_logIn && s_createWait > 0 && !s_home && Hands.Frame % 30 == 0 && Hands.Screen().Contains("scene: Conversation\n"))
            Hands.Tap("Conversation");
        if (s_logIn && s_createWait > 0 && !s_home && UIManager._instance != null && UIManager._instance.IsPanelOpend(PanelType.SettlementPanel)
            && Hands.Tap("Home"))
        {
            s_home = true;
            Console.WriteLine("[Player] frame " + Hands.Frame + ": first level over; home to the city");
        }
        if (!s_city && Hands.CityShown())
        {
            Console.WriteLine("[Player] frame " + Hands.Frame + ": city shown");
            s_city = true;
        }
        return run;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("[Player] scene " + scene.name + " loaded");
        s_built.Clear();
        if (scene.name == InitLevel) BuildInit();
        else if (scene.name == LoginLevel) BuildLogin();
        else if (scene.name == LoadingLevel) Add<LoadNewLevel>(Root("LoadNewLevel"));
        else if (scene.name == MainLevel) BuildMain();
        else if (scene.name.StartsWith(BattleLevel)) BuildBattle(scene.name);
        else if (scene.name == "WorldBoss") BuildWorldBoss();
        else if (scene.name == "IchigoTrial") BuildIchigoTrial();
        // Unity wakes a scene's objects once all are in place.
        foreach (GameObject go in s_built) go.SetActive(true);
    }

    /// <summary>The first scene: its own objects; GameInitializer creates the first-load prefabs (src/Resources/NAME.prefab).</summary>
    static void BuildInit()
    {
        // GameInitializer wakes first, so that GameSubPackManager finds it and, with the update on, holds it until the update ends.
        GameInitializer init = Add<GameInitializer>(Root("GameInitializer"));
        init.firstLoadPrefabList = new List<string> { "LevelManager", "GameManager", "LoginManager", "LevelBackgroundMusic", "MasterAudio", "UIManager", "CheatDetectedPanel", "LoadingPanel", "GameSceneManager" };
        init.firstLevel = LoginLevel;
        init.loginLevel = LoginLevel;
        init.gameStartAsyncPreloadConfigList = new List<string>();
        // The game's start finds the levels' scenes (LevelResourceConfig) in the city's resource config, made at the start: a
        // player who has not cleared the first level starts it from the login scene.
        init.gameStartPreloadConfigList = new List<string> { "Main Resource Config" };
        init.gameStartPreloadPrefabList = new List<string>();
        GameSubPackManager subPack = Add<GameSubPackManager>(Root("GameSubPackManager"));
        subPack.disableUpdate = !s_update;
        // The update asks the server's HTTP for the version (this app is version 1) and downloads from its update folder.
        subPack.AppVersion = 1;
        subPack.gameVersionURL = s_serverUrl + "GameVersion";
        subPack.downloadURL = new[] { s_serverUrl + "update/" };
        // The log kept in OutLog.txt; its upload on pause goes to --server's host, not to the inspector's address.
        OutputLog log = Add<OutputLog>(Root("OutputLog"));
        log.uploadToFtp = true;
        log.ftpUri = "ftp://" + new Uri(s_serverUrl).Host + "/";
        // --server: the loaded LoginManager prefab points there before GameInitializer instantiates it (held: the template stays loaded).
        s_loginPrefab = Resources.Load<LoginManager>("LoginManager");
        s_loginPrefab.gameServerURL = s_serverUrl;
        s_loginPrefab.announcementURL = s_serverUrl;
    }

    /// <summary>The login scene: its initializer and the login UI that lives in the scene.</summary>
    static void BuildLogin()
    {
        // Each time the login screen comes (the start, a logout), the user logs in again.
        s_typed = s_shown = s_city = s_updated = s_home = false;
        s_createWait = 0;
        Initializer(UIGroupType.Login, "Login");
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
        Add<MasterAudioPlaySound>(login.loginButton.gameObject).trigger = MasterAudioPlaySound.Trigger.OnClick;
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
        BuildServerList(main);
        GameObject createGo = Child(root, "CreateCharacterPanel");
        main.createCharacterPanel = Add<OpenClosePanel>(createGo);
        CreateCharacterPanel create = Add<CreateCharacterPanel>(createGo);
        create.loginPanelManager = main;
        create.nameInput = Add<UIInput>(Child(createGo, "NameInput"));
        create.randomNameButton = Add<UIButton>(Child(createGo, "RandomNameButton"));
        create.createCharacterButton = Add<UIButton>(Child(createGo, "CreateCharacterButton"));
        create.returnButton = Add<UIButton>(Child(createGo, "ReturnButton"));
        GameObject noticeGo = Child(root, "LoginAnnouncementPanel");
        OpenClosePanel notice = Add<OpenClosePanel>(noticeGo);
        UITextList noticeText = Add<UITextList>(Child(noticeGo, "Text"));
        noticeText.textLabel = Add<UILabel>(noticeText.gameObject);
        noticeText.scrollBar = Add<UIScrollBar>(Child(noticeGo, "ScrollBar"));
        Add<LoginAnnouncementPanel>(noticeGo).announcementText = noticeText;
        EventDelegate.Add(Add<UIButton>(Child(noticeGo, "CloseButton")).onClick, notice.ClosePanel);
        GameObject retrieveGo = Child(root, "RetrieveServerListPanel");
        Add<OpenClosePanel>(retrieveGo);
        RetrieveServerListPanel retrieve = Add<RetrieveServerListPanel>(retrieveGo);
        retrieve.connectingPanel = Child(retrieveGo, "Connecting").transform;
        retrieve.connectingLabel = Add<UILabel>(Child(retrieve.connectingPanel.gameObject, "ConnectingLabel"));
        retrieve.reconnectPanel = Child(retrieveGo, "Reconnect").transform;
        retrieve.failMessageLabel = Add<UILabel>(Child(retrieve.reconnectPanel.gameObject, "FailMessage"));
        retrieve.confirmBtn = Add<UIButton>(Child(retrieve.reconnectPanel.gameObject, "ConfirmButton"));
        retrieve.confirmBtnLabel = Add<UILabel>(Child(retrieve.confirmBtn.gameObject, "Label"));
    }

    /// <summary>The server list (on the login UI's ServerPanel): group tabs, server rows and the rows of the servers played on.</summary>
    static void BuildServerList(LoginMainPanel main)
    {
        GameObject go = main.serverPanel.gameObject;
        ServerListPanel list = Add<ServerListPanel>(go);
        list.loginPanelManager = main;
        list.returnButton = Add<UIButton>(Child(go, "ReturnButton"));
        list.changeServerButton = Add<UIButton>(Child(go, "ChangeServerButton"));
        list.lastServerGroupBtn = Add<UIToggle>(Child(go, "LastServerTab"));
        list.lastServerGroupBtn.group = 1;
        list.recommendServerGroup = GroupTab(list, go, "RecommendTab");
        list.serverGroupGrid = Add<UIGrid>(Child(go, "GroupGrid"));
        // The tabs in the grid are named by group id, which the grid's sort reads as a number.
        list.templateServerGroup = GroupTab(list, list.serverGroupGrid.gameObject, "0");
        list.serverListPanel = Child(go, "ServerList");
        list.serverListScrollView = Add<UIScrollView>(list.serverListPanel);
        list.serverListGrid = Add<UIGrid>(Child(list.serverListPanel, "Grid"));
        list.templateServerInfoItem = ServerRow(list, Child(list.serverListGrid.gameObject, "ServerRow"));
        list.curSelectHighLight = Child(list.serverListPanel, "SelectHighLight").transform;
        list.lastServerPlayerPanel = Child(go, "LastServerList");
        list.serverPlayerListScrollView = Add<UIScrollView>(list.lastServerPlayerPanel);
        list.lastServerPlayerGrid = Add<UIGrid>(Child(list.lastServerPlayerPanel, "Grid"));
        GameObject playerGo = Child(list.lastServerPlayerGrid.gameObject, "ServerPlayerRow");
        list.templateServerPlayerItem = Add<ServerPlayerItem>(playerGo);
        list.templateServerPlayerItem.serverInfo = ServerRow(list, Child(playerGo, "Server"));
        list.templateServerPlayerItem.playerLevelLab = Add<UILabel>(Child(playerGo, "Level"));
        list.templateServerPlayerItem.playerNameLab = Add<UILabel>(Child(playerGo, "Name"));
        list.templateServerPlayerItem.characterHead = Add<CharacterHeadIcon>(Child(playerGo, "Head"));
        list.curSelecPlayertHighLight = Child(list.lastServerPlayerPanel, "SelectHighLight").transform;
    }

    /// <summary>A server group tab: one of the exclusive toggles of group 1.</summary>
    static ServerGroupItem GroupTab(ServerListPanel list, GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        ServerGroupItem tab = Add<ServerGroupItem>(go);
        tab.serverListPanel = list;
        tab.toggle = Add<UIToggle>(go);
        tab.toggle.group = 1;
        tab.groupNameLab = Add<UILabel>(Child(go, "Name"));
        return tab;
    }

    /// <summary>A server row: the row is its select button.</summary>
    static ServerInfoItem ServerRow(ServerListPanel list, GameObject go)
    {
        ServerInfoItem row = Add<ServerInfoItem>(go);
        row.serverListPanel = list;
        row.serverNameLab = Add<UILabel>(Child(go, "Name"));
        row.selectBtn = Add<UIButton>(go);
        row.stateSpr = Add<UISprite>(Child(go, "State"));
        row.newTag = Child(go, "NewTag");
        return row;
    }

    /// <summary>The main city: its camera, its preload of the city prefab (woken next, before the initializer, so the city hears the
    /// level load), then its initializer.</summary>
    static void BuildMain()
    {
        // The city's camera sits back from the city on its rig, which the camera's pans move; it wakes first, as the
        // city's drag (MainCityDrag) takes the main camera when it wakes.
        GameObject rig = Root("CameraRig");
        GameObject camera = Child(rig, "Main Camera");
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
        Add<Camera>(camera);
        LevelPreload preload = Add<LevelPreload>(Root("LevelPreload"));
        preload.preloadPrefabList = new[] { new TagNamePair { tag = string.Empty, name = "MainScene" } };
        preload.preloadVoiceList = new int[0];
        // The guide's voices.
        preload.preloadGuideVoice = 1;
        Initializer(UIGroupType.Main, "City");
        Add<SetCurLevelAsMainLevel>(Root("SetCurLevelAsMainLevel"));
        BuildEscort();
    }

    /// <summary>The city's escort road (the Escort scene's pan): its two roads and their length, and the cargos' actor (every
    /// cargo type and star, as EscortMgr numbers them, is the EscortCargo actor).</summary>
    static void BuildEscort()
    {
        GameObject road = Root("EscortScene");
        EscortScene scene = Add<EscortScene>(road);
        scene.totalDistance = 20f;
        scene.location = new List<ArenaScene.LocationInfo>
        {
            new ArenaScene.LocationInfo { location = Child(road, "Road1").transform },
            new ArenaScene.LocationInfo { location = Child(road, "Road2").transform }
        };
        ActorSpecialConfig actors = Add<ActorSpecialConfig>(Root("EscortActors"));
        actors.type = ActorSpecialConfig.ResourceType.Escor;
        List<ActorSpecialConfig.Config> configs = new List<ActorSpecialConfig.Config>();
        foreach (SystemType cargo in new[] { SystemType.Character, SystemType.Equip })
        {
            for (int star = 1; star <= 5; star++) configs.Add(new ActorSpecialConfig.Config((int)cargo * 100 + star, "EscortCargo"));
        }
        actors.configList = configs.ToArray();
    }

    /// <summary>A level's scene (`Level` and the level's id, as LevelResourceConfig names it): its camera, its initializer (the
    /// battle UI group), what the level's and the mode's data name, its finish conditions, its start event and the player's
    /// spawn point, which spawns the character the battle gave. A story level is won by clearing its enemy waves (level
    /// 1-1's two areas; another level's one wave of the monster its levelConfig row names); a mode's fight by beating its
    /// opponents (Opponents); each is lost when its time runs out or the main player dies. A fight of teams (Teams) is the
    /// code's 3v3 scene instead.</summary>
    static void BuildBattle(string level)
    {
        MainCamera();
        GameManager game = Singleton<GameManager>.Instance;
        bool teams = SystemGlobalConfigs.GetSystemGlobalConfig(game.Battle.CurBattleSystemType).IsPVP3 == 1;
        // The damage statistics load with the level, to gather the fight's damage as it ends (the result's Damage opens them).
        Initializer(teams ? UIGroupType.PVP3 : UIGroupType.Battle, "Battle").preloadPanelList.Add(PanelType.DamageStatisticsPanel);
        LevelFinishConditions conditions = Add<LevelFinishConditions>(Root("LevelFinishConditions"));
        conditions.isKillFinalBossWin = false;
        if (teams)
        {
            Teams(conditions);
            StartEvent();
            return;
        }
        if (game.Battle.CurBattleSystemType == BattleSystemType.Mission)
        {
            conditions.isClearEnemyGroupWin = true;
            conditions.requiredEnemyGroup = level == BattleLevel + "101" ? 2 : 1;
            if (level == BattleLevel + "101")
            {
                Enemies();
                LevelStory();
            }
            else
            {
                int monster = Singleton<ConfigManager>.Instance.Level.GetConfigById(game.Mission.CurLevel).EnemyId;
                Group("SpawnerGroup1", 3f, false, new Spawner.Spawn { id = monster, miscType = ActorMiscType.Normal });
            }
        }
        else
        {
            conditions.isKillAllBossWin = true;
            Opponents(2f);
        }
        StartEvent();
        PlayerSpawner spawner = Add<PlayerSpawner>(Root("PlayerSpawner"));
        spawner.isMainPlayer = true;
        spawner.isFacingRight = true;
    }

    /// <summary>A mode's opponents, as bosses at x: the team the server sent (its enemy attributes, spawned by their index),
    /// else the enemy the mode's data names (the battle preparation's: destiny's monster, the activity stage's or the trial's
    /// boss, the guild's boss). Characters among them fight with the characters' AI (the Normal AI, ActorAIOverrideConfig),
    /// monsters with their own.</summary>
    static void Opponents(float x)
    {
        GameManager game = Singleton<GameManager>.Instance;
        List<CharacterAttributeInfo> team = game.Battle.EnemyAttributeList;
        List<Spawner.Spawn> spawns = new List<Spawner.Spawn>();
        bool characters = true;
        if (team.Count > 0)
        {
            for (int i = 0; i < team.Count; i++)
            {
                spawns.Add(new Spawner.Spawn { id = i, miscType = ActorMiscType.Boss });
                characters &= Singleton<ConfigManager>.Instance.Character.FindConfigById(team[i].CharacterId) != null;
            }
        }
        else
        {
            foreach (FighterMin fighter in game.BattlePrepareMgr.EnemyGroup.FighterList)
            {
                spawns.Add(new Spawner.Spawn { id = fighter.Id, miscType = ActorMiscType.Boss });
                characters &= Singleton<ConfigManager>.Instance.Character.FindConfigById(fighter.Id) != null;
            }
        }
        // The last of them is the final boss: the fight is won once it and every other boss are beaten.
        Spawner.Spawn last = spawns[spawns.Count - 1];
        last.miscType = ActorMiscType.FinalBoss;
        spawns[spawns.Count - 1] = last;
        Group("Opponents", x, team.Count > 0, spawns.ToArray());
        if (characters)
        {
            ActorAIOverrideConfig ai = Add<ActorAIOverrideConfig>(Root("ActorAIOverrideConfig"));
            ai.playerAiType = ActorAIType.Invalid;
            ai.bossAiType = ActorAIType.Normal;
        }
    }

    /// <summary>A fight of teams (the mode's SystemGlobalConfig row is PVP3: the arena's, limit arena's, top arena's, warriors',
    /// butterfly hunt's, escort rob's and guild battle's), as the code's 3v3 scene has it: both teams come at once at the
    /// level's start (LevelManager counts six for the spawn's end), each fighter from its own spawner (the spawner of one,
    /// by the fighter's index in the server's list, whose loading mark the team's bar shows and whose skeleton it spawns):
    /// the player's team at the left facing right, its first the main player, the opponents at the right, bosses (the last
    /// the final boss), whom the enemy team's bar follows; 0.3 apart, the two fronts 1.2 apart, so that each fighter starts
    /// within the characters' AI reach (2) of an opponent. Both sides fight
    /// with the characters' AI (ActorAIOverrideConfig, which every player spawn and boss takes); the team UI group (UI Root
    /// PVP3) shows the two teams' bars and has no joystick. Won when every opponent is beaten, lost when the whole team has
    /// fallen or the time runs out.</summary>
    static void Teams(LevelFinishConditions conditions)
    {
        BattleMgr battle = Singleton<GameManager>.Instance.Battle;
        conditions.isKillAllBossWin = true;
        conditions.isMainPlayerDeadLose = false;
        conditions.isAllPlayerDeadLose = true;
        Team("Team", 1, Camp.Player, battle.PlayerAttributeList.Count, -0.6f, -0.3f);
        Team("OpponentTeam", 2, Camp.Enemy, battle.EnemyAttributeList.Count, 0.6f, 0.3f);
        ActorAIOverrideConfig ai = Add<ActorAIOverrideConfig>(Root("ActorAIOverrideConfig"));
        ai.playerAiType = ActorAIType.Normal;
        ai.bossAiType = ActorAIType.Normal;
    }

    /// <summary>A team's spawner group: a spawner for each of its `count` fighters, the first at x, each next `step` further.</summary>
    static void Team(string name, int id, Camp camp, int count, float x, float step)
    {
        GameObject groupGo = Root(name);
        SpawnerGroup group = Add<SpawnerGroup>(groupGo);
        group.id = id;
        group.spawnType = SpawnerGroup.AutoSpawnType.SpawnOnLevelStart;
        for (int i = 0; i < count; i++)
        {
            GameObject spawnerGo = Child(groupGo, "Spawner" + (i + 1));
            spawnerGo.transform.position = new Vector3(x + step * i, 0f, 0f);
            Spawner spawner = Add<Spawner>(spawnerGo);
            spawner.camp = camp;
            spawner.spawnByIndex = true;
            spawner.spawnType = Spawner.SpawnType.PVP3;
            spawner.isFacingRight = camp == Camp.Player;
            ActorMiscType misc = camp == Camp.Player ? (i == 0 ? ActorMiscType.MainPlayer : ActorMiscType.Player)
                : (i == count - 1 ? ActorMiscType.FinalBoss : ActorMiscType.Boss);
            spawner.spawnList = new[] { new Spawner.Spawn { id = i, miscType = misc } };
        }
    }

    /// <summary>A spawner group whose one spawner (at x, of the enemy camp) sends its spawns once at the level's start.</summary>
    static SpawnerGroup Group(string name, float x, bool byIndex, params Spawner.Spawn[] spawns)
    {
        GameObject groupGo = Root(name);
        SpawnerGroup group = Add<SpawnerGroup>(groupGo);
        group.id = 1;
        group.spawnType = SpawnerGroup.AutoSpawnType.SpawnOnLevelStart;
        GameObject spawnerGo = Child(groupGo, "Spawner");
        spawnerGo.transform.position = new Vector3(x, 0f, 0f);
        Spawner spawner = Add<Spawner>(spawnerGo);
        spawner.spawnByIndex = byIndex;
        spawner.spawnList = spawns;
        return group;
    }

    /// <summary>The world boss's scene (E17, LevelResourceConfig's `WorldBoss`): its camera, its initializer (the world boss UI
    /// group), its finish conditions (the boss beaten, or the fight lost by its time or the player's death; the server ends
    /// it), its start event (the world boss's scene events), the player's spawn point, the boss the event names (the
    /// preparation's enemy, Opponents) and the sync manager that reports the player's damage to the boss (and health) and
    /// takes the boss's HP the server sends.</summary>
    static void BuildWorldBoss()
    {
        MainCamera();
        // The pause that only asks to leave loads with the scene, to hear its first opening.
        Initializer(UIGroupType.WorldBoss, "WorldBoss").preloadPanelList.Add(PanelType.FightQuitPanel);
        Add<LevelFinishConditions>(Root("LevelFinishConditions")).isKillFinalBossWin = false;
        GameObject events = Root("SceneEvents");
        LevelSceneEventAction start = Add<LevelSceneEventAction>(events);
        start.levelSceneEventType = LevelSceneEventType.Start;
        WorldBossSceneEventTrigger trigger = Add<WorldBossSceneEventTrigger>(events);
        trigger.onLevelStart = new List<EventDelegate> { new EventDelegate(start.LevelSceneEvent) };
        trigger.onLevelEnd = new List<EventDelegate>();
        trigger.onBossAppear = new List<EventDelegate>();
        trigger.onBossDead = new List<EventDelegate>();
        trigger.onFightStart = new List<EventDelegate>();
        PlayerSpawner spawner = Add<PlayerSpawner>(Root("PlayerSpawner"));
        spawner.isMainPlayer = true;
        spawner.isFacingRight = true;
        Opponents(2f);
        WorldBossSyncManager sync = Add<WorldBossSyncManager>(Root("WorldBossSyncManager"));
        sync.leftBorder = -4f;
        sync.rightBorder = 4f;
        sync.playerPosDataList = new List<WorldBossSyncManager.PlayerPosData>();
        sync.onLevelStart = new List<EventDelegate>();
    }

    /// <summary>The ball trial's scene (E16, LevelResourceConfig's `IchigoTrial`): its camera, its initializer (the trial's UI
    /// group), its finish conditions (the trial's time), its start event (the trial's countdown starts), the player's spawn
    /// point and the balls' manager on three roads 2 apart (the middle one over the player), which asks the server for each
    /// second's balls: each falls 6 from its height in its drop time, the ball actor for every lane ball, its time ball variant for
    /// the time ball.</summary>
    static void BuildIchigoTrial()
    {
        MainCamera();
        Initializer(UIGroupType.IchigoTrial, "IchigoTrial").preloadPanelList.Add(PanelType.FightQuitPanel);
        Add<LevelFinishConditions>(Root("LevelFinishConditions")).isKillFinalBossWin = false;
        StartEvent();
        PlayerSpawner spawner = Add<PlayerSpawner>(Root("PlayerSpawner"));
        spawner.isMainPlayer = true;
        spawner.isFacingRight = true;
        IchigoTrialBallManager balls = Add<IchigoTrialBallManager>(Root("IchigoTrialBallManager"));
        balls.totalRoad = 3;
        balls.firstBallLocation = -2f;
        balls.defaultSpace = 2f;
        balls.defaultHight = 6f;
        balls.normalDistence = 6;
        balls.timeBallLeft = -4f;
        balls.timeBallHight = 1f;
        balls.onLevelStart = new List<EventDelegate>();
        // No hit or bomb effect (the inspector's empty strings: nothing is drawn).
        balls.normalPlusFx = balls.bombFx = string.Empty;
        ActorSpecialConfig actors = Add<ActorSpecialConfig>(Root("IchigoTrialActors"));
        actors.type = ActorSpecialConfig.ResourceType.IchigoTrialBall;
        List<ActorSpecialConfig.Config> configs = new List<ActorSpecialConfig.Config>();
        for (int ball = 1; ball <= (int)IchigoTrialBallManager.BallType.Bomb; ball++) configs.Add(new ActorSpecialConfig.Config(ball, "IchigoTrialBall"));
        configs.Add(new ActorSpecialConfig.Config((int)IchigoTrialBallManager.BallType.Time, "IchigoTrialBall-Time"));
        actors.configList = configs.ToArray();
    }

    /// <summary>The level's start is a scene event (the HUD shows the win condition then, the ball trial starts its countdown).</summary>
    static void StartEvent()
    {
        GameObject events = Root("SceneEvents");
        LevelSceneEventAction start = Add<LevelSceneEventAction>(events);
        start.levelSceneEventType = LevelSceneEventType.Start;
        SceneEventTrigger trigger = Add<SceneEventTrigger>(events);
        trigger.onLevelStart = new List<EventDelegate> { new EventDelegate(start.LevelSceneEvent) };
        trigger.onLevelEnd = new List<EventDelegate>();
        trigger.onBossAppear = new List<EventDelegate>();
        trigger.onBossDead = new List<EventDelegate>();
        trigger.onSkipGuide = new List<EventDelegate>();
        trigger.onSpawnFinish = new List<EventDelegate>();
    }

    /// <summary>Level 1-1's enemies and level objects: two areas, each a battle zone with a spawner group of a wave (monster 9101,
    /// Slime). The first wave comes at the level's start inside the first zone; once it is cleared the zone's walls open and the
    /// next area's entrance beyond them (a trigger area) takes the character walking in: the second zone closes around him and
    /// its wave comes.</summary>
    static void Enemies()
    {
        BattleZone first = Zone(1, -6f, 6f);
        first.initialActive = true;
        BattleZone second = Zone(2, 6f, 17f);
        SpawnerGroup firstWave = Wave(1, 3f);
        firstWave.spawnType = SpawnerGroup.AutoSpawnType.SpawnOnLevelStart;
        SpawnerGroup secondWave = Wave(2, 12f);
        GameObject entrance = Root("NextArea");
        entrance.transform.position = new Vector3(7f, 0.5f, 0f);
        Add<BoxCollider2D>(entrance).isTrigger = true;
        Collider2DTrigger trigger = Add<Collider2DTrigger>(entrance);
        trigger.enabled = false;
        trigger.colliderTag = "Player";
        trigger.isTriggerOnce = true;
        trigger.onTriggerEnter = new List<EventDelegate> { new EventDelegate(second.Active), new EventDelegate(secondWave.StartSpawn) };
        trigger.onTriggerExit = new List<EventDelegate>();
        firstWave.OnClearedEvent.Add(new EventDelegate(first.Deactive));
        firstWave.OnClearedEvent.Add(new EventDelegate(trigger.Enable));
    }

    /// <summary>A battle zone whose walls (colliders tagged BattleZoneCollider) stand at `left` and `right`.</summary>
    static BattleZone Zone(int id, float left, float right)
    {
        GameObject zoneGo = Root("BattleZone" + id);
        BattleZone zone = Add<BattleZone>(zoneGo);
        foreach (float x in new[] { left, right })
        {
            GameObject wall = Child(zoneGo, "Wall");
            wall.tag = "BattleZoneCollider";
            wall.transform.position = new Vector3(x, 0f, 0f);
            Add<BoxCollider2D>(wall);
        }
        return zone;
    }

    /// <summary>Level 1-1's story, shown while the guide's step shows it (GuideConfig step 1 shows "Level101Story" as the level starts,
    /// its condition heard before this object's trigger): the dialogue before the fight (at the level's start) and after it (at
    /// its end); the first one over, the guide's hint to run right and its prompt open, with the guide's voice, and close when
    /// the player runs right (the run's trigger, enabled as they open: the player spawns after the level's start); the guide's skip closes them. The level preloads the guide's voices (a new player plays it
    /// before the city, whose preload has them too).</summary>
    static void LevelStory()
    {
        LevelPreload preload = Add<LevelPreload>(Root("LevelPreload"));
        preload.preloadPrefabList = new TagNamePair[0];
        preload.preloadVoiceList = new int[0];
        preload.preloadGuideVoice = 1;
        GameObject go = Root("Level101Story");
        ConversationPlayer before = Add<ConversationPlayer>(go);
        before.conversationId = 2;
        ConversationPlayer after = Add<ConversationPlayer>(go);
        after.conversationId = 3;
        after.onFinished = new List<EventDelegate>();
        OpenPanelAction hint = Add<OpenPanelAction>(go);
        hint.panelType = PanelType.FightGuidePanel;
        hint.paramInfo = new OpenPanelAction.ParamInfo { param1 = (int)PlayerActionType.Run, param2 = (int)MoveDirection.Right };
        hint.PanelClosedEvent = new List<EventDelegate>();
        OpenPanelAction prompt = Add<OpenPanelAction>(go);
        prompt.panelType = PanelType.GuidePromptPanel;
        prompt.paramInfo = new OpenPanelAction.ParamInfo { param1 = 9009 };
        prompt.PanelClosedEvent = new List<EventDelegate>();
        PlayVoice voice = Add<PlayVoice>(go);
        voice.voice = "voice_guide_run";
        voice.useGuideVoicePlaylist = true;
        before.onFinished = new List<EventDelegate> { new EventDelegate(hint.Open), new EventDelegate(prompt.Open), new EventDelegate(voice.Play) };
        PlayerActionTrigger run = Add<PlayerActionTrigger>(go);
        run.actionType = PlayerActionType.Run;
        run.moveDirection = MoveDirection.Right;
        run.PlayerActionEvent = new List<EventDelegate> { new EventDelegate(hint.Close), new EventDelegate(prompt.Close) };
        run.enabled = false;
        before.onFinished.Add(new EventDelegate(run.Enable));
        SkipGuideAction skip = Add<SkipGuideAction>(go);
        skip.needClosePanelList = new PanelType[0];
        skip.showComponentList = new string[0];
        SceneEventTrigger trigger = Add<SceneEventTrigger>(go);
        trigger.onLevelStart = new List<EventDelegate> { new EventDelegate(before.Play) };
        trigger.onLevelEnd = new List<EventDelegate> { new EventDelegate(after.Play) };
        trigger.onSkipGuide = new List<EventDelegate> { new EventDelegate(skip.ClosePanel) };
        trigger.onBossAppear = new List<EventDelegate>();
        trigger.onBossDead = new List<EventDelegate>();
        trigger.onSpawnFinish = new List<EventDelegate>();
        // Last: the others wake before it hides the object until the guide shows it.
        Add<GlobalGameObject>(go);
    }

    static SpawnerGroup Wave(int id, float x)
    {
        GameObject groupGo = Root("SpawnerGroup" + id);
        SpawnerGroup group = Add<SpawnerGroup>(groupGo);
        group.id = id;
        GameObject spawnerGo = Child(groupGo, "Spawner");
        spawnerGo.transform.position = new Vector3(x, 0f, 0f);
        Add<Spawner>(spawnerGo).spawnList = new[] { new Spawner.Spawn { id = 9101, miscType = ActorMiscType.Normal } };
        return group;
    }

    /// <summary>The scene's camera, tagged MainCamera; the camera's pans (GameSceneManager) move it.</summary>
    static void MainCamera()
    {
        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        Add<Camera>(camera);
    }

    static LevelInitializer Initializer(UIGroupType group, string music)
    {
        LevelInitializer init = Add<LevelInitializer>(Root("LevelInitializer"));
        init.uiGroup = group;
        init.backGroundMusic = music;
        init.preloadPanelList = new List<PanelType>();
        return init;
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
