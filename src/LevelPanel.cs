/*
 * Main level-selection panel. When it starts opening, or when difficulty changes while it is open,
 * UpdateLevelList tints the mask and runs the difficulty's update delegates. It then opens only
 * the LevelList at index current battle scene id minus one, closes the others, and refreshes the
 * arrows, chapter title and star rewards. Navigation methods check the target scene's state
 * through MissionMgr, then close this panel and ask MainSceneUIManager to move to a battle scene.
 * A change of current level only refreshes the selection highlight of the visible list.
 */
#region
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// 关卡场景主面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LevelPanel : MonoBehaviour
{
    #region 变量

    private OpenClosePanel _openClosePanel;

    public ChapterStarReward chapterStarRewardPanel;

    /// <summary>
    /// One LevelList per chapter, indexed by scene id minus one: scene 1 uses element 0.
    /// </summary>
    public LevelList[] levelList;

    public GameObject nextLevel;

    public GameObject preLevel;

    public UILabel chapterName;

    public UISprite levelMask;

    public Color normalMaskColor;

    public Color eliteMaskColor;

    /// <summary>
    /// Run when the player switches to normal or to elite difficulty respectively.
    /// </summary>
    public List<EventDelegate> onNormal = new List<EventDelegate>();

    public List<EventDelegate> onElite = new List<EventDelegate>();

    /// <summary>
    /// Run on every UpdateLevelList, choosing the list that matches the current difficulty.
    /// </summary>
    public List<EventDelegate> onUpdateNormal = new List<EventDelegate>();

    public List<EventDelegate> onUpdateElite = new List<EventDelegate>();

    /// <summary>
    /// OpenClosePanel of each levelList entry, in the same order; filled in Start.
    /// </summary>
    private List<OpenClosePanel> _levelListOpenClosePanel = new List<OpenClosePanel>();

    #endregion 变量

    #region 方法

    private void Awake()
    {
        // If a binding is missing, Awake returns before subscribing to any event and leaves
        // _openClosePanel null.
        if (levelList == null ||
            nextLevel == null ||
            levelMask == null ||
            preLevel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharpterLevelPanel has Component not bind");
            }
            return;
        }

        var mgr = Singleton<GameManager>.Instance;
        // Subscribed here and removed in OnDestroy, which checks each singleton for null because
        // it may already be gone during teardown.
        mgr.Mission.OnCurLevelChangedEvent += OnCurLevelChanged;
        mgr.Mission.OnDifficultyChangedEvent += OnDifficultyChanged;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void Start()
    {
        SceneSingleton<MainSceneManager>.Instance.FirstBattleScenePanningFinishedEvent
                           += OnFirstBattleScenePanningFinished;

        // Each LevelList is expected to carry an OpenClosePanel, and its position here must match
        // its index in levelList.
        for (int i = 0; i < levelList.Length; i++)
        {
            var itemInfo = levelList[i];
            var panel = itemInfo.GetComponent<OpenClosePanel>();
            _levelListOpenClosePanel.Add(panel);
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        var sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (sceneMgr != null)
        {
            sceneMgr.FirstBattleScenePanningFinishedEvent
                -= OnFirstBattleScenePanningFinished;
        }
        var gmMgr = Singleton<GameManager>.Instance;
        if (gmMgr != null)
        {
            gmMgr.Mission.OnCurLevelChangedEvent -= OnCurLevelChanged;
            gmMgr.Mission.OnDifficultyChangedEvent -= OnDifficultyChanged;
        }
    }

    private void OnDifficultyChanged()
    {
        // Changes while closed are ignored, because the next open runs UpdateLevelList anyway.
        if (!_openClosePanel.IsOpened) return;
        UpdateLevelList();
    }

    private void OnCurLevelChanged()
    {
        if (!_openClosePanel.IsOpened) return;
        int curBattleSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        // Refreshes only the highlight of the chapter being shown instead of rebuilding all its
        // items.
        int index = curBattleSceneId - 1;
        levelList[index].UpdateSelectLevel();
    }

    /// <summary>
    /// 一键自动闯关
    /// </summary>
    public void AutoGame()
    {
        var autoGameMgr = Singleton<AutoGameManager>.Instance;
        if (!autoGameMgr.IsAutoGame)
        {
            return;
        }

        int curBattleSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        int index = curBattleSceneId-1;
        levelList[index].AutoGame();
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateLevelList();
        UpdateDifficultyToggle();
    }

    public void GotoPreScene()
    {
        var sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        int curBattleScene = sceneMgr.CurBattleSceneId;
        var configMgr = Singleton<ConfigManager>.Instance;
        // The previous scene is looked up before the first-chapter check; on scene 1 a tip is
        // shown and nothing moves.
        int preSceneId = configMgr.Scene.GetPrevScene(curBattleScene);
        if (curBattleScene == 1)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips("已经是第一章", null);
            return;
        }

        MoveScene(SceneType.BattleScene, preSceneId);
    }

    public void GotoNextScene()
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission ;
        int curBattleScene = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        var configMgr = Singleton<ConfigManager>.Instance;
        int nextSceneId = configMgr.Scene.GetNextScene(curBattleScene);
        GotoSceneById(nextSceneId);
    }

    public void GotoSceneById(int sceneId)
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        // The scene's state is checked at the current difficulty. Each blocking state shows its
        // own localized tip and returns before any move.
        LevelSceneState state = missionMgr.GetLevelSceneState(sceneId, missionMgr.Difficulty);
        AlertMgr alert = Singleton<AlertMgr>.Instance;
        if (state == LevelSceneState.NotMeetPrecondition)
        {
            alert.OpenSimpleTips(LanUtil.GetLanStr(3817));
            return;
        }
        if (state == LevelSceneState.PlayerLevelNotMeet)
        {
            int lv = MissionMgr.GetSceneRequiredLevel(sceneId);
            alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3804), lv));
            return;
        }
        if (state == LevelSceneState.LowerDifficultySceneNotPass)
        {
            string inf = string.Format(LanUtil.GetLanStr(3816), sceneId);
            alert.OpenSimpleTips(inf);
            return;
        }

        MoveScene(SceneType.BattleScene, sceneId);
    }

    private void OnFirstBattleScenePanningFinished()
    {
        // A zero-delay unscaled timer hands the move to TimerEventMgr instead of running it inside
        // the panning event handler.
        Singleton<TimerEventMgr>.Instance.Add(0f,
                                              MoveToPlayerScene,
                                              TimeType.Unscaled);
    }

    private void MoveToPlayerScene()
    {
        // Returns to whatever scene type MainSceneManager reports for the player, with the default
        // parameter 0.
        SceneType sceneType = SceneSingleton<MainSceneManager>.Instance.PlayerSceneType;
        MoveScene(sceneType);
    }

    private void MoveScene(SceneType sceneType, int param = 0)
    {
        // This panel is closed before MainSceneUIManager moves the scene.
        _openClosePanel.ClosePanel();
        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(sceneType, false, param);
    }

    private void UpdateArrow()
    {
        bool isShowNextBtn = IsShowNextBtn();
        nextLevel.gameObject.SetActive(isShowNextBtn);
        // The back arrow is hidden only on scene 1.
        preLevel.gameObject.SetActive(!(SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId == 1));
    }

    private bool IsShowNextBtn()
    {
        var gmMgr = Singleton<GameManager>.Instance;
        var missionMgr = gmMgr.Mission;
        var cfgMgr = Singleton<ConfigManager>.Instance;
        var lastSceneId = cfgMgr.Scene.GetLastScene().SceneId;
        int curBattleScene = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;

        // No next arrow on or past the last configured scene. Otherwise it appears only when the
        // current scene is passed at the current difficulty.
        if (curBattleScene >= lastSceneId)
        {
            return false;
        }

        var difficulty = missionMgr.Difficulty;
        return missionMgr.IsScenePassed(difficulty, curBattleScene);
    }
    private void UpdateDifficultyToggle()
    {
    }

    private void ChangeToNormalDifficulty()
    {
        // Reads UIToggle.current, so it must run from a toggle callback. The toggle being
        // unchecked is ignored, and only the newly checked one acts.
        if (!_openClosePanel.IsOpened || !UIToggle.current.value) return;

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        var lastDiff = missionMgr.Difficulty;
        if (lastDiff == LevelDifficulty.Normal) return;
        missionMgr.Difficulty = LevelDifficulty.Normal;

        EventDelegate.Execute(onNormal);
    }

    private void ChangeToEliteDifficulty()
    {
        if (!_openClosePanel.IsOpened || !UIToggle.current.value) return;

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        if (missionMgr.Difficulty == LevelDifficulty.Elite) return;
        missionMgr.Difficulty = LevelDifficulty.Elite;
        // Difficulty is set first, so this asks for the newest unlocked elite scene. For example,
        // at scene 5 with elite unlocked only up to scene 3, it moves to scene 3 and skips
        // onElite.
        int newest = missionMgr.GetNewestUnlockedScene(missionMgr.Difficulty);
        int scene = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        if (newest < scene)
        {
            MoveScene(SceneType.BattleScene, newest);
            return;
        }

        EventDelegate.Execute(onElite);
    }

    private void UpdateLevelList()
    {
        // Start time for the elapsed-time log at the end.
        float startTime = Time.realtimeSinceStartup;
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        LevelDifficulty difficulty = missionMgr.Difficulty;
        bool isNormalDifficulty = (difficulty == LevelDifficulty.Normal);

        levelMask.color = (isNormalDifficulty)
            ? normalMaskColor
            : eliteMaskColor;
        List<EventDelegate> updateEventDelegate = (isNormalDifficulty)
            ? onUpdateNormal
            : onUpdateElite;
        EventDelegate.Execute(updateEventDelegate);

        int curBattleScene = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        
        //只显示当前章节的关卡
        for (int i = 0; i < _levelListOpenClosePanel.Count; i++)
        {
            OpenClosePanel panel = _levelListOpenClosePanel[i];
            // Only entry curBattleScene-1 stays open. An already open list is refreshed directly,
            // while a closed one is opened with the scene id as its parameter, which LevelList
            // uses to fill itself.
            if (i == (curBattleScene - 1))
            {
                if (panel.IsOpened)
                {
                    levelList[i].UpdateLevelList(curBattleScene);
                }
                else
                {
                    panel.Open(false, curBattleScene);
                }
            }
            else
            {
                panel.ClosePanel();
            }
        }

        UpdateArrow();

        // The title is left unchanged when no config exists for the scene.
        SceneConfig sceneCfg = Singleton<ConfigManager>.Instance.Scene.FindConfigById(curBattleScene);
        if(sceneCfg != null)
        {
            chapterName.text = string.Format("{0}   {1}",
                LanUtil.GetLanStr(sceneCfg.ChapterNum),
                LanUtil.GetLanStr(sceneCfg.SceneName)) ;
        }
        chapterStarRewardPanel.RefreshUI() ;

        if(Global.LOG) Debug.Log(string.Format("Finish update level panel, elapsed: {0}", Time.realtimeSinceStartup - startTime));
    }
    #endregion 方法
}
