/*
 * Fills a grid of item icons either from a given reward list or from the VIP gift configured for
 * one level. Awake collects the ItemIconInfo components found under the grid and keeps the first
 * as a template. Both SetRewardInfo overloads reuse those icons in order, clone the template when
 * more are needed, hide the leftover icons and reposition the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipWelfareRewardItem : MonoBehaviour
{
    public UILabel labelRewardTittle;
    public UIGrid rewardGrid;
    public GameObject reach;

    private List<ItemIconInfo> _rewardIcons;
    private ItemIconInfo _templateIcon;

    void Awake()
    {
        if (labelRewardTittle == null
                || rewardGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("VipWelfareRewardItem component not bind!");
            }
        }

        _rewardIcons = new List<ItemIconInfo>();
        rewardGrid.GetComponentsInChildren(_rewardIcons);
        // The grid must contain at least one icon under it; with none, indexing the empty list
        // throws here.
        _templateIcon = _rewardIcons[0];
    }

    //显示VIP福利当前领取的奖励
    public void SetRewardInfo(List<RewardItem> rewardList)
    {
        int curVipLevel = GameManager.Instance.VipMgr.CurVipLv;

        //刷新标题
        labelRewardTittle.text = (curVipLevel == 0 ? string.Format(LanUtil.GetLanStr(6583), 1) : LanUtil.GetLanStr(6584));

        //刷新奖励图标信息
        ItemIconInfo iconItem;
        int i = 0;
        // The counter i is shared by both loops. After filling, it equals rewardList.Count, so the
        // second loop hides everything from there on. For example, 5 icons and 3 rewards fill
        // icons 0 to 2 and hide 3 and 4.
        for (; i < rewardList.Count; i++)
        {
            RewardItem reward = rewardList[i];
            //第index个格子
            if (i < _rewardIcons.Count)
            {
                iconItem = _rewardIcons[i];
            }
            //超过原有的格子
            else
            {
                Transform transform = _templateIcon.transform;
                //克隆出一个新格子，包括相对于父物体的位置和相对于父物体的姿态
                iconItem = Instantiate(_templateIcon, transform.position, transform.rotation) as ItemIconInfo;
                // Clones go under the template's parent with its local scale and are added to
                // _rewardIcons, so later calls reuse them instead of cloning again.
                iconItem.transform.parent = transform.parent;
                iconItem.transform.localScale = transform.localScale;

                _rewardIcons.Add(iconItem);
            }
            iconItem.gameObject.SetActive(true);
            iconItem.SetItem(reward.itemId, reward.itemCount, null, 0);
        }

        //将超过的icon格子隐藏
        for (; i < _rewardIcons.Count; i++)
        {
            _rewardIcons[i].gameObject.SetActive(false);
        }

        rewardGrid.Reposition();
    }

    //根据填入的vip等级显示物品 
    public void SetRewardInfo(int vipLevel)
    {
        labelRewardTittle.text = string.Format(LanUtil.GetLanStr(6583), vipLevel);
        if(reach != null)
        {
            // The optional reach marker shows whenever the player's level is at or above this
            // entry's level.
            reach.SetActive(vipLevel <= GameManager.Instance.VipMgr.CurVipLv);
        }

        //刷新奖励图标信息
        RewardItem[] rewardList = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLevel).VipGift;
        ItemIconInfo iconItem;
        int i = 0;
        for (; i < rewardList.Length; i++)
        {
            RewardItem reward = rewardList[i];
            //第index个格子
            if (i < _rewardIcons.Count)
            {
                iconItem = _rewardIcons[i];
            }
            //超过原有的格子
            else
            {
                Transform transform = _templateIcon.transform;
                //克隆出一个新格子，包括相对于父物体的位置和相对于父物体的姿态
                iconItem = Instantiate(_templateIcon, transform.position, transform.rotation) as ItemIconInfo;
                iconItem.transform.parent = transform.parent;
                iconItem.transform.localScale = transform.localScale;

                _rewardIcons.Add(iconItem);
            }
            iconItem.gameObject.SetActive(true);
            iconItem.SetItem(reward.itemId, reward.itemCount, null, 0);
        }

        //将超过的icon格子隐藏
        for (; i < _rewardIcons.Count; i++)
        {
            _rewardIcons[i].gameObject.SetActive(false);
        }

        rewardGrid.Reposition();
    }
}
