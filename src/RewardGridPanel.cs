/*
 * Lists reward items in a grid, reusing a growing pool of icons cloned from a template and sorting
 * them by item id. The template itself is the first pool entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardGridPanel : MonoBehaviour
{
    public ItemIconInfo rewardItemTemplate;
    public UIGrid grid;

    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();
    private List<RewardItem> _rewardList = new List<RewardItem>();

    void Awake()
    {
        // Custom sorting makes the grid order icons with SortItems, so display order follows item
        // id rather than list order.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortItems;
        rewardItemTemplate.gameObject.SetActive(false);
        // The template is hidden and becomes pool slot 0, so it is reused as the first reward
        // icon.
        _itemList.Add(rewardItemTemplate);
    }

    public void SetReward(List<ItemInfo> list)
    {
        _rewardList.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            ItemInfo item = list[i];
            _rewardList.Add(new RewardItem() { itemId = item.ItemId, itemCount = item.ItemCount });
        }

        SetReward(_rewardList);
    }

    public void SetReward(List<RewardItem> itemList)
    {
        Transform rewardGridTrans = grid.transform;

        ItemIconInfo tmpItem;
        int i = 0;
        for (; i < itemList.Count; i++)
        {
            RewardItem item = itemList[i];
            // Pool entries are reused first; a clone is made only when the list is longer than the
            // pool. For example, a pool of 1 with 3 items adds 2 clones.
            if (i < _itemList.Count)
            {
                tmpItem = _itemList[i];
            }
            else
            {
                tmpItem = UnityEngine.Object.Instantiate(rewardItemTemplate);
                Transform tmpTrans = tmpItem.transform;
                tmpTrans.parent = rewardGridTrans;
                tmpTrans.localPosition = Vector3.zero;
                tmpTrans.localScale = Vector3.one;
                _itemList.Add(tmpItem);
            }
            tmpItem.SetItem(IconSystemId.Item, item.itemId,item.itemCount, 0, null, 0);
            tmpItem.gameObject.SetActive(true);
        }

        // Pool entries past the item count are hidden but kept for later calls.
        for (; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
        grid.repositionNow = true;
    }

    int SortItems(Transform a, Transform b)
    {
        ItemIconInfo item1 = a.GetComponent<ItemIconInfo>();
        ItemIconInfo item2 = b.GetComponent<ItemIconInfo>();
        // Ascending by ItemId.
        return item1.ItemId.CompareTo(item2.ItemId);
    } 
}
