/*
 * Fills one recharge commodity entry from a RechargeBaseInfo and raises OnPurchaseEvent with its
 * id when the entry is clicked. SetCommodityInfo first stores the id and type and sets the first
 * description text. It then hands off by commodity type to one of four private setters, which
 * toggle the validity, expiry, privilege label, soul reward and multiplier widgets. Afterwards it
 * sets the icon, either the price or the checkReward object, and the item name.
 * SetPermanentMonthCardInfo and SetNormalCommodityInfo read live state from the managers through
 * _commodityId, so that field must be assigned before the setters run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 充值的Item信息接口
/// </summary>
public class RechargeItemIconInfo : MonoBehaviour
{
    //道具图标信息
    public ItemIconInfo itemIcon;
    //显示的信息
    public GameObject privilegedLabel;
    public UILabel labelPrivilegedContent;
    //返回结果界面
    public GameObject expiry;
    //消耗脂石
    public IconController price;
    //商品描述
    public UILabel labelCommdity;
    //领取商品
    public GameObject checkReward;
    //领取商品
    public GameObject hintCon;
    //返回结果界面
    public GameObject validity;
    public UILabel labelValidity;
    //奖励获取
    public GameObject soul;
    public UILabel labelSoul;
    public UILabel labelMultiple;
    public GameObject multipleRoot;


    private int _commodityId;
    private CommodityType _commodityType;

    /// <summary>
    /// Reports unbound inspector references only when Global.DEBUG is set; execution goes on, so a
    /// missing reference fails later, at its first use.
    /// </summary>
    void Awake()
    {
        if (itemIcon == null || privilegedLabel == null || labelPrivilegedContent == null ||
            expiry == null || price == null || labelCommdity == null || checkReward == null || 
            hintCon == null || validity == null || labelValidity == null || labelMultiple == null||
            multipleRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeItemIconInfo component not bind!");
            }
        }
    }

    //信息
    public event Callback<int> OnPurchaseEvent;
    /// <summary>
    /// Call again each time the commodity or its purchase state changes, because every widget is
    /// recomputed from the info and manager state.
    /// </summary>
    public void SetCommodityInfo(RechargeBaseInfo commodityInfo)
    {
        _commodityType = (CommodityType) commodityInfo.CommodityType;
        // Stored before the type setters run, because SetPermanentMonthCardInfo and
        // SetNormalCommodityInfo look up their data by this id.
        _commodityId = commodityInfo.CommodityId;
        //显示信息
        List<int> descriptionList = commodityInfo.GetLabelDescription();
        // The first description entry is the default text, and SetNormalCommodityInfo overwrites
        // it; an empty description list throws here.
        labelPrivilegedContent.text = LanUtil.GetLanStr(descriptionList[0]);               
        // For any type other than these four, no setter runs, and the validity, expiry, soul and
        // multiplier widgets keep whatever state they had before.
        if (_commodityType == CommodityType.MonthCard)
        {
            SetMonthCardInfo();
        }
        else if (_commodityType == CommodityType.Privilege)
        {
            SetPrivilegeCardInfo();
        }
        else if (_commodityType == CommodityType.PermanentMonthCard)
        {
            SetPermanentMonthCardInfo();
        }
        else if (_commodityType == CommodityType.Normal)
        {
            SetNormalCommodityInfo();
        }
        itemIcon.SetItemEx(commodityInfo.ItemID);
        //消耗处理
        bool isMax = Singleton<GameManager>.Instance.RechargeMgr.IsExceedMaxPurchaseCount(commodityInfo.CommodityId);
        // The price icon and checkReward are mutually exclusive: the price shows while the
        // purchase count is still below the maximum, and checkReward shows once it is reached.
        bool isPurchase = !isMax;
        price.gameObject.SetActive(isPurchase);
        if (isPurchase)
        {
            RechargePrice commodityPrice = commodityInfo.CommodityPrice;
            // The label text depends only on whether PriceType equals 1; every other price type
            // gets the second string.
            string label = commodityPrice.PriceType == 1 ? LanUtil.GetLanStr(6545) : LanUtil.GetLanStr(6516);
            price.SetIcon(commodityPrice.PriceType, RechargeMgr.GetPriceCount(commodityPrice), label);
        }
        checkReward.SetActive(!isPurchase);
        //物品
        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(commodityInfo.ItemID);
        labelCommdity.text = LanUtil.GetLanStr(itemConfig.ItemName);       
    }

    private void SetMonthCardInfo()
    {
        //hint信息
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Normal);
        // The validity line shows only while the card has positive Validity left.
        validity.SetActive(monthCard.Validity > 0f);
        privilegedLabel.SetActive(true);
        expiry.SetActive(false);
        hintCon.SetActive(false);

        //信息
        int monthCardCeiling = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MonthCardCeiling;
        int leftDay = monthCard.LeftDay;
        // Clamps the displayed days to the ceiling, e.g. LeftDay 45 with a ceiling of 30 shows 30.
        if (leftDay >= monthCardCeiling)
        {
            leftDay = monthCardCeiling;
        }
        labelValidity.text = string.Format(LanUtil.GetLanStr(6517), leftDay);

        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
    }

    /// <summary>
    /// Same flow as SetMonthCardInfo, but it reads the Privilege card and the PrivilegeCardCeiling
    /// limit.
    /// </summary>
    private void SetPrivilegeCardInfo()
    {
        //hint信息
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege);
        validity.SetActive(monthCard.Validity > 0f);
        privilegedLabel.SetActive(true);
        expiry.SetActive(false);
        hintCon.SetActive(false);

        //信息
        int monthCardCeiling = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).PrivilegeCardCeiling;
        int leftDay = monthCard.LeftDay;
        if (leftDay >= monthCardCeiling)
        {
            leftDay = monthCardCeiling;
        }
        labelValidity.text = string.Format(LanUtil.GetLanStr(6517), leftDay);

        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
    }

    private void SetPermanentMonthCardInfo()
    {
        //信息
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(_commodityId);
        validity.SetActive(false);
        // The privilege label shows only before the first purchase.
        privilegedLabel.SetActive(monthCard.PurchasedTimes == 0);
        expiry.SetActive(monthCard.IsExpiry);
        hintCon.SetActive(false);
        //脂石获取
        soul.gameObject.SetActive(false);
        multipleRoot.SetActive(false);
    }

    private void SetNormalCommodityInfo()
    {
        validity.SetActive(false);

        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        NormalCommodity normalCommodity = rechargeMgr.GetNormalCommodity(_commodityId);
        RechargeBaseInfo commodityInfo = normalCommodity.CommodityBaseInfo;

        //显示信息
        bool showPrivileged = commodityInfo.DisplayLabel == 1 && !normalCommodity.IsExpiry;
        privilegedLabel.SetActive(showPrivileged);

        List<int> descriptionList = commodityInfo.GetLabelDescription();
        int description = descriptionList[0];
        // A positive Count means limited purchases, and the text receives what is left, e.g. Count
        // 5 with 2 bought shows 3.
        if (commodityInfo.Count > 0)
        {
            //计数方式的显示处理
            int remaining = commodityInfo.Count - normalCommodity.PurchasedTimes;
            labelPrivilegedContent.text = string.Format(LanUtil.GetLanStr(description), remaining);
        }
        else
        {
            //首次多倍处理
            if (commodityInfo.FirstMultiple > 1)
            {
                // With FirstMultiple above 1, entry 0 is used before the first purchase and entry
                // 1 after it; with fewer than two entries, entry 0 is kept.
                if (descriptionList.Count < 2)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Error Description Length!");
                    }
                }
                else
                {
                    description = normalCommodity.PurchasedTimes == 0 ? descriptionList[0] : descriptionList[1];
                }
            }
            labelPrivilegedContent.text = LanUtil.GetLanStr(description);
        }

        expiry.SetActive(normalCommodity.IsExpiry);
        hintCon.SetActive(false);

        int totalSoul = 0;
        //脂石获取
        List<ItemInfo> itemList = normalCommodity.CommodityBaseInfo.GetBaseReward();
        // An empty reward list gives 0, which keeps the soul widget hidden.
        int itemCount = itemList.Count > 0 ? itemList[0].ItemCount : 0;
        // Soul is only counted when InfoType is 1 and PrivilegeType is positive. For example,
        // itemCount 60 with FirstMultiple 2 on the first purchase gives 120, and a BaseRewardRatio
        // of 1.5 then rounds it to 180.
        if (commodityInfo.InfoType == 1 && commodityInfo.PrivilegeType > 0)
        {
            totalSoul = normalCommodity.PurchasedTimes == 0 ? itemCount * commodityInfo.FirstMultiple : itemCount;
            totalSoul = Mathf.RoundToInt(totalSoul*normalCommodity.BaseRewardRatio);
        }
        if (totalSoul > 0)
        {
            soul.gameObject.SetActive(true);
            labelSoul.text = string.Format(LanUtil.GetLanStr(6516), totalSoul);
        }
        else
        {
            soul.gameObject.SetActive(false);
        }


        //活动翻倍
        if (normalCommodity.BaseRewardRatio > 1)
        {
            // Shown only while the activity ratio is above 1; a ratio of exactly 1 hides it.
            multipleRoot.SetActive(true);
            labelMultiple.text = string.Format(LanUtil.GetLanStr(5910), normalCommodity.BaseRewardRatio);
        }
        else
        {
            multipleRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Raises the event with the id from the last SetCommodityInfo call, and does nothing when
    /// there is no subscriber.
    /// </summary>
    public void OnClickItem()
    {
        if (OnPurchaseEvent != null)
        {
            OnPurchaseEvent(_commodityId);
        }
    }

    public int CommodityId
    {
        get
        {
            return _commodityId;
        }
    }
}
