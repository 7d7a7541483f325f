/*
 * Shows the player's own arena card beside the current opponent's, fills one slot per opponent
 * team, and lets the player pick a team to fight, give up the remaining battles, or watch the
 * settlement countdown. Awake subscribes to the OpenClosePanel and WarriorsMgr events, and
 * OnDestroy removes the same subscriptions. Opening the panel resets the chosen team and refreshes
 * every block. While the panel is closed, manager events are ignored. Giving up runs through a
 * confirmation dialog, a manager request, the GiveUpEvent, the giveUpPanel and finally a jump to
 * the Warriors target system.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Awake calls GetComponent&lt;OpenClosePanel&gt; without a fallback, so this attribute keeps that
/// component present.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsSelectOpponentPanel : MonoBehaviour
{
    public WarriorsInfoController self;
    public WarriorsInfoController opponent;

    public UILabel labelSelfFightScore;
    public UILabel labelOpponentFightScore;

    public UILabel labelSettlementTime;
    public UILabel labelMaxWinScore;     //最大胜利积分
    public UILabel labelMaxLoseScore;    //最大失败积分
    public UIButton btnGiveUp;

    public OpenClosePanel giveUpPanel;

    /// <summary>
    /// Opponent team slots; slot i shows team i of the opponent list, and each slot's SelectEvent
    /// leads to OnSelectOpponent.
    /// </summary>
    public List<WarriorsOpponent> oppents;

    /// <summary>
    /// The last team picked since the panel opened; it is None until a selection succeeds, and it
    /// is reused for the automatic challenge.
    /// </summary>
    private CharacterRarity _curOpponentTeam;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if(self== null
            || oppents == null
            || labelSelfFightScore == null
            || labelOpponentFightScore == null
            || labelSettlementTime == null
            || btnGiveUp == null
            || giveUpPanel == null
            || labelMaxWinScore == null
            || labelMaxLoseScore == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("WarriorsSelectOpponentPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The open event is the only place where all four display blocks are refreshed together.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        giveUpPanel.OnCloseFinishedEvent += OnGiveUpPanelCloseFinished;

        EventDelegate.Add(btnGiveUp.onClick, GiveUp);

        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        // InfoChangedEvent and SelfRankingChangedEvent share one handler because both affect only
        // the player's own card.
        warriorsMgr.InfoChangedEvent += OnTopArenaInfoChanged;
        warriorsMgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
        warriorsMgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        warriorsMgr.GiveUpEvent += OnGiveUp;
        warriorsMgr.SelfRankingChangedEvent += OnTopArenaInfoChanged;

        InitOppentList();
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if(giveUpPanel != null)
        {
            giveUpPanel.OnCloseFinishedEvent -= OnGiveUpPanelCloseFinished;
        }

        UnInitOpponentList();

        GameManager gameMgr = GameManager.Instance;
        // Skips the manager unsubscriptions when GameManager.Instance is null during teardown.
        if(gameMgr != null)
        {
            gameMgr.WarriorsMgr.InfoChangedEvent -= OnTopArenaInfoChanged;
            gameMgr.WarriorsMgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
            gameMgr.WarriorsMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            gameMgr.WarriorsMgr.GiveUpEvent -= OnGiveUp;
            gameMgr.WarriorsMgr.SelfRankingChangedEvent -= OnTopArenaInfoChanged;
        }
    }

    #region OnEvents
    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        // Events that arrive while the panel is closed are dropped, because OnPanelOpenStart
        // rebuilds everything on the next open.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateOpponentInfo();

        //自动挑战
        if(!isRequestOpponent)
        {
            // When the info was not the answer to an opponent request, the remembered team is
            // selected again; if no team was picked since opening, this passes
            // CharacterRarity.None.
            GameManager.Instance.WarriorsMgr.SelectOpponentTeam(_curOpponentTeam);
        }
    }
    #endregion

    private void InitOppentList()
    {
        for(int i= 0;i<oppents.Count;++i)
        {
            oppents[i].SelectEvent += OnSelectOpponent;
        }
    }

    private void UnInitOpponentList()
    {
        for (int i = 0; i < oppents.Count; ++i)
        {
            oppents[i].SelectEvent -= OnSelectOpponent;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Reset before the refresh so that an automatic challenge never reuses a team from an
        // earlier opening.
        _curOpponentTeam = CharacterRarity.None;

        InitTopArenaBaseInfo();

        UpdateOpponentInfo();

        UpdateSettlementTime();

        InitMaxChangeScore();
    }

    private void OnTopArenaInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        InitTopArenaBaseInfo();
    }

    /// <summary>
    /// Builds the player's own card from the player info, the current server, the mission's
    /// fighting character (its Stage and GrowthLevel) and the manager's score and ranking.
    /// </summary>
    private void InitTopArenaBaseInfo()
    {
        GameManager gameMgr = GameManager.Instance;
        WarriorsMgr warriorsMgr = gameMgr.WarriorsMgr;

        string playerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        string serverName = LoginManager.Instance.CurServer.name;
        int figerId = gameMgr.Mission.FightingCharacter;
        Character character = gameMgr.MainPlayer.GetCharacterById(figerId);

        int playerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        string scoreStr = string.Format(LanUtil.GetLanStr(104507), warriorsMgr.CurScore);

        int selfRanking = gameMgr.WarriorsMgr.SelfRanking;
        string gradeStr = null;
        // A ranking of 0 gets a fixed text; any other ranking is formatted into text 4718, so a
        // ranking of 5 is inserted as 5.
        if (selfRanking == 0)
        {
            gradeStr = LanUtil.GetLanStr(101264);
        }
        else
        {
            gradeStr = string.Format(LanUtil.GetLanStr(4718), selfRanking);
        }

        self.UpdateTopArenaInfo(playerName, playerLevel, serverName, figerId, character.Stage, character.GrowthLevel, scoreStr, gradeStr);
    }

    //更新对手信息
    private void UpdateOpponentInfo()
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;

        TopArenaFightersInfo oppInfo = warriorsMgr.OpponentInfo;

        List<TopArenaOpponentCharacterInfo> oppTeams = oppInfo.GetOpponentCharacterInfos();
        // Only the SuperCaptain team feeds the opponent card, and its first character supplies the
        // portrait id, stage and growth. If there is no such team, the card keeps its old values,
        // but the counters and slots below are still refreshed.
        TopArenaOpponentCharacterInfo oppFightTeam = WarriorsMgr.GetOpponentTeam(oppTeams, CharacterRarity.SuperCaptain);
        if (oppFightTeam != null)
        {
            ArenaFightCharacterInfo characterInfo = oppFightTeam.GetOppoCharacters()[0];
            string scoreStr = string.Format(LanUtil.GetLanStr(104507), oppInfo.Score);

            string gradeStr = null;
            if (oppInfo.Grade == 0)
            {
                gradeStr = LanUtil.GetLanStr(101264);
            }
            else
            {
                gradeStr = string.Format(LanUtil.GetLanStr(4718), oppInfo.Grade);
            }

            opponent.UpdateTopArenaInfo(oppInfo.PlayerName, oppInfo.PlayerLevel, oppInfo.ServerName, characterInfo.CharacterId, 
                characterInfo.CharacterStageLevel, characterInfo.GrowthLevel, scoreStr, gradeStr);
        }

        //对手队伍信息
        WarriorsMgr.BattleTimes battleTimes = warriorsMgr.GetCurBattleTimes();
        // The win count goes into the self label and the lose count into the opponent label, both
        // taken from the same BattleTimes.
        labelSelfFightScore.text = battleTimes.win.ToString();
        labelOpponentFightScore.text = battleTimes.lose.ToString();

        OnRefreshOpponentTeamInfos();
    }

    private void InitMaxChangeScore()
    {
        WarriorsMgr.BattleScore battleScore = GameManager.Instance.WarriorsMgr.GetMaxChangeScore();
        labelMaxWinScore.text = string.Format(LanUtil.GetLanStr(104556), battleScore.winScore);  ;
        // loseScore is negated before formatting, so a loseScore of -15 is shown as 15.
        labelMaxLoseScore.text = string.Format(LanUtil.GetLanStr(104557), -battleScore.loseScore);  //胜利失败扣分
    }

    /// <summary>
    /// Slots beyond the number of teams are hidden; for example, 3 teams and 4 slots hide slot 3.
    /// Teams beyond the slot count are not shown.
    /// </summary>
    private void OnRefreshOpponentTeamInfos()
    {
        List<TopArenaOpponentCharacterInfo> oppTeams = GameManager.Instance.WarriorsMgr.OpponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < oppents.Count; ++i)
        {
            WarriorsOpponent trialFight = oppents[i];
            if (i < oppTeams.Count)
            {
                trialFight.gameObject.SetActive(true);
                trialFight.SetOpponentData(oppTeams[i]);
            }
            else
            {
                trialFight.gameObject.SetActive(false);
            }
        }
    }

    private void OnSelectOpponent(CharacterRarity rarity)
    {
        GameManager gameMgr = GameManager.Instance;
        WarriorsMgr warriorsMgr = gameMgr.WarriorsMgr;

        // A team already fought only produces a tip; nothing is selected and the remembered team
        // is unchanged.
        if(warriorsMgr.HasFightWithOpponentTeam(rarity))
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(104512)); 
            return;
        }
      
        bool selectOK = warriorsMgr.SelectOpponentTeam(rarity);
        // The team is remembered and the battle prepared only when the manager accepts the
        // selection. The battle panel is then opened with this panel passed along.
        if (selectOK)
        {
            _curOpponentTeam = rarity;
            GameManager.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Warriors, warriorsMgr.SelfCharacterList, warriorsMgr.OpponetFightGroup, warriorsMgr.CharacterExtraInfoList);
            UIManager.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);
        }
    }

    private void OnSettlementTimeUpdate()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateSettlementTime();
    }

    //更新结算时间
    private void UpdateSettlementTime()
    {
        var warriorMgr = GameManager.Instance.WarriorsMgr;
        float settlementLeftTime = warriorMgr.SettlementLeftTime;

        string toCountDownWarriorslaase = warriorMgr.TimeString();

        if (warriorMgr.CurrentSeason == WarriorsMgr.TimeSlot.PreseasonGames)
        {
            // NormalCountDown is multiplied by 3600, so it is compared as hours against the
            // remaining seconds. With NormalCountDown 24 the limit is 86400: 90000 seconds left
            // hides the label and 80000 shows it.
            bool isCountDown = (settlementLeftTime - WarriorsMgr.GetWarriorsSetting().NormalCountDown * 3600) <= 0;

            labelSettlementTime.gameObject.SetActive(isCountDown);
        }
        else
        {
            labelSettlementTime.gameObject.SetActive(true);
        }

        // The text is refreshed even while the label is hidden, so it is current when the label
        // becomes visible.
        labelSettlementTime.text = string.Format(toCountDownWarriorslaase, StringBuilderExtension.TimeToString2(settlementLeftTime));        
    }

    //投降
    private void GiveUp()
    {
        var warriorMgr = GameManager.Instance.WarriorsMgr;
        
        // The undecided battle count is passed twice into the confirmation text.
        int figthTiems = warriorMgr.GetCurBattleTimes().undecided;
        string giveUpStr = string.Format(LanUtil.GetLanStr(104555), figthTiems, figthTiems);

        // Only a yes answer in OnGiveUpCallBack sends the give-up request; the panel reacts later
        // through GiveUpEvent.
        AlertMgr.Instance.OpenYesOrNoPanel(giveUpStr, OnGiveUpCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110),true);
    }
    
    private void OnGiveUpCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        GameManager.Instance.WarriorsMgr.RequestGiveUp();
    }

    private void OnGiveUp()
    {
        if (!_openClosePanel.IsOpened)
            return;

        // Refreshes the counters before showing the giveUpPanel, whose close leads to
        // OnGiveUpPanelCloseFinished.
        UpdateOpponentInfo();

        giveUpPanel.OpenPanel();
    }

    private void OnGiveUpPanelCloseFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Without a MainSceneUIManager in the scene, closing the give-up panel leaves the UI where
        // it is.
        if (uiMgr != null)
        {
            var targetSystem = new TargetSystem() { systemType = (int)SystemType.Warriors };
            uiMgr.OpenTargetSystemEx(targetSystem);
        }
    }
}
