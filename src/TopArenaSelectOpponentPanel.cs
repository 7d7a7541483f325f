/*
 * Opponent selection screen for the arena. It shows the player's header, an opponent header built
 * from the opponent's SuperCaptain team, the win and lose counts, the settlement countdown, the
 * largest score gain and loss, and one TopArenaOpponent widget per opponent team. Picking a team
 * not yet fought selects it in TopArenaMgr, remembers its rarity, resets the battle preparation
 * with the manager's lists and opens the multiple battle panel. Giving up takes a confirm dialog,
 * then RequestGiveUp, then the manager's GiveUpEvent, which refreshes the screen and opens
 * giveUpPanel; when that panel finishes closing, the arena's target system screen opens.
 */
using UnityEngine;
using System.Collections.Generic;

//选择对手
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaSelectOpponentPanel : MonoBehaviour
{
    //我的信息
    public TopArenaInfoController self;
    
    //对手信息
    public TopArenaInfoController opponent;
    public UILabel labelSelfFightScore;//自己战绩
    public UILabel labelOpponentFightScore;//对方战绩
    
    public UILabel labelSettlementTime;//结算时间

    public UILabel labelMaxWinScore;
    public UILabel labelMaxLoseScore;

    public UIButton btnGiveUp;//放弃
    public OpenClosePanel giveUpPanel;

    //对手队列
    public List<TopArenaOpponent> oppents;

    /// <summary>
    /// Reset to None on each open and set only after SelectOpponentTeam succeeds; it is sent to the
    /// manager again when opponent info arrives that was not a request for a new opponent.
    /// </summary>
    private CharacterRarity _curOpponentTeam;
    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if(self == null ||
            oppents == null ||
            labelSelfFightScore == null ||
            labelOpponentFightScore == null ||
            labelSettlementTime == null ||
            btnGiveUp == null ||
            giveUpPanel == null ||
            labelMaxWinScore == null ||
            labelMaxLoseScore == null)
        {
            if (Global.DEBUG)
                Debug.LogError("TopArenaSelectOpponentPanel component not bind!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // Closing giveUpPanel is what triggers the move to the target system screen in
        // OnGiveUpPanelCloseFinished.
        giveUpPanel.OnCloseFinishedEvent += OnGiveUpPanelCloseFinished;

        EventDelegate.Add(btnGiveUp.onClick, GiveUp);

        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        topArenaMgr.TopArenaInfoChangedEvent += OnTopArenaInfoChanged;
        topArenaMgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
        topArenaMgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        topArenaMgr.GiveUpEvent += OnGiveUp;
        // Iterates oppents right after the null check, so the list must be assigned for Awake to
        // finish.
        InitOppentList();
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (giveUpPanel != null)
        {
            giveUpPanel.OnCloseFinishedEvent -= OnGiveUpPanelCloseFinished;
        }

        UnInitOpponentList();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            gameMgr.TopArenaMgr.TopArenaInfoChangedEvent -= OnTopArenaInfoChanged;
            gameMgr.TopArenaMgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
            gameMgr.TopArenaMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            gameMgr.TopArenaMgr.GiveUpEvent -= OnGiveUp;
        }
    }

    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateOpponentInfo();

        // For info that did not come from an opponent request, the team chosen before is selected
        // again; if none was chosen since the panel opened, None is passed.
        if(!isRequestOpponent)
            Singleton<GameManager>.Instance.TopArenaMgr.SelectOpponentTeam(_curOpponentTeam);
    }

    private void InitOppentList()
    {
        for (int i =  0; i < oppents.Count; i ++)
        {
            oppents[i].SelectEvent += OnSelectOpponent;
        }
    }

    private void UnInitOpponentList()
    {
        for (int i = 0; i < oppents.Count; i ++)
        {
            oppents[i].SelectEvent -= OnSelectOpponent;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Clears the earlier choice so a new opening starts with no team selected.
        _curOpponentTeam = CharacterRarity.None;

        InitTopArenaBaseInfo();
        UpdateOpponentInfo();
        UpdateSettlementTime();
        // The max gain and loss labels are set only on open, not on the info change events.
        InitMaxChangeScore();
    }

    private void OnTopArenaInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        InitTopArenaBaseInfo();
    }

    private void InitTopArenaBaseInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;

        string name = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        string serverName = Singleton<LoginManager>.Instance.CurServer.name;
        // The portrait uses the mission's fighting character id, and GetCharacterById must find it
        // because its Stage and GrowthLevel are read below.
        int charId = gameMgr.Mission.FightingCharacter;
        Character info = gameMgr.MainPlayer.GetCharacterById(charId);
        int level = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        string desc = TopArenaRecordDetailPanel.GetGrandingDescription(topArenaMgr.Granding, LanUtil.GetLanStr(104508));

        string scoreTemp = string.Format(LanUtil.GetLanStr(104507), topArenaMgr.CurScore);
        self.UpdateTopArenaInfo(name, level, serverName, charId, info.Stage, info.GrowthLevel, desc, scoreTemp);
    }

    private void UpdateOpponentInfo()
    {
        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        TopArenaFightersInfo opponentInfo = topArenaMgr.OpponentInfo;
        List<TopArenaOpponentCharacterInfo> items = opponentInfo.GetOpponentCharacterInfos();
        // If the opponent has no SuperCaptain team, the opponent header keeps its earlier
        // contents.
        TopArenaOpponentCharacterInfo highestLevel = TopArenaMgr.GetOpponentTeam(items, CharacterRarity.SuperCaptain);
        if (highestLevel != null)
        {
            ArenaFightCharacterInfo character = highestLevel.GetOppoCharacters()[0];
            string desc = TopArenaRecordDetailPanel.GetGrandingDescription(opponentInfo.Grade, LanUtil.GetLanStr(104508));
            string scoretemp = string.Format(LanUtil.GetLanStr(104507), opponentInfo.Score);
            opponent.UpdateTopArenaInfo(opponentInfo.PlayerName, opponentInfo.PlayerLevel, opponentInfo.ServerName, character.CharacterId,
                                character.CharacterStageLevel, character.GrowthLevel, desc, scoretemp);
        }

        // The win and lose counts come from the manager's current battle times.
        TopArenaMgr.BattleTimes battleTimes = topArenaMgr.GetCurBattleTimes();
        labelSelfFightScore.text = battleTimes.win.ToString();
        labelOpponentFightScore.text = battleTimes.lose.ToString();

        OnRefreshOpponentTeamInfos();
    }

    private void InitMaxChangeScore()
    {
        TopArenaMgr.BattleScore score = Singleton<GameManager>.Instance.TopArenaMgr.GetMaxChangeScore();
        labelMaxWinScore.text = string.Format(LanUtil.GetLanStr(104556), score.winScore);
        // loseScore is negated before formatting, so a value of -20 is shown as 20.
        labelMaxLoseScore.text = string.Format(LanUtil.GetLanStr(104557), -score.loseScore);
    }

    private void OnRefreshOpponentTeamInfos()
    {
        List<TopArenaOpponentCharacterInfo> teamItems = Singleton<GameManager>.Instance.TopArenaMgr.OpponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < oppents.Count; i ++)
        {
            TopArenaOpponent oppo = oppents[i];
            // Widgets past the opponent's team count are hidden, and teams past the widget count
            // are not shown.
            if(i < teamItems.Count)
            {
                oppo.gameObject.SetActive(true);
                oppo.SetOpponentData(teamItems[i]);
            }
            else
            {
                oppo.gameObject.SetActive(false);
            }
        }
    }

    private void OnSelectOpponent(CharacterRarity rarity)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
        // A team already fought shows tip 104512, and nothing is selected.
        if (topArenaMgr.HasFightWithOpponentTeam(rarity))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104512), null);
            return;
        }

        // The choice is remembered and the battle panel opened only when the manager accepts the
        // selection.
        if (topArenaMgr.SelectOpponentTeam(rarity))
        {
            _curOpponentTeam = rarity;
            gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.TopArena, topArenaMgr.SelfCharacterList, topArenaMgr.OpponetFightGroup,
                                                       topArenaMgr.TopArenaExtraList);
            // This panel's OpenClosePanel is passed as the last argument when the battle panel
            // opens.
            Singleton<UIManager>.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);
        }
    }

    private void OnSettlementTimeUpdate()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateSettlementTime();
    }

    private void UpdateSettlementTime()
    {
        float leftTime = Singleton<GameManager>.Instance.TopArenaMgr.SettlementLeftTime;
        // The time is shown as plain TimeToString2 text here, with no template as in the search
        // panel.
        labelSettlementTime.text = leftTime.TimeToString2();
    }

    private void GiveUp()
    {
        int undecidedTimes = Singleton<GameManager>.Instance.TopArenaMgr.GetCurBattleTimes().undecided;
        // The undecided count fills both format arguments of template 104555.
        string alertInfo = string.Format(LanUtil.GetLanStr(104555), undecidedTimes, undecidedTimes);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(alertInfo, OnGiveUpCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
    }

    private void OnGiveUpCallBack(bool yesOrNo)
    {
        // A No answer closes the dialog without sending a request.
        if (!yesOrNo)
            return;
 
        Singleton<GameManager>.Instance.TopArenaMgr.RequestGiveUp();
    }

    private void OnGiveUp()
    {
        // The manager's give up response is acted on only while this panel is open.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateOpponentInfo();
        giveUpPanel.OpenPanel();
    }

    private void OnGiveUpPanelCloseFinished()
    {
        // Navigation happens only if this panel is still open and a MainSceneUIManager instance
        // exists; otherwise nothing opens.
        if (!_openClosePanel.IsOpened)
            return;

        MainSceneUIManager sceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneUIMgr != null)
        {
            TargetSystem target = new TargetSystem();
            target.systemType = (int)SystemType.TopArena;
            sceneUIMgr.OpenTargetSystemEx(target);
        }
    }
}
