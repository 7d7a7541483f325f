/*
 * One row of ranking rewards: a rank-range label, a reusable pool of item icons under a grid, and
 * a button that opens a knife-skin tips popup. The pool starts with the icons already under the
 * grid, and the first of them is the clone template. It grows when a reward list is longer than
 * the pool, and unused icons are hidden. The popup is closed whenever the row is refilled.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarriorsGrandingRewardItem : MonoBehaviour {

    public UILabel labelRanking;
    public UIGrid reward;
    public UIButton knifeSkinReward;
    public WarriorsKinfeSkinTips knifeSkinRewardTips;

    private List<ItemIconInfo> _rewardIcons;
    private ItemIconInfo _templateIcon;
    private int _knifeSkinTime;

    private void Awake()
    {
        if (labelRanking == null || reward == null || knifeSkinReward == null || knifeSkinRewardTips == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsGrandingRewardItem component not bind!");
            }
        }

        _rewardIcons = new List<ItemIconInfo>();
        ComponentUtil.FindComponentInChildren(reward.transform, ref _rewardIcons);
        // The first icon found becomes the template, so the grid needs at least one ItemIconInfo
        // child; with none, this index throws.
        _templateIcon = _rewardIcons[0];

        EventDelegate.Add(knifeSkinReward.onClick,OnShowTips);
    }

    public void SetGrandingInfo(int maxLv, int minLv, List<ItemInfo> rewardList, int knifeSkin)
    {
        if(maxLv == minLv)
        {
            // Equal bounds show a single rank, so 3 and 3 use the one-number text, while 4 and 10
            // pass minLv first, then maxLv.
            labelRanking.text = string.Format(LanUtil.GetLanStr(101266), maxLv);
        }
        else
        {
            labelRanking.text = string.Format(LanUtil.GetLanStr(101265), minLv, maxLv);
        }
        // The button appears for positive values or -1; 0 and other negatives hide it, and
        // _knifeSkinTime then keeps its previous value.
        bool showKnife = knifeSkin > 0 || knifeSkin == -1;
        knifeSkinReward.gameObject.SetActive(showKnife);
        if(showKnife)
        {
            _knifeSkinTime = knifeSkin;
        }
        // The popup is closed each time the row is refilled.
        knifeSkinRewardTips.gameObject.SetActive(false);

        SetRewardsItemList(rewardList);
    }

    private void SetRewardsItemList(List<ItemInfo> rewardList)
    {
        ItemIconInfo iconInfo;
        int i = 0;
        int count = rewardList.Count;
        // With 2 pooled icons and 4 rewards, slots 0–1 are reused and 2 clones are added; a later
        // list of 1 reward hides icons 1–3, so the pool never shrinks.
        for(;i < count; i++)
        {
            ItemInfo item = rewardList[i];
            if(i < _rewardIcons.Count)
            {
                iconInfo = _rewardIcons[i];
            }
            else
            {
                Transform current_transform = _templateIcon.transform;
                Transform parent_transform = current_transform.parent;
                iconInfo = Object.Instantiate(_templateIcon, current_transform.position,current_transform.rotation) as ItemIconInfo;
                iconInfo.transform.parent = parent_transform;
                // The clone copies the template's local scale after being moved under the
                // template's parent.
                iconInfo.transform.localScale = current_transform.localScale;
                _rewardIcons.Add(iconInfo);
            }

            iconInfo.SetItem(item.ItemId, item.ItemCount);
            iconInfo.gameObject.SetActive(true);
        }

        count = _rewardIcons.Count;
        for(; i<count; i++)
        {
            _rewardIcons[i].gameObject.SetActive(false);
        }

        reward.Reposition();
    }

    private void OnShowTips()
    {
        knifeSkinRewardTips.SetKnifeSkin(_knifeSkinTime);
        knifeSkinRewardTips.gameObject.SetActive(true);
    }

    public void OnCloseShowTips()
    {
        knifeSkinRewardTips.gameObject.SetActive(false);
    }
}
