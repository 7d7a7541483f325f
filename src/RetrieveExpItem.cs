/*
 * Shows one retrieve record's experience offer in a cheap and an expensive mode. InitValue loads
 * the record at the given index from RetrieveMgr, sets both prices and button states, and hides
 * the buttons when there is no experience to recover. A click opens a yes/no dialog with the price
 * and the experience gained, and only a yes raises BuyEvent with the chosen mode; RetrievePanel,
 * which subscribes, sends the request.
 */
using UnityEngine;

public class RetrieveExpItem : MonoBehaviour
{
    public UIButton buyBtn;
    public UIButton buyBtn2;

    public UILabel labelPrice;
    public UILabel labelPrice2;

    public UILabel labelTips;

    public UILabel btnName;
    public UILabel btnName2;

    public event Callback<RetrieveMgr.RetrieveExpMode> BuyEvent;


    /// <summary>
    /// Prices cached by InitValue so the confirmation dialogs show the same amounts as the labels.
    /// </summary>
    private int _cheapCost;
    private int _expensiveCost;
    private HealthData _healthData;
    private Color _colorPrice = Color.white;
    private bool _colorPriceCaptured;

    void Awake()
    {
        EventDelegate.Add(buyBtn.onClick, OnBuyExp);
        EventDelegate.Add(buyBtn2.onClick, OnBuyObsolutelyExp);
    }

    public void InitValue(int dataIndex)
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;
        _healthData = mgr.GetRetrieveInfo(dataIndex);

        string strDate = mgr.GetFormatDate(_healthData.Time);

        // Both button captions use one text template filled with each mode's experience fraction.
        btnName.text = string.Format(LanUtil.GetLanStr(101580), mgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Cheap));
        btnName2.text = string.Format(LanUtil.GetLanStr(101580), mgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Expensive));

        string strTips;
        if (_healthData.Exp <= 0)
        {
            buyBtn.gameObject.SetActive(false);
            labelPrice.gameObject.SetActive(false);

            buyBtn2.gameObject.SetActive(false);
            labelPrice2.gameObject.SetActive(false);

            strTips = string.Format(LanUtil.GetLanStr(101578), strDate);
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            labelPrice.gameObject.SetActive(true);

            buyBtn2.gameObject.SetActive(true);
            labelPrice2.gameObject.SetActive(true);
            
            labelTips.gameObject.SetActive(true);

            RetrieveMgr.RetrieveResult canRetrieveReuslt = mgr.CanRetrieveExp(dataIndex, RetrieveMgr.RetrieveExpMode.Cheap);

            // A button stays clickable even without enough items; the price then turns red, and
            // RetrievePanel shows the recharge notice when the request returns that result.
            buyBtn.isEnabled = canRetrieveReuslt == RetrieveMgr.RetrieveResult.Ok || canRetrieveReuslt == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp;

            RetrieveMgr.RetrieveResult canRetrieveReuslt2 = mgr.CanRetrieveExp(dataIndex, RetrieveMgr.RetrieveExpMode.Expensive);
            buyBtn2.isEnabled = canRetrieveReuslt2 == RetrieveMgr.RetrieveResult.Ok || canRetrieveReuslt2 == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp;

            _cheapCost = mgr.GetExpPriceByIndex(dataIndex, RetrieveMgr.RetrieveExpMode.Cheap);

            labelPrice.text = string.Format(LanUtil.GetLanStr(5910), _cheapCost);

            _expensiveCost = mgr.GetExpPriceByIndex(dataIndex, RetrieveMgr.RetrieveExpMode.Expensive);
            labelPrice2.text = string.Format(LanUtil.GetLanStr(5910), _expensiveCost);

            // The label's designed colour is captured once, before it is ever set to red.
            if (!_colorPriceCaptured)
            {
                _colorPrice = labelPrice.color;
                _colorPriceCaptured = true;
            }

            // The second label is reset to the first label's captured colour, so both share one
            // normal colour.
            labelPrice.color = canRetrieveReuslt == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp ? Color.red : _colorPrice;
            labelPrice2.color = canRetrieveReuslt2 == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp ? Color.red : _colorPrice;

            strTips = string.Format(LanUtil.GetLanStr(101576), strDate, _healthData.Exp);
        }

        // With no retrieve records at all, the no-record text replaces whichever tip was built
        // above.
        if (mgr.RetrieveInfo.Count == 0)
        {
            strTips = string.Format(LanUtil.GetLanStr(101574));
        }

        labelTips.text = strTips;
    }

    void OnBuyExp()
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;

        // The dialog amount is the mode's fraction times the record's experience, rounded down.
        // Example: 0.5 × 1001 gives 500.
        int percent = Mathf.FloorToInt(mgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Cheap) * _healthData.Exp);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101579), _cheapCost, percent), OnBuyExpCallBack);
    }

    void OnBuyObsolutelyExp()
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;
        int percent = Mathf.FloorToInt(mgr.GetExpPercentByIndex(RetrieveMgr.RetrieveExpMode.Expensive) * _healthData.Exp);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(101579), _expensiveCost, percent), OnOnBuyObsolutelyExpCallBack);
    }

    void OnBuyExpCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        OnBuy(RetrieveMgr.RetrieveExpMode.Cheap);
    }

    void OnOnBuyObsolutelyExpCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        OnBuy(RetrieveMgr.RetrieveExpMode.Expensive);
    }


    /// <summary>
    /// Raising the event only reports the mode; the purchase itself happens in the subscriber.
    /// </summary>
    void OnBuy(RetrieveMgr.RetrieveExpMode mode)
    {
        if (BuyEvent != null)
        {
            BuyEvent(mode);
        }
    }
}
