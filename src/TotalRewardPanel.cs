/*
 * Shows a tip text and a row of reward icons on a grid that scrolls. Awake pools the ItemIconInfo
 * components found under the grid, and GetItemIcon clones the template when a list is longer than
 * that pool. The two Init overloads differ only in their source type: RewardItem entries are shown
 * with no validity, and ItemInfo entries pass their Validity. After filling the icons, each Init
 * hides the unused pooled icons, sorts the grid horizontally, repositions it and resets the scroll
 * view.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalRewardPanel : MonoBehaviour
{

    public UIGrid gridReward;
    public ItemIconInfo rewardIcon;
    public UIScrollView scrollView;
    public UILabel labelTips;

    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    void Awake()
    {
        if (gridReward == null || rewardIcon == null || scrollView == null || labelTips == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TotalRewardPanel component not bind! ");
            }
        }
        // Collects the icons already under the grid into the pool; by Unity's default, inactive
        // children are not collected.
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
    }

    public void Init(List<RewardItem> rewardList, string str = null)
    {
        // Only null selects the default text 101277; an empty string is shown as given.
        if (str == null)
        {
            //"恭喜通关"
            labelTips.text = LanUtil.GetLanStr(101277);
        }
        else
        {
            labelTips.text = str;
        }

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
        // Continues from the first unused index. For example, 2 rewards with a pool of 5 hide
        // icons 2 to 4.
        for (; i < len; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
        scrollView.ResetPosition();

    }

    public void Init(List<ItemInfo> rewardList, string str = null)
    {
        if (str == null)
        {
            //"恭喜通关"
            labelTips.text = LanUtil.GetLanStr(101277);
        }
        else
        {
            labelTips.text = str;
        }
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
        scrollView.ResetPosition();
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
