/*
 * Lays out one grading tier row: the tier name, a score description and a grid of reward item
 * icons. The icons found under the grid in Awake form a pool, and the first one is the template.
 * Clones are added when a tier has more rewards than the pool holds, and surplus icons are hidden
 * before the grid repositions.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopArenaGrandingRewardItem : MonoBehaviour
{

    public UILabel labelGranding;
    public UILabel labelScore;
    public UIGrid reward;

    List<ItemIconInfo> _rewardIcons;

    private ItemIconInfo _templateIcon;

    void Awake()
    {
        if (labelGranding == null || labelScore == null || reward == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaGrandingRewardItem component not bind!");
            }
        }

        _rewardIcons = new List<ItemIconInfo>();
        // The grid must hold at least one ItemIconInfo child, because element 0 becomes the clone
        // template. The null check above only logs and does not stop this.
        ComponentUtil.FindComponentInChildren<ItemIconInfo>(reward.transform, ref _rewardIcons);
        _templateIcon = _rewardIcons[0];
    }

    public void SetGrandingInfo(int granding, string scoreDescription, RewardItem[] rewardList)
    {
        // granding is a language-table id, not display text.
        labelGranding.text = LanUtil.GetLanStr(granding);
        labelScore.text = scoreDescription;
        SetRewardsItemList(rewardList);
    }

    void SetRewardsItemList(RewardItem[] rewardList)
    {
        ItemIconInfo iconInfo;

        int i = 0;
        int count = rewardList.Length;
        for (; i < count; i++)
        {
            RewardItem item = rewardList[i];
            if (i < _rewardIcons.Count)
            {
                iconInfo = _rewardIcons[i];
            }
            else
            {
                Transform tranf = _templateIcon.transform;
                // A clone takes the template's parent, world position, rotation and local scale,
                // and joins the pool so later calls reuse it.
                iconInfo = Instantiate(_templateIcon, tranf.position, tranf.rotation) as ItemIconInfo;
                iconInfo.transform.parent = tranf.parent;
                iconInfo.transform.localScale = tranf.localScale;
                _rewardIcons.Add(iconInfo);
            }

            iconInfo.SetItem(item.itemId, item.itemCount, null, 0);
            iconInfo.gameObject.SetActive(true);
        }

        // At this point i equals rewardList.Length. With 2 rewards and a pool of 4, icons 2 and 3
        // are hidden.
        count = _rewardIcons.Count;

        for (; i < count; i++)
        {
            _rewardIcons[i].gameObject.SetActive(false);
        }
        reward.Reposition();
    }
}
