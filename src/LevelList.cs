/*
 * Shows one chapter's levels. When the attached OpenClosePanel starts opening, the LevelItemInfo
 * children gathered in Awake are filled from the configured level ids of the scene passed as the
 * open parameter. When it starts closing, they are cleared. After filling, UpdateSelectLevel finds
 * the player's current level among the items and moves the curSelectLevel tween onto it. It also
 * remembers that item's index so AutoGame can forward to it.
 */
#region Using
using UnityEngine;
using System.Collections.Generic;
#endregion
/// <summary>
/// 关卡详情
/// </summary>
public class LevelList : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// Highlight placed on the current level's item; it is hidden when the current level is not in
    /// this scene.
    /// </summary>
    public UIPlayTween curSelectLevel = null;

    /// <summary>
    /// 关卡Item
    /// </summary>
    private List<LevelItemInfo> _levelItemInfoList = new List<LevelItemInfo>();

    private OpenClosePanel _openClosePanel;

    //现在的关卡
    private int _sceneId;

    /// <summary>
    /// Index in _levelItemInfoList of the highlighted item, or -1 when there is none; AutoGame does
    /// nothing at -1.
    /// </summary>
    private int _curSelectLevelIndex = -1;

    #endregion 变量

    #region 方法

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        // Items are paired with the config's level ids by position in this list, so child order
        // decides which level each item shows.
        gameObject.GetComponentsInChildren(_levelItemInfoList);

    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }
    }

    private void OnPanelCloseStart()
    {
        for (int i = 0; i < _levelItemInfoList.Count; i++)
        {
            _levelItemInfoList[i].Clear();
        }
    }
    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a boxed int scene id.
        UpdateLevelList((int)param);
    }

    public void UpdateLevelList(int curSceneId)
    {
        var cfgMgr = Singleton<ConfigManager>.Instance;
        SceneConfig sceneCfg = cfgMgr.Scene.GetConfigById(curSceneId);
        if (sceneCfg == null)
        {
            return;
        }

        List<int> levelList = sceneCfg.GetLevelList();
        // A count mismatch is only logged; the loop below still walks every item and reads
        // levelList at the same index.
        if (levelList.Count != _levelItemInfoList.Count)
        {
            #region 关卡配置文件 和 关卡预制体数目 不一致
            if (Global.DEBUG) Debug.LogError("LevelConfig can't match prefab!");
            #endregion
        }

        _sceneId = curSceneId;
        LevelItemManager listMgr = SceneSingleton<LevelItemManager>.Instance;
        // Rewinds the shared item pools before the items are initialised again.
        listMgr.Reset();
        var levelCfgs = cfgMgr.Level;
        for (int i = 0; i < _levelItemInfoList.Count; i++)
        {
            var info = _levelItemInfoList[i];
            LevelConfig levelCfg = levelCfgs.GetConfigById(levelList[i]);
            
            info.InitLevelItem(levelCfg);
        }
        UpdateSelectLevel();
    }

    /// <summary>
    /// 只更新选中的关卡
    /// </summary>
    public void UpdateSelectLevel()
    {
        var missionMgr = Singleton<GameManager>.Instance.Mission;
        int curLevel = missionMgr.CurLevel;
        var cfgMgr = Singleton<ConfigManager>.Instance;
        SceneConfig sceneCfg = cfgMgr.Scene.GetConfigById(_sceneId);
        List<int> levelList = sceneCfg.GetLevelList();
        LevelItemInfo curItem = null;
        // Reset before the search so an old index never survives when the current level belongs to
        // another scene.
        _curSelectLevelIndex = -1;
        int sceneId = LevelConfigs.GetSceneIdByLevelId(curLevel);
        // Searches only when the current level belongs to this list's scene. For example, with
        // scene 1 shown and the current level in scene 2, curItem stays null and the highlight is
        // hidden.
        if (sceneId == _sceneId)
        {
            for (int i = 0; i < _levelItemInfoList.Count; i++)
            {
                if (levelList[i] == curLevel)
                {
                    curItem = _levelItemInfoList[i];
                    _curSelectLevelIndex = i;
                    break;
                }
            }
        }

        if (curItem == null)
        {
            curSelectLevel.gameObject.SetActive(false);
            return;
        }

        // Reparents the highlight under this list, then copies the chosen item's world position
        // and plays the tween forward.
        curSelectLevel.transform.parent = gameObject.transform;
        curSelectLevel.transform.position = curItem.transform.position;
        curSelectLevel.PlayForward();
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

        if (_curSelectLevelIndex == -1) return;

        _levelItemInfoList[_curSelectLevelIndex].AutoGame();
    }
    #endregion 方法
}
