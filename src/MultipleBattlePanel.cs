/*
 * Battle preparation panel shared by the arena, butterfly, limit arena, top arena, escort and
 * warriors modes. On open it caches the mode from BattlePrepareMgr, shows only that mode's info
 * block, and fills both fighter groups and their soul resonance icons. It listens to several
 * manager events for its whole lifetime, but each handler does nothing unless the panel is open.
 * Character selection goes through the shared selector: each change is mirrored into
 * BattlePrepareMgr, and on confirmation the self fighter list is handed to the mode's own manager.
 * Fighting may first prompt about the hot spring, then dispatches to a mode-specific start that
 * shows a tip for known failure results.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class MultipleBattlePanel : MonoBehaviour
{
    public FighterGroupShow selfInfoShow;
    public FighterGroupShow enemyInfoShow;
    public BattlePrepareInfo butterflyInfo;
    public BattlePrepareInfo limitArenaInfo;
    public GameObject selfSoulResonanceObj;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;
    public GameObject enemySoulResonanceObj;
    public List<SoulResonanceIco> enemySoulResonanceIcoList;


    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Snapshot taken in OnOpenStart. Handlers, selection and Fight all use this value, not the
    /// manager's live SystemType.
    /// </summary>
    private BattleSystemType _systemType;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // These subscriptions last until OnDestroy, not just while the panel is open, which is why
        // each handler checks IsOpened.
        gameMgr.LimitArenaMgr.OnMaxWinTimesChangedEvent += OnMaxWinTimesChanged;
        gameMgr.ButterflyMgr.OnCurOpponentChangedEvent += OnCurOpponentChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent += OnSelfSoulResonanceChange;
        gameMgr.EscortMgr.EscortRobCargodEvent += OnEscortRobCargod;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The singleton can already be gone at teardown, so detaching is skipped in that case.
        if(gameMgr != null)
        {
            gameMgr.LimitArenaMgr.OnMaxWinTimesChangedEvent -= OnMaxWinTimesChanged;
            gameMgr.ButterflyMgr.OnCurOpponentChangedEvent -= OnCurOpponentChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent -= OnSelfSoulResonanceChange;
            gameMgr.EscortMgr.EscortRobCargodEvent -= OnEscortRobCargod;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Only the Butterfly attribute matters here, and only in Butterfly mode; other attribute
        // types are ignored.
        switch (type)
        {
            case PlayerAttributeType.Butterfly:
                if (_systemType == BattleSystemType.Butterfly)
                {
                    butterflyInfo.UpdateButterflyInfo();
                }
                break;
        }
    }

    private void OnMaxWinTimesChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (_systemType == BattleSystemType.LimitArena)
        {
            limitArenaInfo.UpdateLimitArenaInfo();
        }
    }

    private void OnCurOpponentChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (_systemType == BattleSystemType.Butterfly)
        {
            butterflyInfo.UpdateButterflyInfo();
        }
    }

    private void OnEscortRobCargod(EscortMgr.RobCargo result, EscortMgr.RobCargoType type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Navigation to the escort system happens only when the main scene UI exists; the fail
        // notice below is shown either way.
        var mainSceneUI = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUI != null)
        {
            var task = new TargetSystem();
            task.systemType = (int)SystemType.Escort;
            task.param1 = 0;
            task.param2 = 0;
            task.param3 = 0;

            mainSceneUI.OpenTargetSystem(task);
        }
       
       
        EscortPanel.ShowFailRobCargoNotice(result, type);
    }

    private void OnOpenStart(object param)
    {
        BattlePrepareMgr battleMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        _systemType = battleMgr.SystemType;
        // Each block is toggled by its own flag, so a block from an earlier opening in another
        // mode is hidden again.
        bool showButterfly = _systemType == BattleSystemType.Butterfly;
        butterflyInfo.gameObject.SetActive(showButterfly);
        if (showButterfly)
        {
            butterflyInfo.UpdateButterflyInfo();
        }
        bool showLimitArena = _systemType == BattleSystemType.LimitArena;
        limitArenaInfo.gameObject.SetActive(showLimitArena);
        if (showLimitArena)
        {
            limitArenaInfo.UpdateLimitArenaInfo();
        }
        selfInfoShow.SetFighterGroup(battleMgr.SelfGroup);
        enemyInfoShow.SetFighterGroup(battleMgr.EnemyGroup);
        UpdateSelfSouLResonanceInfo(battleMgr.SelfGroup);
        UpdateEnemySoulResonanceInfo(battleMgr.EnemyGroup);
    }

    private void OnCharacterSelected(int charId, SelectState state)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Limit means the selection was refused, so nothing changes. Any state other than Select
        // is treated as a removal.
        if (state == SelectState.Limit)
        {
            return;
        }
        BattlePrepareMgr battleMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        if (state == SelectState.Select)
        {
            battleMgr.AddSelfFighter(charId);
        }
        else
        {
            battleMgr.RemoveSelfFighter(charId);
        }
        // Redraws the self group after every change so the panel tracks the selector live.
        selfInfoShow.SetFighterGroup(battleMgr.SelfGroup);
    }

    /// <summary>
    /// Works as a toggle: a second press closes the selector. Each open replaces any earlier pair of
    /// handlers with a fresh one, and OnSelectionConfirmed removes them again.
    /// </summary>
    public void OnOpenCharacterSelectPanel()
    {
        var uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
            return;
        }
        // LimitArena uses the variant that hides used-limit characters; every other mode uses the
        // default.
        SelectCharacterShowType type = SelectCharacterShowType.ShowUnlockUsedLimit;
        if (_systemType == BattleSystemType.LimitArena)
        {
            type = SelectCharacterShowType.ShowUnlockHideUsedLimit;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The default cap is three; TopArena takes its cap from the manager for the SuperCaptain
        // rarity.
        int maxSelectNum = 3;
        if (_systemType == BattleSystemType.TopArena)
        {
            maxSelectNum = gameMgr.TopArenaMgr.GetMaxCharacterCountByCharacterRarity(CharacterRarity.SuperCaptain);
        }
        SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
        BattlePrepareMgr battleMgr = gameMgr.BattlePrepareMgr;
        // The selector starts from the fighter ids BattlePrepareMgr already holds.
        selectCharacterMgr.Init(type, battleMgr.SelfFighterIds, battleMgr.SelectCharacterExtra, true, false, maxSelectNum);
        // Removing a handler that was never added is a no-op in C#, so this is harmless on the
        // first open.
        selectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        selectCharacterMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
        selectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        selectCharacterMgr.SelectionConfirmedEvent += OnSelectionConfirmed;
        uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
    }

    private void OnSelectionConfirmed(int charId)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The list was kept current by OnCharacterSelected. The same list is handed to whichever
        // mode manager matches; modes not listed here receive nothing.
        List<int> charList = gameMgr.BattlePrepareMgr.SelfFighterIds;
        if (_systemType == BattleSystemType.Arena)
        {
            gameMgr.ArenaMgr.FightingCharacterList = charList;
        }
        else if (_systemType == BattleSystemType.Butterfly)
        {
            gameMgr.ButterflyMgr.FightingCharacterList = charList;
        }
        else if (_systemType == BattleSystemType.LimitArena)
        {
            gameMgr.LimitArenaMgr.FightingCharacterList = charList;
        }
        else if (_systemType == BattleSystemType.TopArena)
        {
            gameMgr.TopArenaMgr.SelfCharacterList = charList;
        }
        else if (_systemType == BattleSystemType.Escort)
        {
            gameMgr.EscortMgr.FightingCharacterList = charList;
        }
        else if (_systemType == BattleSystemType.Warriors)
        {
            gameMgr.WarriorsMgr.SelfCharacterList = charList;
        }
        SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
        // Detaching here stops later uses of the shared selector from driving this panel.
        selectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        selectCharacterMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
    }

    public void OnFight()
    {
        HotSpringMgr hotspringMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        // The prompt appears only while the hot spring is open and the player has no spring buff.
        // Yes goes to the hot spring without fighting; no fights anyway.
        if (hotspringMgr.IsHotSpringOpen && !hotspringMgr.HasSpringBuff)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4024), GotoSpringCallBack, LanUtil.GetLanStr(4026), LanUtil.GetLanStr(4025), false);
        }
        else
        {
            Fight();
        }
    }

    void GotoSpringCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            var mainSceneUI = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainSceneUI != null)
            {
                var task = new TargetSystem();
                task.systemType = (int)SystemType.HotSpring;

                mainSceneUI.OpenTargetSystem(task);
            }
        }
        else
        {
            Fight();
        }
    }

    private void Fight()
    {
        // Butterfly first passes through the protection-time check; any mode not listed does
        // nothing.
        if (_systemType == BattleSystemType.Arena)
        {
            ArenaFight();
        }
        else if (_systemType == BattleSystemType.Butterfly)
        {
            CheckButterflyProtectTime();
        }
        else if (_systemType == BattleSystemType.LimitArena)
        {
            LimitArenaFight();
        }
        else if (_systemType == BattleSystemType.TopArena)
        {
            TopArenaFight();
        }
        else if (_systemType == BattleSystemType.Escort)
        {
            EscortFight();
        }
        else if (_systemType == BattleSystemType.Warriors)
        {
            WarriorsFight();
        }
    }

    private void WarriorsFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        // Each known failure result maps to a tip; any other result shows nothing here.
        WarriorsMgr.StartBattleResult result = gameMgr.WarriorsMgr.StartBattle();
        if (result == WarriorsMgr.StartBattleResult.InvalidFighterCount)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2529));
        }
        else if (result == WarriorsMgr.StartBattleResult.AlreadyFighted)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(104512));
        }
        else if (result == WarriorsMgr.StartBattleResult.InvalidFightCharacter)
        {
            // This result shows a fixed string instead of a LanUtil lookup.
            alertMgr.OpenSimpleTips("当前选择角色不符合无双对决匹配规则");
        }
    }

    private void EscortFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortMgr.EscortBattleResult result = gameMgr.EscortMgr.StartBattle();
        if (result == EscortMgr.EscortBattleResult.InvalidFightList)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2529));
        }
        else if (result == EscortMgr.EscortBattleResult.InvalidOpponent)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101539));
        }
    }

    private void TopArenaFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        TopArenaMgr.StartTopArenaResult result = gameMgr.TopArenaMgr.StartBattle();
        if (result == TopArenaMgr.StartTopArenaResult.InvalidFighterCount)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2529));
        }
        else if (result == TopArenaMgr.StartTopArenaResult.AlreadyFighted)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(104512));
        }
        else if (result == TopArenaMgr.StartTopArenaResult.InvalidFightCharacter)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(104523));
        }
    }

    private void ArenaFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        ArenaMgr.ArenaFailType result = gameMgr.ArenaMgr.StartBattle();
        if (result == ArenaMgr.ArenaFailType.InvalidFightList)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2529));
        }
    }

    private void ButterFlyFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        ButterflyMgr.ButterflyFailType result = gameMgr.ButterflyMgr.StartBattle();
        if (result == ButterflyMgr.ButterflyFailType.InvalidFightList)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3227));
        }
    }
    private void CheckButterflyProtectTime()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        float ProtectTime = gameMgr.ButterflyMgr.ProtectCD;
        // A positive protection cooldown needs confirmation. The callback fights only on yes,
        // while zero or less fights at once.
        if (ProtectTime > 0)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3236), OnButterflyProtectTimeCallBack,
                LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), false);
        }
        else
        {
            ButterFlyFight();
        }
    }
    private void OnButterflyProtectTimeCallBack(bool yesOrNo)
    {
        if(!yesOrNo)
        {
            return;
        }
        ButterFlyFight();
    }

    private void LimitArenaFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        LimitArenaMgr.StartLimitArenaResult result = gameMgr.LimitArenaMgr.StartBattle();
        if (result == LimitArenaMgr.StartLimitArenaResult.InvalidFightList)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(6714));
        }
    }

    public void ShowCharacterSoulSkillPanel()
    {
        var uiMgr = Singleton<UIManager>.Instance;
        // Opens the skill panel with false and Camp.Enemy as its arguments.
        uiMgr.OpenPanel(PanelType.CharacterSupportSkillPanel, false, Camp.Enemy);
    }

    private void OnSelfSoulResonanceChange()
    {
        // Refreshes only the self icons, without re-checking mode support or whether the system is
        // open.
        if (_openClosePanel.IsOpened)
        {
            BattlePrepareMgr battleMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
            FighterGroup selfGroup = battleMgr.SelfGroup;
            UpdateSoulResonanceList(selfSoulResonanceIcoList, selfGroup.SoulResonaceList);
        }
    }

    private void UpdateSelfSouLResonanceInfo(FighterGroup selfGroup)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The self row needs both mode support and the system being open; the enemy row below
        // needs only mode support.
        if (SoulResonanceMgr.IsSupport(gameMgr.BattlePrepareMgr.SystemType) && gameMgr.SoulResonanceMgr.IsSystemOpen)
        {
            selfSoulResonanceObj.gameObject.SetActive(true);
            UpdateSoulResonanceList(selfSoulResonanceIcoList, selfGroup.SoulResonaceList);
        }
        else
        {
            selfSoulResonanceObj.gameObject.SetActive(false);
        }
    }

    private void UpdateEnemySoulResonanceInfo(FighterGroup enemyGroup)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (SoulResonanceMgr.IsSupport(gameMgr.BattlePrepareMgr.SystemType) )
        {
            enemySoulResonanceObj.gameObject.SetActive(true);
            UpdateSoulResonanceList(enemySoulResonanceIcoList, enemyGroup.SoulResonaceList);
        }
        else
        {
            enemySoulResonanceObj.gameObject.SetActive(false);
        }
    }

    private void UpdateSoulResonanceList(List<SoulResonanceIco> soulResonanceIcoList, List<SoulResonance> datalist)
    {
        // The number of icons is fixed. With 3 icons and 2 entries, icons 0–1 are filled and icon
        // 2 is reset; entries beyond the icon count are ignored.
        for (int i = 0; i < soulResonanceIcoList.Count; i++)
        {
            if (i < datalist.Count)
            {
                soulResonanceIcoList[i].UpdateSoulResonance(datalist[i]);
            }
            else
            {
                soulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }

    public void OnOpenSoulResonanceComparePanel()
    {
        var uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.SoulResonanceComparePanel);
    }
}
