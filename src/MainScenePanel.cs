/*
 * A UI panel that sends the previous and next scene buttons to MainSceneUIManager and plays notice
 * effects for new limit-time challenges and daily mission resets. A scene button stops a moving
 * main player instead of changing scenes, so a second press is needed after the player has
 * stopped. A notice that arrives while the panel is open is played after a short delay on the
 * unscaled timer. A notice that arrives while it is closed is kept in a flag, and
 * OnPanelFinishOpen plays it once the panel has finished opening. Awake registers the static
 * Instance only when both effects are bound.
 */
using UnityEngine;
using System;

//主界面：主场景UI界面，场景与场景切换
[RequireComponent(typeof(OpenClosePanel))]
public class MainScenePanel : MonoBehaviour
{
    static MainScenePanel _instance;

    public static MainScenePanel Instance 
    {
        get { return _instance; }
    }
    /// <summary>
    /// 需要过一段短时间再播放，等动画记载完。
    /// </summary>
    public float delayShowChallengeEffect;
    public OneTimeEffect noticeNewLimitTimeChallengeEffect;
    /// <summary>
    /// 需要过一段短时间再播放，等动画记载完。
    /// </summary>
    public float delayShowResetDailyMissionEffect;
    public OneTimeEffect noticeResetDailyMissionEffect;

    OpenClosePanel _openClose;
    bool _isShowNewLimitTimeChallengeNotice = false;
    bool _isShowDailyMissionResetNotice = false;

    public GameObject publicGo;
    public GameObject effectRootGo;

	// Use this for initialization
	void Awake()
    {
        // With either effect unbound, the panel makes no subscriptions and Instance stays null.
        if(noticeNewLimitTimeChallengeEffect == null || noticeResetDailyMissionEffect == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("MainScenePanel not bind properly!");
            }
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishOpen;
        GameManager game = Singleton<GameManager>.Instance;
        game.LimitTimeChallengeMgr.OnChallengeUpdateEvent += OnLimitTimeChallengeUpdate;
        game.DailyMgr.OnResetDailyMissionEvent += OnResetDailyMission;
        game.ChatMgr.OnHasPreviewChatStateChangedEvent += OnHasPreviewChatStateChanged;
        _instance = this;
	}

    void Start()
    {
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
	}
    void OnDestroy()
    {
        // _openClose is unset when Awake returned early, so it is checked before unsubscribing.
        if (_openClose && _openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishOpen;
        }
        GameManager game = Singleton<GameManager>.Instance;
        if(game != null)
        {
            game.LimitTimeChallengeMgr.OnChallengeUpdateEvent -= OnLimitTimeChallengeUpdate;
            game.DailyMgr.OnResetDailyMissionEvent -= OnResetDailyMission;
            game.ChatMgr.OnHasPreviewChatStateChangedEvent -= OnHasPreviewChatStateChanged;
        }
        _instance = null;
    }

    void OnPanelStartOpen(System.Object param)
    {
        bool isShow = Singleton<GameManager>.Instance.ChatMgr.HasPreviewInfo;
        if(isShow)
        {
            //暂时去掉提示其他玩家信息，显得系统乱
        }
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
    }
    void OnHasPreviewChatStateChanged()
    {
        // Chat preview changes are ignored while the panel is closed.
        if(!_openClose.IsOpened)
        {
            return;
        }
        bool hasPreview = Singleton<GameManager>.Instance.ChatMgr.HasPreviewInfo;
        if (hasPreview)
        {
            //暂时去掉提示其他玩家信息，显得系统乱
        }
    }

    void OnEnable()
    {
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (mainSceneMgr.MainPlayerState != ActorBaseState.Idle)
        {
            mainSceneMgr.ForceStopMainPlayer(MoveDirection.Right);
        }
        bool isMainLevel = Singleton<LevelManager>.Instance.IsMainLevel;
        // The public widgets and the effect root are shown only while the main level is loaded.
        publicGo.SetActive(isMainLevel);
        effectRootGo.SetActive(isMainLevel);
    }

    void OnPanelFinishOpen()
    {
        // Each pending flag is cleared before its effect is scheduled, so each notice plays once.
        if (_isShowNewLimitTimeChallengeNotice)
        {
            _isShowNewLimitTimeChallengeNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowChallengeEffect, PlayNewLimitTimeChallengeEffect, TimeType.Unscaled);
        }
        if(_isShowDailyMissionResetNotice)
        {
            _isShowDailyMissionResetNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowResetDailyMissionEffect, PlayResetDailyMissionEffect, TimeType.Unscaled);
        }
    }

    //往前一个场景
    public void GotoPreScene()
    {
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
        // If the player is not idle, this press only stops it; the scene change needs a later
        // press.
        if (mainSceneMgr.MainPlayerState != ActorBaseState.Idle)
        {
            mainSceneMgr.ForceStopMainPlayer(MoveDirection.Left);
        }
        else
        {
            MoveToPreScene();
        }
    }

    void MoveToPreScene()
    {
        // The previous scene is always Home, whatever the current scene is.
        MainSceneUIManager.Instance.MoveToScene(SceneType.Home);
    }

    //往后一个场景
    void MoveToNextScene()
    {
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
        SceneType type = mainSceneMgr.CurSceneType;
        SceneType newType = SceneType.Home;
        int param = 0;
        // From Home, the next scene is the battle scene at the current battle scene id; from any
        // other scene the move goes back to Home with param 0.
        if (type == SceneType.Home)
        {
            newType = SceneType.BattleScene;
            param = mainSceneMgr.CurBattleSceneId;
        }
        MainSceneUIManager.Instance.MoveToScene(newType, false, param);
    }

    //往后一个场景
    public void GotoNextScene()
    {
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (mainSceneMgr.MainPlayerState != ActorBaseState.Idle)
        {
            mainSceneMgr.ForceStopMainPlayer(MoveDirection.Right);
        }
        else
        {
            MoveToNextScene();
        }
    }

    void OnLimitTimeChallengeUpdate(LimitTimeChallengeInfoIns challengeInfo, LimitTimeChallengeUpdateType type)
    {
        // Only newly added challenges trigger the notice.
        if (type != LimitTimeChallengeUpdateType.Add)
        {
            return;
        }
        // When open, the effect plays after delayShowChallengeEffect; when closed, the flag defers
        // it to OnPanelFinishOpen.
        if (_openClose.IsOpened)
        {
            _isShowNewLimitTimeChallengeNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowChallengeEffect, PlayNewLimitTimeChallengeEffect, TimeType.Unscaled);
        }
        else
        {
            _isShowNewLimitTimeChallengeNotice = true;
        }
    }

    void PlayNewLimitTimeChallengeEffect()
    {
        noticeNewLimitTimeChallengeEffect.ForcePlayEffect();
    }

    void OnResetDailyMission()
    {
        if (_openClose.IsOpened)
        {
            _isShowDailyMissionResetNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowResetDailyMissionEffect, PlayResetDailyMissionEffect, TimeType.Unscaled);
        }
        else
        {
            _isShowDailyMissionResetNotice = true;
        }
    }

    void PlayResetDailyMissionEffect()
    {
        noticeResetDailyMissionEffect.ForcePlayEffect();
    }
}
