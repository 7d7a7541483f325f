/*
 * Lists the campaigns of one main group and sub group in a recycled UIWrapContent with
 * CampRewardVoItem rows, wired the same way as the exchange list. Besides the period label, for
 * Pay, Consume, OldPlayerPay and CostPower campaigns it shows a label with the largest Numerator
 * in the group. It also shows a note when the first campaign's Age is 1. Init stores the groups
 * and sizes the list before UpdateMaxNumerator reads them, and UpdateInfo re-initialises the
 * matching row and then recomputes that label.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 累计
/// </summary>
public class CampMultipleRewardVoPanel : CampBasePanel
{
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;

    public UILabel labelTime;
    public UILabel labelMaxNumerator;
    public UITable desTable;
    public GameObject noteRoot;

    /// <summary>
    /// Mirrors wrapCamp.ItemList by index so that wrapIndex in OnUpdateItem selects the right row.
    /// </summary>
    private List<CampBaseItem> _campItemList = new List<CampBaseItem>();

    private void Awake()
    {
        if(wrapCamp == null || scrollView == null || labelTime == null || desTable == null || noteRoot == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampRewardPanel component not bind!");
        }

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

        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        _campItemList[wrapIndex].Init(campVoList[realIndex]);
    }

    public override void UpdateInfo(CampVo info)
    {
        CampBaseItem campItem = FindCampItem(info.Id);
        if (campItem != null)
        {
            // Rows here are fully re-initialised through Init rather than updated through
            // UpdateInfo.
            campItem.Init(info);
        }

        // Runs even when no row matched, so the max label stays in step with CampMgr's data.
        UpdateMaxNumerator(info.Type);
    }

    public override CampBaseItem FindCampItem(int id)
    {
        int count = _campItemList.Count;
        for (int i = 0; i < count; i++)
        {
            CampBaseItem item = _campItemList[i];
            if (item.Id == id)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 收集wrapContent中各项的奖励组件到_campItemList
    /// </summary>
    private void OnInitItemList()
    {
        _campItemList.Clear();

        List<Transform> wrapItemList = wrapCamp.ItemList;
        for (int i = 0; i < wrapItemList.Count; i++)
        {
            Transform wrapItem = wrapItemList[i];
            CampRewardVoItem exchangeCampItem = wrapItem.GetComponent<CampRewardVoItem>();
            _campItemList.Add(exchangeCampItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        CampRewardVoItem campRewardVoItem = item.GetComponent<CampRewardVoItem>();
        _campItemList.Add(campRewardVoItem);
    }


    public override CampSubPanelType SubPanelType
    {
        get
        {
            return CampSubPanelType.MultipleReward;
        }
    }

    public override void Init(int mainGroup, int subGroup)
    {
        _mainGroup = mainGroup;
        _subGroup = subGroup;

        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        int listCount = campVoList.Count;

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
            if(vo.StartTime == 0)
            {
                labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
            }
            else
            {
                string startTime = vo.StartTime.GetTimeFormat1();
                string endTime = vo.OverTime.GetTimeFormat1();
                labelTime.text = string.Format(LanUtil.GetLanStr(129503), startTime, endTime);
            }


            // Runs only for a non-empty list; with no campaigns the max label keeps its previous
            // state.
            UpdateMaxNumerator(vo.Type);
        }
    }

    private void UpdateMaxNumerator(CampType type)
    {
        // Any other campaign type hides the label and leaves noteRoot as it was.
        if(type != CampType.Pay && type != CampType.Consume && type != CampType.OldPlayerPay && type != CampType.CostPower)
        {
            labelMaxNumerator.gameObject.SetActive(false);
            return;
        }

        List<CampVo> voList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        if (voList.Count > 0)
        {
            CampVo campVo = voList[0];

            labelMaxNumerator.gameObject.SetActive(true);
            // The format string follows the first campaign's type; CostPower replaces it below
            // with its own string.
            string str = (campVo.Type == CampType.Pay || campVo.Type == CampType.OldPlayerPay) ? LanUtil.GetLanStr(129511) : LanUtil.GetLanStr(129512);

            if (type == CampType.Pay || campVo.Type == CampType.OldPlayerPay)
            {
                // Integer division of the largest Numerator by 100, e.g. 64850 gives 648.
                int num = GetMaxNumerator(voList) / 100;
                labelMaxNumerator.text = string.Format(str, num);
            }

            if (type == CampType.Consume)
            {
                int num = GetMaxNumerator(voList);
                labelMaxNumerator.text = string.Format(str, num);
            }

            if(type == CampType.CostPower)
            {
                string lastStr = LanUtil.GetLanStr(129529);
                int num = GetMaxNumerator(voList);
                labelMaxNumerator.text = string.Format(lastStr, num);
            }

            // Changing noteRoot's visibility changes the table's contents, so desTable is
            // repositioned afterwards.
            noteRoot.SetActive(campVo.Age == 1);
            desTable.Reposition();
        }
    }

    private static int GetMaxNumerator(List<CampVo> list)
    {
        // Starting at 0 means an empty list or a list of only negative Numerators returns 0.
        int max = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            int numerator = list[i].Numerator;
            if(numerator > max)
            {
                max = numerator;
            }
        }
        return max;
    }
}
