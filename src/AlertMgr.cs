/*
 * Keeps the state of one shared alert panel. Every Open* helper goes through one of two
 * OpenAlertPanel overloads. Each overload closes any alert that is already open, stores the type,
 * button texts and a callback in fields, and then asks UIManager to open the AlertMessage panel;
 * the public getters expose those fields. ExecuteCallback takes the clicked button, picks the
 * three-way or bool callback by the stored type and clears it before invoking. The remaining
 * methods open yes/no prompts whose Yes answer opens a recharge or exchange panel, or show a tip
 * when that panel is unavailable.
 */
using System.Collections.Generic;

///<summary>
///AlerMgr SimpleTips 走马灯
///RewardMsg 获得奖励的走马灯
///RewardAlert	获得奖励的Alert
///YesMsg	通知类
///YesOrNoMsg	是否确认之类
///YesOrNoOrCancelMessage 是，否，取消
///ItemsYesOrNoMessage 带物品的是否确认 event的值直接null
///</summary>
public class AlertMgr : Singleton<AlertMgr>
{
	/// <summary>
	/// Chooses the callback in ExecuteCallback: YesOrNoOrCancelMessage uses _threeCallbackFunc, and
	/// every other type uses _callbackFunc.
	/// </summary>
	private AlertType		_alertPanelType; 
	private string			_alertTips;
	private string			_alertYesBtnText;
	private string			_alertNoBtnText;
	private string			_alertCancelBtnText;
	/// <summary>
	/// When false, a Cancel click drops the bool callback without calling it. When true, Cancel
	/// reaches the callback as false.
	/// </summary>
	private bool			_cancelAsNo;
	private Callback<bool>	_callbackFunc;
	private Callback<AlertClickType> _threeCallbackFunc;
	
	public AlertType AlertPanelType{get{return _alertPanelType;}}
	public string AlertTips{get {return _alertTips;}}
	public string AlertYesBtnText{get {return _alertYesBtnText;}}
	public string AlertNoBtnText{get {return _alertNoBtnText;}}
	public string AlertCancelBtnText{get {return _alertCancelBtnText;}}

	//打开带物品  是 否的Alert
	public void OpenYesOrNoPanel(string tips, List<RewardItem> needItems,Callback<bool> callback=null,string btnYesText=null,string btnNoText=null,bool blankValid=true)
	{
		// blankValid is forwarded as cancelAsNo, and needItems goes to UIManager.OpenPanel as the
		// panel's open parameter.
		OpenAlertPanel(AlertType.ItemsYesOrNoMessage,callback,tips,btnYesText,btnNoText,blankValid,needItems);
	}

	//打开是 否的Alert
	public void OpenYesOrNoPanel(string tips, Callback<bool> callback=null,string btnYesText=null,string btnNoText=null,bool blankValid=true)
	{
		OpenAlertPanel(AlertType.YesOrNoMessage,callback,tips,btnYesText,btnNoText,blankValid);
	}

	//打开是的Alert
	public void OpenYesPanel(string tips,Callback<bool> callback,string btnYesText=null)
	{
		// Yes-only panels pass cancelAsNo true, so a Cancel still calls the callback, with false.
		OpenAlertPanel(AlertType.YesMessage,callback,tips,btnYesText,null,true);
	}
	public void OpenYesPanel(string tips,string btnYesText=null)
    {
        OpenAlertPanel(AlertType.YesMessage,null,tips,btnYesText,null,true);
    }

	public void OpenSimpleTips(string tips,string btnText=null)
    {
        OpenAlertPanel(AlertType.SimpleMessage,null,tips,btnText,null,true);
    }
    
    //打开是否确定取消的Alert
    public void OpenYesNoCancelPanel(string tips,string btnYesText,string btnNoText,string btnCancelText,Callback<AlertClickType> callback)
	{
		OpenAlertPanel(AlertType.YesOrNoOrCancelMessage,callback,tips,btnYesText,btnNoText,btnCancelText);
	}

	public void OpenAlertPanel(AlertType type,Callback<bool> callback,string tips,string btnYesText,string btnNoText,bool cancelAsNo,List<RewardItem> needItems = null)
	{
		UIManager um = Singleton<UIManager>.Instance;
		// Only one alert shows at a time: an open one is closed, and its stored texts and callback
		// are overwritten below.
		if (um.IsPanelOpend(PanelType.AlertMessage))
		{
			um.ClosePanel(PanelType.AlertMessage,true);
		}

		_alertPanelType = type;
		
		_alertTips = tips;
		_alertYesBtnText = btnYesText;
		_alertNoBtnText = btnNoText;
		_cancelAsNo = cancelAsNo;
		
		_callbackFunc = callback;
		
		// The fields are assigned before OpenPanel, so they already hold this alert's values when
		// the panel opens.
		um.OpenPanel(PanelType.AlertMessage, false, needItems);
	}

