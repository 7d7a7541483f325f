/*
 * Shows the reward tiers of one camp activity in a recycling scroll list. It also shows the
 * activity time and, for pay or consume activities, the largest numerator among the tiers. Init
 * stores the entrance type and sizes the wrap content from the first list in the camp manager's
 * dictionary for that type. It then fills the time and numerator labels from that list's first
 * entry. The wrap content's callbacks keep _campItemList aligned with its pooled rows.
 * OnUpdateItem binds each row to the entry at its real index, and UpdateInfo refreshes a single
 * row by activity id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CrushRewardVoPanel : CampBasePanel 
{
    #region Public Member
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UILabel labelTime;
    public UILabel labelMaxNumerator;
    public UITable desTable;
    public GameObject noteRoot;
    #endregion

    #region Private Member

    // 记录列表项，在OnInitItemList中初始化
    private List<CampBaseItem> _campItemList = new List<CampBaseItem>();

    #endregion

    #region Unity_Function
    void Awake()
    {
        // 有必要的检查
        if (wrapCamp == null || scrollView == null || labelTime == null
            || desTable == null || noteRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampRewardPanel component not bind!");
            }
        }
        // _openClosePanel is the inherited field that OnUpdateItem checks to skip binding while
        // closed.
        _openClosePanel = GetComponent<OpenClosePanel>();

        // 初始化赋值
        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
    }
    #endregion

    #region D
    /// <summary>
    /// wrapIndex picks the pooled row in _campItemList and realIndex picks the CampVo, so one row
    /// is reused for many entries as the list scrolls.
    /// </summary>
    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
            return;
        List<CampVo> campList = FindInfoList();
        if (campList != null)
            _campItemList[wrapIndex].Init(campList[realIndex]);
    }

    /// <summary>
    /// Rebuilds the row list from scratch in ItemList order. A row without a CampRewardVoItem adds
    /// a null entry.
    /// </summary>
    void OnInitItemList()
    {
        _campItemList.Clear();
        List<Transform> listItem = wrapCamp.ItemList;
        for (int i = 0; i < listItem.Count; i++)
        {
            Transform ti = listItem[i];
            CampRewardVoItem item = ti.GetComponent<CampRewardVoItem>();
            _campItemList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        CampRewardVoItem campItem = item.GetComponent<CampRewardVoItem>();
        _campItemList.Add(campItem);
    }
    #endregion   

    #region Public_Function
    /// <summary>
    /// Only a row currently holding that id is re-inited, but the numerator label is refreshed in
    /// every case.
    /// </summary>
    public override void UpdateInfo(CampVo info)
    {
        var campItem = FindCampItem(info.Id);
        if (campItem != null)
            campItem.Init(info);
        UpdateMaxNumerator(info.Type);
    }

    /// <summary>
    /// Linear search over the pooled rows. Returns null when no row shows that id, including when
    /// the list is empty.
    /// </summary>
    public override CampBaseItem FindCampItem(int id)
    {
        for (int i = 0; i < _campItemList.Count; i++)
        {
            CampBaseItem item = _campItemList[i];
            if (item.Id == id)
                return item;
        }
        return null;
    }

    public override CampSubPanelType SubPanelType
    {
        get { return CampSubPanelType.MultipleReward; }
    }

    public override void Init(CampEntranceType entranceType)
    {
        _entranceType = entranceType;
        // 初始化滚动列表
        List<CampVo> campList = FindInfoList();
        if (campList == null)
            return;
        int maxIndex = campList.Count;
        // An unchanged size calls ForceUpdateItemList so the rows are rebound. Otherwise MaxIndex
        // becomes count minus one, so 12 entries give 11 and an empty list gives -1.
        if (wrapCamp.MaxIndex == maxIndex - 1)
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = maxIndex - 1;
        }
        scrollView.ResetPosition();
        
        if (campList.Count > 0)
        {
            CampVo info = campList[0];
            // A StartTime of zero selects the fixed-text format instead of a start-to-end range.
            if (info.StartTime == 0)
            {
                labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
            }
            else
            {
                string start = StringBuilderExtension.GetTimeFormat1(info.StartTime);
                string end = StringBuilderExtension.GetTimeFormat1(info.OverTime);
                labelTime.text = string.Format(LanUtil.GetLanStr(129503), start, end);

            }
            UpdateMaxNumerator(info.Type);
        }
    }
    #endregion

    #region Private_Function
    /// <summary>
    /// Only the first dictionary entry, in enumeration order, is used. LINQ First throws on an
    /// empty dictionary.
    /// </summary>
    List<CampVo> FindInfoList()
    {
        // Dictionary<子标签页id,List<活动vo数据> >
        Dictionary<int, List<CampVo>> infoDic = Singleton<GameManager>.Instance.CampMgr.FindInfoDicByEntranceType(_entranceType);
        if (infoDic == null)
            return null;
        return infoDic.First().Value;
    }

    /// <summary>
    /// The label is hidden for types other than Pay, Consume and OldPlayerPay. Pay-style values use
    /// integer division by 100, so a largest numerator of 1999 shows 19, while Consume shows the
    /// raw largest value. The note root shows only when the first entry's Age is 1. The table is
    /// repositioned afterwards because those visibility changes alter its layout.
    /// </summary>
    void UpdateMaxNumerator(CampType type)
    {
        if (type != CampType.Pay && type != CampType.Consume && type != CampType.OldPlayerPay)
        {
            labelMaxNumerator.gameObject.SetActive(false);
            return;
        }
        List<CampVo> campList = FindInfoList();
        if (campList != null && campList.Count > 0)
        {
            CampVo info = campList[0];
            labelMaxNumerator.gameObject.SetActive(true);
            string format = (info.Type == CampType.Pay || info.Type == CampType.OldPlayerPay) ? LanUtil.GetLanStr(129511) : LanUtil.GetLanStr(129512);
            if (type == CampType.Pay || info.Type == CampType.OldPlayerPay)
            {
                int max = GetMaxNumerator(campList) / 100;
                labelMaxNumerator.text = string.Format(format, max);
            }
            if (type == CampType.Consume)
            {
                int max = GetMaxNumerator(campList);
                labelMaxNumerator.text = string.Format(format, max);
            }
                
            noteRoot.SetActive(info.Age == 1);
            desTable.Reposition();
        }
    }

    /// <summary>
    /// Starts from zero, so an empty list or all-negative numerators give 0.
    /// </summary>
    static int GetMaxNumerator(List<CampVo> list)
    {
        int max = 0;
        for (int j = 0; j < list.Count; j++)
        {
            int numerator = list[j].Numerator;
            if (numerator > max)
                max = numerator;
        }

        return max;
    }
    #endregion
}
