/*
 * Shows one row of a reward list as a grid of item icons. Init picks the slice of rewardList for
 * row realIndex, at most maxRow items, fills pooled icons (cloning the template when the pool runs
 * short), hides any leftover icons, and repositions the grid sorted by ItemId.
 */
using System.Collections.Generic;
using UnityEngine;

// 许愿物品组，用于处理大于一行的数量
public class WishItemGroup : MonoBehaviour
{
    public UIGrid gridReward;
    public ItemIconInfo itemIcon;

    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    void Awake()
    {
        if (gridReward == null || itemIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("WishItemGroup component not bind! ");
            }
        }

        // With custom sorting, Reposition orders the icons through OnSortItem.
        gridReward.sorting = UIGrid.Sorting.Custom;
        gridReward.onCustomSort += OnSortItem;

        // 加入到初始列表
        _rewardList.Add(itemIcon);
    }

    void OnDestroy()
    {
        if (gridReward != null)
        {
            gridReward.onCustomSort -= OnSortItem;
        }
    }

    public void Init(List<ItemInfo> rewardList, int realIndex, int maxRow)
    {
        int row = 0;
        // Items in this row: with 7 rewards and maxRow 3, realIndex 2 gives totalItem 7 and rowMax
        // min(3, 6 % 3 + 1) = 1, showing index 6, while realIndex 0 gives totalItem 3 and rowMax
        // 3, showing indices 0 to 2.
        int totalItem = Mathf.Min(rewardList.Count, (realIndex + 1) * maxRow);
        int rowMax = Mathf.Min(maxRow, (totalItem - 1) % maxRow + 1);
        for (; row < rowMax; row++)
        {
            int index = realIndex * maxRow + row;
            ItemInfo info = rewardList[index];
            ItemIconInfo icon = GetItemIcon(row);
            icon.SetItem(info.ItemId);
        }

        // Continues from the first unused slot and hides every remaining pooled icon.
        rowMax = _rewardList.Count;
        for (; row < rowMax; row++)
        {
            _rewardList[row].gameObject.SetActive(false);
        }

        gridReward.Reposition();
    }

    private int OnSortItem(Transform a, Transform b)
    {
        ItemIconInfo iconA = a.GetComponent<ItemIconInfo>();
        ItemIconInfo iconB = b.GetComponent<ItemIconInfo>();
        return SortItem(iconA, iconB);
    }

    private int SortItem(ItemIconInfo a, ItemIconInfo b)
    {
        // Never returns 0; equal ids compare as 1.
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo icon = null;
        if (index < _rewardList.Count)
        {
            icon = _rewardList[index];
        }
        else
        {
            Transform trans = itemIcon.transform;
            // A clone is placed under the template's parent with the template's scale and added to
            // the pool for reuse.
            icon = Instantiate(itemIcon, trans.position, trans.rotation) as ItemIconInfo;
            icon.transform.parent = trans.parent;
            icon.transform.localScale = trans.localScale;

            _rewardList.Add(icon);
        }

        // Activation here undoes any hiding left from an earlier, shorter row.
        icon.gameObject.SetActive(true);
        return icon;
    }
}
