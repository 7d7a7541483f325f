/*
 * Ranking sub panel. Init stores the groups, draws the first CampVo of them from CampMgr, then
 * asks CampMgr for rank data by the camp's rank type. UpdateInfo fills the labels and sizes the
 * wrap list, capped by global config. It shows the open or closed root by comparing the current
 * time with OverTime. CampPanel also calls UpdateInfo when this camp changes. Rows bind lazily in
 * OnUpdateItem, which reads the rank list from CampMgr again. The reward button opens
 * CampRankReward for the same camp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampRankingPanel : CampBasePanel {

    public CampRankReward reward;
    public UILabel labelRankTitle;
    public UILabel labelRankName;
    public UILabel labelTime;
    public UILabel labelSelfRank;
    public UILabel labelCondition;
    public UIEventTrigger btnReward;

    public UIScrollView scrollView;
    public UIWrapContent wrapCamp;
    public UILabel labelRankDes;

    public GameObject rootOpen;
    public GameObject rootClosed;

    /// <summary>
    /// Row components by wrap index, kept parallel to wrapCamp.ItemList by OnInitItemList and
    /// OnAddItem.
    /// </summary>
    private List<CampRankItem> _rankItemList = new List<CampRankItem>();

    private void Awake() {
        if (reward == null || labelRankTitle ==null || labelRankName ==null || labelTime==null || labelSelfRank ==null || scrollView ==null || rootOpen==null || rootClosed==null || labelRankDes==null || labelCondition==null) {
            if (Global.DEBUG) {
                Debug.LogError("CampRankingPanel component not bind! ");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(btnReward.onClick, OpenReward);
    }


    private void OnDestroy() {
        if (wrapCamp != null) {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }


    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex) {
        // Rows bind only while opened; realIndex indexes the rank list of the first CampVo of the
        // current groups.
        if (!_openClosePanel.IsOpened) {
            return;
        }
        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        List<CampRankInfo> rankInfoList = campVoList[0].GetRankInfo();
        _rankItemList[wrapIndex].SetRankInfo(rankInfoList[realIndex]);
    }


    private void OnInitItemList() {
        _rankItemList.Clear();
        List<Transform> transList = wrapCamp.ItemList;
        for (int i = 0; i < transList.Count; i++) {
            var t = transList[i];
            CampRankItem camp = t.GetComponent<CampRankItem>();
            _rankItemList.Add(camp);
        }
    }


    private void OnAddItem(Transform item) {
        CampRankItem camp = item.GetComponent<CampRankItem>();
        _rankItemList.Add(camp);
    }


    private int SortRankItem(CampRankItem a, CampRankItem b) {
        return a.Rank < b.Rank ? -1 : 1;
    }



    public override CampSubPanelType SubPanelType {
        get { return CampSubPanelType.Ranking; }
    }


    public override void Init(int mainGroup, int subGroup) {
        _mainGroup = mainGroup;
        _subGroup = subGroup;
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<CampVo> campVoList = gameMgr.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        // This panel only ever uses the first CampVo of a group.
        CampVo campVo = campVoList[0];
        UpdateInfo(campVo);
        // Cached ranks are drawn first, then fresh ones are requested for the camp's rank type.
        campMgr.ReqCampRankInfo(campVo.RankType);
    }



    private void OpenReward() {
        reward.OpenPanel();
        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        CampVo campVo = campVoList[0];
        reward.Init(campVo);
    }



    public override void UpdateInfo(CampVo campVo) {
        List<CampRankInfo> rankInfoList = campVo.GetRankInfo();
        InitRankInfo(rankInfoList, campVo.RankType);
        labelRankTitle.text = campVo.Describe;
        labelRankName.text = campVo.Name;

        // A StartTime of 0 selects one fixed localized text instead of a start and end range.
        if (campVo.StartTime == 0) {
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        } else {
            string start = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            string end = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
            labelTime.text = string.Format(LanUtil.GetLanStr(129503), start, end);
        }
        // SelfRank 0 shows a separate localized text with no number in it.
        if (campVo.SelfRank != 0) {
            labelSelfRank.text = string.Format(LanUtil.GetLanStr(129509), campVo.SelfRank);
        } else {
            labelSelfRank.text = LanUtil.GetLanStr(129508);
        }

        labelCondition.text = campVo.Condition;

        //end time
        DateTime selectedTime = DateTime.Now;
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Current time as whole seconds since the Unix epoch, compared directly with OverTime.
        int curTime = (int)(selectedTime - startTime).TotalSeconds; 

        // Equal times count as not over; only once curTime passes OverTime does the closed root
        // show.
        bool isOver = curTime > campVo.OverTime; ;
        rootOpen.SetActive(!isOver);    //on going or not start
        rootClosed.SetActive(isOver);   //always true after over
    }


    private void InitRankInfo(List<CampRankInfo> rankInfoList, int rankType) {
        int rankCount = rankInfoList.Count;
        // rankType is 1-based into Listtop of the global setting with id 1, so rankType 1 reads
        // Listtop[0].
        CampRankSet set = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).Listtop[rankType - 1];
        // Rows are capped by config: 120 ranks with MaxRank 100 gives MaxIndex 99, and 0 ranks
        // gives -1.
        int irankCount = Mathf.Min(rankCount, set.MaxRank);
        // An unchanged row count forces a rebind, since the rank data may differ.
        if (wrapCamp.MaxIndex == irankCount - 1) {
            wrapCamp.ForceUpdateItemList();
        } else {
            wrapCamp.MaxIndex = irankCount - 1;
        }
        scrollView.ResetPosition();
        labelRankDes.text = LanUtil.GetLanStr(set.DesId);
    }
}
