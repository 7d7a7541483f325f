/*
 * Shows the Tower/Arena victory screen: when its OpenClosePanel starts opening, it fills in the
 * player's group, the rank before and after the battle, and two reward grids. Battle and rank data
 * are read from GameManager's BattlePrepareMgr and ArenaMgr, so those managers must be up to date
 * before the panel opens. The return button switches the main scene to the Arena system and then
 * ends the battle if one is still running.
 */
using UnityEngine;
using System.Collections.Generic;

//Tower/Arena 胜利界面
public class MultipleWinPanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;
    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _selfOpenClose;
        }
    }

    public PlayerGroupShow selfPlayerGroupShow;
    public UILabel lastTimeRankLabel;
    public UILabel curRankLabel;
    public UILabel rankUpLabel;
    public RewardGridPanel fixedRewardPanel;
    public RewardGridPanel rankUpRewardPanel;
    public float rewardPanelPos;

    private BattleSystemType _systemType;

    // Use this for initialization
    void Awake()
    {
        // The OpenClosePanel must be fetched before BindEvent, which subscribes to its open-start
        // event.
        _selfOpenClose = GetComponent<OpenClosePanel>();

        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }

    void OnPanelStartOpen(object arg1)
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        // Skips the refresh when the panel reports it is not open, so no data is read or drawn for
        // a closed panel.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        BattlePrepareMgr prepareMgr = GameManager.Instance.BattlePrepareMgr;
        _systemType = prepareMgr.SystemType;
        selfPlayerGroupShow.SetPlayerGroup(prepareMgr.SelfGroup);

        SetRank();

        List<ItemInfo> arenaRewardList = GameManager.Instance.ArenaMgr.ArenaReward;

        // The rank-up reward grid is filled and shown only when ArenaMgr holds at least one rank
        // reward; otherwise it is hidden below.
        bool enableRankRewardPanel = arenaRewardList.Count > 0;
        if (enableRankRewardPanel)
        {
            rankUpRewardPanel.SetReward(arenaRewardList);
        }

        List<ItemInfo> list = GameManager.Instance.ArenaMgr.FixedReward;
        fixedRewardPanel.SetReward(list);
        Vector3 position = fixedRewardPanel.transform.localPosition;
        // With rank rewards present, the fixed grid moves left by rewardPanelPos to sit beside
        // them; without them it is centred at x = 0.
        position.x = enableRankRewardPanel ? -rewardPanelPos : 0;
        fixedRewardPanel.transform.localPosition = position;
        rankUpRewardPanel.gameObject.SetActive(enableRankRewardPanel);
    }

    void SetRank()
    {
        ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
        int lastTimeRank = arenaMgr.BattleStartRank;
        // Without a current opponent, the rank stays at the one held when the battle started.
        int curRank = arenaMgr.CurOpponentInfo != null ? arenaMgr.CurOpponentInfo.Rank : lastTimeRank;
        // A smaller number is kept as the new rank. For example, starting at 50 against an
        // opponent ranked 30 gives 30, and the rank-up label is shown. Against an opponent ranked
        // 80 the rank stays 50, and the label is hidden.
        int curWaveRank = Mathf.Min(lastTimeRank, curRank);

        if (lastTimeRank == curWaveRank)
        {
            rankUpLabel.gameObject.SetActive(false);
        }
        else
        {
            rankUpLabel.gameObject.SetActive(true);
        }

        // Localized format string looked up by id; both labels put the rank into it as argument
        // {0}.
        string rankStr = LanUtil.GetLanStr(2011);
        lastTimeRankLabel.text = string.Format(rankStr, lastTimeRank);
        curRankLabel.text = string.Format(rankStr, curWaveRank);
    }

    void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
    }

    void UnBindEvent()
    {
        // Awake may not have run or found the component, so the handler is removed only when the
        // reference exists.
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    #region Functions

    public void OnReturnClick()
    {
        // The main scene is pointed at the Arena system before the battle ends, so leaving the
        // battle returns there.
        MainSceneUIManager.SetCurSystem(SystemType.Arena, 0, 0);
        FinishBattle(true);
    }

    void FinishBattle(bool isEnd)
    {
        BattleMgr battleMgr = GameManager.Instance.Battle;
        // EndBattle is called only while a battle is in progress, so clicking the button twice
        // does not end it again.
        if (battleMgr.IsInBattle)
        {
            battleMgr.EndBattle(isEnd);
        }
    }
    #endregion
}
