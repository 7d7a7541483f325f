/*
 * Renders one page of the VIP privilege list, tied to a single VIP level by InitVipDescInfo. It
 * shows that level's title, required recharge and description lines, and it colors the text by
 * whether the player has reached the level. It also shows the gift tag, the claim button state and
 * a preview of the level's gift items. VipPanel drives SetVipStatus and UpdateVipGiftState, and
 * OpenVipGiftPanel forwards a claim request to VipMgr.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipPrivilegeDescItem : MonoBehaviour
{
    public UILabel vipLvLab;
    public UILabel costLabl; //当前vip等级所需充值量
    public UITextList vipDescTextList;
    public GameObject vipHasGiftTagObj;
    public UIButton vipGiftGetObj;
    public UILabel vipGiftGetStateLbl;
    public TotalRewardPreview totalRewardPreview;
    public VipPanel vipPanel;

    public GameObject curVipTag;

    private int _vipLv;

    private List<RewardItem> _rewardList = new List<RewardItem>(); //奖品列表

    private void Awake()
    {
        if ((vipLvLab == null && costLabl == null) ||
            vipDescTextList == null ||
            curVipTag == null ||
            vipHasGiftTagObj == null ||
            vipGiftGetStateLbl == null ||
            totalRewardPreview == null ||
            vipGiftGetObj == null ||
            vipPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("VipPrivilegeDescItem bind error");
            }
            return;
        }
    }

    public void InitVipDescInfo(int vipLv)
    {
        // This must run before SetVipStatus, UpdateVipGiftState or OpenVipGiftPanel, since all
        // three read _vipLv.
        _vipLv = vipLv;

        VipLevelConfig config = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);

        vipLvLab.text = string.Format(LanUtil.GetLanStr(6521), vipLv);
        // NeedSoul is divided by 100, as VipPanel does with server amounts, so 30000 is shown as
        // 300.
        costLabl.text = string.Format(LanUtil.GetLanStr(6566), config.NeedSoul/100.0f);
        // Each newline-separated line becomes its own entry. The method only appends, so calling
        // it twice would list every line twice.
        string[] texts = LanUtil.GetLanStr(config.DescText).Split('\n');
        for (int i = 0; i < texts.Length; i++)
        {
            vipDescTextList.Add(texts[i]);
        }
    }

    /// <summary>
    /// 根据当前vip状态，设置描述文字颜色
    /// </summary>
    /// <param name="curVip"></param>
    public void SetVipStatus(int curVip)
    {
        // Levels at or below the player's level get one color and higher levels get the other.
        // Only the page equal to the current level shows curVipTag.
        if (_vipLv <= curVip)
        {
            vipDescTextList.textLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(56);
        }
        else
        {
            vipDescTextList.textLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(57);
        }

        curVipTag.SetActive(curVip == _vipLv);

        ////滚动条
        UIScrollBar scrollBar = vipDescTextList.scrollBar as UIScrollBar;
        // The scroll bar is moved back to the top, and it is hidden when barSize is 1, that is,
        // when the text needs no scrolling.
        scrollBar.value = 0f;
        scrollBar.gameObject.SetActive(scrollBar.barSize != 1);
    }

    /// <summary>
    /// 更新vip礼包的领取状态：
    /// 1、vip等级小于本vipLevel：领取按钮不可用，
    /// 2、vip等级至少等于本vipLevel，未领取本等级奖励，：显示领取按钮（未领取），
    /// 3、已经领取本等级礼包：显示领取按钮（已领取）
    /// </summary>
    public void UpdateVipGiftState()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;

        //无礼包时，隐藏
        if (!vipMgr.CheckVipHasGift(_vipLv))
        {
            vipHasGiftTagObj.SetActive(false);
        }

        //有礼包时，显示
        else
        {
            vipHasGiftTagObj.SetActive(true);

            //未达到要求时
            if (vipMgr.CurVipLv < _vipLv)
            {
                vipGiftGetObj.isEnabled = false;
                vipGiftGetStateLbl.text = LanUtil.GetLanStr(6592);
            }

            //已达到，未领取
            else if (!vipMgr.CheckVipGiftGetted(_vipLv))
            {
                vipGiftGetObj.isEnabled = true;
                vipGiftGetStateLbl.text = LanUtil.GetLanStr(6810);
            }

            //已领取
            else
            {
                vipGiftGetObj.isEnabled = false;
                vipGiftGetStateLbl.text = LanUtil.GetLanStr(6811);
            }

            //奖励预览
            //准备需要获得的礼包的信息
            VipLevelConfig config = ConfigManager.Instance.VipLevelConfig.GetConfigById(_vipLv);
            // The preview list is rebuilt from the config's GiftItem entries on every refresh,
            // reusing the same list instance.
            _rewardList.Clear();
            for (int i = 0; i < config.GiftItem.Length; i++)
            {
                Gift gift = config.GiftItem[i];
                RewardItem reward = new RewardItem
                {
                    itemId = gift.id,
                    itemCount = gift.count
                };
                _rewardList.Add(reward);
            }
            totalRewardPreview.Init(_rewardList); //显示所有奖励
        }
    }

    /// <summary>
    /// 请求领取本vip等级对应的礼包
    /// </summary>
    public void OpenVipGiftPanel()
    {
        //如果尚未领取vip礼包
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        // Only the claimed state is checked here. Below the required level the button is already
        // disabled by UpdateVipGiftState.
        if (!vipMgr.CheckVipGiftGetted(_vipLv))
        {
            vipMgr.ReqGetVipReward(_vipLv);
        }
    }

    public int VipLv
    {
        get { return _vipLv; }
    }
}