	public void OpenAlertPanel(AlertType type,Callback<AlertClickType> callback,string tips,string btnYesText,string btnNoText,string btnCancelText)
	{
		UIManager um = Singleton<UIManager>.Instance;
		if (um.IsPanelOpend(PanelType.AlertMessage))
		{
			um.ClosePanel(PanelType.AlertMessage,true);
		}
		
		_alertPanelType = type;
		
		_alertTips = tips;
		_alertYesBtnText = btnYesText;
		_alertNoBtnText = btnNoText;
		_alertCancelBtnText = btnCancelText;
		// The three-button variant never treats Cancel as No, and it leaves _callbackFunc
		// untouched.
		_cancelAsNo = false;
		
		_threeCallbackFunc = callback;
		
		um.OpenPanel(PanelType.AlertMessage, false);
	}

	//执行Alert的回调
	public void ExecuteCallback(AlertClickType type)
	{
		// Uses the type of the most recently opened alert to decide which callback applies.
		if(Singleton<AlertMgr>.Instance.AlertPanelType == AlertType.YesOrNoOrCancelMessage){
			if (_threeCallbackFunc != null)
			{
				// The field is cleared before invoking, so the callback runs at most once. If the
				// callback opens a new alert, that alert's callback is not wiped afterwards.
				Callback<AlertClickType> safeCB = _threeCallbackFunc;
				_threeCallbackFunc = null;
				safeCB(type);
			}
		}else{
			if (_callbackFunc != null)
			{
				// Yes gives true, and No gives false. Cancel gives false when cancelAsNo is true;
				// otherwise the callback is discarded unseen.
				if (!_cancelAsNo && type == AlertClickType.Cancel)
				{
					_callbackFunc = null ;
				}else{
					Callback<bool> safeCB = _callbackFunc;
					_callbackFunc = null;
					safeCB(type == AlertClickType.Yes ? true : false);
				}
			}
		}
	}

	public void NoticeRechargeSoul()
	{
		OpenYesOrNoPanel(LanUtil.GetLanStr(2103), OpenRechargeSoulCallBack, LanUtil.GetLanStr(2104));
	}

	/// <summary>
	/// Runs only on Yes, so No or a dropped Cancel opens nothing.
	/// </summary>
	private void OpenRechargeSoulCallBack(bool yesOrNo)
	{
        if (yesOrNo)
        {
            OpenRechargeSoul();
        }
	}

	//打开充值界面
	public bool OpenRechargeSoul(int commodityId = 0)
	{
		UIManager um = Singleton<UIManager>.Instance;
		bool ret = true;
		bool isOpen = Singleton<GameManager>.Instance.RechargeMgr.IsOpen;
		// When RechargeMgr is not open, a simple tip is shown and the method returns false without
		// opening a panel.
		if (isOpen)
        {
            // A commodityId of 0 means no specific item and is passed as null rather than as a
            // boxed 0.
            object param = commodityId != 0? (object)commodityId : null;
            ret = um.OpenPanel(PanelType.ReChargeSoulPanel, false, param);
		}
		else
		{
			ret = false;
			OpenSimpleTips(LanUtil.GetLanStr(2111));
		}

		return ret;
	}	
			
	//提醒兑换黄金
	public void NoticeExchangeGold()
	{
		OpenYesOrNoPanel(LanUtil.GetLanStr(2101), OnExchangeGold, LanUtil.GetLanStr(2102));
	}
	
	private void OnExchangeGold(bool yesOrNo)
	{
        if (yesOrNo)
        {
            OpenExchangePanel(ExchangeType.ExchangeGold);
        }
	}
	
	//提醒兑换体力
	public void NoticeExchangeHealth()
	{
		OpenYesOrNoPanel(LanUtil.GetLanStr(2107), OnExchangeHealth, LanUtil.GetLanStr(2108));
	}
	
	private void OnExchangeHealth(bool yesOrNo)
	{
        if (yesOrNo)
        {
            OpenExchangePanel(ExchangeType.ExchangePower);
        }

	}
	
	//打开兑换界面
	public bool OpenExchangePanel(ExchangeType type)
	{
		UIManager um = Singleton<UIManager>.Instance;
		bool ret = true;
		bool isMeetRequiredLevel = ExchangeMgr.IsMeetRequiredLevel();
		// The exchange panel opens only when ExchangeMgr's level check passes; otherwise a tip is
		// shown and false is returned.
		if (isMeetRequiredLevel)
		{
			ret = um.OpenPanel(PanelType.ExchangePanel, false, type);
		}
		else
		{
			ret = false;
			OpenSimpleTips(LanUtil.GetLanStr(2318));
		}
		
		return ret;
	}
	

}
