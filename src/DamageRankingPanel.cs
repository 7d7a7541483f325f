/*
 * Lists the damage ranking of the current guild activity in a recycled row list.
 * damageRankingContent reports row objects as they are created, and this panel caches their
 * DamageRankingInfo components in the same order. Each update callback can then index the cache by
 * the row slot and the damage list by the data position. On opening, the list length is set from
 * the activity's damage entries.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DamageRankingPanel : MonoBehaviour {
	#region Bind components
	public UIButton closeBtn;
	public UIScrollView scrollView;
	public UIWrapContent damageRankingContent;
	#endregion

    #region Built-In
    void Awake() {
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        damageRankingContent.onInitializeItem += OnUpdateItemList;
        damageRankingContent.OnInitItemList += OnInitItemList;
        damageRankingContent.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    void OnDestroy() {
        if(_selfOpenClosePanel != null) {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if(damageRankingContent != null) {
            damageRankingContent.onInitializeItem -= OnUpdateItemList;
            damageRankingContent.OnInitItemList -= OnInitItemList;
            damageRankingContent.OnAddItemEvent -= OnAddItem;
        }
    }
    #endregion

    #region Events Handling
	void OnPanelStartOpen (object param)
	{
		GangActivityMgr gangActivityMgr = GameManager.Instance.GangActivityMgr;
        
        // With no current activity, the list keeps whatever it showed last.
        if(gangActivityMgr.CurActivityInfo == null) {
            return;
        }
		int totalCount = gangActivityMgr.CurActivityInfo.Info.GetDamageInfos().Count;
        // If the entry count is unchanged, the rows are redrawn with ForceUpdateItemList.
        // Otherwise MaxIndex is set to the new last index, for example 10 entries give 9.
        if (damageRankingContent.MaxIndex == totalCount-1)
        {
            damageRankingContent.ForceUpdateItemList();
        }
        else
        {
		    damageRankingContent.MaxIndex = totalCount-1;
        }
	    scrollView.ResetPosition();
    }

    void OnCloseClick() {
        _selfOpenClosePanel.ClosePanel();
    }

	void OnInitItemList ()
	{
        // Rebuilt from ItemList so _rankingInfoList[i] matches ItemList[i], which OnUpdateItemList
        // relies on when it indexes by wrapIndex.
        _rankingInfoList.Clear();
        List<Transform> itemList = damageRankingContent.ItemList;
		for(int i = 0; i < itemList.Count; i++) {
			Transform item = itemList[i];
			DamageRankingInfo rankingInfo = item.GetComponent<DamageRankingInfo>();
            _rankingInfoList.Add(rankingInfo);
		}
	}

	void OnAddItem(Transform item) 
	{
		DamageRankingInfo rankingInfo = item.GetComponent<DamageRankingInfo>();
		_rankingInfoList.Add(rankingInfo);
	}

	void OnUpdateItemList(GameObject go, int wrapIndex, int realIndex) {	
        // Ignored while closed; the open handler refreshes the list.
        if(!_selfOpenClosePanel.IsOpened) {
            return;
        }
		ActivityInfo info = GameManager.Instance.GangActivityMgr.CurActivityInfo;
        List<GangInstanceDamageInfo> damageList = info.Info.GetDamageInfos();
        // wrapIndex selects the pooled row, and realIndex selects the damage entry and also serves
        // as its rank position.
        _rankingInfoList[wrapIndex].Init(info.Id, damageList[realIndex], realIndex);
    }
    #endregion

    #region private value
	private OpenClosePanel _selfOpenClosePanel;
    private List<DamageRankingInfo> _rankingInfoList = new List<DamageRankingInfo>();
    #endregion
}
