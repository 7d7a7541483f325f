/*
 * Main screen of the mode. It shows the player's name, score, rank, group, remaining fight count,
 * the rules block and end-of-stage markers for the current stage, plus a settlement countdown. Its
 * buttons open the leaderboard or start an opponent search. All data is pulled from WarriorsMgr:
 * Init rebuilds the display on open, on info changes while open, and when a time-slot change
 * begins. SetPlayerRanking reruns on rank changes, and the countdown refreshes on settlement-time
 * updates while open. The manager's GameOver state decides whether the fight button or an end
 * marker is shown.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 /////////////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsSearchOpponentPanel : MonoBehaviour
{
    #region Public properties
    public UIButton btnRank;                // 排行榜

    public UIButton btnOpponent;            // 开始战斗

    public UILabel labelSettlementTime;     // 结算倒计时

    public UILabel labelPlayerName;         // 玩家名字

    public UILabel labelPlayerRanking;      // 玩家排名

    public UILabel labelScore;              // 玩家积分

    public UILabel labelGroup;              // 分组

    public UILabel labelFightTimes;         // 次数

    public GameObject preseasonGamesRules;  // 预赛规则

    public GameObject playOffRules;         // 决赛规则

    public GameObject preseasonGameOver;    // 预赛未能晋级

    public GameObject playOffGameOver;      // 无法挑战

    public GameObject cannotGameOver;       // 设置保留队伍

    public UISprite labelPreseasonGames;    // 预赛完

    public UISprite labelPlayOff;           // 决赛完

    public float delayShowOpponent = 1f;    // 延时显示对手

    #endregion

    #region Private properties
    private OpenClosePanel _openClosePanel;
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (btnRank == null || btnOpponent == null || labelSettlementTime == null || labelPlayerName == null
            || labelScore == null || labelPlayerRanking == null || labelPlayOff == null || labelPreseasonGames == null
            || labelGroup == null || labelFightTimes == null || preseasonGamesRules == null || playOffRules == null
            || preseasonGameOver == null || playOffGameOver == null || cannotGameOver == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsSearchOpponentPanel component not bind");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnRank.onClick, OnOpenRankPanel);
        EventDelegate.Add(btnOpponent.onClick, OnSearchOpponent);

        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        // These four manager subscriptions are all removed in OnDestroy.
        mgr.InfoChangedEvent += OnWarriorsInfoChanged;
        mgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
        mgr.SelfRankingChangedEvent += SetPlayerRanking;
        // Init is subscribed directly, so it also runs on a time-slot change while the panel is
        // closed.
        mgr.TimeSlotChangeBeginEvent += Init;
    }
    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            WarriorsMgr mgr = gameManager.WarriorsMgr;
            mgr.InfoChangedEvent -= OnWarriorsInfoChanged;
            mgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
            mgr.SelfRankingChangedEvent -= SetPlayerRanking;
            mgr.TimeSlotChangeBeginEvent -= Init;
        }
    }
    #endregion

    #region Private methods
    private void OnPanelOpenStart(object param)
    {
        // Init fills everything except the countdown, which has its own update path for
        // settlement-time events.
        Init();
        UpdateSettlementTime();
    }
    private void OnWarriorsInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;
        Init();
    }
    private void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        labelPlayerName.text = gameManager.MainPlayer.PlayerInfo.PlayerName;
        WarriorsMgr warriorsMgr = gameManager.WarriorsMgr;
        labelScore.text = warriorsMgr.CurScore.ToString();
        SetPlayerRanking();
        string battleGroup = warriorsMgr.BattleGroup;
        if (string.IsNullOrEmpty(battleGroup))
        {
            labelGroup.text = LanUtil.GetLanStr(101264);
        }
        else
        {
            labelGroup.text = string.Format(LanUtil.GetLanStr(101262), battleGroup);
        }
        bool isPreseasonGames = warriorsMgr.IsInPreseasonGames;
        preseasonGamesRules.SetActive(isPreseasonGames);
        playOffRules.SetActive(!isPreseasonGames);
        // Remaining fights are PostFightTime minus DailyCount, floored at 0; for example, 5 and 2
        // give 3, and 5 and 7 give 0.
        int surplusCount = warriorsMgr.PostFightTime > warriorsMgr.DailyCount ? warriorsMgr.PostFightTime - warriorsMgr.DailyCount : 0;
        labelFightTimes.text = string.Format(LanUtil.GetLanStr(4684), surplusCount, warriorsMgr.PostFightTime);
        // One color while fights remain, and the other once the count is 0.
        labelFightTimes.color = surplusCount > 0 ? Global.UNLOCKED_COLOR :Global.LOCKED_COLOR;

        // One of the two stage-end sprites shows, matching the rules block chosen above.
        labelPreseasonGames.gameObject.SetActive(warriorsMgr.IsInPreseasonGames);
        labelPlayOff.gameObject.SetActive(!warriorsMgr.IsInPreseasonGames);
    }

    private void SetPlayerRanking()
    {
        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        // A SelfRanking of 0 is treated as unranked and shows the placeholder text.
        if (warriorsMgr.SelfRanking != 0)
        {
            labelPlayerRanking.text = warriorsMgr.SelfRanking.ToString();
        }
        else
        {
            labelPlayerRanking.text = LanUtil.GetLanStr(101264);
        }
        WarriorsMgr.TimeSlot currentSeason = warriorsMgr.CurrentSeason;
        // The fight count shows only in the PlayOff slot for ranks 1 through 31: rank 31 shows it,
        // while rank 32 or 0 hides it.
        labelFightTimes.gameObject.SetActive(currentSeason == WarriorsMgr.TimeSlot.PlayOff
            && (warriorsMgr.SelfRanking < 32 && warriorsMgr.SelfRanking > 0));
        WarriorsMgr.GameOverState state = warriorsMgr.GameOver();
        // The fight button shows only while Playing, and each of the other three states shows its
        // own marker.
        btnOpponent.gameObject.SetActive(state == WarriorsMgr.GameOverState.Playing);
        preseasonGameOver.SetActive(state == WarriorsMgr.GameOverState.PreseasonGamesOver);
        playOffGameOver.SetActive(state == WarriorsMgr.GameOverState.PlayOffOver);
        cannotGameOver.SetActive(state == WarriorsMgr.GameOverState.Unqualified);
    }

    private void OnOpenRankPanel()
    {
        // Fresh ranking data is requested before the leaderboard opens, since that panel reads the
        // manager's ranking list on open.
        Singleton<GameManager>.Instance.WarriorsMgr.OnReqRankInfo();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.WarriorsRankPanel);
    }
    private void OnSearchOpponent()
    {
        WarriorsMgr.RequestOpponentResult result = Singleton<GameManager>.Instance.WarriorsMgr.RequestOpponent();
        // Only these two results give feedback here; any other result shows nothing from this
        // panel.
        if (result == WarriorsMgr.RequestOpponentResult.CharacterNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104503));
        }
        if (result == WarriorsMgr.RequestOpponentResult.PlayOffDayilyTimesOver)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4621));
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
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        float time = mgr.SettlementLeftTime;
        string timeStr = mgr.TimeString();
        bool isShow = true;
        // In the preseason slot the countdown shows only once the time left is within
        // NormalCountDown hours. With 2 hours, for example, 9000 s hides it and 7000 s shows it;
        // other slots always show it.
        if (mgr.CurrentSeason == WarriorsMgr.TimeSlot.PreseasonGames)
        {
            isShow = time - (WarriorsMgr.GetWarriorsSetting().NormalCountDown * 3600) <= 0f;
        }
        labelSettlementTime.gameObject.SetActive(isShow);
        // TimeString supplies the format string, and when it is empty the label text is left
        // unchanged.
        if (!string.IsNullOrEmpty(timeStr))
        {
            labelSettlementTime.text = string.Format(timeStr, StringBuilderExtension.TimeToString2(time));
        }
    }
    #endregion
}
