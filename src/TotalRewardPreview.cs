/*
 * Fills a grid with reward icons for a preview, without tip text or scrolling. Awake pools the
 * ItemIconInfo components found under the grid, and GetItemIcon clones the template when a list is
 * longer than that pool. The RewardItem overload shows no validity, while the ItemInfo overload
 * passes each item's Validity. Both overloads then hide the unused pooled icons, sort the grid
 * horizontally and reposition it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalRewardPreview : MonoBehaviour
{

    public UIGrid gridReward;
    public ItemIconInfo rewardIcon;

    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    void Awake()
    {
        if (gridReward == null || rewardIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TotalRewardPreview component not bind! ");
            }
        }
        // Collects the icons already under the grid into the pool; by Unity's default, inactive
        // children are not collected.
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
    }

    public void Init(List<RewardItem> rewardList)
    {
        //update cache
        int i = 0;
        int len = rewardList.Count;
        for (; i < len; i++)
        {
            RewardItem rItem = rewardList[i];
            ItemIconInfo icon = GetItemIcon(i);
            icon.SetItem(rItem.itemId, rItem.itemCount, null, 0);
        }

        len = _rewardList.Count;
        // Continues from the first unused index. For example, 1 reward with a pool of 4 hides
        // icons 1 to 3.
        for (; i < len; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    public void Init(List<ItemInfo> rewardList)
    {
        //update cache
        int i = 0;
        int len = rewardList.Count;
        for (; i < len; i++)
        {
            ItemInfo rItem = rewardList[i];
            ItemIconInfo icon = GetItemIcon(i);
            icon.SetItem(rItem.ItemId, rItem.ItemCount, 0, null, rItem.Validity);
        }

        len = _rewardList.Count;
        for (; i < len; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo iconInfo = null;
        if (index < _rewardList.Count)
        {
            iconInfo = _rewardList[index];
        }
        else
        {
            // A clone copies the template's position, rotation, parent and scale, and is appended
            // so that later calls reuse it.
            Transform tf = rewardIcon.transform;
            iconInfo = (ItemIconInfo)Instantiate(rewardIcon, tf.position, tf.rotation);
            iconInfo.transform.parent = tf.parent;
            iconInfo.transform.localScale = tf.localScale;
            _rewardList.Add(iconInfo);
        }
        // Activated here because icons hidden by an earlier Init are reused.
        iconInfo.gameObject.SetActive(true);
        return iconInfo;
    }

}
