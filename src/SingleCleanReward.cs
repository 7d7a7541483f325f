/*
 * Shows one reward entry: a caption label and a grid of item icons sorted by the numeric item id
 * stored in each icon's name. Init collects the icons already under the grid as a pool and keeps
 * the first as the template for cloning more. Either SetRewardInfo overload fills icons from index
 * 0, hides the rest of the pool and repositions the grid, and when the grid finishes
 * repositioning, RepositionEndEvent is raised for listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingleCleanReward : MonoBehaviour
{
    public UILabel labCleanIndex;
    public UIGridSpec gridItem;

    List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    ItemIconInfo _templateItemIcon;
    /// <summary>
    /// The level overload fills this many fixed slots first, one for experience and one for money.
    /// </summary>
    const int BASE_REWARD_COUNT = 2;

    public event Callback RepositionEndEvent;

    void Awake()
    {
        if (labCleanIndex == null || gridItem == null)
            Debug.LogError("(SingleCleanReward)Bind Error: bind objects can not be null.");

        Init();
    }

    void Init()
    {
        // Fills _rewardList with the ItemIconInfo components under the grid; at least one is
        // needed, since entry 0 becomes the template.
        gridItem.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        gridItem.sorting = UIGridSpec.Sorting.Custom;
        // The sort compares names as integers, so every icon's name is set to its item id before
        // the grid is repositioned.
        gridItem.onCustomSort = SortItem;
        gridItem.onReposition += OnReposition;
        _templateItemIcon = _rewardList[0];
    }

    void OnDestory()
    {
        if (gridItem != null)
            gridItem.onReposition -= OnReposition;
    }

    void OnReposition()
    {
        if (RepositionEndEvent != null)
            RepositionEndEvent();
    }

    public void SetRewardInfo(LevelRewardInfo rewardInfo, string description)
    {
        labCleanIndex.text = description;

        int curIndex = 0;
        int rewardItemIndex = 0;
        ItemIconInfo itemIcon;
        //设置奖励中的固定奖励
        for (; curIndex < BASE_REWARD_COUNT; curIndex++)
        {
            itemIcon = GetItemIcon(rewardItemIndex);

            int value = 0;
            int id = 0;
            // Fixed rewards use item id 1 for experience and 2 for money as both icon id and name,
            // with the amount as the count.
            if (curIndex == 0)
            {
                id = 1;
                value = rewardInfo.FixedRewardInfo.Exp;
            }
            else
            {
                id = 2;
                value = rewardInfo.FixedRewardInfo.Money;
            }
            itemIcon.name = id.ToString();
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(IconSystemId.Item, id, value);
            rewardItemIndex++;
        }

        //设置奖励中的随机奖励
        List<ItemInfo> randomRewardList = rewardInfo.GetRandomRewardInfo();
        int itemCount = randomRewardList.Count;
        // Random rewards continue after the fixed slots, so 3 random items fill icons 2 to 4.
        for (curIndex = 0; curIndex < itemCount; curIndex++)
        {
            ItemInfo info = randomRewardList[curIndex];
            itemIcon = GetItemIcon(rewardItemIndex);
            itemIcon.name = info.ItemId.ToString();
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(IconSystemId.Item, info.ItemId, info.ItemCount);
            rewardItemIndex++;
        }

        // Hides every pooled icon past the last filled one, e.g. 7 pooled icons and 5 rewards
        // hides icons 5 and 6.
        for (; rewardItemIndex < _rewardList.Count; rewardItemIndex++)
            _rewardList[rewardItemIndex].gameObject.SetActive(false);

        // Sorting by name places icons in item-id order, not in fill order.
        gridItem.Reposition();
    }

    public void SetRewardInfo(List<ItemInfo> rewardList, string description)
    {
        labCleanIndex.text = description;

        int itemCount = rewardList.Count;
        int curIndex = 0;
        ItemIconInfo itemIcon;

        for (; curIndex < itemCount; curIndex++)
        {
            ItemInfo info = rewardList[curIndex];
            itemIcon = GetItemIcon(curIndex);
            itemIcon.name = info.ItemId.ToString();
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(IconSystemId.Item, info.ItemId, info.ItemCount);
        }

        for (; curIndex < _rewardList.Count; curIndex++)
            _rewardList[curIndex].gameObject.SetActive(false);

        gridItem.Reposition();
    }

    ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo icon = null;
        if (index < _rewardList.Count)
            icon = _rewardList[index];
        else
        {
            Transform tempTransfrom = _templateItemIcon.transform;
            // Clones are parented to the grid with the template's scale and appended to the list,
            // so indexes must be requested in order from 0.
            icon = GameObject.Instantiate(_templateItemIcon, tempTransfrom.position, tempTransfrom.rotation) as ItemIconInfo;

            Transform t = icon.transform;
            t.parent = gridItem.transform;
            t.localScale = tempTransfrom.localScale;
            _rewardList.Add(icon);
        }
        // Does not activate the icon; the callers set each filled icon active themselves.
        return icon;
    }

    #region Sort Method
    static int SortItem(Transform a, Transform b)
    {
        int valueA = Convert.ToInt32(a.name);
        int valueB = Convert.ToInt32(b.name);
        return valueA.CompareTo(valueB);
    }
    #endregion
}
