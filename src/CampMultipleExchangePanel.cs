/*
 * Lists the exchange campaigns of one main group and sub group in a recycled UIWrapContent. The
 * wrap content reports its row objects through OnInitItemList and OnAddItem, which keep
 * _exchangeItemList in the same order as its rows. It asks for data through OnUpdateItem, which
 * binds row wrapIndex to campaign realIndex from CampMgr. Init stores the groups, sizes the list,
 * resets the scroll and fills the period label from the first campaign, while UpdateInfo refreshes
 * only a row that is currently showing the changed campaign.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 兑换活动
/// </summary>
public class CampMultipleExchangePanel : CampBasePanel
{
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;

    public UILabel labelTime;

    private List<CampBaseItem> _exchangeItemList = new List<CampBaseItem>();

    private void Awake()
    {
        if(wrapCamp == null || scrollView == null || labelTime == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampMultipleExchangePanel component not bind!");
        }

        // OnUpdateItem reads _openClosePanel and skips binding while the panel is not open.
        _openClosePanel = GetComponent<OpenClosePanel>();

        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
    }

    private void OnDestroy()
    {
        if (wrapCamp != null)
        {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // The list is fetched fresh on each call, so rows bind to CampMgr's current data for the
        // stored groups.
        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        _exchangeItemList[wrapIndex].Init(campVoList[realIndex]);
    }

    public override void UpdateInfo(CampVo info)
    {
        // Rows are recycled, so a campaign scrolled out of view has no row and the update is
        // dropped.
        CampBaseItem campItem = FindCampItem(info.Id);
        if(campItem != null)
        {
            campItem.UpdateInfo(info);
        }
    }

    public override CampBaseItem FindCampItem(int id)
    {
        int count = _exchangeItemList.Count;
        for (int i = 0; i < count; i++)
        {
            CampBaseItem item = _exchangeItemList[i];
            if(item.Id == id)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 收集wrapContent中各项的兑换组件到_exchangeItemList
    /// </summary>
    private void OnInitItemList()
    {
        _exchangeItemList.Clear();

        List<Transform> wrapItemList = wrapCamp.ItemList;
        for (int i = 0; i < wrapItemList.Count; i++)
        {
            Transform wrapItem = wrapItemList[i];
            CampExchangeVoItem exchangeCampItem = wrapItem.GetComponent<CampExchangeVoItem>();
            _exchangeItemList.Add(exchangeCampItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        CampExchangeVoItem exchangeCampItem = item.GetComponent<CampExchangeVoItem>();
        _exchangeItemList.Add(exchangeCampItem);
    }

    public override CampSubPanelType SubPanelType
    {
        get
        {                
            return CampSubPanelType.MultipleExchange;
        }
    }

    public override void Init(int mainGroup, int subGroup)
    {
        _mainGroup = mainGroup;
        _subGroup = subGroup;

        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        int listCount = campVoList.Count;

        // When the row count is unchanged, ForceUpdateItemList is called instead of reassigning
        // the same MaxIndex; an empty list gives MaxIndex -1.
        if (wrapCamp.MaxIndex == listCount - 1) 
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = listCount - 1;
        }

        scrollView.ResetPosition();

        if (campVoList.Count > 0)
        {
            CampVo vo = campVoList[0];
            // The period comes from the first campaign only; a StartTime of 0 selects a fixed
            // language string in place of dates.
            if(vo.StartTime==0)
            {
                labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
            }
            else
            {
                string startTime = vo.StartTime.GetTimeFormat1();
                string endTime = vo.OverTime.GetTimeFormat1();
                labelTime.text = string.Format(LanUtil.GetLanStr(129503), startTime, endTime);
            }
        }
    }
}
