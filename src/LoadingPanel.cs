/*
 * Loading overlay driven by LevelManager events. It opens when a level starts loading, and for
 * battle levels it also opens or closes on the loading scene events. Each time it opens it shows a
 * random tip chosen from the player's level. On level start it closes two frames later, but only
 * if the object is active and the panel is currently open.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(OpenClosePanel))]
public class LoadingPanel : MonoBehaviour
{
    public UILabel tipsLabel;
    public UISprite backgroundSpr;

    private OpenClosePanel _openClose;

    private void Awake()
    {
        if (tipsLabel == null || backgroundSpr == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("LoadingPanel bind error");
            }
        }

        // Handlers are registered even when a binding is missing, since the check above only logs.
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;

        LevelManager lvlMgr = Singleton<LevelManager>.Instance;
        lvlMgr.LevelStartLoadingEvent += OnLevelStartLoading;
        lvlMgr.LevelStartEvent += OnLevelStart;
        lvlMgr.LevelSceneEvent += OnLevelScene;
    }

    private void OnDestroy()
    {
        _openClose = GetComponent<OpenClosePanel>();
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishOpen;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }

        LevelManager lvlMgr = Singleton<LevelManager>.Instance;
        if (lvlMgr != null)
        {
            lvlMgr.LevelStartLoadingEvent -= OnLevelStartLoading;
            lvlMgr.LevelStartEvent -= OnLevelStart;
            lvlMgr.LevelSceneEvent -= OnLevelScene;
        }
    }

    void OnPanelStartOpen(object param)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The tip id is picked from the player's level and converted to text through LanUtil.
        int tips = gameMgr.TipsMgr.GetRandTips(gameMgr.MainPlayer.PlayerInfo.PlayerLevel);
        tipsLabel.text = LanUtil.GetLanStr(tips);
    }
    void OnPanelFinishOpen()
    {

    }
    void OnPanelStartClose()
    {
    }

    void OnLevelStartLoading(string levelName)
    {
        _openClose.Open(false);
    }

    void OnLevelScene(LevelSceneEventType type)
    {
        // Loading scene events are ignored unless the current level is a battle level.
        if (!Singleton<LevelManager>.Instance.IsBattleLevel)
        {
            return;
        }

        if (type == LevelSceneEventType.OpenLoading)
        {
            _openClose.Open(false);
        }
        else if (type == LevelSceneEventType.CloseLoading)
        {
            _openClose.Close(false);
        }
    }

    void OnLevelStart()
    {
        // An inactive GameObject cannot run a coroutine, so level start is ignored in that state.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ClosePanelEx();
    }

    void ClosePanelEx()
    {
        ClosePanelIml();
    }

    void ClosePanelIml()
    {
        // Nothing to close if the panel is not open, so no coroutine is started.
        if (!_openClose.IsOpened)
        {
            return;
        }

        StartCoroutine(ClosePanel());
    }

    IEnumerator ClosePanel()
    {
        // Waits two frames before closing.
        yield return null;
        yield return null;

        if (Global.DATA_LOG)
        {
            // In data-log builds, records the real time since startup at which loading finished.
            Debug.LogFormat("----------------loadingOver at:{0}----------------", Time.realtimeSinceStartup);
        }
        _openClose.Close(false);
    }
}
