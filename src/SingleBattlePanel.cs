/*
 * Runs the battle-preparation screen for a single fighter: each open copies the battle system type
 * from BattlePrepareMgr into _systemType, shows the matching sub-panel and fills the fighter
 * display from BattlePrepareMgr.SelfGroup. The fight button walks a chain of checks, each of which
 * can stop at a dialog whose answer resumes or ends the chain: OnFight (world boss fighter check),
 * gotoFight (hot spring buff), CheckAssistCharacter (assists), StartBattle (per-system start
 * checks), CheckFightAbility (power gap) and finally StartFight. Character selection hooks into
 * SelectCharacterMgr events when the selector opens and unhooks them once a choice is confirmed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SingleBattlePanel : MonoBehaviour
{
    /// <summary>
    /// Gets the whole group from UpdateSelfFighter and only a power refresh from
    /// OnSelfFightPowerChange, both read from BattlePrepareMgr.SelfGroup.
    /// </summary>
    public FighterGroupShow selfInfoShow;
    /// <summary>
    /// On each open, every entry whose systemType equals the current type is opened and all the
    /// others are closed.
    /// </summary>
    public List<SubPanel> subPanelList;

    [System.Serializable]
    public struct SubPanel
    {
        public BattleSystemType systemType;
        public OpenClosePanel panel;
    }

    /// <summary>
    /// Copied from BattlePrepareMgr at each open; the selector style, the confirmation target and
    /// the start path all branch on this copy, so it keeps the value from the last open.
    /// </summary>
    private BattleSystemType _systemType;
    private OpenClosePanel _openClosePanel;

    #region UnityEvents

    private void Awake()
    {
        // RequireComponent guarantees this component exists, and its open and close events drive
        // this panel's refreshes.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseFinishedEvent += OnCloseFinished;

        GameManager gameMgr = GameManager.Instance;
        // This subscription lasts for the component's whole lifetime; the handler ignores changes
        // while the panel is closed.
        gameMgr.BattlePrepareMgr.OnSelfFightPowerChangeEvent += OnSelfFightPowerChange;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        // When the GameManager singleton is null, the handler is left attached and nothing else is
        // done.
        if (gameMgr == null)
            return;

        gameMgr.BattlePrepareMgr.OnSelfFightPowerChangeEvent -= OnSelfFightPowerChange;
    }

    private void OnOpenStart(object param)
    {
        BattlePrepareMgr bpMgr = GameManager.Instance.BattlePrepareMgr;
        _systemType = bpMgr.SystemType;
        // The assists' states are read against the selection (SelectCharacterMgr.Selected): it holds the preparation's fighter.
        GameManager.Instance.SelectCharacterMgr.Init(SelectCharacterShowType.Normal, bpMgr.SelfFighterId);

        // Example: with type Mission and entries for Mission and SoulTrial, the Mission entry
        // opens and the SoulTrial entry closes.
        for (int i = 0; i < subPanelList.Count; ++i)
        {
            var subPanel = subPanelList[i];
            if (subPanel.systemType == _systemType)
                subPanel.panel.Open(false, null, null);
            else
                subPanel.panel.Close(false);
        }

        // Runs after the sub-panels are set and after the selection has been initialised with the
        // preparation's fighter.
        UpdateSelfFighter();
    }

    private void OnCloseFinished()
    {
        GameManager gameMgr = GameManager.Instance;
    }
    #endregion


    private void OnCharacterSelected(int charId, SelectState state)
    {
        // Selection events that arrive while this panel is closed are dropped.
        if (!_openClosePanel.IsOpened)
            return;

        if (state == SelectState.Select)
        {
            // Only SelectState.Select changes the preparation's fighter; other states leave it and
            // the display unchanged.
            Singleton<GameManager>.Instance.BattlePrepareMgr.SetSelfFighter(charId);
            UpdateSelfFighter();
        }
            
    }

    public void OnOpenCharacterSelectPanel()
    {
        // For WorldBoos the selector opens only while BattlePrepareMgr reports the current
        // character's HP as full; otherwise a tip is shown and nothing opens.
        if (_systemType == BattleSystemType.WorldBoos)
        {
            if (!Singleton<GameManager>.Instance.BattlePrepareMgr.IsCurrentCharacterHPFull())
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_101215), null);
                return;
            }
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Works as a toggle: calling it while the selector is open closes it.
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
        }
        else
        {
            // SoulTrial and WorldBoos use the SoulTrial show type; every other system uses Normal.
            SelectCharacterShowType showType = _systemType == BattleSystemType.SoulTrial || _systemType == BattleSystemType.WorldBoos ? 
                SelectCharacterShowType.SoulTrial : 
                SelectCharacterShowType.Normal;

            GameManager gameMgr = GameManager.Instance;
            SelectCharacterMgr scMgr = gameMgr.SelectCharacterMgr;
            BattlePrepareMgr bpMgr = gameMgr.BattlePrepareMgr;
            // The preparation's current fighter and BattlePrepareMgr.SelectCharacterExtra are
            // passed in, so the selector starts from the fighter already prepared.
            scMgr.Init(
                showType,
                bpMgr.SelfFighterId,
                gameMgr.BattlePrepareMgr.SelectCharacterExtra,
                true,
                true,
                3);

            // These handlers stay attached until OnSelectionConfirmed removes them, and each
            // opening of the selector adds them again.
            scMgr.SelectCharacterChangedEvent += OnCharacterSelected;
            scMgr.SelectionConfirmedEvent += this.OnSelectionConfirmed;

            uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
        }
        
    }

    private void OnSelectionConfirmed(int charId)
    {
        GameManager gameMgr = GameManager.Instance;
        // The confirmed id is written to the FightingCharacter of the current system's manager;
        // SoulTrial and WorldBoos have no case here, so nothing is written for them.
        switch(_systemType)
        {
            case BattleSystemType.Mission:
                gameMgr.Mission.FightingCharacter = charId;
                break;

            case BattleSystemType.GangActivity:
                gameMgr.GangActivityMgr.FightingCharacter = charId;
                break;

            case BattleSystemType.MemoryRoad:
                gameMgr.MemoryRoadMgr.FightingCharacter = charId;
                break;

            case BattleSystemType.Unlimit:
                gameMgr.UnlimitMgr.FightingCharacter = charId;
                break;

            case BattleSystemType.AdvanceTrial:
                gameMgr.AdvanceTrialMgr.FightingCharacter = charId;
                break;

            case BattleSystemType.ActivityInstance:
                gameMgr.ActivityInstanceMgr.FightingCharacter = charId;
                break;
        }

        SelectCharacterMgr scMgr = gameMgr.SelectCharacterMgr;
        // Both handlers are detached after any confirmation, so later selector events no longer
        // reach this panel.
        scMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        scMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
    }

    private void OnUpdateAssistFightPower(BattleSystemType systemType)
    {
        // Acts only while open and only when the event's system type is the one currently shown.
        if (!_openClosePanel.IsOpened || _systemType != systemType)
            return;

        Singleton<GameManager>.Instance.BattlePrepareMgr.UpdateSelfFighterPower();
    }


    private void OnSelfFightPowerChange()
    {
        if (!_openClosePanel.IsOpened)
            return;

        // Refreshes just the power figure from the preparation's own group; the group itself is
        // set by UpdateSelfFighter.
        FighterGroup groups = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup;
        selfInfoShow.UpdateCurFightPower(groups);
    }

    private void UpdateSelfFighter()
    {
        selfInfoShow.SetFighterGroup(Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup);
    }

    public void OnFight()
    {
        // Only a WorldBoos fight with full HP asks about the fighter first; every other case goes
        // straight on to gotoFight.
        if(_systemType == BattleSystemType.WorldBoos && Singleton<GameManager>.Instance.BattlePrepareMgr.IsCurrentCharacterHPFull())
        {
            // A fighter id of 0 or below means no fighter is chosen, so the selector opens instead
            // of the fight.
            if(Singleton<GameManager>.Instance.BattlePrepareMgr.SelfFighterId <= 0)
            {
                OnOpenCharacterSelectPanel();
            }
            else
            {
                // The prompt names the current group; yes reopens the selector and no carries on
                // to gotoFight through GotoSelectCharacter.
                AlertMgr.Instance.OpenYesOrNoPanel(
                    string.Format(
                        LanUtil.GetLanStr(StaticLanguageID.Text_101194),
                        Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.GroupName),
                    GotoSelectCharacter, 
                    LanUtil.GetLanStr(StaticLanguageID.Common_101195), 
                    LanUtil.GetLanStr(StaticLanguageID.Common_4025));
            }
            
        }
        else
            gotoFight();
    }

    public void gotoFight()
    {
        HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        // The prompt appears only while the hot spring is open and the player lacks its buff; the
        // answer goes to GotoSpringCallBack.
        if (springMgr.IsHotSpringOpen && !springMgr.HasSpringBuff)
        {
            AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(StaticLanguageID.Common_4024),
                                               GotoSpringCallBack,
                                               LanUtil.GetLanStr(StaticLanguageID.Common_4026),
                                               LanUtil.GetLanStr(StaticLanguageID.Common_4025));
        }
        else
        {
            CheckAssistCharacter();
        }
    }

    private void GotoSelectCharacter(bool yesOrNo)
    {
        if (yesOrNo)
        {
            OnOpenCharacterSelectPanel();
        }
        else
        {
            gotoFight();
        }
    }

    public void AutoGame()
    {
        // When auto-game is on, this goes straight to StartFight and skips every check in the
        // chain.
        if (!Singleton<AutoGameManager>.Instance.IsAutoGame)
            return;

        StartFight();
    }
    private void GotoSpringCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
            // Yes jumps to the hot spring system through the main scene UI when that manager
            // exists; the fight is not started in that case.
            if (mainUIMgr != null)
            {
                TargetSystem targetSystem = new TargetSystem
                {
                    systemType = (int)SystemType.HotSpring,
                };
                mainUIMgr.OpenTargetSystem(targetSystem);
            }
        }
        else
        {
            // No continues the chain as if there had been no prompt.
            CheckAssistCharacter();
        }
    }

    /// <summary>
    /// As DestinyDifficultyPanel does: assist slots still free ask to set them, an unaffordable
    /// gold price offers the gold exchange; otherwise the chosen assists are confirmed and go out
    /// with the fight.
    /// </summary>
    private void CheckAssistCharacter()
    {
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(_systemType);
        // Assist checks run only when the system's config exists and its SupportCharacter equals
        // 1; otherwise the chain goes straight to StartBattle.
        if (config != null && config.SupportCharacter == 1)
        {
            AssistCharacterMgr assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
            if (assistMgr.IsNeedSetAssistCharacter(_systemType))
            {
                // Returning here leaves the rest to OnAssistFightNotice.
                AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(5404), OnAssistFightNotice, LanUtil.GetLanStr(5405), LanUtil.GetLanStr(5406), false);
                return;
            }
            int needPrice = 0;
            // needPrice is filled by the call and is formatted into the prompt; yes on that prompt
            // opens the gold exchange, and the battle does not start on either answer.
            if (!assistMgr.CanAffordAssistCharacter(out needPrice))
            {
                AlertMgr.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5410), needPrice), OpenGoldHand, LanUtil.GetLanStr(2102));
                return;
            }
            // Reached only when the assists are set and affordable.
            assistMgr.ConfirmAssistFightCharacter();
        }
        StartBattle();
    }

    private void OpenGoldHand(bool yesOrNo)
    {
        if (yesOrNo)
        {
            AlertMgr.Instance.OpenExchangePanel(ExchangeType.ExchangeGold);
        }
    }

    private void OnAssistFightNotice(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // Yes opens the assist panel and does not start the battle; no starts it without
            // confirming any assists.
            Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistCharacterPanel);
        }
        else
        {
            StartBattle();
        }
    }

    private void StartBattle()
    {
        // SoulTrial, GangActivity and WorldBoos start directly through their own managers; the
        // other systems check their start conditions and then go through CheckFightAbility.
        switch (_systemType)
        {
            case BattleSystemType.Mission:
                StartMission();
                break;

            case BattleSystemType.SoulTrial:
                StartSoulTrial();
                break;

            case BattleSystemType.GangActivity:
                StartGangActivity();
                break;

            case BattleSystemType.MemoryRoad:
                StartMemoryRoad();
                break;

            case BattleSystemType.Unlimit:
                StartUnlimit();
                break;

            case BattleSystemType.AdvanceTrial:
                StartAdvanceTrial();
                break;

            case BattleSystemType.WorldBoos:
                StartWorldBoss();
                break;
            case BattleSystemType.ActivityInstance:
                StartActivityInstance();
                break;
        }
    }

    private void StartMission()
    {
        GameManager gameMgr = GameManager.Instance;
        MissionMgr mMgr = gameMgr.Mission;
        // Each failure result gets its own message; any other failure result shows nothing and the
        // fight does not start.
        StartLevelResult startResult = mMgr.CanStartLevel();
        if(startResult != StartLevelResult.Success)
        {
            AlertMgr alertMgr = AlertMgr.Instance;
            if(startResult == StartLevelResult.NoStamina)
            {
                alertMgr.NoticeExchangeHealth();
            }
            else if(startResult == StartLevelResult.InvalidLevel)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3856));
            }
            else if(startResult == StartLevelResult.InMissionIgnored)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3854));
            }
            else if (startResult == StartLevelResult.LevelLocked)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3855));
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    private void StartMemoryRoad()
    {
        GameManager gameMgr = GameManager.Instance;
        MemoryRoadMgr mMgr = gameMgr.MemoryRoadMgr;
        StartMemoryRoadResult startResult = mMgr.CanStartMemoryRoad();
        if (startResult != StartMemoryRoadResult.Success)
        {
            AlertMgr alertMgr = AlertMgr.Instance;
            if(startResult == StartMemoryRoadResult.NoTimes)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_2506));
            }
            else if (startResult == StartMemoryRoadResult.InMemoryRoadIgnored)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3854));
            }
            else if (startResult == StartMemoryRoadResult.MemoryRoadLocked)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3855));
            }
            else if (startResult == StartMemoryRoadResult.InvalidMemoryRoad)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3856));
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    private void StartUnlimit()
    {
        AlertMgr alertMgr = AlertMgr.Instance;
        StartUnlimitResult startResult = Singleton<GameManager>.Instance.UnlimitMgr.CanStartUnlimit();
        if (startResult != StartUnlimitResult.Success)
        {
            if (startResult == StartUnlimitResult.InUnlimitIgnored)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_3854));
            }
            else if(startResult == StartUnlimitResult.CostItemNotEnougn)
            {
                // A missing cost item opens the purchase flow instead of a tip.
                UnlimitBattle.BuyCostItem();
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    private void StartAdvanceTrial()
    {
        AlertMgr alertMgr = AlertMgr.Instance;
        StartAdvanceTrialResult startResult = Singleton<GameManager>.Instance.AdvanceTrialMgr.CanStartAdvanceTrial();
        if (startResult != StartAdvanceTrialResult.Success)
        {
            string tips = string.Empty;
            if(startResult == StartAdvanceTrialResult.InAdvanceTrialIgnored)
            {
                tips = LanUtil.GetLanStr(StaticLanguageID.Text_3854);
            }
            else if (startResult == StartAdvanceTrialResult.NoTimes)
            {
                tips = LanUtil.GetLanStr(StaticLanguageID.Text_2506);
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning("Not handled: " + startResult.ToString());
            }

            // Failures other than the two named ones leave the tip empty, log a warning under
            // Global.DEBUG, and still open the tip.
            alertMgr.OpenSimpleTips(tips);
        }
        else
        {
            CheckFightAbility();
        }
    }

    private void StartWorldBoss()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        int heroId = gameMgr.BattlePrepareMgr.SelfFighterId;
        // WorldBossMgr.StartBattle is called with the preparation's fighter, and its result is
        // only logged here.
        WorldBossMgr.BattleResult battleResult = gameMgr.WorlBossMgr.StartBattle(heroId);
        Debug.Log(battleResult);
    }

    private void StartActivityInstance()
    {
        AlertMgr alertMgr = AlertMgr.Instance;
         ReqFightReslut startResult = Singleton<GameManager>.Instance.ActivityInstanceMgr.CanStartInstance();
        if (startResult != ReqFightReslut.Success)
        {
            // Only CountDown and NotEnoughFightCount show a tip; other failures show nothing.
            switch (startResult)
            {
                case ReqFightReslut.CountDown:
                    alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_159931));
                        break;
                case ReqFightReslut.NotEnoughFightCount:
                    alertMgr.OpenSimpleTips(LanUtil.GetLanStr(StaticLanguageID.Text_159930));
                        break;
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    private void CheckFightAbility()
    {
        BattlePrepareMgr battleMgr = GameManager.Instance.BattlePrepareMgr;
        float selfPower = battleMgr.SelfGroup.GetFighterPower();
        float enemyPower = battleMgr.EnemyGroup.GetFighterPower();
        // FightAbilityDifference is read as a percentage from the global setting with id 1.
        int diffValue = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).FightAbilityDifference;
        // The enemy's relative power lead is compared with that percentage: with diffValue 20,
        // self 1000 and enemy 1250, the lead is 250 / 1000 = 0.25, which is at least 0.2, so a
        // confirmation is asked.
        if ((enemyPower - selfPower) / selfPower >= ((float)diffValue / 100))
        {
            AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(StaticLanguageID.Text_3853), CheckFightAbilityCallBack);
        }
        else
            StartFight();
    }

    private void CheckFightAbilityCallBack(bool yesOrNo)
    {
        // Only yes starts the fight; no drops the chain without any tip.
        if (yesOrNo)
        {
            StartFight();
        }
    }

    private void StartFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Only these five systems start here; SoulTrial, GangActivity and WorldBoos have already
        // started in StartBattle, so for them this does nothing.
        switch (_systemType)
        {
            case BattleSystemType.Mission:
                gameMgr.Mission.StartLevel();
                break;

            case BattleSystemType.MemoryRoad:
                gameMgr.MemoryRoadMgr.StartMemoryRoad();
                break;

            case BattleSystemType.Unlimit:
                gameMgr.UnlimitMgr.StartUnlimit();
                break;

            case BattleSystemType.AdvanceTrial:
                gameMgr.AdvanceTrialMgr.StartAdvanceTrial();
                break;

            case BattleSystemType.ActivityInstance:
                gameMgr.ActivityInstanceMgr.StartFight();
                break;
        }
    }

    private void StartSoulTrial()
    {
        GameManager gameMgr = GameManager.Instance;
        int heroId = gameMgr.BattlePrepareMgr.SelfFighterId;
        // StartSoulTrial both checks and starts the trial, so only failures need handling here,
        // without any fight power check.
        SoulTrialFailType failType = gameMgr.SoulTrialMgr.StartSoulTrial(heroId);
        if (failType != SoulTrialFailType.Success)
        {
            string tipsStr = string.Empty;
            if (failType == SoulTrialFailType.Invalid)
            {
                tipsStr = LanUtil.GetLanStr(StaticLanguageID.Text_4206);
            }
            else if (failType == SoulTrialFailType.InSoulTrial)
            {
                tipsStr = LanUtil.GetLanStr(StaticLanguageID.Common_2907);
            }
            else if (failType == SoulTrialFailType.HpNotEnough)
            {
                tipsStr = LanUtil.GetLanStr(StaticLanguageID.Common_2904);
            }
            // A failure type with no message of its own still opens the tip with an empty string.
            AlertMgr.Instance.OpenSimpleTips(tipsStr);
        }
    }

    private void StartGangActivity()
    {
        StartGangActivityResult startResult = Singleton<GameManager>.Instance.GangActivityMgr.StartGangActivity();
        if (startResult != StartGangActivityResult.Success)
        {
            string tipsStr = string.Empty;
            switch (startResult)
            {
                case StartGangActivityResult.ActivityNotOpen:
                    tipsStr = LanUtil.GetLanStr(StaticLanguageID.Common_4811);
                    break;

                case StartGangActivityResult.NotEnoughChanllengeChance:
                    tipsStr = LanUtil.GetLanStr(StaticLanguageID.Common_4621);

                    break;

                case StartGangActivityResult.ActivityInCD:
                    var gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
                    // The configured ActivityCd is divided by 60 before formatting; a value of
                    // 1800 is shown as 30.
                    tipsStr = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_4810), (gangSetting.ActivityCd / 60));
                    break;

                case StartGangActivityResult.AlreadyInBattle:
                    tipsStr = LanUtil.GetLanStr(StaticLanguageID.Text_3854);
                    break;
            }

            AlertMgr.Instance.OpenSimpleTips(tipsStr);
        }
    }

}
