/*
 * Loads, activates and tracks NGUI panel groups and panels, and opens and closes panels by
 * PanelType. On a level change, OnLevelUnload closes every open panel and tears down non-resident
 * ones. OnLevelLoaded then starts a coroutine that pauses level start until the group prefabs and
 * the high-priority main panels have finished loading. Loading is asynchronous: requests are
 * queued in _uiGroupAsyncLoadList and _panelAsyncLoadList, and Tick polls ResourcesManager,
 * instantiating each prefab when its load finishes. Panels report their open and close transitions
 * back through the OnPanel* methods, which keep the open list and the top panel current and raise
 * the matching events.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///     游戏界面总管理
/// </summary>
public class UIManager : Singleton<UIManager>
{
    //------------------------------ Constant ---------------------------------
    public const string DEFAULT_DESATURATE_PALETTE_SHADER = "Unlit/Transparent Desaturate (Palette)";
    public const string DEFAULT_DESATURATE_PALETTE_BILINEAR_SHADER = "Unlit/Transparent Desaturate (Palette bilinear)";
    public const string PALETTE_SHADER_KEYWORD = "(Palette)";
    public const string PALETTE_BILINEAR_SHADER_KEYWORD = "(Palette bilinear)";
    public const string DESATURATE_POSTFIX = " Desaturate";
    public const string ON_CLICK_EVENT = "OnClick";
    public const string ON_PRESS_EVENT = "OnPress";

    /// <summary>
    /// Indexed by the integer value of UIGroupType in Tick and LoadUIGroupAsync, so the entry order
    /// must follow the enum's order; it has the same eight entries as _uiGroupList has slots.
    /// </summary>
    private static readonly string[] PANEL_GROUP_PREFAB = new string[]
    {
        "UI Root Main", "UI Root Battle", "UI Root PVP3", "UI Root Shared", "UI Root Battle Shared", "UI Root Login",
        "UI Root Battle WorldBoss", "UI Root Battle IchigoTrial"
    };

    public UIRoot mainUIRoot = null;

    //--------------------------- Field Inspector -----------------------------
    public List<PanelPrefabConfig> panelPrefabConfigList = null;

    #region UIPreload

    /// <summary>
    /// Asset names of the resource config prefabs that ActiveUIResourceConfig loads when no object
    /// with the matching tag is already in the scene.
    /// </summary>
    public string mainResourceConfig = "Main Resource Config";
    public string battleResourceConfig = "Battle Resource Config";
    /// <summary>
    /// Main-group panels that LoadUIGroupPanelAsync loads at high priority; IsUIGroupLoaded, and
    /// with it the level-start pause, waits for them.
    /// </summary>
    public List<PanelType> mainPreloadPanelList = null;
    /// <summary>
    /// Main-group panels loaded at low priority; nothing waits for them.
    /// </summary>
    public List<PanelType> mainOtherPanelList = null;

    /// <summary>
    /// Set once every preload request has been created; it is not reset on level unload, so the
    /// list is requested again only while this is false.
    /// </summary>
    private bool _isPreloadPanelLoaded;

    /// <summary>
    /// Number of queued preload panels not yet created; UpdatePanelLoadingState decrements it and
    /// OnLevelUnload zeroes it.
    /// </summary>
    private int _preloadPanelLoadingCount;
    private bool _isOtherPanelLoaded;

    private int _otherPanelLoadingCount;

    #endregion

    public Material desaturateMaterial = null;
    public Material desaturatePaletteMaterial = null;
    /// <summary>
    /// Built from panelPrefabConfigList in Awake; looked up by GetPanelPrefabConfig and
    /// FindPanelPrefabConfig.
    /// </summary>
    private readonly Dictionary<PanelType, PanelPrefabConfig> _panelPrefabConfigDict = new Dictionary<PanelType, PanelPrefabConfig>();

    /// <summary>
    /// Sentinel returned for unknown types: its empty name makes LoadPanel and LoadPanelAsync stop,
    /// and its type None makes OnLevelUnload skip the entry.
    /// </summary>
    private PanelPrefabConfig _emptyPanelPrefabConfig = new PanelPrefabConfig
    {
        group = UIGroupType.Count,
        type = PanelType.None,
        name = string.Empty
    };

    /// <summary>
    /// Desaturated copies of palette materials, keyed by the source material's name, so materials
    /// that share a name also share one copy.
    /// </summary>
    private readonly Dictionary<string, Material> _desaturatePaletteMaterials = new Dictionary<string, Material>();

    /// <summary>
    /// One slot per UIGroupType, holding the instantiated group root, or null until CreateUIGroup
    /// fills it.
    /// </summary>
    private readonly Transform[] _uiGroupList = new Transform[8];
    private UIGroupType _curUiGroupType = UIGroupType.Count;
    private UIGroupType _preUiGroupType = UIGroupType.Count;

    /// <summary>
    /// Panels in the order they started opening; the last entry is the most recent one, which
    /// IsMainPanelLastOpened relies on.
    /// </summary>
    private readonly List<OpenClosePanel> _curOpenedPanelList = new List<OpenClosePanel>();
    /// <summary>
    /// Reusable snapshot buffer for CloseAllPanel; it is emptied after each use.
    /// </summary>
    private readonly List<OpenClosePanel> _tempOpenedPanelList = new List<OpenClosePanel>();

    private readonly Dictionary<PanelType, OpenClosePanel> _panelDict = new Dictionary<PanelType, OpenClosePanel>();

    private readonly List<UIGroupType> _uiGroupAsyncLoadList = new List<UIGroupType>();

    private readonly List<PanelType> _panelAsyncLoadList = new List<PanelType>();
    /// <summary>
    /// Deferred opens still waiting on their timer, kept so ClosePanel can cancel them.
    /// </summary>
    private readonly List<AsyncOpenTask> _asyncOpenTaskList = new List<AsyncOpenTask>();
    private GameObject _mainResourceConfig = null;

    //------------------------------ Field ------------------------------------
    private GameObject _battleResourceConfig = null;
    /// <summary>
    /// Highest-depth open panel in PanelGroup.Main, recomputed by UpdateTopOpendedPanel.
    /// </summary>
    private PanelType _topOpenedPanel = PanelType.None;

    //------------------------------- Timer -----------------------------------
    private TimerEvent _timer = null;

    //------------------------- Callbacks & Events ----------------------------
    public event Callback<PanelType> OnPanelStartOpenEvent;

    public event Callback<PanelType> OnPanelFinishOpenEvent;

    public event Callback<PanelType> OnPanelStartCloseEvent;

    public event Callback<PanelType> OnPanelFinishCloseEvent;

    public event Callback<UIGroupType> UIGroupLoadedEvent;
    public event Callback<string> OnNewPopNoticeEvent;
    public event Callback CancelDelayShowPopEvent;

    //------------------------ Method & Properties ----------------------------
    public UIGroupType CurUiGroupType
    {
        get
        {
            return _curUiGroupType;
        }

        // Every set shifts the old value into _preUiGroupType, even when the value is unchanged:
        // setting Main then Battle leaves Main as the previous group, and setting Battle again
        // makes Battle the previous group.
        set
        {
            _preUiGroupType = _curUiGroupType;
            _curUiGroupType = value;
        }
    }

    public UIGroupType PreUiGroupType
    {
        get
        {
            return _preUiGroupType;
        }
    }

    /// <summary>
    ///     是否加载完成
    /// </summary>
    public bool IsUIGroupLoaded
    {
        // Low-priority "other" panels are not counted here, so loading can report complete while
        // they are still in flight.
        get
        {
            return _uiGroupAsyncLoadList.Count == 0 && _preloadPanelLoadingCount == 0;
        }
    }

    public Material DesaturateMaterial
    {
        get
        {
            return desaturateMaterial;
        }
    }

    public Material DesaturatePaletteMaterial
    {
        get
        {
            return desaturatePaletteMaterial;
        }
    }

    /// <summary>
    /// Non-palette shaders share the single desaturateMaterial. Palette shaders get a per-material
    /// copy that is built once and cached: for a material "Hero" whose shader name contains
    /// "(Palette)", the copy is named "Hero Desaturate", uses the palette desaturate shader, and is
    /// stored under "Hero". "(Palette bilinear)" does not contain "(Palette)", so the two checks
    /// never both hold.
    /// </summary>
    public Material GetDesaturateMaterial(Material srcMaterial)
    {
        var srcMaterialName = srcMaterial.name;
        var srcShader = srcMaterial.shader;
        var srcShaderName = srcShader != null ? srcShader.name : string.Empty;
        var isPalette = srcShaderName.Contains(PALETTE_SHADER_KEYWORD);
        var isPaletteBilinear = srcShaderName.Contains(PALETTE_BILINEAR_SHADER_KEYWORD);
        if (!isPalette && !isPaletteBilinear)
        {
            return desaturateMaterial;
        }

        Material material = null;
        if (_desaturatePaletteMaterials.TryGetValue(srcMaterialName, out material))
        {
            return material;
        }

        var shader = Shader.Find(isPalette ? DEFAULT_DESATURATE_PALETTE_SHADER : DEFAULT_DESATURATE_PALETTE_BILINEAR_SHADER);
        if (shader == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find default desaturate palette shader.");
            }

            return desaturateMaterial;
        }

        // The copy keeps the source's properties. Its main texture is cleared and its shader
        // swapped, and DontSave with NotEditable keeps it out of saved scenes and the inspector.
        material = new Material(srcMaterial);
        material.name = srcMaterialName + DESATURATE_POSTFIX;
        material.hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
        material.mainTexture = null;
        material.shader = shader;
        _desaturatePaletteMaterials.Add(srcMaterialName, material);
        return material;
    }

    public bool HasPanelOpened()
    {
        return _curOpenedPanelList.Count > 0;
    }

    public List<OpenClosePanel> CurOpenedPanelList
    {
        get
        {
            return _curOpenedPanelList;
        }
    }

    /// <summary>
    /// True only when the most recently opened panel is the MainPanel type; false when nothing is
    /// open.
    /// </summary>
    public bool IsMainPanelLastOpened
    {
        get
        {
            return HasPanelOpened()
                       ? _curOpenedPanelList[_curOpenedPanelList.Count - 1].panelType == PanelType.MainPanel
                       : false;
        }
    }

    public PanelType GetTopOpenedPanel()
    {
        return _topOpenedPanel;
    }

    /// <summary>
    /// '&lt;&lt;' binds tighter than '|', so the result is the union of two single-layer bits. If
    /// "NGUI" were layer 8 and "UI" layer 5, the mask would be 256 | 32 = 288.
    /// </summary>
    public static LayerMask LayerMask
    {
        get
        {
            var mask = new LayerMask();
            mask = 1 << LayerMask.NameToLayer("NGUI") | 1 << LayerMask.NameToLayer("UI");
            return mask;
        }
    }


    protected override void Awake()
    {
        base.Awake();

        if (mainUIRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Main ui Root not bind!");
            }
        }

        // Each PanelType may appear only once in the list, because Dictionary.Add throws on a
        // duplicate key. The inspector list is then dropped, and only the dictionary is used
        // afterwards.
        for (var i = 0; i < panelPrefabConfigList.Count; ++i)
        {
            var config = panelPrefabConfigList[i];
            _panelPrefabConfigDict.Add(config.type, config);
        }

        panelPrefabConfigList = null;

        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;

        // Tick is registered with the timer manager here and cancelled in OnDestroy. Finished
        // loads are drained from the async lists only in Tick, so without this timer no queued
        // group or panel would ever be instantiated.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, unitCount: 0.01f, type: TimeType.Unscaled);
    }

    protected override void OnDestroy()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// The order matters. Panels are closed without a tween while their objects still exist, then
    /// pending loads and counters are reset so Tick and IsUIGroupLoaded start fresh for the next
    /// level. Then the groups are hidden and non-resident panels are destroyed.
    /// </summary>
    private void OnLevelUnload(string levelName)
    {
        //------------------ Deactive all loaded panel group -----------------
        CloseAllPanel(true);

        mainUIRoot.gameObject.SetActive(false);
        if (_mainResourceConfig != null)
        {
            _mainResourceConfig.SetActive(false);
        }

        if (_battleResourceConfig != null)
        {
            _battleResourceConfig.SetActive(false);
        }

        _uiGroupAsyncLoadList.Clear();
        _panelAsyncLoadList.Clear();

        _preloadPanelLoadingCount = 0;
        _otherPanelLoadingCount = 0;

        for (int i = 0, imax = _uiGroupList.Length; i < imax; ++i)
        {
            var uiGroup = _uiGroupList[i];
            if (uiGroup != null)
            {
                DeactiveUIGroup(uiGroup);
            }
        }

        // Object.Destroy takes effect at the end of the frame, not during this loop. Panel types
        // without a config are skipped, and resident panels survive into the next level.
        foreach (var panelKV in _panelDict)
        {
            var type = panelKV.Key;
            var config = FindPanelPrefabConfig(type);
            if (config.type == PanelType.None)
            {
                continue;
            }

            if (!config.isResident)
            {
                var panel = panelKV.Value;
                Object.Destroy(panel.gameObject);
            }
        }

        //----------------------------- UINGUI ------------------------------
        var easyTouch = EasyTouch.instance;
        easyTouch.enabledNGuiMode = false;
        easyTouch.nGUICameras.Clear();
    }

    /// <summary>
    /// _curUiGroupType must already name the target group here, because it decides whether a
    /// preload runs and which groups are activated. Login and unmapped groups get no preload.
    /// </summary>
    private void OnLevelLoaded()
    {
        mainUIRoot.gameObject.SetActive(true);

        var scene = GetUISceneType(_curUiGroupType);
        if (scene == UISceneType.Main || scene == UISceneType.Battle)
        {
            StartCoroutine(LevelStartPreload());
        }

        EasyTouchNGUISetup();
    }

    /// <summary>
    /// Maps a group to its scene kind; any group not listed, such as the shared groups, yields
    /// UISceneType.Max.
    /// </summary>
    public static UISceneType GetUISceneType(UIGroupType uiGroupType)
    {
        if (uiGroupType == UIGroupType.Login)
        {
            return UISceneType.Login;
        }
        else if (uiGroupType == UIGroupType.Battle ||
            uiGroupType == UIGroupType.PVP3 ||
            uiGroupType == UIGroupType.WorldBoss ||
            uiGroupType == UIGroupType.IchigoTrial)
        {
            return UISceneType.Battle;
        }
        else if (uiGroupType == UIGroupType.Main)
        {
            return UISceneType.Main;
        }

        return UISceneType.Max;
    }

    /// <summary>
    /// Holds level start paused until IsUIGroupLoaded is true, polling once per frame.
    /// LevelStartResume is reached only after every queued group load and high-priority panel load
    /// has been drained.
    /// </summary>
    private IEnumerator LevelStartPreload()
    {
        var levelMgr = Singleton<LevelManager>.Instance;

        levelMgr.LevelStartPause();

        //------------------------------- Preload ---------------------------
        ActiveUIGroupAsync();

        //-------------------------- Wait until loaded ----------------------
        while (!IsUIGroupLoaded)
        {
            yield return null;
        }

        levelMgr.LevelStartResume();
    }

    private void EasyTouchNGUISetup()
    {
        //----------------------------- NGUI Setup --------------------------
        var easyTouch = EasyTouch.instance;
        easyTouch.enabledNGuiMode = true;

        easyTouch.nGUICameras.Clear();
        // The main camera is registered only for the main level; elsewhere the camera list is left
        // empty.
        if (Singleton<LevelManager>.Instance.IsMainLevel)
        {
            EasyTouchAddNGUICamera(Camera.main);
        }
    }

    /// <summary>
    /// The touch mask is the intersection of what the camera renders and what its UICamera accepts.
    /// A culling mask of 0b0110 with a receiver mask of 0b0011 gives 0b0010. NGUICamera is filled
    /// field by field as a value type before being added.
    /// </summary>
    private static void EasyTouchAddNGUICamera(Camera camera)
    {
        if (camera == null)
        {
            return;
        }

        var uiCamera = camera.GetComponent<UICamera>();
        if (uiCamera == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find ui camera!");
            }

            return;
        }

        var easyTouch = EasyTouch.instance;

        EasyTouch.NGUICamera nguiCamera;
        nguiCamera.camera = camera;
        nguiCamera.layerMask = camera.cullingMask & (int)uiCamera.eventReceiverMask;
        easyTouch.nGUICameras.Add(nguiCamera);
    }


    /// <summary>
    /// The first registration for a type wins; later ones are ignored, so a duplicate panel object
    /// never replaces the stored one.
    /// </summary>
    public void RegisterPanel(PanelType type, OpenClosePanel panel)
    {
        if (_panelDict.ContainsKey(type))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} already registered, ignored! panelType:{1}", type, panel.gameObject.name));
            }

            return;
        }

        _panelDict.Add(type, panel);
    }

    /// <summary>
    /// Removes the entry only if it still points to this same instance, so an old panel cannot
    /// unregister a newer panel of the same type.
    /// </summary>
    public void UnregisterPanel(PanelType type, OpenClosePanel panel)
    {
        OpenClosePanel _panel = null;
        if (!_panelDict.TryGetValue(type, out _panel) || _panel != panel)
        {
            return;
        }

        _panelDict.Remove(type);
    }

    /// <summary>
    /// An already registered panel opens at once. Otherwise the prefab is instantiated
    /// synchronously, and if that produces a registered panel, the open is deferred through a short
    /// unscaled timer. Returns true when the open happened or was scheduled; false means no panel
    /// could be found or created.
    /// </summary>
    public bool OpenPanel(PanelType type,
                          bool noTween = false,
                          object param = null,
                          OpenClosePanel prePanel = null)
    {
        var retVal = false;
        var panel = FindPanel(type);
        if (panel != null)
        {
            OpenPanelImpl(panel, noTween, param, prePanel);
            retVal = true;
        }
        else
        {
            LoadPanel(type);
            panel = FindPanel(type);
            if (panel != null)
            {
                var task = new AsyncOpenTask
                {
                    panel = panel,
                    noTween = noTween,
                    param = param,
                    prePanel = prePanel,
                    timer = null
                };
                // The task keeps every argument so the deferred open replays the same call, and
                // keeps the timer so CancelAsyncOpenTask can stop it.
                task.timer = Singleton<TimerEventMgr>.Instance.Add(0.01f, OpenPanelNextFrame, task, TimeType.Unscaled);
                _asyncOpenTaskList.Add(task);
                retVal = true;
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning(type + " not registered");
            }
        }
        return retVal;
    }

    /// <summary>
    /// Closes prePanel first with its tween, then opens the target like OpenPanel. GetPanel logs on
    /// failure here, instead of the "not registered" warning OpenPanel gives.
    /// </summary>
    public bool OpenPanelClosePrePanel(PanelType type,
                                       bool noTween = false,
                                       object param = null,
                                       OpenClosePanel prePanel = null)
    {
        var retVal = false;

        if (prePanel != null)
        {
            ClosePanel(prePanel.panelType, false);
        }

        var panel = FindPanel(type);
        if (panel != null)
        {
            OpenPanelImpl(panel, noTween, param, prePanel);
            retVal = true;
        }
        else
        {
            panel = GetPanel(type);
            if (panel != null)
            {
                var task = new AsyncOpenTask
                {
                    panel = panel,
                    noTween = noTween,
                    param = param,
                    prePanel = prePanel,
                    timer = null
                };
                task.timer = Singleton<TimerEventMgr>.Instance.Add(0.01f, OpenPanelNextFrame, task, TimeType.Unscaled);
                _asyncOpenTaskList.Add(task);
                retVal = true;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Removes the task before opening, so a ClosePanel issued after this point has no pending task
    /// left to cancel.
    /// </summary>
    private void OpenPanelNextFrame(object param)
    {
        var task = (AsyncOpenTask)param;
        _asyncOpenTaskList.Remove(task);

        OpenPanelImpl(task.panel, task.noTween, task.param, task.prePanel);
    }

    private void OpenPanelImpl(OpenClosePanel panel, bool noTween = false, object param = null, OpenClosePanel prePanel = null)
    {
        panel.Open(noTween, param, prePanel);
    }

    /// <summary>
    /// Steps back one level in the chain and passes along the previous panel's own PrePanel so the
    /// chain stays intact. With A opened from B opened from C, calling this on C opens B with A as
    /// its PrePanel.
    /// </summary>
    public bool OpenPrePanel(OpenClosePanel panel, bool noTween = false, object param = null)
    {
        var prePanel = panel.PrePanel;
        if (prePanel == null)
        {
            return false;
        }

        OpenPanelImpl(prePanel, noTween, param, prePanel.PrePanel);
        return true;
    }

    /// <summary>
    /// The pending deferred open is cancelled first; otherwise it would fire after the close and
    /// reopen the panel. Returns true whenever the type is registered, whether or not it was open.
    /// </summary>
    public bool ClosePanel(PanelType type, bool noTween = false)
    {
        CancelAsyncOpenTask(type);

        var retVal = false;

        OpenClosePanel panel = null;
        _panelDict.TryGetValue(type, out panel);

        if (panel != null)
        {
            panel.Close(noTween);
            retVal = true;
        }
        else if (Global.DEBUG)
        {
            Debug.LogWarning(type + " not registered");
        }

        return retVal;
    }

    private void CancelAsyncOpenTask(PanelType type)
    {
        var imax = _asyncOpenTaskList.Count;
        if (imax == 0)
        {
            return;
        }

        // Removes at most one task, the first match. Breaking right after RemoveAt keeps the loop
        // from reading past the shifted list.
        for (var i = 0; i < imax; ++i)
        {
            var task = _asyncOpenTaskList[i];
            if (task.panel.PanelType == type)
            {
                task.timer.Cancel();
                _asyncOpenTaskList.RemoveAt(i);
                if (Global.LOG)
                {
                    Debug.Log("Cancel async open: " + type);
                }
                break;
            }
        }
    }


    private OpenClosePanel FindPanel(PanelType type)
    {
        OpenClosePanel panel = null;
        _panelDict.TryGetValue(type, out panel);
        return panel;
    }

    /// <summary>
    /// Like FindPanel, but falls back to creating the panel synchronously; it still returns null
    /// when creation did not lead to a registration.
    /// </summary>
    public OpenClosePanel GetPanel(PanelType type)
    {
        var panel = FindPanel(type);
        if (panel == null)
        {
            LoadPanel(type);
            panel = FindPanel(type);
        }

        if (panel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to get panel: " + type);
            }
        }

        return panel;
    }

    public bool IsPanelOpend(PanelType type)
    {
        OpenClosePanel panel = null;
        _panelDict.TryGetValue(type, out panel);
        if (panel != null)
        {
            return panel.IsOpened;
        }

        return false;
    }


    /// <summary>
    /// Iterates a snapshot, because OnPanelStartClose removes panels from _curOpenedPanelList and
    /// closing a panel can reach it; walking the live list would skip entries.
    /// </summary>
    public void CloseAllPanel(bool noTween = false)
    {
        _tempOpenedPanelList.AddRange(_curOpenedPanelList);

        for (int i = 0, imax = _tempOpenedPanelList.Count; i < imax; ++i)
        {
            _tempOpenedPanelList[i].Close(noTween);
        }

        _tempOpenedPanelList.Clear();
    }

    /// <summary>
    /// Same snapshot approach as above, but closes only the panels whose PanelGroup matches.
    /// </summary>
    public void CloseAllPanel(PanelGroup panelGroup, bool noTween = false)
    {
        _tempOpenedPanelList.AddRange(_curOpenedPanelList);

        for (int i = 0, imax = _tempOpenedPanelList.Count; i < imax; ++i)
        {
            var panel = _tempOpenedPanelList[i];
            if (panel.PanelGroup == panelGroup)
            {
                panel.Close(noTween);
            }
        }

        _tempOpenedPanelList.Clear();
    }

    /// <summary>
    /// The Contains check keeps a panel listed once even if it starts opening again. The top panel
    /// is recomputed after the list changes.
    /// </summary>
    public void OnPanelStartOpen(OpenClosePanel panel)
    {
        if (!_curOpenedPanelList.Contains(panel))
        {
            _curOpenedPanelList.Add(panel);
        }

        UpdateTopOpendedPanel(panel);

        if (OnPanelStartOpenEvent != null)
        {
            OnPanelStartOpenEvent(panel.panelType);
        }
    }

    public void OnPanelFinishOpen(OpenClosePanel panel)
    {
        if (OnPanelFinishOpenEvent != null)
        {
            OnPanelFinishOpenEvent(panel.panelType);
        }
    }

    /// <summary>
    /// The panel is removed before the top panel is recomputed, so a closing panel can no longer be
    /// picked as the top one.
    /// </summary>
    public void OnPanelStartClose(OpenClosePanel panel)
    {
        if (_curOpenedPanelList.Contains(panel))
        {
            _curOpenedPanelList.Remove(panel);
        }

        UpdateTopOpendedPanel(panel);

        if (OnPanelStartCloseEvent != null)
        {
            OnPanelStartCloseEvent(panel.panelType);
        }
    }

    public void OnPanelFinishClose(OpenClosePanel panel)
    {
        if (OnPanelFinishCloseEvent != null)
        {
            OnPanelFinishCloseEvent(panel.panelType);
        }
    }

    /// <summary>
    /// Only changes to Main-group panels trigger a rescan. The scan takes the open Main-group panel
    /// with the greatest UIPanel depth, and the strict comparison keeps the earlier-opened panel on
    /// ties: depths 10, 30, 30 select the first 30. With no candidate the result is PanelType.None.
    /// </summary>
    private void UpdateTopOpendedPanel(OpenClosePanel panel)
    {
        if (panel.PanelGroup != PanelGroup.Main)
        {
            return;
        }

        var maxDepth = -1;
        _topOpenedPanel = PanelType.None;

        for (var i = 0; i < _curOpenedPanelList.Count; ++i)
        {
            var curPanel = _curOpenedPanelList[i];
            if (curPanel.PanelGroup != PanelGroup.Main)
            {
                continue;
            }

            var uiPanel = curPanel.Panel;
            if (uiPanel == null)
            {
                continue;
            }

            if (uiPanel.depth > maxDepth)
            {
                _topOpenedPanel = curPanel.PanelType;
                maxDepth = uiPanel.depth;
            }
        }
    }

    private void Tick()
    {
        var resourcesMgr = Singleton<ResourcesManager>.Instance;

        #region UI Group

        // The index advances only when nothing is removed, because RemoveAt shifts the next entry
        // into slot i.
        for (var i = 0; i < _uiGroupAsyncLoadList.Count;)
        {
            var uiGroup = _uiGroupAsyncLoadList[i];
            var idx = (int)uiGroup;
            var groupPrefab = PANEL_GROUP_PREFAB[idx];
            if (resourcesMgr.IsFinishLoad(groupPrefab))
            {
                // The existence check avoids a second instance when the same group was queued
                // twice.
                if (GetUIGroup(uiGroup) == null)
                {
                    CreateUIGroup(uiGroup, groupPrefab);
                }

                _uiGroupAsyncLoadList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }

        #endregion

        #region UI Panel

        for (var i = 0; i < _panelAsyncLoadList.Count;)
        {
            var panelType = _panelAsyncLoadList[i];
            var panelConfig = GetPanelPrefabConfig(panelType);
            var panelPrefab = panelConfig.name;
            if (resourcesMgr.IsFinishLoad(panelPrefab))
            {
                if (FindPanel(panelType) == null)
                {
                    CreatePanel(panelConfig.group, panelPrefab, panelType);
                }

                // Counters are updated even when the panel already existed, so every queued panel
                // counts down exactly once as it leaves the list.
                UpdatePanelLoadingState(panelType);

                _panelAsyncLoadList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }

        #endregion
    }

    /// <summary>
    /// The preload list is checked first, so a type listed in both lists counts only as preload.
    /// Example: with 3 preload panels queued, the third finished load brings the count to 0 and
    /// marks the preload as done.
    /// </summary>
    private void UpdatePanelLoadingState(PanelType panelType)
    {
        if (mainPreloadPanelList.Contains(panelType))
        {
            _preloadPanelLoadingCount--;
            if (_preloadPanelLoadingCount == 0)
            {
                _isPreloadPanelLoaded = true;
            }
        }
        else if (mainOtherPanelList.Contains(panelType))
        {
            _otherPanelLoadingCount--;
            if (_otherPanelLoadingCount == 0)
            {
                _isOtherPanelLoaded = true;
            }
        }
    }

    /// <summary>
    /// Loads each scene kind's config prefab once and reuses it by reactivating it. It is skipped
    /// when an object with the matching tag already exists in the scene. The instance is created in
    /// the load callback, so the field stays null until that callback runs.
    /// </summary>
    private void ActiveUIResourceConfig(UIGroupType uiGroup)
    {
        var uiScene = GetUISceneType(uiGroup);
        if (uiScene == UISceneType.Main)
        {
            //---------------- Active main resource config ----------------
            if (GameObject.FindWithTag("MainResourceConfig"))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Main resource config prefab already exist in the scene!");
                }
            }
            else
            {
                if (_mainResourceConfig == null)
                {
                    Singleton<ResourcesManager>.Instance.LoadAssetAsyn<GameObject>(mainResourceConfig, delegate(string assetName, GameObject asset, object param) 
                    {
                        _mainResourceConfig = ResourcesManager.CreateInstance<GameObject>(asset);
                    }, null);
                }
                else
                {
                    _mainResourceConfig.SetActive(true);
                }
            }
        }
        else if (uiScene == UISceneType.Battle)
        {
            //-------------- Active battle resource config ---------------
            if (GameObject.FindWithTag("BattleResourceConfig"))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Battle resource config already exist in the scene!");
                }
            }
            else
            {
                if (_battleResourceConfig == null)
                {
                    Singleton<ResourcesManager>.Instance.LoadAssetAsyn<GameObject>(battleResourceConfig, delegate(string assetName, GameObject asset, object param) 
                    {
                        _battleResourceConfig = ResourcesManager.CreateInstance<GameObject>(asset);
                    }, null);
                }
                else
                {
                    _battleResourceConfig.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// GlobalShared is always activated first, then the current group. BattleShared is added only
    /// for battle scenes.
    /// </summary>
    private void ActiveUIGroupAsync()
    {
        ActiveUIGroupAsyncImpl(UIGroupType.GlobalShared);

        ActiveUIGroupAsyncImpl(_curUiGroupType);

        var uiScene = GetUISceneType(_curUiGroupType);
        if (uiScene == UISceneType.Battle)
        {
            ActiveUIGroupAsyncImpl(UIGroupType.BattleShared);
        }
    }

    /// <summary>
    /// A group that already exists is just reactivated; a missing one is queued for Tick. Panel
    /// preloading always runs afterwards, but does nothing for groups other than Main.
    /// </summary>
    private void ActiveUIGroupAsyncImpl(UIGroupType uiGroup)
    {
        ActiveUIResourceConfig(uiGroup);

        var group = GetUIGroup(uiGroup);
        if (group != null)
        {
            ActiveUIGroup(group, uiGroup);
        }
        else
        {
            LoadUIGroupAsync(uiGroup);
        }

        LoadUIGroupPanelAsync(uiGroup);
    }

    private void ActiveUIGroup(Transform uiGroup, UIGroupType uiGroupType)
    {
        uiGroup.gameObject.SetActive(true);
    }

    private void DeactiveUIGroup(Transform uiGroup)
    {
        uiGroup.gameObject.SetActive(false);
    }

    /// <summary>
    ///     加载UI组
    /// </summary>
    /// <param name="uiGroup"></param>
    private void LoadUIGroupAsync(UIGroupType uiGroup)
    {
        var idx = (int)uiGroup;
        var group = PANEL_GROUP_PREFAB[idx];
        // Only a true return puts the group on the wait list. A false return leaves it untracked,
        // so IsUIGroupLoaded does not wait for it.
        var toLoad = Singleton<ResourcesManager>.Instance.PreLoadAssetAsyn<GameObject>(group);
        if (toLoad)
        {
            _uiGroupAsyncLoadList.Add(uiGroup);
        }
    }

    /// <summary>
    ///     加载游戏开始时需要预加载的面板
    /// </summary>
    /// <param name="uiGroupType"></param>
    private void LoadUIGroupPanelAsync(UIGroupType uiGroupType)
    {
        if (uiGroupType != UIGroupType.Main)
        {
            return;
        }

        // Counts only the requests actually queued: with 5 preload panels of which 2 are already
        // registered, the count becomes 3. If nothing was queued, the flag is set immediately
        // because Tick will never decrement the count.
        if (!_isPreloadPanelLoaded)
        {
            for (int i = 0, imax = mainPreloadPanelList.Count; i < imax; ++i)
            {
                if (LoadPanelAsync(mainPreloadPanelList[i], ResourcePriority.High))
                {
                    _preloadPanelLoadingCount++;
                }
            }

            _isPreloadPanelLoaded = _preloadPanelLoadingCount == 0;
        }

        if (!_isOtherPanelLoaded)
        {
            for (int i = 0, imax = mainOtherPanelList.Count; i < imax; ++i)
            {
                if (LoadPanelAsync(mainOtherPanelList[i], ResourcePriority.Low))
                {
                    _otherPanelLoadingCount++;
                }
            }

            _isOtherPanelLoaded = _otherPanelLoadingCount == 0;
        }
    }

    /// <summary>
    /// Indexes by the enum's integer value. The result is null until CreateUIGroup has run for that
    /// group.
    /// </summary>
    public Transform GetUIGroup(UIGroupType uiGroup)
    {
        return _uiGroupList[(int)uiGroup];
    }

    /// <summary>
    ///     创建UI组
    /// </summary>
    /// <param name="uiGroup"></param>
    private void CreateUIGroup(UIGroupType uiGroup, string uiGroupPrefab)
    {
        // Called from Tick after the async preload has finished, so this synchronous load picks up
        // the finished asset. The new group is parented under mainUIRoot and activated before
        // listeners are told it exists.
        var assetPrefab = Singleton<ResourcesManager>.Instance.LoadAsset<GameObject>(uiGroupPrefab);
        var inst = ResourcesManager.CreateInstance<GameObject>(assetPrefab);

        if (inst == null)
        {
            return;
        }

        NGUITools.AttachChild(mainUIRoot.gameObject, inst.gameObject);
        _uiGroupList[(int)uiGroup] = inst.transform;

        ActiveUIGroup(inst.transform, _curUiGroupType);

        if (UIGroupLoadedEvent != null)
        {
            UIGroupLoadedEvent(uiGroup);
        }
    }

    /// <summary>
    /// Returns false, queuing nothing, when the panel is already registered, has no config (the
    /// sentinel's empty name), or the preload is not started. A true return is what
    /// LoadUIGroupPanelAsync counts.
    /// </summary>
    public bool LoadPanelAsync(PanelType panelType, ResourcePriority priority = ResourcePriority.High)
    {
        if (FindPanel(panelType) != null)
        {
            return false;
        }

        var panelConfig = GetPanelPrefabConfig(panelType);
        var panelPrefab = panelConfig.name;
        if (panelPrefab == string.Empty)
        {
            return false;
        }

        var load = Singleton<ResourcesManager>.Instance.PreLoadAssetAsyn<GameObject>(panelPrefab);
        if (!load)
        {
            return false;
        }

        _panelAsyncLoadList.Add(panelType);
        return true;
    }

    /// <summary>
    /// The synchronous counterpart of LoadPanelAsync, with the same early exits.
    /// </summary>
    public void LoadPanel(PanelType panelType)
    {
        if (FindPanel(panelType) != null)
        {
            return;
        }

        var panelConfig = GetPanelPrefabConfig(panelType);

        var panelPrefab = panelConfig.name;
        if (panelPrefab == string.Empty)
        {
            return;
        }

        CreatePanel(panelConfig.group, panelPrefab, panelType);
    }

    public PanelPrefabConfig GetPanelPrefabConfig(PanelType type)
    {
        PanelPrefabConfig config;
        if (_panelPrefabConfigDict.TryGetValue(type, out config))
        {
            return config;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to get panel {0} prefab.", type));
        }

        return _emptyPanelPrefabConfig;
    }

    /// <summary>
    /// Same lookup as GetPanelPrefabConfig without the warning; OnLevelUnload uses it because types
    /// without a config are expected there.
    /// </summary>
    public PanelPrefabConfig FindPanelPrefabConfig(PanelType type)
    {
        PanelPrefabConfig config;
        if (_panelPrefabConfigDict.TryGetValue(type, out config))
        {
            return config;
        }

        return _emptyPanelPrefabConfig;
    }

    /// <summary>
    /// The panel's group must already be loaded to parent the instance. No dictionary entry is made
    /// here; callers look the panel up again with FindPanel afterwards.
    /// </summary>
    private void CreatePanel(UIGroupType uiGroup, string panelPrefab, PanelType panelType)
    {
        var assetPrefab = Singleton<ResourcesManager>.Instance.LoadAsset<GameObject>(panelPrefab);
        if (assetPrefab == null)
        {
            return;
        }

        var inst = ResourcesManager.CreateInstance<GameObject>(assetPrefab);

        //-------------------- 获取父节点 ---------------------
        var parent = GetUIGroup(uiGroup);
        if (parent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("UI group {0} not load!", uiGroup));
            }

            return;
        }

        NGUITools.AttachChild(parent.gameObject, inst.gameObject);
    }

    public class AsyncOpenTask
    {
        //--------------- Field ------------------
        public TimerEvent timer;
        public OpenClosePanel panel;
        public bool noTween;
        public object param;
        public OpenClosePanel prePanel;
    }

    #region Nested type: PanelPrefabConfig

    [System.Serializable]
    public struct PanelPrefabConfig
    {
        public UIGroupType group;
        public PanelType type;
        public string name;
        /// <summary>
        /// Resident panels are kept when a level unloads; all others are destroyed in
        /// OnLevelUnload.
        /// </summary>
        public bool isResident;
    }

    #endregion

    /// <summary>
    /// Forwards the text to subscribers; with none attached, the call does nothing.
    /// </summary>
    public void ShowPopNotice(string text)
    {
        if (OnNewPopNoticeEvent != null)
        {
            OnNewPopNoticeEvent(text);
        }
    }

    public void CancelDelayShowPop()
    {
        if (CancelDelayShowPopEvent != null)
        {
            CancelDelayShowPopEvent();
        }
    }
}
