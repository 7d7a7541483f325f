/*
 * Feeds rank names into a recycling NGUI UIWrapContent list. The wrap content reports its row
 * objects through OnInitItemList and OnAddItem, which keep _rechargeRankItemList indexed by wrap
 * slot. OnInitializeItem then fills the row in slot wrapIndex with the name at realIndex. The
 * names come from RechargeRankMgr, chosen by the RankType and ShowType of the linked
 * RechargeRankPanel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 充值排行榜单项
/// </summary>
public class RechargeRankListItem : MonoBehaviour 
{
    public UIWrapContent rankContent; //列表
    public RechargeRankPanel rechargePanel;

    private OpenClosePanel _openClose;

    //----排行信息
    private List<RechargeRankItem> _rechargeRankItemList = new List<RechargeRankItem>();

    void Awake()
    {
        if (rankContent == null || rechargePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeRankListItem component not bind!");
            }
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        _openClose.OnOpenStartEvent -= OnOpenStart;
        if (rankContent !=null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    //------------------------列表相关

    //先调用初始化
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        RechargeRankBean bean = Singleton<GameManager>.Instance.RechargeRankMgr.GetRankListByTypeAndShowType(rechargePanel.RankType, rechargePanel.ShowType);
        if (bean == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("bean by rankType ->{0} showType -> {1} is null!", rechargePanel.RankType, rechargePanel.ShowType);
            }
            return;
        }
        List<string> nameList = bean.GetRankNameList();
        // realIndex is zero-based and ranks are one-based, e.g. realIndex 0 shows rank 1.
        _rechargeRankItemList[wrapIndex].SetRankInfo(realIndex+1,nameList[realIndex]);
    }

    // 列表项初始化完成
    private void OnInitItemList()
    {
        // The list is cleared first, so a repeated initialization does not add duplicate rows.
        _rechargeRankItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform trans = rankContent.ItemList[i];
            RechargeRankItem rechargeRankItem = trans.GetComponent<RechargeRankItem>();
            _rechargeRankItemList.Add(rechargeRankItem);
        }
    }

    //增加一个项
    private void OnAddItem(Transform item)
    {
        RechargeRankItem childIcon = item.GetComponent<RechargeRankItem>();
        _rechargeRankItemList.Add(childIcon);
    }

    private void OnOpenStart(object param)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }
        FlushRankList();
    }


    //刷新排行榜排名
    public void FlushRankList()
    {
        // Like OnInitializeItem, skip the refresh while the rank data is not available.
        RechargeRankBean bean = Singleton<GameManager>.Instance.RechargeRankMgr.GetRankListByTypeAndShowType(rechargePanel.RankType, rechargePanel.ShowType);
        if (bean == null)
        {
            return;
        }
        List<string> nameList = bean.GetRankNameList();
        // When the count is unchanged, the rows are forced to redraw; otherwise MaxIndex is set to
        // the new last index, e.g. 20 names give 19 and no names give -1.
        if (rankContent.MaxIndex == nameList.Count - 1)
        {
            rankContent.ForceUpdateItemList();
        }
        else
        {
            rankContent.MaxIndex = nameList.Count - 1;
        }

    }
}
