/*
 * Drives the trial lobby panel, which shows whether the trial is open, the remaining challenge
 * count, the next time and a pooled ranking list, and routes the start, shop and home buttons.
 * Awake wires the panel's open event, the TrialMgr change events, the buttons and the wrap-content
 * callbacks, and OnDestroy removes the same handlers. Every refresh handler returns early while
 * the panel is closed, so opening the panel requests ranks and then redraws from TrialMgr's cached
 * state. Ranking rows are pooled TrialRankItem components picked by wrap slot and filled from
 * RankingInfo by real index.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrialPanel : MonoBehaviour
{
    public UILabel timeLabel;
    public UILabel fightTimesLabel;
    public UILabel noRankDataLabel;
    public UILabel JoinGameLabel;
    public UILabel nowEndTimeLabel;
    public UIButton startGameBtn;
    public UIButton trialShopBtn;
    public UIButton homeBtn;
    public UIScrollView  scrollView;
    public UIWrapContent wrapRank;
    public GameObject informPlayer;
    /// <summary>
    /// Sprite names for the top ranks, read by each TrialRankItem; entry 0 belongs to rank 1, and
    /// the count sets how many ranks get a tag.
    /// </summary>
    public List<string> topSpecialTagSprString;
    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Row components kept in the same order as the wrap content's item transforms, so a wrapIndex
    /// from the wrap content selects the matching row.
    /// </summary>
    List<TrialRankItem> _rankList = new List<TrialRankItem>();
    void Awake()
    {
        // Only logs in debug builds and then carries on, so an unbound field still fails at its
        // first use below.
        if (timeLabel == null || fightTimesLabel == null || noRankDataLabel == null || startGameBtn == null || informPlayer == null || trialShopBtn == null
            || homeBtn == null || wrapRank == null || scrollView == null || JoinGameLabel == null || nowEndTimeLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TrialPanel component not bind!");
            }
        }
        // OnOpenStartEvent triggers the first draw; the other refresh handlers ignore events while
        // the panel is closed.
        _openClosePanel = this.GetComponent<OpenClosePanel> ();
        _openClosePanel.OnOpenStartEvent += OnOpenPanelStart;
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        trialMgr.InfoChangedEvent += SetTrialInfo;
        trialMgr.RankingChangedEvent += SetRankList;
        trialMgr.OnRecieveBuyResultEvent += RecieveBuyResult;
        trialMgr.EnterMapFaildEvent += RecieveEnterMapFail;
        trialMgr.PlayerInfoChangedEvent += SetLeftChallengeTimes;

        EventDelegate.Add(this.homeBtn.onClick, OnOpenMainPanel);
        EventDelegate.Add(this.trialShopBtn.onClick, OnOpenShopPanel);
        EventDelegate.Add(this.startGameBtn.onClick, OnStartBtnClick);
        wrapRank.onInitializeItem += OnUpdateItem;
        wrapRank.OnInitItemList += OnInitItemList;
        wrapRank.OnAddItemEvent += OnAddItem;

    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
        
        if (wrapRank != null)
        {
            wrapRank.onInitializeItem -= OnUpdateItem;
            wrapRank.OnInitItemList -= OnInitItemList;
            wrapRank.OnAddItemEvent -= OnAddItem;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.TrialMgr.InfoChangedEvent -= SetTrialInfo;
            gm.TrialMgr.RankingChangedEvent -= SetRankList;
            gm.TrialMgr.OnRecieveBuyResultEvent -= RecieveBuyResult;
            gm.TrialMgr.EnterMapFaildEvent -= RecieveEnterMapFail;
            gm.TrialMgr.PlayerInfoChangedEvent -= SetLeftChallengeTimes; 
        } 
    }

    void OnOpenPanelStart(object param)
    {
        // The ranks are requested, but the redraw below uses whatever RankingInfo already holds;
        // the list redraws again if RankingChangedEvent fires later.
        Singleton<GameManager>.Instance.TrialMgr.ReqRankInfoList();
        SetTrialInfo();
        SetRankList();
        scrollView.ResetPosition();
    }

    void SetTrialInfo()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        TrialMgr.TrialBaseInfo info = trialMgr.TrialBase;
        // IsOpen gates both buttons and the challenge counter; when it is false, the join label
        // switches text and the end time is hidden.
        bool active = info.IsOpen;
        startGameBtn.isEnabled = active;
        trialShopBtn.isEnabled = active;
        fightTimesLabel.gameObject.SetActive(active);
        if (active)
        {
            JoinGameLabel.text = LanUtil.GetLanStr(101486);
            nowEndTimeLabel.gameObject.SetActive(true);
            nowEndTimeLabel.text = info.NowEndTime;
            SetLeftChallengeTimes();
        }
        else
        {
            JoinGameLabel.text = LanUtil.GetLanStr(101488);
            nowEndTimeLabel.gameObject.SetActive(false);
        }
        // An empty or null NextTime hides the time label and shows informPlayer instead.
        if (!string.IsNullOrEmpty(info.NextTime))
        {
            timeLabel.gameObject.SetActive(true);
            timeLabel.text = info.NextTime;
            informPlayer.SetActive(false);
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
            informPlayer.SetActive(true);
        }
    }

    void SetLeftChallengeTimes()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        fightTimesLabel.text = string.Format(LanUtil.GetLanStr(101487), Singleton<GameManager>.Instance.TrialMgr.LeftChallengeTimes);
    }

    void SetRankList()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        List<TrialRankBean> rankList = Singleton<GameManager>.Instance.TrialMgr.RankingInfo;
        noRankDataLabel.gameObject.SetActive(rankList.Count == 0);

        // With an unchanged count, the existing rows are refreshed in place; otherwise MaxIndex
        // takes the new last index, e.g. 10 entries give 9 and an empty list gives -1.
        if (wrapRank.MaxIndex == rankList.Count-1)
        {
            wrapRank.ForceUpdateItemList();
        }
        else
        {
            wrapRank.MaxIndex = rankList.Count-1;
        }

    }

    /// <summary>
    /// realIndex is the position in RankingInfo and wrapIndex the pooled row; the rank shown is
    /// 1-based, so realIndex 0 is displayed as rank 1.
    /// </summary>
    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }
        List<TrialRankBean> rankList = Singleton<GameManager>.Instance.TrialMgr.RankingInfo;
        TrialRankBean trialRankInfo = rankList[realIndex];
        _rankList[wrapIndex].SetInfo(trialRankInfo, realIndex + 1);

    }

    /// <summary>
    /// Rebuilds the row cache from the wrap content's full item list so that wrapIndex lookups in
    /// OnUpdateItem stay aligned.
    /// </summary>
    void OnInitItemList()
    {
        _rankList.Clear();
        List<Transform> ItemList = wrapRank.ItemList;
        for(int i = 0; i<ItemList.Count; i++)
        {
            Transform go = ItemList[i];
            TrialRankItem trialItem = go.GetComponent<TrialRankItem>();
            _rankList.Add(trialItem);
        }
    }

    void OnAddItem(Transform item)
    {
        TrialRankItem rankItem = item.GetComponent<TrialRankItem>();
        _rankList.Add(rankItem);
    }

    /// <summary>
    /// Invalid time and exchange time-out show tips, no remaining tries offers a paid extra try,
    /// and any other result starts the battle.
    /// </summary>
    void OnStartBtnClick()
    {
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        TrialMgr.TrialBattleResult result = trialMgr.CanEnterGame();
        if(result == TrialMgr.TrialBattleResult.InvalidTime)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101489));
            
        }
        else if(result == TrialMgr.TrialBattleResult.ExchangeTimeOut)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101490));
        }
        else if(result == TrialMgr.TrialBattleResult.NoTimes)
        {
            // The price is taken from the buy-time list at the number of tries already bought, so
            // the first purchase uses entry 0 and the second uses entry 1.
            int moneyCost = trialMgr.TrialBase.GetBuyTimeList()[trialMgr.BoughtTimes];
            string alertContent = string.Format(LanUtil.GetLanStr(101491), moneyCost);
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(alertContent, OnBuyTimes);

        }
        else
        {
            TrialMgr.TrialBattleResult battleresult =  trialMgr.StartBattle();
        }
    }

    /// <summary>
    /// Receives the answer from the yes/no panel, and a no does nothing. Only time-out and
    /// insufficient money show a tip here.
    /// </summary>
    void OnBuyTimes(bool yesOrNo)
    {
        if(yesOrNo)
        {
            TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
            TrialMgr.TrialExchangeResult result = trialMgr.ReqBuyTrialTimes();
            if (result == TrialMgr.TrialExchangeResult.ExchangeTimeOut)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101490));
            }
            else if (result == TrialMgr.TrialExchangeResult.MoneyNotEnough)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101493));
            }
        }
    }

    void RecieveBuyResult(bool result)
    {
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        // The count shown is the buy-time list length minus BoughtTimes; e.g. a 5-entry list after
        // 2 purchases shows 3.
        int timesAdded = trialMgr.TrialBase.GetBuyTimeList().Count - trialMgr.BoughtTimes;
        string str = string.Format(LanUtil.GetLanStr(101494), timesAdded);
        Singleton<AlertMgr>.Instance.OpenSimpleTips(str);
    }

    void RecieveEnterMapFail()
    {
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101495));
    }

    void OnOpenMainPanel()
    {

        // The home button closes this panel through the scene UI manager and does nothing if that
        // manager is absent.
        MainSceneUIManager msuiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (msuiMgr != null)
        {
            msuiMgr.ClosePanel(PanelType.TrialPanel);
        }

    }

    void OnOpenShopPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TrialShopPanel, false);
    }
}
