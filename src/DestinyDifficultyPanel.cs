/*
 * Drives the difficulty screen for the character stored in DestinyMgr. It shows the difficulty
 * buttons, the reward icons scaled by the reward multiplier, and the opponent portrait with its
 * recommended power, and it starts or mops a fight. Every open refreshes all of this through
 * SetDestiny, and a newly accepted difficulty refreshes rewards, opponent and battle preparation.
 * Manager events for the multiplier, mop availability and mop results are subscribed in Init and
 * removed in OnDestroy. Starting a fight passes through a chain of prompts (hot spring buff, start
 * checks, assist character, fight power) before StartFight calls the manager.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyDifficultyPanel : MonoBehaviour
{
    public UIButton returnBtn;
    public OpenClosePanel selectOpenClosePanel;

    /// <summary>
    /// These listeners run only after a new, accepted difficulty has been applied.
    /// </summary>
    public List<EventDelegate> onChangeDifficulty = new List<EventDelegate>();
    public UIGrid gridReward;
    public UIGrid difficulty;
    public UIScrollView scrollView;
    public UICenterOnChild difficultyCenterController;
    public UILabel labFightCost;
    public GameObject multiplyRewardObj;
    public UILabel multiplyRewardLab;
    public UIButton btnGotoFight;
    public UIButton btnMop;
    public PortraitController monsterCharacter;
    public UILabel recommendFightPowerLabel;
    public UILabel monsterNameLbl;
    
    /// <summary>
    /// Serves as the template that is cloned when a fight config has more rewards than the grid
    /// currently holds.
    /// </summary>
    private ItemIconInfo _rewardIcon;
    private List<ItemIconInfo> _rewardList;
    private List<DestinyDifficultyItem> _difficultItemList;
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        EventDelegate.Add(returnBtn.onClick, OnReturnBtnClick);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _rewardList = new List<ItemIconInfo>();
        // Every existing icon starts hidden, and UpdateReward shows only as many as the current
        // config needs. The first one becomes the clone template.
        gridReward.GetComponentsInChildren(_rewardList);
        for (int i = 0; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        _rewardIcon = _rewardList[0];

        _difficultItemList = new List<DestinyDifficultyItem>();
        difficulty.GetComponentsInChildren(_difficultItemList);
        for (int d = 0; d < _difficultItemList.Count; d++)
        {
            DestinyDifficultyItem item = _difficultItemList[d];
            // Difficulty levels start at 1 and follow child order, so the third child is
            // difficulty 3.
            int diff = d + 1;
            item.InitDifficulty(diff);
            item.OnSelectDifficulty +=OnSelectDifficulty;
        }
        EventDelegate.Add(btnGotoFight.onClick, OnStartDestiny);
        EventDelegate.Add(btnMop.onClick, OnMopDestiny);
        // These subscriptions stay in place while the panel is closed, which is why their handlers
        // check IsOpened.
        Singleton<GameManager>.Instance.DestinyMgr.MopFinishedEvent += OnMopFinished;
        Singleton<GameManager>.Instance.DestinyMgr.MopEnabledChangedEvent += OnMopEnabledChanged;
        Singleton<GameManager>.Instance.DestinyMgr.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
    }
    
    private void OnReturnBtnClick()
    {
        selectOpenClosePanel.Open();
        _openClosePanel.Close();
    }

    void OnOpenStart(object param)
    {
        SetDestiny();
        UpdateMopInfo();
    }
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        // The null check covers teardown when no GameManager instance is available.
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.DestinyMgr.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
            gameMgr.DestinyMgr.MopEnabledChangedEvent -= OnMopEnabledChanged;
            gameMgr.DestinyMgr.MopFinishedEvent -= OnMopFinished;
        }
    }
    void OnSelectDifficulty(int difficulty)
    {
        if (!_openClosePanel.IsOpened) return;

        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        // Clicking the level that is already selected does nothing.
        if (mgr.FightDifficult == difficulty) return;
        int characterId = mgr.CharacterId;
        // An invalid level is not applied. SetCurDifficult ticks the current level's toggle again,
        // and a tip shows the config's LevelNeed when a config exists.
        if (!mgr.IsValidDifficult(characterId, difficulty))
        {
            SetCurDifficult();
            DestinyFightConfig config = DestinyMgr.GetDestinyFightConfig(characterId, difficulty);
            if (config != null)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3302), config.LevelNeed));
            }
            return;
        }
        mgr.FightDifficult = difficulty;
        UpdateReward();
        UpdateCharacterInfo();
        PrepareFight();
        EventDelegate.Execute(onChangeDifficulty);
    }

    /// <summary>
    /// update each difficult item
    /// </summary>
    private void UpdateDifficultyItem()
    {
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        DestinyInfo info = mgr.GetDestinyInfo(mgr.CharacterId);
        // GetNewDifficulty gives the upper limit that every button compares its own level against.
        int validDifficulty = DestinyMgr.GetNewDifficulty(info);
        DestinyDifficultyItem selectItem = null;
        for (int i = 0; i < _difficultItemList.Count; i++)
        {
            DestinyDifficultyItem item = _difficultItemList[i];
            item.UpdateDifficulty(validDifficulty);
            if (item.Difficulty == mgr.FightDifficult)
            {
                selectItem = item;
            }
        }
        // Centers the button that matches FightDifficult, then resets the scroll position.
        SetSelectDifficultyOnCenter(selectItem);
        scrollView.ResetPosition();
    }

    void SetSelectDifficultyOnCenter(DestinyDifficultyItem selectItem)
    {
        difficultyCenterController.CenterOn(selectItem.transform, true,false);
    }

    private void SetCurDifficult()
    {
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        int curDifficulty = mgr.FightDifficult;
        for (int i = 0; i < _difficultItemList.Count; i++)
        {
            DestinyDifficultyItem item = _difficultItemList[i];
            if (item.Difficulty == curDifficulty)
            {
                // Using the current level as the limit keeps this item enabled if the manager
                // accepts it and ticks its toggle again, which restores the selection after a
                // rejected click.
                item.UpdateDifficulty(curDifficulty);
                break;
            }
        }
    }

    /// <summary>
    /// 重置界面内容
    /// </summary>
    private void SetDestiny()
    {
        // Every step reads the manager's CharacterId and FightDifficult, so these must already be
        // set when the panel opens.
        UpdateReward();
        UpdateDifficultyItem();

        // 双倍活动
        UpdateRewardMultiply();

        UpdateCharacterInfo();

        PrepareFight();
    }

    private void PrepareFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        DestinyMgr destinyMgr = gameMgr.DestinyMgr;
        DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
        int[] monsterIdList = fightConfig.MonsterID;
        int monsterId = 0;
        // Only the first monster id is used. With an empty list, battle preparation is not reset
        // and a warning is logged in debug builds.
        if (monsterIdList.Length > 0)
        {
            monsterId = monsterIdList[0]; 
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("empty monsterIdList");
            }
            return;
        }
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Destiny, destinyMgr.CharacterId, monsterId);
    }

    /// <summary>
    /// 对手信息
    /// </summary>
    private void UpdateCharacterInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        DestinyMgr destinyMgr = gameMgr.DestinyMgr;
        DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
        // Without a config, the opponent and power labels keep their previous text.
        if (fightConfig == null) return;
        int[] monsterIdList = fightConfig.MonsterID;
        if (monsterIdList.Length > 0)
        {
            monsterCharacter.SetPortraitByCharacterId(monsterIdList[0], 0);
            MonsterConfig config = Singleton<ConfigManager>.Instance.MonsterConfig.FindConfigById(monsterIdList[0]);
            if (config != null)
            { monsterNameLbl.text = LanUtil.GetLanStr(config.Name); }
            else { monsterNameLbl.text = string.Empty; }
        }
        // The recommended power label is set even when the monster list is empty.
        recommendFightPowerLabel.text = string.Format(LanUtil.GetLanStr(3838), fightConfig.RecommendFightAbility);
    }

    /// <summary>
    /// 更新奖励
    /// </summary>
    private void UpdateReward()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        DestinyMgr destinyMgr = gameMgr.DestinyMgr;
        DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
        labFightCost.text = string.Format(LanUtil.GetLanStr(3301), fightConfig.Cost);
        RevealItem[] rewardItemList = fightConfig.RevealItem;
        ItemIconInfo icon;
        int index = 0;
        int rewardItemListLen = rewardItemList.Length;
        // Each reward count is multiplied by RewardMulitply, so 5 items at a multiplier of 2 show
        // as 10.
        int multiplyReward = Singleton<GameManager>.Instance.DestinyMgr.RewardMulitply;
        for (; index < rewardItemListLen; index++)
        {
            // Existing icons are reused in order. Extra icons are cloned from the template at its
            // position, placed under the same parent with its scale, and kept in _rewardList, so
            // the list only ever grows.
            if (index < _rewardList.Count)
            {
                icon = _rewardList[index];
            }
            else
            {
                Transform posItem = _rewardIcon.transform;
                icon = Instantiate(_rewardIcon, posItem.position, posItem.rotation) as ItemIconInfo;
                icon.transform.parent = posItem.parent;
                icon.transform.localScale = posItem.localScale;
                _rewardList.Add(icon);
            }
            icon.gameObject.SetActive(true);
            icon.SetItem(rewardItemList[index].id, rewardItemList[index].count * multiplyReward);
        }
        // Icons beyond the reward count are hidden; with 6 icons and 4 rewards, the last 2 are
        // hidden.
        rewardItemListLen = _rewardList.Count;
        for (; index < rewardItemListLen; index++)
        {
            _rewardList[index].gameObject.SetActive(false);
        }
        // The grid is laid out again because the set of visible icons may have changed.
        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    void OnRewardMultiplyChange()
    {
        if (!_openClosePanel.IsOpened) return;
        // Both the badge and the reward counts depend on RewardMulitply, so both are refreshed.
        UpdateRewardMultiply();
        UpdateReward();
    }

    void UpdateRewardMultiply()
    {
        int multiplyReward = Singleton<GameManager>.Instance.DestinyMgr.RewardMulitply;
        // A multiplier of 1 or less hides the badge.
        if (multiplyReward > 1) //判断是否存在额外奖励倍数
        {
            multiplyRewardObj.SetActive(true);
            multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), multiplyReward);
        }
        else
        {
            multiplyRewardObj.SetActive(false);
        }
    }

    void OnMopDestiny()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

        // Each failure result gets its own message. Any other result, success included, shows
        // nothing here.
        StartDestinyResult result = Singleton<GameManager>.Instance.DestinyMgr.MopDestiny();
        if (result == StartDestinyResult.HealthNotEnough)
        {
            alertMgr.NoticeExchangeHealth();
        }
        else if (result == StartDestinyResult.LevelNotEnough)
        {
            DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
            DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(mgr.CharacterId, mgr.FightDifficult);
            alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3306), fightConfig.LevelNeed));
        }
        else if (result == StartDestinyResult.CharacterLock)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3305));
        }
        else if (result == StartDestinyResult.IsFinished)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3303));
        }
        else if (result == StartDestinyResult.DifficultyNotPassed)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6586));
        }
    }

    public void OnOpenCharacterSelectPanel()
    {
        // 如果已经打开, 就不再打开而是关闭
        var _uiMgr = Singleton<UIManager>.Instance;
        // This method toggles the selection panel: if it is already open, it is closed and nothing
        // else happens.
        if (_uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            _uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
            return;
        }

        SelectCharacterShowType showType = SelectCharacterShowType.ShowUnlockHideUsedLimit; //显示已解锁且无上阵次数限制英雄
        var gameMgr = Singleton<GameManager>.Instance;
        var destinyMgr = gameMgr.DestinyMgr;
        var selectCharacterMgr = gameMgr.SelectCharacterMgr;
        var preparemgr = gameMgr.BattlePrepareMgr;
        selectCharacterMgr.Init(showType, destinyMgr.CharacterId, preparemgr.SelectCharacterExtra, true, true, 3);
        // These handlers are attached each time the selection panel opens and are removed in
        // OnSelectionConfirmed.
        selectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        selectCharacterMgr.SelectionConfirmedEvent += OnSelectionConfirmed;
        _uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
    }
    void OnCharacterSelected(int charId, SelectState state)
    {
        if (!_openClosePanel.IsOpened) return;
    }

    void OnSelectionConfirmed(int charId)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SelectCharacterMgr mgr = gameMgr.SelectCharacterMgr;
        mgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        mgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
    }

    void OnMopEnabledChanged()
    {
        if (!_openClosePanel.IsOpened) return;
        UpdateMopInfo();
    }

    void UpdateMopInfo()
    {
        // Mop button visibility follows IsMopEnabled directly.
        btnMop.gameObject.SetActive(Singleton<GameManager>.Instance.DestinyMgr.IsMopEnabled);
    }

    void OnMopFinished()
    {
        if (!_openClosePanel.IsOpened) return;
        List < MopReward > rewardList = Singleton<GameManager>.Instance.DestinyMgr.MopRewardList;
        // Only the first entry of MopRewardList is shown, and only when the reward panel opens
        // successfully.
        if (rewardList.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("mopRewardList is empty!");
            }
            return;
        }
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel openClosePanel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel reward = openClosePanel.GetComponent<RewardPanel>();
            reward.UpdateReward(rewardList[0].GetRewardInfo());
        }
    }

    void OnStartDestiny()
    {
        HotSpringMgr mgr = Singleton<GameManager>.Instance.HotSpringMgr;
        // When the hot spring is open and the buff is missing, the player is asked first;
        // GotoSpringCallBack handles both answers.
        if (mgr.IsHotSpringOpen && !mgr.HasSpringBuff)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4024), GotoSpringCallBack, LanUtil.GetLanStr(4026),LanUtil.GetLanStr(4025), false);
        }
        else
        {
            StartDestiny();
        }
    }

    private void GotoSpringCallBack(bool yesOrNo)
    {
        // Yes goes to the hot spring system through MainSceneUIManager, if one exists, and does
        // not start the fight. No continues to StartDestiny.
        if (yesOrNo)
        {
            MainSceneUIManager mainSceneUIMgr = MainSceneUIManager.Instance;
            if (mainSceneUIMgr != null)
            {
                TargetSystem targetSystem = new TargetSystem
                {
                    systemType = (int)SystemType.HotSpring
                };
                mainSceneUIMgr.OpenTargetSystem(targetSystem);
            }
        }
        else
        {
            StartDestiny();
        }
    }

    void CheckFightAbility()
    {
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(mgr.CharacterId, mgr.FightDifficult);
        int difference = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).FightAbilityDifference;
        float fightAbility = DestinyMgr.GetCharacterFightAbility(mgr.CharacterId);
        
        // Computes the character's power shortfall relative to its own power and compares it with
        // the global setting, which is read as a percent. For example, recommended 12000 against
        // power 10000 gives 0.2, and a setting of 20 gives a threshold of 0.2, so the confirmation
        // prompt appears.
        float valueDifference = ((float)fightConfig.RecommendFightAbility - fightAbility) / fightAbility;
        float setDifferenceValue = (float)difference / 100;
        
        if (valueDifference >= setDifferenceValue)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3853), CheckFightAbilityCallBack);
        }
        else
        {            
            StartFight();
        }
    }

    void CheckFightAbilityCallBack(bool yesOrNo)
    {
        // Declining the prompt cancels the fight.
        if (!yesOrNo)
            return;

        StartFight();
    }
   
    void StartDestiny()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        // CanStartDestiny gates the fight. Each failure maps to a tip, and only Successful goes
        // on.
        StartDestinyResult tryStartResult = mgr.CanStartDestiny();
        if (tryStartResult == StartDestinyResult.NotOpen)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4206));
        }
        else if (tryStartResult == StartDestinyResult.HealthNotEnough)
        {
            alertMgr.NoticeExchangeHealth();
        }
        else if (tryStartResult == StartDestinyResult.LevelNotEnough)
        {
            DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(mgr.CharacterId, mgr.FightDifficult);
            alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3306), fightConfig.LevelNeed));
        }
        else if (tryStartResult == StartDestinyResult.CharacterLock)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3305));
        }
        else if (tryStartResult == StartDestinyResult.IsFinished)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3303));
        }
        else if (tryStartResult == StartDestinyResult.Successful)
        {
            SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(BattleSystemType.Destiny);
            // Assist checks apply only when the destiny system config enables support characters.
            // An unset assist opens a prompt, an unaffordable one offers the gold exchange, and
            // either case stops here.
            if (config.SupportCharacter == 1)
            {
                GameManager gameMgr = Singleton<GameManager>.Instance;
                if (gameMgr.AssistCharacterMgr.IsNeedSetAssistCharacter(BattleSystemType.Destiny))
                {
                    alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(5404), OnAssistFightNotice, LanUtil.GetLanStr(5405), LanUtil.GetLanStr(5406), false);
                    return;
                }
                int needPrice = 0;
                if (!gameMgr.AssistCharacterMgr.CanAffordAssistCharacter(out needPrice))
                {
                    Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5410), needPrice), OpenGoldHand, LanUtil.GetLanStr(2102));
                    return;
                }
            }
            // All checks have passed, and the fight power comparison decides whether a
            // confirmation comes before StartFight.
            CheckFightAbility();           
        }
    }
    void OnAssistFightNotice( bool yesOrNo )
    {
        // No skips assist setup and goes on to the power check, while yes opens the character
        // selection.
        if (!yesOrNo)
        {
            CheckFightAbility();
            return;
        }
        OnOpenCharacterSelectPanel();
    }

    void StartFight()
    {
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        // Only this call starts the fight, and every path reaches it through CheckFightAbility or
        // its prompt callback.
        mgr.StartDestiny();
    }

    private void OpenGoldHand(bool yesOrNo)
    {
        // Yes opens the gold exchange, and no does nothing.
        if (yesOrNo)
        {
            Singleton<AlertMgr>.Instance.OpenExchangePanel(ExchangeType.ExchangeGold);
        }
    }
}
