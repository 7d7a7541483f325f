/*
 * Drives a phone-number registration panel: the player enters a number, asks for a verification
 * code, then submits the code to register, while the panel shows reward icons. Awake wires both
 * buttons and subscribes to the phone manager's tick, verify-result, success and state-change
 * events, and OnDestroy removes them. Each opening refreshes the button states and the reward
 * icons, and the manager callbacks do nothing while the panel is not opened. Reward icons are
 * pooled in _rewardList, seeded with the scene's rewardIcon as entry 0 and grown by cloning that
 * template.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobilePhonePanel : MonoBehaviour
{

	#region UI构件及变量
	/// <summary>
	/// 提交注册按钮
	/// </summary>
	public UIButton btnCommit;

	/// <summary>
	/// 发送验证码按钮
	/// </summary>
	public UIButton btnVerify;

	/// <summary>
	/// 发送验证码文本
	/// </summary>
	public UILabel labelVerify;

	/// <summary>
	/// 手机号输入框
	/// </summary>
	public UIInput phoneNumInput;

	/// <summary>
	/// 验证码输入框
	/// </summary>
	public UIInput verifyCodeInput;

	/// <summary>
	/// 活动规则
	/// </summary>
	public UILabel labelRule;

	/// <summary>
	/// 奖励显示
	/// </summary>
	public ItemIconInfo rewardIcon;

	/// <summary>
	/// 奖励显示格子
	/// </summary>
	public UIGrid rewardGrid;
	#endregion

	#region private 成员变量
	private OpenClosePanel _openClosePanel;

	/// <summary>
	/// Pool of reward icon widgets where index i shows reward i; entries past the current reward
	/// count are kept but hidden so later openings can reuse them.
	/// </summary>
	private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();	/// 奖励列表控件列表
	#endregion


	#region Unity methods
	void Awake()
	{
		if (btnCommit == null || phoneNumInput == null || btnVerify == null || labelVerify == null || verifyCodeInput == null || rewardIcon == null || rewardGrid == null || labelRule == null)
		{
			if (Global.DEBUG)
				Debug.LogError("MobilePhonePanel component not bind!");
		}

		// The bound template icon becomes slot 0, so the first reward reuses it instead of cloning
		// it.
		_rewardList.Add(rewardIcon);

		_openClosePanel = this.GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

		EventDelegate.Add(btnCommit.onClick, OnCommit);
		EventDelegate.Add(btnVerify.onClick, OnVerify);


		// These subscriptions last from Awake to OnDestroy, not just while the panel is open,
		// which is why each handler checks IsOpened itself.
		MobilePhoneMgr mgr = Singleton<GameManager>.Instance.MobilePhoneMgr;
		mgr.TickEvent += OnTick;
		mgr.VerifyResultEvent += OnVerifyResult;
		mgr.RegSuccessEvent += OnRegSuccess;
		mgr.RegStateStateChangedEvent += OnRegStateStateChanged;
	}

	void OnDestroy()
	{
		GameManager gManger = Singleton<GameManager>.Instance;
		if (gManger != null)
		{
			gManger.MobilePhoneMgr.TickEvent -= OnTick;
			gManger.MobilePhoneMgr.VerifyResultEvent -= OnVerifyResult;
			gManger.MobilePhoneMgr.RegSuccessEvent -= OnRegSuccess;
			gManger.MobilePhoneMgr.RegStateStateChangedEvent -= OnRegStateStateChanged;
		}

		if (_openClosePanel != null)
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
	}
	#endregion

	#region private methods
	void OnPanelOpenStart(object param)
	{
		// Runs at the start of every opening, so the countdown, button states and rewards match
		// the manager's current data.
		UpdateRegInfo();
		UpdateReward();
	}

	void OnRegStateStateChanged()
	{
		if (!_openClosePanel.IsOpened)
			return;

		UpdateRegInfo();
	}

	void OnVerify()
	{
		string phoneNum = phoneNumInput.value;

		MobilePhoneMgr.VerifyResult result = Singleton<GameManager>.Instance.MobilePhoneMgr.ReqVerify(phoneNum);
		// Only InvalidTelephoneNum gets a tip here; results raised through VerifyResultEvent are
		// handled in OnVerifyResult.
		if (result == MobilePhoneMgr.VerifyResult.InvalidTelephoneNum)
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5630));
	}

	/// <summary>
	/// 更新奖励物品
	/// </summary>
	void UpdateReward()
	{
		int curIndex = 0;

		List<ItemInfo> rewardList = Singleton<GameManager>.Instance.MobilePhoneMgr.RewardList;
		int count = rewardList.Count;
		// Fills one icon per reward, with GetItemIcon cloning when the pool is short; curIndex
		// carries over into the hiding loop below.
		while (curIndex < count)
		{
			ItemInfo info = rewardList[curIndex];
			ItemIconInfo iconInfo = GetItemIcon(curIndex);
			iconInfo.SetItem(IconSystemId.Item, info.ItemId, info.ItemCount, validity: info.Validity);
			curIndex++;
		}


		// Hides the leftover pooled icons, e.g. with 4 pooled icons and 2 rewards, slots 0-1 are
		// filled and 2-3 hidden.
		count = _rewardList.Count;
		while (curIndex < count)
		{
			_rewardList[curIndex].gameObject.SetActive(false);
			curIndex++;
		}

		// Lays the grid out again after icons were shown or hidden.
		rewardGrid.Reposition();
	}

	/// <summary>
	/// 获取奖励物品控件
	/// </summary>
	/// <param name="index">控件索引</param>
	/// <returns></returns>
	ItemIconInfo GetItemIcon(int index)
	{
		ItemIconInfo icon = null;
		// Indexes must be requested in order from 0, because a clone is appended at the end of the
		// list and only lands at index when index equals the current count.
		if (index < _rewardList.Count)
		{
			//当件物品已存在，则重用控件
			icon = _rewardList[index];
		}
		else
		{
			//控件不存在，复制实例化一个
			Transform tempTransfrom = rewardIcon.transform;
			icon = GameObject.Instantiate(rewardIcon, tempTransfrom.position, tempTransfrom.rotation) as ItemIconInfo;
			// The clone is given the template's parent and scale so it sits as a sibling in the
			// same grid.
			icon.transform.parent = tempTransfrom.parent;
			icon.transform.localScale = tempTransfrom.localScale;
			_rewardList.Add(icon);
		}

		// A reused icon may have been hidden by an earlier UpdateReward, so every returned icon is
		// reactivated.
		icon.gameObject.SetActive(true);
		return icon;
	}

	void OnRegSuccess()
	{
		if (!_openClosePanel.IsOpened)
			return;

		// The panel is exclusive: its close opens the city's main panel again, which closes the main group's panels, so the
		// tip opens after it.
		MainSceneUIManager.Instance.ClosePanel(PanelType.MobilePhonePanel);

		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5631));
	}

	void OnVerifyResult(MobilePhoneMgr.VerifyResult result)
	{
		if (!_openClosePanel.IsOpened)
			return;

		if (result == MobilePhoneMgr.VerifyResult.VerifyCodeError)
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5632));
		else if (result == MobilePhoneMgr.VerifyResult.UserAlreadyExist)
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5637));
	}

	void UpdateRegInfo()
	{
		MobilePhoneMgr phoneMgr = Singleton<GameManager>.Instance.MobilePhoneMgr;


		float leftTime = phoneMgr.VerifyLeftTime;
		// A running countdown means a code was requested: submit is enabled, sending again is
		// blocked, and the label shows the rounded seconds, e.g. 12.6 left shows 13. At zero or
		// below only the verify button is enabled.
		if (leftTime > 0.0f)
		{
			btnCommit.isEnabled = true;
			btnVerify.isEnabled = false;
			labelVerify.text = string.Format(LanUtil.GetLanStr(4372), Mathf.RoundToInt(leftTime));
		}
		else
		{
			btnCommit.isEnabled = false;
			btnVerify.isEnabled = true;
			labelVerify.text = string.Format(LanUtil.GetLanStr(5635));
		}

		labelRule.text = LanUtil.GetLanStr(5638);
	}

	void OnTick()
	{
		if (!_openClosePanel.IsOpened)
			return;

		MobilePhoneMgr phoneMgr = Singleton<GameManager>.Instance.MobilePhoneMgr;
		float leftTime = phoneMgr.VerifyLeftTime;
		// Only rewrites the countdown text; the enabled state of the buttons is left to
		// UpdateRegInfo.
		if (leftTime > 0.0f)
			labelVerify.text = string.Format(LanUtil.GetLanStr(4372), Mathf.RoundToInt(leftTime));
	}

	void OnCommit()
	{
		string verifyCode = verifyCodeInput.value;

		MobilePhoneMgr.VerifyResult result = Singleton<GameManager>.Instance.MobilePhoneMgr.ReqReg(verifyCode);

		// Only InvalidVerifyCode gets a tip here; code errors and existing users are answered in
		// OnVerifyResult.
		if (result == MobilePhoneMgr.VerifyResult.InvalidVerifyCode)
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5636));
	}
	#endregion
}
