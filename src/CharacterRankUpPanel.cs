/*
 * Drives the character rank-up screen. It shows the selected character's stage rows, skill names
 * and required materials, and sends a rank-up request when the button is pressed. Four things lead
 * to UpdatePanel, which reads the current and next stage configs: opening the attached
 * OpenClosePanel with a character ID, selecting another unlocked character, a StageUp change on
 * the main player, and UIManager's CancelDelayShowPopEvent. A StageUp change also force-preloads
 * the model, opens the effect panel and starts a delayed refresh. Stage rows are clones of
 * tempStageItem kept in _stageItemList; they are only added and hidden, never destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色突破界面
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterRankUpPanel : MonoBehaviour
{
    public CharacterProperty characterProperty;
    public UILabel[] labSkillNames;

    public StageItemInfo tempStageItem;
    public UIScrollView uiScrollView;
    public float descItemMoveDistance;
    public UIGrid gridStage;
    public ItemIconInfo[] rankUpNeedItems;
    public UIButton btnRankUp;

    public OpenClosePanel rankUpEffectPanel;
    public Transform costPanel;
    public Transform highestPanel;

    /// <summary>
    /// Delay handed to TimerEventMgr for the refresh scheduled after a successful rank-up.
    /// </summary>
    public float rankupUpdateDelay = 5.5f;      // 突破成功刷新延迟

    private int _curCharacterId;
    private List<StageItemInfo> _stageItemList = new List<StageItemInfo>();
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Handle for that delayed refresh; ClearRankupUpdateDelayTime cancels it and sets it back to
    /// null.
    /// </summary>
    private TimerEvent _rankupUpdateDelayTime;

    private void Awake()
    {
        // Missing bindings stop Awake before any event is subscribed or any stage row is created,
        // leaving the panel inert.
        if (tempStageItem == null || gridStage == null || btnRankUp == null || rankUpEffectPanel == null ||
            costPanel == null || highestPanel == null)
        {
            if (Global.DEBUG) { Debug.LogError("characterRankUp Panel bind error"); }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnOpenFinishedEvent += OnPanelFinishedOpen;
        _openClosePanel.OnCloseFinishedEvent += OnPanelFinishClose;

        // Must come after the null checks, since InitStageList uses tempStageItem and gridStage.
        InitStageList();

        EventDelegate.Add(btnRankUp.onClick, RankUp);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        Singleton<UIManager>.Instance.CancelDelayShowPopEvent += OnCancelDelayShowPop;
    }

    private void OnDestroy()
    {
        // Each singleton is null-checked before its handlers are removed.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnOpenFinishedEvent -= OnPanelFinishedOpen;
            _openClosePanel.OnCloseFinishedEvent -= OnPanelFinishClose;
        }

        UIManager uiManager = Singleton<UIManager>.Instance;
        if (uiManager != null)
        {
            uiManager.CancelDelayShowPopEvent -= OnCancelDelayShowPop;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void InitStageList()
    {
        // The template itself serves as row 0 and one clone is added at once, so the list starts
        // with two rows covering stages 0 and 1.
        _stageItemList.Add(tempStageItem);

        Transform tempTrans = tempStageItem.transform;
        StageItemInfo tempItem = Instantiate(tempStageItem, tempTrans.position, tempTrans.rotation) as StageItemInfo;
        Transform copyStageTrans = tempItem.transform;
        copyStageTrans.parent = tempTrans.parent;
        tempItem.transform.localScale = tempTrans.localScale;
        _stageItemList.Add(tempItem);

        // Setting repositionNow makes the UIGrid lay out its children again on its next update,
        // placing the new clone.
        gridStage.repositionNow = true;
    }

    /// <summary>
    /// 打开面板事件
    /// </summary>
    /// <param name="param">角色ID</param>
    private void OnPanelStartOpen(object param)
    {
        // Convert.ToInt32 accepts any convertible ID value, unlike the direct int cast in the
        // effect panel.
        _curCharacterId = Convert.ToInt32(param);
        PreloadCharacter(false);
        UpdatePanel();
        ResetPanelRoot();
        characterProperty.Refresh(_curCharacterId);
    }

    private void OnPanelFinishClose()
    {
        ResetPanelRoot();
        UnloadCharacter();
    }

    private void OnPanelFinishedOpen()
    {
        ResetPanelRoot();
    }

    private void ResetPanelRoot()
    {
    }

    #region 设置人物模型

    /// <summary>
    /// 预加载新角色(受限突破成功导致人物变化的情况)
    /// </summary>
    private void PreloadCharacter(bool forcePreload = false)
    {
        // Every call in this class except the StageUp handler passes false, so a model is only
        // preloaded after a rank-up.
        if (!forcePreload)
        {
            return;
        }

        CharacterPreviewManager previewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        if (previewMgr != null)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            Character curChar = gameMgr.MainPlayer.GetCharacterById(_curCharacterId);
            int charId = curChar.Info.CharId;
            int stage = curChar.Stage;
            SoulPressMgr soulMgr = gameMgr.SoulPressMgr;
            // The soul stage counts only when that system is unlocked and not IsLoseEfficacy;
            // otherwise 0 is passed.
            int soulStage = (soulMgr.IsSystemUnlock && !soulMgr.IsLoseEfficacy) ? soulMgr.CurStage : 0;
            previewMgr.PreloadCharacter(charId, stage, soulStage, forcePreload, ResourcePriority.Low, CharacterPreviewManager.PreviewType.CharacterSkill);
        }
    }

    /// <summary>
    /// 卸载模型资源
    /// </summary>
    private void UnloadCharacter()
    {
        // With memory optimization enabled, the model is left loaded when the panel closes.
        if (Singleton<MemoryManager>.Instance.EnableOptimize)
        {
            return;
        }

        CharacterPreviewManager previewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        if (previewMgr != null)
        {
            previewMgr.UnloadCharacter(0f);
        }
    }
    #endregion

    private void OnCharacterSelected(int charId, SelectState state)
    {
        // Selections are ignored unless this panel is open, the selection manager is in the Normal
        // show type and the state is Select; locked characters are skipped below.
        if (!_openClosePanel.IsOpened || Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal || state != SelectState.Select)
        {
            return;
        }

        Character curChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        if (!curChar.IsUnlocked)
        {
            return;
        }

        _curCharacterId = charId;
        PreloadCharacter(false);
        UpdatePanel();
    }

    /// <summary>
    /// 更新面板
    /// </summary>
    private void UpdatePanel()
    {
        // 清除角色突破成功刷新界面延迟启动
        ClearRankupUpdateDelayTime();

        // 更新阶段显示
        Character curChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_curCharacterId);
        // Every call to UpdatePanel starts by cancelling any pending delayed refresh through
        // ClearRankupUpdateDelayTime.
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        // The current stage's config supplies both the skill names and the material list shown.
        int id = CharacterRankupConfig.GetConfigId(curChar.Info.CharId, curChar.Stage);
        CharacterRankupConfig curConfig = configManager.CharacterStage.GetConfigById(id);

        // 更新技能
        int index = 0;
        int len = labSkillNames.Length;
        for (; index < len; index++)
        {
            int nameId = 0;
            if (index < curConfig.SkillList.Length)
            {
                SkillConfig findCfg = configManager.Skill.GetConfigById(curConfig.SkillList[index]);
                nameId = findCfg.Name;
            }
            else
            {
                // Label slots beyond the config's skill list show the fixed language string 2405
                // instead of a skill name.
                nameId = 2405;
            }

            labSkillNames[index].text = LanUtil.GetLanStr(nameId);
        }

        // 更新下一阶段需要的材料
        len = curConfig.RankupItem.Length;
        for (index = 0; index < len; index++)
        {
            // rankUpNeedItems must hold at least RankupItem.Length entries, or this index throws.
            ItemIconInfo itemIcon = rankUpNeedItems[index];
            ItemNeed tempNeed = curConfig.RankupItem[index];
            itemIcon.SetItemEx(tempNeed.id, tempNeed.count);
            itemIcon.gameObject.SetActive(true);
        }

        len = rankUpNeedItems.Length;
        // index continues from the config's item count, so only the unused slots are hidden.
        for (; index < len; index++)
        {
            ItemIconInfo itemIcon = rankUpNeedItems[index];
            itemIcon.gameObject.SetActive(false);
        }

        // 更新突破界面
        int nextId = CharacterRankupConfig.GetConfigId(_curCharacterId, curChar.Stage + 1);
        // FindConfigById is used here because a null result is taken to mean there is no next
        // stage, which marks the max stage.
        CharacterRankupConfig nextConfig = Singleton<ConfigManager>.Instance.CharacterStage.FindConfigById(nextId);
        bool isMaxStage = (nextConfig == null);
        
        // 添加突破阶段
        int upgradeStage = nextConfig != null ? curChar.Stage + 1 : curChar.Stage;

        // Rows are needed for stages 0 through upgradeStage, which is the next stage if one
        // exists, else the current one. For example, stage 3 with a next config gives upgradeStage
        // 4, which needs 5 rows; starting from 2 rows, 3 clones are added.
        int addCountLen = upgradeStage + 1 - _stageItemList.Count;
        if (addCountLen > 0)
        {
            Transform tempTrans = tempStageItem.transform;
            index = 0;
            for (; index < addCountLen; index++)
            {
                StageItemInfo tempItem = Instantiate(tempStageItem, tempTrans.position, tempTrans.rotation) as StageItemInfo;
                Transform copyStageTrans = tempItem.transform;
                copyStageTrans.parent = tempTrans.parent;
                tempItem.transform.localScale = tempTrans.localScale;
                _stageItemList.Add(tempItem);
            }
        }

        // 控制阶段显示
        index = 0;
        for (; index < _stageItemList.Count; index++)
        {
            StageItemInfo stageItem = _stageItemList[index];
            // Rows past upgradeStage stay in the list but are hidden, so a later character with
            // more stages reuses them before cloning.
            if (index <= upgradeStage)
            {
                stageItem.UpdateStageInfo(_curCharacterId, index, curChar.Stage, isMaxStage, curChar.GrowthLevel);
                stageItem.gameObject.SetActive(true);
            }
            else
            {
                stageItem.gameObject.SetActive(false);
            }
        }
        gridStage.repositionNow = true;
        uiScrollView.ResetPosition();
        // After the reset, the view moves by upgradeStage - 1 row distances: upgradeStage 4 with
        // descItemMoveDistance 100 shifts it 300 units on y.
        uiScrollView.MoveRelative(new Vector3(0, (upgradeStage - 1) * descItemMoveDistance));

        // At max stage the cost area is replaced by the highest-stage panel and the rank-up button
        // is disabled.
        costPanel.gameObject.SetActive(!isMaxStage);
        highestPanel.gameObject.SetActive(isMaxStage);
        btnRankUp.isEnabled = !isMaxStage;
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (type == CharacterChangedType.StageUp)
        {
            // On StageUp the model is force-preloaded, and the effect panel opens with the changed
            // character's CharId, which that panel casts to int.
            PreloadCharacter(true);
            rankUpEffectPanel.Open(false, character.Info.CharId);
            // 设置定时刷新
            ClearRankupUpdateDelayTime();
            _rankupUpdateDelayTime = Singleton<TimerEventMgr>.Instance.Add(rankupUpdateDelay, UpdatePanel, TimeType.Unscaled);
            UpdatePanel();
        }
    }

    /// <summary>
    /// 取消弹出提示，说明角色界面关闭
    /// </summary>
    private void OnCancelDelayShowPop()
    {
        // Only an open panel refreshes here; a closed one is refreshed by OnPanelStartOpen on its
        // next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // 立刻刷新界面
         UpdatePanel();
    }

    /// <summary>
    /// 清空角色突破成功刷新界面，并停止定时器
    /// </summary>
    private void ClearRankupUpdateDelayTime()
    {
        if(_rankupUpdateDelayTime != null)
        {
            _rankupUpdateDelayTime.Cancel();
            _rankupUpdateDelayTime = null;
        }
    }

    /// <summary>
    /// Closing the effect panel is what makes it open the stage-up attribute panel.
    /// </summary>
    public void CloseEffectPanel()
    {
        rankUpEffectPanel.Close();
    }

    /// <summary>
    /// 执行突破操作
    /// </summary>
    private void RankUp()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character curChar = mainPlayer.GetCharacterById(_curCharacterId);
        // CharacterStageUp makes the attempt; only the three results below show a prompt, and any
        // other result shows nothing here.
        CharacterStageUpResult result = mainPlayer.CharacterStageUp(curChar);
        AlertMgr alertManager = Singleton<AlertMgr>.Instance;
        switch(result)
        {
            case CharacterStageUpResult.MoneyNotEnough:
                alertManager.NoticeExchangeGold();
                break;
            case CharacterStageUpResult.ItemNotEnough:
                // The tip texts come from fixed language string IDs.
                alertManager.OpenSimpleTips(LanUtil.GetLanStr(2415), null);
                break;
            case CharacterStageUpResult.ExceedMaxStageLevel:
                alertManager.OpenSimpleTips(LanUtil.GetLanStr(2418), null);
                break;
            default:
                break;
        }
    }
}
