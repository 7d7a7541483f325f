/*
 * Shows one row of exchange entries in a UIGrid, using a pool of MillionItemIconInfo views that
 * starts with the serialized rewardIcon and grows by cloning it. Init picks one row out of a flat
 * id list, fills the views it needs and hides the rest. Each pooled view's ExchangeEvent is
 * forwarded unchanged through this group's own ExchangeEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MillionItemGroup : MonoBehaviour {
    [SerializeField]
    public UIGrid gridReward;

    [SerializeField]
    public MillionItemIconInfo rewardIcon;

    List<MillionItemIconInfo> _rewardList = new List<MillionItemIconInfo>();

    public event Callback<int> ExchangeEvent;
    private void Awake()
    {
        if (gridReward == null || rewardIcon == null) {
            if (Global.DEBUG) {
                Debug.LogError("ItemGroup component not bind! ");
            }
        }

        // At this point the pool holds only the template, so the loop subscribes just that one
        // entry; clones subscribe in GetItemIcon when they are created.
        _rewardList.Add(rewardIcon);

        for (int i = 0; i < _rewardList.Count; i++) {
            _rewardList[i].ExchangeEvent += OnExchange;
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _rewardList.Count; i++) {
            _rewardList[i].ExchangeEvent -= OnExchange;
        }
    }


    private void OnExchange(int id)
    {
        if (ExchangeEvent != null) {
            ExchangeEvent(id);
        }
    }

    public void Init(List<int> rewardList, int realIndex, int maxRow)
    {
        int start = 0;
        // Row realIndex covers ids from realIndex*maxRow onward, and end is how many of them
        // exist. Example with 7 ids and maxRow 3: row 1 gives itemCount 6 and end 3 (ids 3 to 5);
        // row 2 gives itemCount 7 and end 1 (id 6). With no ids, (-1 % 3) + 1 is 0, so nothing is
        // filled.
        int itemCount = Mathf.Min(rewardList.Count, (realIndex + 1) * maxRow);
        int end = Mathf.Min(maxRow ,(itemCount - 1) % maxRow + 1);
        for (; start < end; start++) {
            int index = realIndex * maxRow + start;
            int id = rewardList[index];
            MillionItemIconInfo item = GetItemIcon(start);
            item.Init(id);
        }

        // 不够数隐藏多余的格子
        end = _rewardList.Count;
        // start continues from where filling stopped, so only the leftover pooled views are
        // hidden.
        for (; start < end; start++) {
            _rewardList[start].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    private MillionItemIconInfo GetItemIcon(int index)
    {
        MillionItemIconInfo item = null;
        if (index < _rewardList.Count) {
            item = _rewardList[index];
        }
        else {
            // 克隆
            Transform trans = rewardIcon.transform;
            // Clones copy the template's parent, position, rotation and local scale, and they stay
            // in the pool for later rows.
            item = Instantiate(rewardIcon, trans.position, trans.rotation) as MillionItemIconInfo;
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            item.ExchangeEvent += OnExchange;
            _rewardList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }
}
