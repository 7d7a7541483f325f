/*
 * Lists a ranking camp's reward tiers in a recycled wrap list. Init stores the camp's id and
 * groups and sizes the list to the tier count. The wrap content then calls OnUpdateItem per
 * visible row, which reloads the first CampVo of the stored groups from CampMgr. It binds tier
 * realIndex onto pooled row wrapIndex. OnInitItemList and OnAddItem keep _rewardItemList parallel
 * to wrapCamp.ItemList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampRankReward : CampBaseItem {
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;

    

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Row components indexed by wrap index, in the same order as wrapCamp.ItemList.
    /// </summary>
    private List<CampRewardItem> _rewardItemList = new List<CampRewardItem>();


    private void Awake() {
        if (wrapCamp == null || scrollView == null) {
            if (Global.DEBUG) {
                Debug.LogError("CampRankReward component not bind! ");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;

    }


    public void OpenPanel() {
        _openClosePanel.OpenPanel();
    }



    public override void Init(CampVo campVo) {
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;

        List<CampBaseReward> rewardItemConfigList = campVo.GetRewardItemList();
        int count = rewardItemConfigList.Count;

        // An unchanged size forces a rebind instead of reassigning the same MaxIndex. For example,
        // 4 tiers gives MaxIndex 3, and 0 tiers gives -1.
        if (wrapCamp.MaxIndex == count - 1) {
            wrapCamp.ForceUpdateItemList();
        } else {
            wrapCamp.MaxIndex = count - 1;
        }
        scrollView.ResetPosition();
    }




    private void OnDestroy() {
        if (wrapCamp != null) {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }


    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex) {
        // Rows are not bound while this object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy) {
            return;
        }

        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _group);
        List<CampBaseReward> rewardItemConfigList = campVoList[0].GetRewardItemList();
        _rewardItemList[wrapIndex].Init(rewardItemConfigList[realIndex]);
    }

    private void OnInitItemList() {
        _rewardItemList.Clear();
        List<Transform> transList = wrapCamp.ItemList;
        for (int i = 0; i < transList.Count; i++) {
            var t = transList[i];
            CampRewardItem camp = t.GetComponent<CampRewardItem>();
            _rewardItemList.Add(camp);
        }
    }

    private void OnAddItem(Transform item) {
        CampRewardItem camp = item.GetComponent<CampRewardItem>();
        _rewardItemList.Add(camp);
    }
}
