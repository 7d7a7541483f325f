/*
 * Shows the health part of one retrieve record and its purchase button. InitValue reads the record
 * by index, hides the button when there are no health times, and otherwise takes the price from
 * the exchange config for the record's BuyTimes. A click opens a yes/no dialog, and a yes raises
 * BuyEvent for RetrievePanel to send the request.
 */
using UnityEngine;

public class RetrieveHealthItem : MonoBehaviour
{
    public UIButton btnBuy;

    public UILabel labelPrice;
    public UILabel labelTips;

    public event Callback BuyEvent;

    private int _cost;
    private Color _colorPrice = Color.white;
    private bool _colorPriceCaptured;

    void Awake()
    {
        // Missing bindings are only logged in debug builds; the listener below is still added
        // either way.
        if (btnBuy == null || labelPrice == null || labelTips == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RetrieveHealthItem component not bind!");
            }
        }

        EventDelegate.Add(btnBuy.onClick, OnBuyHealth);
    }

    public void InitValue(int dataIndex)
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;
        HealthData healdData = mgr.GetRetrieveInfo(dataIndex);

        string strDate = mgr.GetFormatDate(healdData.Time);
        string strTips;
        if (healdData.HealthTimes == 0)
        {
            btnBuy.gameObject.SetActive(false);
            labelPrice.gameObject.SetActive(false);

            strTips = string.Format(LanUtil.GetLanStr(101573), strDate);
        }
        else
        {
            btnBuy.gameObject.SetActive(true);
            labelPrice.gameObject.SetActive(true);

            RetrieveMgr.RetrieveResult canRetrieveReuslt = mgr.CanRetrieveHealth(dataIndex);
            // Stays clickable when items are short so the purchase attempt can trigger the
            // recharge notice; the red price marks that case.
            btnBuy.isEnabled = canRetrieveReuslt == RetrieveMgr.RetrieveResult.Ok || canRetrieveReuslt == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth;

            strTips = string.Format(LanUtil.GetLanStr(101571), strDate, healdData.HealthTimes,
                RetrieveMgr.GetExchangeSetting().AddEnergy);
			// The price depends on how many times this record has already been bought, through the
			// exchange config lookup.
			_cost = RetrieveMgr.GetExchangConfig(healdData.BuyTimes).AddEnergyNeedSoul;
           
            labelPrice.text = string.Format(LanUtil.GetLanStr(5910), _cost);

            // Captures the label's designed colour once, before it can ever be set to red.
            if (!_colorPriceCaptured)
            {
                _colorPrice = labelPrice.color;
                _colorPriceCaptured = true;
            }

            labelPrice.color = canRetrieveReuslt == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth ? Color.red : _colorPrice;
        }

        if (mgr.RetrieveInfo.Count == 0)
        {
            strTips = string.Format(LanUtil.GetLanStr(101574));
        }

        labelTips.text = strTips;
    }

    void OnBuyHealth()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101581), _cost), OnBuyHealthCallBack);
        
    }

    void OnBuyHealthCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        if (BuyEvent != null)
        {
            BuyEvent();
        }
    }
}
