/*
 * Drives a ranking panel that shows recharge or consume rankings, either for one day or in total,
 * from data held by the RechargeRankMgr on GameManager. Awake wires the button clicks and the
 * manager's events. When the panel starts opening, SetLeftBox builds the left button column for
 * the manager's OpenNum mode, InitValue fills the dates and reward rows, and OpenPanelCommand is
 * called. Button handlers change the shared _rankType and _showType pair, then refresh both the
 * static info and the rank list. OnResSyncInfo rebuilds the left column when the mode or open type
 * changes, removing the old click handlers before adding new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using RechargeRankType = RechargeRankMgr.RankType;
using RechargeShowType = RechargeRankMgr.ShowType;

public class RechargeRankPanel : MonoBehaviour
{
	/// <summary>
	/// Child paths under a left box: mode 1 uses only Box1 inside leftBox2, while any other mode
	/// uses both Box1 and Box2 inside leftBox1.
	/// </summary>
	private const string Box1 = "LeftButtonBox/RankBox";
	private const string Box2 = "LeftButtonBox/RankBox1";
	private const string LabelText = "Label";
	/// <summary>
	/// The time labels are looked up under whichever left box SetLeftBox activates, so startDate,
	/// endDate and countDownTime stay null until SetLeftBox has run its full branch.
	/// </summary>
	private const string EndTimePath = "TimeBox/EndTime";
	private const string StartTimePath = "TimeBox/StartTime";
	private const string CountDownPath = "TimeBox/Countdown";
	public UIButton todayRankBtn;
	public UIButton allRankBtn;
	public UIButton RankContentBtn;

	public UILabel myRank;
	public OpenClosePanel rankListOpenClose;

	public GameObject rechargeHighLight;
	public GameObject consumeHighLight;
	public GameObject todayHighLight;
	public GameObject allHighLight;

	public List<RechargeRankRewardItem> rewardList;
	public GameObject leftBox1;
	public GameObject leftBox2;

	/// <summary>
	/// Together these select the ranking and period that every refresh reads; both hold the enums'
	/// zero values until a click, SetDefaultShowType or OnResSyncInfo changes them.
	/// </summary>
	private RechargeRankType _rankType;
	private RechargeShowType _showType;

	public RechargeRankType RankType { get { return _rankType; } }
	public RechargeShowType ShowType { get { return _showType; } }
	private UILabel startDate, endDate, countDownTime;

	private OpenClosePanel _openClosePanel = null;
	/// <summary>
	/// While true, SetLeftBox returns at once, so reopening the panel does not add the click
	/// handlers a second time; only RemoveOldLeftBoxSetting clears it.
	/// </summary>
	private bool leftBoxInit = false;
	/// <summary>
	/// The mode and type SetLeftBox last applied, kept so OnResSyncInfo can detect a change and
	/// remove exactly the handlers that were added.
	/// </summary>
	private int oldModeNum;
	private RechargeRankType oldRankType;
	private void Awake()
	{
		// The check only logs in debug builds and execution carries on, so a missing binding shows
		// up later where that field is first used.
		if (rechargeHighLight == null || consumeHighLight == null || rewardList.Count == 0 ||
			todayHighLight == null || allHighLight == null || todayRankBtn == null ||
			allRankBtn == null || myRank == null || RankContentBtn == null ||
			leftBox1 == null || leftBox2 == null || rankListOpenClose == null)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("RechargeRankPanel component not bind!");
			}
		}
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
		EventDelegate.Add(todayRankBtn.onClick, OnClickTodayBtn);
		EventDelegate.Add(allRankBtn.onClick, OnClickAllBtn);
		EventDelegate.Add(RankContentBtn.onClick, OnClickRankContentBtn);

		// The handlers below each return early while the panel is not opened, so these
		// subscriptions can stay attached until OnDestroy.
		var mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
		mgr.OnTickEvent += OnTick;
		mgr.OnRechargeRankListEvent += OnRechargeRankList;
		mgr.OnResSyncInfoEvent += OnResSyncInfo;
		mgr.OnRankCloseEvent += OnRankClose;
		leftBoxInit = false;
	}

	private void OnDestroy()
	{
		// Unsubscribing is skipped when no GameManager instance is returned.
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			var mgr = gameMgr.RechargeRankMgr;
			mgr.OnTickEvent -= OnTick;
			mgr.OnRechargeRankListEvent -= OnRechargeRankList;
			mgr.OnResSyncInfoEvent -= OnResSyncInfo;
			mgr.OnRankCloseEvent -= OnRankClose;
		}
	}

	/// <summary> 直接关闭按钮 </summary>
	private void OnRankClose()
	{
		// Reacts only while the panel is open: it shows a localized tip, then closes the panel
		// through the UI manager.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4373), null);
		OnCloseRechargeRankPanel();
	}

	/// <summary> 开始执行打开动画时调用 </summary>
	private void OnPanelOpenStart(object param)
	{
		var mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
		// When the manager reports the activity closed, nothing is built and OpenPanelCommand is
		// not called.
		if (!mgr.IsOpen)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarningFormat("--->RechargeRank is not open! but receive open func! check it!!!<-----");
			}
			return;
		}
		// SetLeftBox must run first because it assigns the date labels that InitValue writes to.
		SetLeftBox(mgr.OpenNum, mgr.GetOpenRankType());
		InitValue();
		mgr.OpenPanelCommand();
	}

	private void SetDefaultShowType()
	{
		var mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
		// When recharge ranking is off, Consume is forced; otherwise the current _rankType is
		// kept.
		if (!mgr.IsRechargeOpen)
		{
			_rankType = RechargeRankType.Consume;
		}
	}

	private void InitValue()
	{
		SetDefaultShowType();
		var mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
		// Highlights are updated before the info lookup, so they match the selection even when the
		// info is null and the method returns early.
		UpdateBtnShowState();
		var info = mgr.GetRankInfoByType(_rankType);
		if (info == null)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarningFormat("rechargeRank some info is null by -> {0}", _rankType);
			}
			return;
		}
		startDate.text = info.StartTime;
		endDate.text = info.EndTime;
		// The show type picks between the daily and the total reward lists for the rows.
		SetRewardValue(_showType == RechargeShowType.OneDay ? info.DayReward : info.SumReward);
	}

	private void SetSelfRank(RechargeRankBean bean)
	{
		// MyRank 1 gets a fixed localized string, 0 gets a string built from ImproveMoney alone,
		// and any other rank goes through GetTextIDByTypeAndShow with both rank and amount.
		if (bean.MyRank == 1)
		{
			myRank.text = LanUtil.GetLanStr(101189);
			return;
		}
		if (bean.MyRank == 0)
		{
			if (_rankType == RechargeRankType.Recharge)
			{
				// Recharge amounts are divided by 100 with integer division, so 12345 becomes 123;
				// consume amounts are shown unscaled.
				int value = bean.ImproveMoney / 100;
				myRank.text = string.Format(LanUtil.GetLanStr(129497), value);
			}
			else
			{
				myRank.text = string.Format(LanUtil.GetLanStr(129496), bean.ImproveMoney);
			}
		}
		else
		{
			myRank.text = GetTextIDByTypeAndShow(_rankType, _showType, bean);
		}
	}

	/// <summary>
	/// Chooses one of four text IDs by rank type and period; the parameters shadow the fields of
	/// the same name. Example: Recharge, All, MyRank 5, ImproveMoney 2050 formats text 101181 with
	/// 5 and 20.
	/// </summary>
	private string GetTextIDByTypeAndShow(RechargeRankType _rankType, RechargeShowType _showType, RechargeRankBean bean)
	{
		string result = null;
		int textId = 0;
		if (_rankType == RechargeRankType.Recharge)
		{
			textId = _showType == RechargeShowType.OneDay ? 101180 : 101181;
			int value = bean.ImproveMoney / 100;
			result = string.Format(LanUtil.GetLanStr(textId), bean.MyRank, value);
		}
		else
		{
			textId = _showType == RechargeShowType.OneDay ? 101182 : 101183;
			result = string.Format(LanUtil.GetLanStr(textId), bean.MyRank, bean.ImproveMoney);
		}
		return result;
	}

	private void SetRewardValue(List<RankingReward> rewards)
	{
		// Row i is paired with rewards[i] for every bound row, so rewards must hold at least as
		// many entries as rewardList.
		for (int i = 0; i < rewardList.Count; i++)
		{
			rewardList[i].InitValue(rewards[i]);
		}
	}


	private void OnClickRechargeBtn()
	{
		// Clicking the current selection does nothing; otherwise the period resets to OneDay and
		// both the info and the list are refreshed.
		if (_rankType == RechargeRankType.Recharge && _showType == RechargeShowType.OneDay)
		{
			return;
		}
		_rankType = RechargeRankType.Recharge;
		_showType = RechargeShowType.OneDay;
		InitValue();
		OnRechargeRankList();
	}

	private void OnClickConsumeBtn()
	{
		if (_rankType == RechargeRankType.Consume && _showType == RechargeShowType.OneDay)
		{
			return;
		}
		_rankType = RechargeRankType.Consume;
		_showType = RechargeShowType.OneDay;
		InitValue();
		OnRechargeRankList();
	}

	private void OnClickTodayBtn()
	{
		// Today and All keep the rank type and switch only the period.
		if (_showType == RechargeShowType.OneDay)
		{
			return;
		}
		_showType = RechargeShowType.OneDay;
		InitValue();
		OnRechargeRankList();
	}

	private void OnClickAllBtn()
	{
		if (_showType == RechargeShowType.All)
		{
			return;
		}
		_showType = RechargeShowType.All;
		InitValue();
		OnRechargeRankList();
	}

	private void UpdateBtnShowState()
	{
		rechargeHighLight.SetActive(_rankType == RechargeRankType.Recharge);
		consumeHighLight.SetActive(_rankType == RechargeRankType.Consume);
		todayHighLight.SetActive(_showType == RechargeShowType.OneDay);
		allHighLight.SetActive(_showType == RechargeShowType.All);
	}

	private void OnClickRankContentBtn()
	{
		// The nested rank list opens only while this panel is opened.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		rankListOpenClose.OpenPanel();
	}

	public void OnCloseRechargeRankPanel()
	{
		MainSceneUIManager mgr = SceneSingleton<MainSceneUIManager>.Instance;
		// Closing goes through MainSceneUIManager and is skipped when no instance is returned.
		if (mgr != null)
		{
			mgr.ClosePanel(PanelType.RechargeRankPanel);
		}
	}


	//协议接受事件
	private void OnTick()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		var gameMgr = Singleton<GameManager>.Instance;
		var mgr = gameMgr.RechargeRankMgr;
		var info = mgr.GetRankInfoByType(_rankType);
		if (info == null)
		{
			return;
		}
		// A positive TodayLeftTime is shown as a formatted countdown; zero or less shows a
		// separate localized text instead.
		if (info.TodayLeftTime > 0)
		{
			countDownTime.text = string.Format(LanUtil.GetLanStr(101185), info.TodayLeftTime.TimeToString2());
		}
		else
		{
			countDownTime.text = LanUtil.GetLanStr(101220);  
		}
	}

	private void OnRechargeRankList()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		var gameMgr = Singleton<GameManager>.Instance;
		var mgr = gameMgr.RechargeRankMgr;
		var bean = mgr.GetRankListByTypeAndShowType(_rankType, _showType);
		if (bean == null)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarningFormat("---->rechargeRank _rankType -> {0} _showType -> {1} receive rankList is null!", _rankType, _showType);
			}
			return;
		}
		List<string> nameList = bean.GetRankNameList();
		// Names fill the rows by index; rows beyond the name count keep their previous text, and
		// SetRewardPlayer writes only to rows that show a name.
		for (int i = 0; i < rewardList.Count; i++)
		{
			if (i < nameList.Count)
			{
				rewardList[i].SetRewardPlayer(nameList[i]);
			}
		}
		SetSelfRank(bean);
	}

	//----------------------租赁打开关闭功能-------------------
	private void OnResSyncInfo()
	{
		var mgr = Singleton<GameManager>.Instance.RechargeRankMgr;
		int num = mgr.OpenNum;
		RechargeRankType _type = mgr.GetOpenRankType();
		// An unchanged mode and type means nothing to rebuild.
		if (oldModeNum == mgr.OpenNum && oldRankType == _type)
		{
			return;
		}
		// In mode 1 only one ranking exists, so the selection is forced to the open type.
		if (num == 1)
		{
			_rankType = _type;
		}

		// The old handlers must be removed first, which also clears leftBoxInit so SetLeftBox runs
		// again.
		RemoveOldLeftBoxSetting(oldModeNum, oldRankType);
		SetLeftBox(mgr.OpenNum, _type);
	}

	/// <summary>
	/// 设置左侧按钮
	/// </summary>
	/// <param name="num">模式</param>
	/// <param name="_type"></param>
	private void SetLeftBox(int num, RechargeRankType _type)
	{
		if (leftBoxInit)
		{
			return;
		}
		leftBoxInit = true;
		oldModeNum = num;
		oldRankType = _type;
		if (num == 1)
		{
			leftBox1.SetActive(false);
			leftBox2.SetActive(true);
			// All and Count are rejected after the boxes are toggled, so no button is bound and no
			// time label is looked up in that case.
			if (_type == RechargeRankType.All || _type == RechargeRankType.Count)
			{
				if (Global.DEBUG)
				{
					UnityEngine.Debug.LogWarningFormat("type can only use recharge or Consume");
				}
				return;
			}
			leftBox2.transform.Find(string.Format("{0}/{1}", Box1, LabelText)).GetComponent<UILabel>().text =
				(_type == RechargeRankType.Recharge) ? LanUtil.GetLanStr(129498) : LanUtil.GetLanStr(129499);
			UIButton button = leftBox2.transform.Find(Box1).GetComponent<UIButton>();
			// The single button gets the handler that matches the open type.
			if (_type == RechargeRankType.Recharge)
			{
				EventDelegate.Add(button.onClick, OnClickRechargeBtn);
			}
			else
			{
				EventDelegate.Add(button.onClick, OnClickConsumeBtn);
			}
			startDate = leftBox2.transform.Find(StartTimePath).GetComponent<UILabel>();
			endDate = leftBox2.transform.Find(EndTimePath).GetComponent<UILabel>();
			countDownTime = leftBox2.transform.Find(CountDownPath).GetComponent<UILabel>();
		}
		else
		{
			// Any mode other than 1 shows leftBox1 with both the recharge and the consume button.
			leftBox1.SetActive(true);
			leftBox2.SetActive(false);
			leftBox1.transform.Find(string.Format("{0}/{1}", Box1, LabelText)).GetComponent<UILabel>().text = LanUtil.GetLanStr(129498);
			EventDelegate.Add(leftBox1.transform.Find(Box1).GetComponent<UIButton>().onClick, OnClickRechargeBtn);
			leftBox1.transform.Find(string.Format("{0}/{1}", Box2, LabelText)).GetComponent<UILabel>().text = LanUtil.GetLanStr(129499);
			EventDelegate.Add(leftBox1.transform.Find(Box2).GetComponent<UIButton>().onClick, OnClickConsumeBtn);
			startDate = leftBox1.transform.Find(StartTimePath).GetComponent<UILabel>();
			endDate = leftBox1.transform.Find(EndTimePath).GetComponent<UILabel>();
			countDownTime = leftBox1.transform.Find(CountDownPath).GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// 函数中的num type 是之前的配置 不等于当前配置
	/// </summary>
	/// <param name="num"></param>
	/// <param name="_type"></param>
	private void RemoveOldLeftBoxSetting(int num, RechargeRankType _type)
	{
		// Must be given the stored mode and type, so each Remove targets the same button and
		// handler that SetLeftBox added.
		if (num == 1)
		{
			UIButton button = leftBox2.transform.Find(Box1).GetComponent<UIButton>();
			if (_type == RechargeRankType.Recharge)
			{
				EventDelegate.Remove(button.onClick, OnClickRechargeBtn);
			}
			else
			{
				EventDelegate.Remove(button.onClick, OnClickConsumeBtn);
			}
		}
		else
		{
			EventDelegate.Remove(leftBox1.transform.Find(Box1).GetComponent<UIButton>().onClick, OnClickRechargeBtn);
			EventDelegate.Remove(leftBox1.transform.Find(Box2).GetComponent<UIButton>().onClick, OnClickConsumeBtn);
		}
		leftBoxInit = false;
	}
	//----------------------租赁打开关闭功能-------------------
}
