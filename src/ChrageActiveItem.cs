/*
 * Shows one recharge activity offer and starts its purchase. InitItemInfo must run before a click,
 * since OnPurchase reads itemInfo's CommodityId. The purchase result from RechargeMgr picks which
 * alert to show.
 */
using UnityEngine;

public class ChrageActiveItem : MonoBehaviour {

    public GameObject noBtn;
    public UIButton btnPurchase;             //购买按钮
    public UILabel desLabel;                 //充值描述

    private ChargeActive itemInfo;

    void Start()
    {

    }
 
    void Awake()
    {
        if (btnPurchase == null || noBtn == null || desLabel == null) 
        {
            if (Global.DEBUG) 
            {
                Debug.LogError("ChrageActiveItem component not bind!");
            }
        }
        // This runs even when the binding check above fails.
        EventDelegate.Add(btnPurchase.onClick, OnPurchase);
    }
    //初始化本item 的数据信息
    public void InitItemInfo(ChargeActive info)
    {
        ChrageActiveMgr chargeMgr = GameManager.Instance.chrageActiveMgr;
        // When the activity can no longer be charged, the buy button is swapped for the noBtn
        // placeholder.
        if (!chargeMgr.IsCanChrageActive) //当前活动已经无效但是因为还没有下一个活动没有更新时候的情况下 
        {
            btnPurchase.gameObject.SetActive(false);
            noBtn.SetActive(true);
        }
        else
        {
            btnPurchase.gameObject.SetActive(true);
            noBtn.SetActive(false);
        }
        itemInfo = info;
        // The description is made by joining fixed text with CommodityPrice and CountNum.
        desLabel.text = "充值" + info.CommodityPrice + "元返" + info.CountNum + "魂玉";

    }

    private void OnPurchase()
    {
        AlertMgr alertMgr = AlertMgr.Instance;
        GameManager gm = GameManager.Instance;

        // Only the three failure types below show something. Any other result, including success,
        // does nothing here.
        PurchaseFailedType failType = gm.RechargeMgr.ReqPurchaseCommodity(itemInfo.CommodityId);
        if (failType == PurchaseFailedType.RechargeNotOpen)     //充值未开启
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2111));
        }
        else if (failType == PurchaseFailedType.SoulNotEnough)  //魂玉不足
        {
            // If the recharge panel is already open, a local yes or no dialog is used, and
            // confirming it changes the open panel's tab. Otherwise AlertMgr's own notice is
            // shown.
            if (UIManager.Instance.IsPanelOpend(PanelType.ReChargeSoulPanel))
            {
                NoticeRechargeSoul();
            }
            else
            {
                alertMgr.NoticeRechargeSoul();
            }
        }
        else if (failType == PurchaseFailedType.ForbiddenRecharge)
        {
            alertMgr.OpenYesPanel(LanUtil.GetLanStr(3982));
        }
    }
    //魂玉不足，前往购买
    private void NoticeRechargeSoul()
    {
        AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(2103), OpenRechargeSoulCallBack, LanUtil.GetLanStr(2104));
    }
    private void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // GetPanel is used without a null check, so this expects the recharge panel to exist,
            // which the caller checked with IsPanelOpend.
            RechargePanel rechargePanel = UIManager.Instance.GetPanel(PanelType.ReChargeSoulPanel).GetComponent<RechargePanel>();
            if (rechargePanel != null)
            {
                rechargePanel.TurnDefaultBuySoulGroup();
            }
        }
    }
}
