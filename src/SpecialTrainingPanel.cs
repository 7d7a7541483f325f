/*
 * Hosts a special training session for one character. It switches between the attribute panel (no
 * training running) and the box panel (training running) and keeps the portrait, type icon, title
 * and replacement item count matched to the current character. Manager, selection, item and
 * character events drive these updates, and their handlers ignore events while the panel is
 * closed. Restarts requested by the result panels go through RestartTraining and
 * RestratManyTraining. There, _isInRestartTraining stops a finish event raised during the restart
 * call from switching panels, and _isAutoStartOneKeyTraining makes the next start event launch
 * one-key training.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialTrainingPanel : MonoBehaviour
{
    public PortraitController playerPortrait;                       // 角色头像
    public CharacterTypeIcon characterType;                         // 角色类型Icon
    public UILabel characterTitle;                                  // 角色称号文本
    public UILabel replaceNum;                                      // 拥有的替身数
    public OpenClosePanel attributePanel;                           // 训练属性面板
    public OpenClosePanel boxPanel;                                 // 宝箱面板
    public OneTimeEffect beginEffect;                               // 开始的特效

    // data
    private OpenClosePanel _openClose;
    /// <summary>
    /// Set only after a successful one-key restart. It is used up by the next OnStartTraining and
    /// cleared on open and close, so it never carries over to another session.
    /// </summary>
    private bool _isAutoStartOneKeyTraining;                        // 是否自动开启按键式修炼  
    /// <summary>
    /// True only while a restart call is running.
    /// </summary>
    private bool _isInRestartTraining;                              // 是否正在重置训练
    /// <summary>
    /// If any reference is unbound, setup stops before any event is hooked, so the panel never
    /// updates.
    /// </summary>
    void Awake()
    {
        // check component bind
        if (playerPortrait == null || characterType == null || replaceNum == null || attributePanel == null || boxPanel == null || beginEffect == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingPanel bind error");
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        _openClose.OnCloseStartEvent += OnCloseStart;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SpecialTrainingMgr.OnInitCharacterTrainingInfoEvent += OnInitCharacterTrainingInfo;
        gameMgr.SpecialTrainingMgr.OnStartTrainingEvent += OnStartTraining;
        gameMgr.SpecialTrainingMgr.OnTrainingFinishedEvent += OnTrainingFinished;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChange;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;
        gameMgr.MainPlayer.OnCurCharacterChangedEvent += OnCurCharacterChanged;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.SpecialTrainingMgr.OnInitCharacterTrainingInfoEvent -= OnInitCharacterTrainingInfo;
            gameMgr.SpecialTrainingMgr.OnStartTrainingEvent -= OnStartTraining;
            gameMgr.SpecialTrainingMgr.OnTrainingFinishedEvent -= OnTrainingFinished;
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChange;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;
            gameMgr.MainPlayer.OnCurCharacterChangedEvent -= OnCurCharacterChanged;
        }
    }

    /// <summary>
    /// Forces the current character to the one in training before the selection list is built, so
    /// the portrait and selection match the session.
    /// </summary>
    void OnOpenStart(object param)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SpecialTrainingMgr trainingMgr = gameMgr.SpecialTrainingMgr;
        int traingCharId = trainingMgr.CurTrainingCharacter;
        MainPlayer player = gameMgr.MainPlayer;
        // 修改当前角色
        if (player.CurCharacter != traingCharId)
            player.CurCharacter = traingCharId;

        // 设置角色显示状态
        SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
        selectCharacterMgr.Init(SelectCharacterShowType.ShowUnlockHideUsedLimit, player.CurCharacter, null, true, true, 3);
        // Opening shows the box panel while training is running, otherwise the attribute panel.
        if (trainingMgr.IsTraining)
            ShowTraningBoxPanel();
        else
            ShowTrainingAttributePanel();
        UpdateCharacterBaseInfo();
        // A pending auto-start from an earlier session is dropped.
        _isAutoStartOneKeyTraining = false;
    }

    void OnCloseStart()
    {
        _isAutoStartOneKeyTraining = false;
    }

    // 开始训练
    void OnStartTraining()
    {
        if (!_openClose.IsOpened)
            return;
        ShowTraningBoxPanel();
        beginEffect.PlayEffect();
        // After a successful restart, one-key training starts automatically. Clearing the flag
        // means only this start event triggers it.
        if (_isAutoStartOneKeyTraining)
        {
            SpecialTrainingMgr trainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
            trainingMgr.StartOneKeyTraining();
            _isAutoStartOneKeyTraining = false;
        }        
    }

    void OnTrainingFinished()
    {
        if (!_openClose.IsOpened)
            return;
        // During a restart the finish event is ignored so the panels are not swapped midway. On
        // failure, the restart methods switch panels themselves.
        if (!_isInRestartTraining)
            ShowTrainingAttributePanel();
    }

    // 当某个角色状态改变 刷新当前选中的角色
    void OnSelectCharacterChange(int charId, SelectState state)
    {
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        // Only a new selection of a different character counts; unselecting, or selecting the
        // current character again, is ignored.
        if (!_openClose.IsOpened || charId == player.CurCharacter ||state != SelectState.Select)
            return;
        player.CurCharacter = charId;
        UpdateCharacterBaseInfo();
    }

    void OnCurCharacterChanged(int charId)
    {
        if (!_openClose.IsOpened)
            return;      
        UpdateCharacterBaseInfo();
    }

    void OnItemInfoChange(ItemInfo itemInfo, int oldCount)
    {
        if (!_openClose.IsOpened)
            return;      
        ConfigManager config = Singleton<ConfigManager>.Instance;
        SpecialTrainingSetting replaceSetting = config.SpecialTrainingSetting.GetConfigById(1);
        // Only the replacement item (the SaveItem of setting entry 1) updates the count label,
        // using the new count carried by the event.
        if (itemInfo.ItemId != replaceSetting.SaveItem)
            return; 
        replaceNum.text = string.Format(LanUtil.GetLanStr(5910), itemInfo.ItemCount);
    }

    // 初始化角色训练信息
    void OnInitCharacterTrainingInfo()
    {
        if (!_openClose.IsOpened)
            return;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SpecialTrainingMgr trainingMgr = gameMgr.SpecialTrainingMgr;
        int traingCharId = trainingMgr.CurTrainingCharacter;
        SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
        int charId = selectCharacterMgr.Selected;
        // The selection is moved to the training character. The previous selection, if any (-1
        // means none), is unselected first.
        if (charId != traingCharId)
        {
            if (charId != -1)
                selectCharacterMgr.UnselectCharacter(charId);
            selectCharacterMgr.SelectCharacter(traingCharId);
        }
        if (trainingMgr.IsTraining)
            ShowTraningBoxPanel();
        else
            ShowTrainingAttributePanel();
    }

    // 更新角色基础信息
    void UpdateCharacterBaseInfo()
    {
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        int charId = player.CurCharacter;
        Character playerInfo = player.GetCharacterById(charId);
        // A missing or locked character leaves the previous display untouched.
        if (playerInfo == null || !playerInfo.IsUnlocked) 
            return;
        ConfigManager config = Singleton<ConfigManager>.Instance;
        CharacterConfig charConfig = config.Character.GetConfigById(charId);
        playerPortrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig
            , ResourceConfig.ResourceType.None, charConfig.ResourceId, playerInfo.Stage, 0,false);
        characterType.UpdateCharacterTypeInfo(charId);
        // 设置称号
        if (charConfig.TitleID != 0)
        {
            characterTitle.gameObject.SetActive(true);
            characterTitle.text = LanUtil.GetLanStr(charConfig.TitleID);
        }
        else
            characterTitle.gameObject.SetActive(false);
        UpdateReplaceItemCount();
    }

    void UpdateReplaceItemCount()
    {
        ConfigManager config = Singleton<ConfigManager>.Instance;
        SpecialTrainingSetting replaceSetting = config.SpecialTrainingSetting.GetConfigById(1);
        replaceNum.text = string.Format(LanUtil.GetLanStr(5910), Singleton<GameManager>.Instance.ItemMgr.GetItemCount(replaceSetting.SaveItem));
    }

    // 显示训练箱子界面
    public void ShowTraningBoxPanel()
    {
        // Closes the attribute panel, then opens the box panel. If the box panel is already open,
        // its contents are refreshed instead, because Open is not called again.
        if (attributePanel.IsOpened)
            attributePanel.Close(false);

        if (!boxPanel.IsOpened)
            boxPanel.Open(false);
        else
        {
            SpecialTrainingBoxPanel panel = boxPanel.GetComponent<SpecialTrainingBoxPanel>();
            panel.UpdateTrainingBoxesInfo();
        }
    }

    // 显示训练属性界面
    public void ShowTrainingAttributePanel()
    {
        // Mirrors ShowTraningBoxPanel but does not refresh an attribute panel that is already
        // open.
        if (boxPanel.IsOpened)
            boxPanel.Close(false);
        if (!attributePanel.IsOpened)
            attributePanel.Open(false);       
    }

    // 添加替身
    public void OnAddReplaceItem()
    {
        // Shows the detail tips for the replacement item.
        ConfigManager config = Singleton<ConfigManager>.Instance;
        SpecialTrainingSetting replaceSetting = config.SpecialTrainingSetting.GetConfigById(1);
        ItemIconInfo.ShowTipsPanel(ItemTipsType.DetailTips, replaceSetting.SaveItem);
    }

    // 重置训练
    public void RestartTraining()
    {
        SpecialTrainingMgr trainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        // Restart requests are ignored while auto-fire is playing.
        if (trainingMgr.IsAutoFirePlaying)
            return;

        _isInRestartTraining = true;
        RestartOneKeyTrainingResult isCanRestarted = trainingMgr.RestartOneKeyTraining();
        // On success, the panel waits for the start event to launch one-key training. On failure,
        // it shows a message for the three known reasons and returns to the attribute panel; other
        // failure results show no message.
        if (isCanRestarted == RestartOneKeyTrainingResult.Sucess)
        {
            _isAutoStartOneKeyTraining = true;
        }
        else
        {
            if (isCanRestarted == RestartOneKeyTrainingResult.MaxTraining)
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5902));
            else if (isCanRestarted == RestartOneKeyTrainingResult.InsufficientSoul)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(6580));
            else if (isCanRestarted == RestartOneKeyTrainingResult.InsufficientGold)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(6587));
            ShowTrainingAttributePanel();
        }
        _isInRestartTraining = false;
    }

    // 重置反复训练
    public void RestratManyTraining()
    {
        SpecialTrainingMgr trainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        if (trainingMgr.IsAutoFirePlaying)
            return;

        _isInRestartTraining = true;
        StartManyTrainingResult isCanRestarted = trainingMgr.RestartManyTraining();
        // Success and InvalidState both leave the panels as they are, and the auto-start flag is
        // never set here. Other results show a tip for the known privilege reasons and return to
        // the attribute panel.
        if (isCanRestarted != StartManyTrainingResult.Sucess && isCanRestarted != StartManyTrainingResult.InvalidState)
        {
            if (isCanRestarted == StartManyTrainingResult.NoVIPPrivilege)
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129385));
            else if (isCanRestarted == StartManyTrainingResult.NoPrivilegeCard)
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge, null, null, true);
            ShowTrainingAttributePanel();
        }
        _isInRestartTraining = false;
    }

    /// <summary>
    /// Only a yes answer opens recharge, for the commodity of the privilege month card.
    /// </summary>
    void OnOpenRecharge(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        int productId = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(productId);
    }
}
