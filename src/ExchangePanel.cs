/*
 * Drives a dialog that trades soul for gold or energy, one exchange type at a time. The opener
 * passes an ExchangeType as the open parameter, and OnOpenStart stores it and redraws. The
 * exchange manager's change event also redraws the dialog. OnExchange sends the request and turns
 * each refusal status into a tip or a recharge prompt.
 */
using UnityEngine;


public class ExchangePanel : MonoBehaviour
{
	public UILabel labTitle;
	public UILabel labDesc;
	public UILabel labSoulCost;
	public UILabel energyExchangeCount;
	public UILabel moneyExchangeCount;
	public UILabel labChanceCount;
	public GameObject energyObj;
	public GameObject moneyObj;

	public UIButton btnClose;
	public UIButton btnExchange;

	private OpenClosePanel _openClosePanel;
	private ExchangeType _type;

	private void Awake()
	{
		this._openClosePanel = base.GetComponent<OpenClosePanel>();
		this._openClosePanel.OnOpenStartEvent += new Callback<object>(this.OnOpenStart);
		Singleton<GameManager>.Instance.Exchange.OnExchangeInfoChange += new Callback(this.UpdatePanel);
		EventDelegate.Add(this.btnClose.onClick, new EventDelegate.Callback(this.OnClose));
		EventDelegate.Add(this.btnExchange.onClick, new EventDelegate.Callback(this.OnExchange));
	}

	private void OnOpenStart(object param)
	{
		// The cast assumes the open parameter is an ExchangeType, and _type must be set before
		// UpdatePanel reads it.
		this._type = (ExchangeType)param;
		this.UpdatePanel();
	}

	private void OnDestroy()
	{
		GameManager instance = Singleton<GameManager>.Instance;
		if (instance != null)
		{
			instance.Exchange.OnExchangeInfoChange -= new Callback(this.UpdatePanel);
		}
		if (this._openClosePanel != null)
		{
			this._openClosePanel.OnOpenStartEvent -= new Callback<object>(this.OnOpenStart);
		}
	}

	private void UpdatePanel()
	{
		// The change event stays subscribed while the panel is closed, so updates that arrive then
		// are skipped here and redrawn on the next open.
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		ExchangeMgr exchange = Singleton<GameManager>.Instance.Exchange;
		// Every type other than ExchangeGold takes the energy branch. ExchangeGold uses texts
		// 2301/2302 and the money row; any other type uses 2303/2304 and the energy row.
		bool isGoldExchange = this._type == ExchangeType.ExchangeGold;
		this.labTitle.text = ((!isGoldExchange) ? LanUtil.GetLanStr(2303) : LanUtil.GetLanStr(2301));
		this.labDesc.text = ((!isGoldExchange) ? LanUtil.GetLanStr(2304) : LanUtil.GetLanStr(2302));
		int exchangeNum = exchange.GetExchangeNum(this._type);
		if (isGoldExchange)
		{
			this.moneyExchangeCount.text = string.Format(LanUtil.GetLanStr(2306), exchangeNum);
		}
		else
		{
			this.energyExchangeCount.text = string.Format(LanUtil.GetLanStr(2306), exchangeNum);
		}
		this.moneyObj.SetActive(isGoldExchange);
		this.energyObj.SetActive(!isGoldExchange);
		int exchangeNeedSoul = exchange.GetExchangeNeedSoul(this._type);
		this.labSoulCost.text = string.Format(LanUtil.GetLanStr(2306), exchangeNeedSoul);
		int leftExchangeTimes = exchange.GetLeftExchangeTimes(this._type);
		this.labChanceCount.text = string.Format(LanUtil.GetLanStr(2305), leftExchangeTimes);
	}

	public void OnClose()
	{
		this._openClosePanel.Close(false);
	}

	private void OnExchange()
	{
		ExchangeMgr exchange = Singleton<GameManager>.Instance.Exchange;
		AlertMgr instance = Singleton<AlertMgr>.Instance;
		ExchangeStatus exchangeStatus = exchange.ReqExchangeMsg(this._type);
		// TimesNotEnough picks its tip by whether the type's maximum exchange count is exceeded.
		// SoulNotEnough closes this dialog before the recharge notice, and LevelNotRequire shows a
		// tip. Any other status gets no feedback here.
		if (exchangeStatus != ExchangeStatus.TimesNotEnough)
		{
			if (exchangeStatus != ExchangeStatus.SoulNotEnough)
			{
				if (exchangeStatus == ExchangeStatus.LevelNotRequire)
				{
					instance.OpenSimpleTips(LanUtil.GetLanStr(2318), null);
				}
			}
			else
			{
				this.OnClose();
				instance.NoticeRechargeSoul();
			}
		}
		else
		{
			string content = (!ExchangeMgr.IsExceedMaxExchangeCount(this._type)) ? LanUtil.GetLanStr(6524) : LanUtil.GetLanStr(2307);
			instance.OpenSimpleTips(content, null);
		}
	}
}
