/*
 * Shows a row of reward icons from a pool of ItemIconInfo. Both Init overloads fill icons 0 to n-1
 * through GetItemIcon, which reuses a pooled icon or clones the rewardIcon template beside it.
 * They then hide the pooled icons left over and reposition the grid. isCostItem switches each icon
 * from SetItem to SetItemEx.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampRewardItem : MonoBehaviour {
    public UIScrollView scrollView;
    public UIGrid gridReward;

    public UILabel labelDes;

    public ItemIconInfo rewardIcon;

    /// <summary>
    /// Seeded in Awake from the grid's children and grown only by GetItemIcon; it never shrinks, so
    /// surplus icons are hidden, not destroyed.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    private void Awake() {
        if (gridReward == null || rewardIcon == null) {
            if (Global.DEBUG) {
                Debug.LogError("CampRewardItem component not bind! ");
            }
        }
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
    }

    /// <summary>
    /// Takes the ItemInfo of each entry in the list, one icon per entry.
    /// </summary>
    public void Init(List<CampBaseReward> rewardList, bool isCostItem = false) {
        int i = 0;
        int count = rewardList.Count;
        for (; i < count; i++) {
            ItemInfo info = rewardList[i].ItemInfo;
            ItemIconInfo icon = GetItemIcon(i);
            if (isCostItem) {
                icon.SetItemEx(info.ItemId, info.ItemCount, info.Validity);
            } else {
                icon.SetItem(IconSystemId.Item, info.ItemId, info.ItemCount, 0, null, info.Validity);
            }
        }

        count = _rewardList.Count;
        // i continues from the filled count: with 5 pooled icons and 3 rewards, icons 3 and 4 are
        // hidden.
        for (; i < count; i++) {
            _rewardList[i].gameObject.SetActive(false);
        }
        gridReward.Reposition();
        if (scrollView != null) {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Shows every item of a single entry's RewardItemList, plus its description when labelDes is
    /// set.
    /// </summary>
    public void Init(CampBaseReward rewardItem, bool isCostItem = false) {
        int i = 0;
        List<ItemInfo> rewardItemList = rewardItem.RewardItemList;
        int count = rewardItemList.Count;
        for (; i < count; i++) {
            ItemInfo info = rewardItemList[i];
            ItemIconInfo icon = GetItemIcon(i);
            if (isCostItem) {
                icon.SetItemEx(info.ItemId, info.ItemCount, info.Validity);
            } else {
                icon.SetItem(IconSystemId.Item, info.ItemId, info.ItemCount, 0, null,info.Validity);
            }
        }

        count = _rewardList.Count;
        for (; i < count; i++) {
            _rewardList[i].gameObject.SetActive(false);
        }
        gridReward.Reposition();

        if (labelDes != null) {
            labelDes.text = rewardItem.RewardDescription;
        }

        if (scrollView != null) {
            scrollView.ResetPosition();
        }
    }


    private ItemIconInfo GetItemIcon(int index) {
        ItemIconInfo icon = null;
        if (index < _rewardList.Count) {
            icon = _rewardList[index];
        } else {
            Transform trans = rewardIcon.transform;
            // The clone copies the template's position, rotation, parent and local scale, so the
            // grid can lay it out with the rest.
            icon = Instantiate(rewardIcon, trans.position, trans.rotation);
            icon.transform.parent = trans.parent;
            icon.transform.localScale = trans.localScale;
            _rewardList.Add(icon);
        }
        icon.gameObject.SetActive(true);
        return icon;
    }
}
