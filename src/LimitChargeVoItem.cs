/*
 * Shows one limit-charge entry as a row: original and current price, a discount figure, server and
 * personal counts, rewards and an exchange button. Init stores the entry's id and groups before
 * filling the labels, and OnExchange later uses them to fetch the entry again from the manager.
 * Pressing exchange asks for confirmation before any request is sent.
 */
using UnityEngine;

public class LimitChargeVoItem : CampBaseItem
{
    public UILabel prePriceLab;
    public UILabel nowPriceLab;
    public UILabel discountLab;
    public UILabel desLab;
    public UIButton btnExchange;
    public UILabel serverTimesLab;
    public UILabel personTimesLab;
    public CampRewardItem reward;
    public CampLinkGroup linkGroup;

    private void Awake()
    {
        if (prePriceLab == null || nowPriceLab == null || discountLab== null || btnExchange == null
            || serverTimesLab == null || personTimesLab == null || reward == null|| desLab==null)
        {
            if (Global.DEBUG) Debug.LogError("LimitChargeVoItem component not bind!");
        }
        // The click handler is added even when a binding was reported missing.
        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    private void OnDestroy()
    {
        
    }

    public override void Init(CampVoExtend campVo)
    {
        // The id and both groups are kept so OnExchange can look the entry up again instead of
        // holding the entry object.
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;
        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVoExtend campVo)
    {
        // Without Ext3 the original price defaults to 1; otherwise it is parsed as an integer.
        int prePrices = 1;
        if (string.IsNullOrEmpty(campVo.Ext3) == false)
        {
            prePrices = int.Parse(campVo.Ext3);
        }
        int nowPrices = campVo.GetNeedItemList()[0].ItemInfo.ItemCount;
        // The discount is the current/original ratio times 10, rounded; current 80 and original
        // 100 give 8, and current 45 and original 60 give 7.5, which rounds to 8.
        int discount = MathUtil.RoundToInt((float)nowPrices / prePrices * 10);
        prePriceLab.text = prePrices.ToString();
        nowPriceLab.text = nowPrices.ToString();
        discountLab.text = string.Format(LanUtil.GetLanStr(101299), discount);

        bool reached = (campVo.RewardState == CampRewardState.Reached);

        if (linkGroup != null)
        {
            // The optional link group is shown only while the entry is NotReached, and it is
            // initialised with the entry's target system.
            if (campVo.RewardState == CampRewardState.NotReached)
            {
                linkGroup.gameObject.SetActive(true);
                linkGroup.Init(campVo.TargetSystem);
            }
            else linkGroup.gameObject.SetActive(false);
        }
        
        serverTimesLab.text = string.Format(LanUtil.GetLanStr(101300), campVo.Ext1, campVo.Ext2);
        personTimesLab.text = string.Format(LanUtil.GetLanStr(101301), campVo.LeftRewardTimes, campVo.TotalRewardTimes);
        // Exchange is enabled only in the Reached state.
        btnExchange.isEnabled = reached;
        reward.Init(campVo.GetRewardItemList(),false);
        bool isRecharge = (campVo.Type == CampTypeExtend.RechargeLimit || campVo.Type == CampTypeExtend.newRechargeLimit);
        desLab.gameObject.SetActive(isRecharge);
        if (isRecharge)
        {
            desLab.text = campVo.Name;
        }
        desLab.text = campVo.Name;
    }

    private void OnExchange()
    {
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        // If the manager no longer has the entry, a notice is shown and no confirmation is
        // offered.
        CampVoExtend targetCampVo = campSpecialMgr.GetCampVo(_id, _mainGroup, _group);
        if(targetCampVo ==null)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311));
            return;
        }
        int needCount = targetCampVo.GetNeedItemList()[0].ItemInfo.ItemCount;
        string alert = string.Format(LanUtil.GetLanStr(101302), needCount);
        // The confirmation text carries the first required item's count; a request is sent only if
        // the user accepts.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(alert, ReqExchangeItem);
    }

    private void ReqExchangeItem(bool yesOrNo)
    {
        if (yesOrNo)
        {
            CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
            campSpecialMgr.ReqExchange(Id);
        }
    }
}
