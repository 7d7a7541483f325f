/*
 * Drives the lottery screen: it shows costs, free-draw countdowns, discount badges and the draws
 * left to the next multiple of ten for gold and soul draws. It also turns button presses into
 * LotteryMgr requests and shows the results. Awake wires buttons, tab toggles, LotteryMgr events
 * and the player's attribute event once. Opening the panel refreshes the labels, subscribes to the
 * two cooldown events and picks a sub-panel by toggle; closing or destroying it unsubscribes them.
 * A reward event either opens LotteryRewardPanel at once or first plays a button effect and opens
 * it after a timer, with an input mask covering the gap.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class LotteryPanel : MonoBehaviour 
{
	public UIToggle normalLotteryTg;				// 普通抽奖标签页
	public OpenClosePanel normalLotteryOpen;		// 普通抽奖面板
	public UIToggle moneyLottertyTg;				// 声望抽奖标签页
	public OpenClosePanel moneyLotteryOpen;			// 声望抽奖面板
    public UIToggle SpecialLottertyTg;              // 特殊抽奖标签页
    public OpenClosePanel specialLotteryOpen;       // 特殊抽奖标签面板

    public UILabel labGoldCountReward;			// 金币抽奖倒计时
    public UILabel labGoldFreeCount;			// 金币抽奖免费次数
	public UILabel labGoldCost;					// 金币抽奖消耗
	public UILabel labGoldCostTen;				// 金币10连抽消耗
    public GameObject goldTenPreferentialObj;       // 金币10连抽无折扣标签
    public GameObject goldTenDiscountObj;           // 金币10连抽折扣标签
    public UILabel labGoldTenDiscount;              // 金币10连抽折扣

	public UILabel labSoulCountReward;			// 声望抽奖倒计时
	public UILabel labSoulFreeTime;				// 声望抽奖免费倒计时
	public UILabel labSoulCost;					// 声望抽奖消耗
	public UILabel labSoulCostTen;				// 声望抽奖消耗
    public GameObject soulTenPreferentialObj;       // 声望10连抽无折扣标签
    public GameObject soulTenDiscountObj;           // 声望10连抽折扣标签
    public UILabel labSoulTenDiscount;              // 声望10连抽折扣

    public UILabel labSpecialCost;                  // 特殊抽奖消耗

	public UIButton btnGold;					// 金钱抽奖按钮
	public UIButton btnGoldTen;					// 金钱10连抽按钮
	public UIButton btnSoul;					// 声望抽奖按钮
	public UIButton btnSoulTen;					// 声望10连抽按钮
    public UIButton btnSpecial;                 // 特殊抽奖按钮
	public GameObject firstSoulOneSpr;			// 声望单抽首次标志
	public GameObject otherSoulOneSpr;			// 声望单抽其他标志
	public GameObject firstSoulTenSpr;    		// 声望十抽首次标志
	public GameObject otherSoulTenSpr;			// 声望十抽其他标志

    public GameObject goldTgHintGo;             // 金币标签免费提示
    public GameObject goldBtnHintGo;            // 金币按钮免费提示
    public GameObject soulTgHintGo;             // 声望标签免费提示
    public GameObject soulBtnHintGo;            // 声望按钮免费提示

	/// <summary>
	/// Delay handed to TimerEventMgr between starting soulEffect and opening the reward panel after
	/// a single soul draw; the next two fields do the same for the ten-draw and special effects.
	/// </summary>
	public float btnSoulEffectTime = 0;
	public float btnSoulTenEffectTime = 0;
    public float btnSpecialEffectTime = 0;
	public OneTimeEffect soulEffect;
	public OneTimeEffect soulTenEffect;
    public OneTimeEffect specialEffect;

    public OpenClosePanel characterShowPanel;

	/// <summary>
	/// Pending timer that will open the reward panel; it is cancelled before a new one is added, so
	/// at most one such timer is pending.
	/// </summary>
	private TimerEvent _effectTimer;
	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// These flags record whether UpdateGoldCD and UpdateSoulCD are attached to LotteryMgr, so
	/// UnsubscribeCDTimeEvent only removes handlers that were added, even when both OnCloseStart
	/// and OnDestroy call it.
	/// </summary>
	private bool _isRegistGoldTime = false;
	private bool _isRegistSoulTime = false;

	void Awake()
    {
        // If any of the listed bindings is missing, every subscription below is skipped and the
        // panel stays inert; the toggles, sub-panels and hint objects are not part of this check.
        if (labGoldCountReward == null || labGoldFreeCount == null || labGoldCost == null || labGoldCostTen == null || labSoulCountReward == null || labSoulFreeTime == null || labSoulCost == null || labSoulCostTen == null || labSpecialCost == null || btnGold == null ||
            btnGoldTen == null || btnSoul == null || btnSoulTen == null || btnSpecial == null || firstSoulTenSpr == null || firstSoulOneSpr == null || otherSoulOneSpr == null || otherSoulTenSpr == null ||
            goldTenDiscountObj == null || goldTenPreferentialObj == null || labGoldTenDiscount == null || soulTenDiscountObj == null || soulTenPreferentialObj == null || labSoulTenDiscount == null)
		{
			if (Global.DEBUG)
				Debug.LogError("LotteryPanel bind error");
			return;
		}

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The panel's own open and close events drive refreshing and the cooldown subscriptions,
        // so the labels are only kept live while the panel is shown.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

		EventDelegate.Add(btnGold.onClick, OnBuyByGold);
		EventDelegate.Add(btnGoldTen.onClick, OnBuyTenByGold);
		EventDelegate.Add(btnSoul.onClick, OnBuyBySoul);
		EventDelegate.Add(btnSoulTen.onClick, OnBuyTenBySoul);
        EventDelegate.Add(btnSpecial.onClick, OnBuySpecial);
        EventDelegate.Add(normalLotteryTg.onChange, OnNormalLotteryChange);
        EventDelegate.Add(moneyLottertyTg.onChange, OnMoneyLotteryChange);
        EventDelegate.Add(SpecialLottertyTg.onChange, OnSpecialLotteryChange);
         
		// These handlers are attached to long-lived managers and must be detached in OnDestroy, or
		// the managers keep calling into a destroyed panel.
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		lotteryMgr.OnLotteryInfoChanged += UpdatePanel;
		lotteryMgr.OnLotteryRewardEvent += OnLotteryReward;
        lotteryMgr.OnLotteryDiscountChangeEvent += OnLotteryDiscountChange;
        GameManager gm = Singleton<GameManager>.Instance;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += PlayerAttributeChanged;
    }

   void Start()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // The ten-draw cost labels are set here once; afterwards only UpdateTenGoldCost and
        // UpdateTenSoulCost rewrite their text, when a discount change event arrives.
        labGoldCostTen.text = string.Format(LanUtil.GetLanStr(2004), lotteryMgr.GoldTenCost);
        labSoulCostTen.text = string.Format(LanUtil.GetLanStr(2004), lotteryMgr.SoulTenCost);
        labSpecialCost.text = string.Format(LanUtil.GetLanStr(2004), lotteryMgr.SpecialCost);
    }

	void OnDestroy()
	{
		// _openClosePanel is null when Awake returned early on a missing binding, hence the guard.
		if (_openClosePanel != null)
		{
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		GameManager gm = Singleton<GameManager>.Instance;
		// During shutdown the GameManager singleton may already be gone, in which case there is
		// nothing left to detach from.
		if (gm != null)
		{
			LotteryMgr lotteryMgr = gm.Lottery;
			lotteryMgr.OnLotteryInfoChanged -= UpdatePanel;
			lotteryMgr.OnLotteryRewardEvent -= OnLotteryReward;
            lotteryMgr.OnLotteryDiscountChangeEvent -= OnLotteryDiscountChange;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= PlayerAttributeChanged;
		}
		UnsubscribeCDTimeEvent();
	}

	void OnLotteryReward()
	{
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // An already open reward panel is refreshed in place at once; otherwise gold draws show
        // the panel immediately and every other type goes through the button effect first.
        if (Singleton<UIManager>.Instance.IsPanelOpend(PanelType.LotteryRewardPanel))
        {
            ShowRewardPanel();
        }
        else if (lotteryMgr.LastType != LotteryType.Gold && lotteryMgr.LastType != LotteryType.TenGold)
            ShowRewardEffect();
        else
            ShowRewardPanel();
    }

	void ShowRewardEffect()
	{
        LotteryType curType = Singleton<GameManager>.Instance.Lottery.LastType;
        // A new reward cancels any pending timer, so only the latest effect leads to the reward
        // panel.
        if (_effectTimer != null)
        {
            _effectTimer.Cancel();
            _effectTimer = null;
        }
        if (curType == LotteryType.Soul)
        {
            soulEffect.ForcePlayEffect();
            // Unscaled time makes the delay run even if the game's time scale is changed or
            // paused.
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSoulEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        else if (curType == LotteryType.TenSoul)
        {
            soulTenEffect.ForcePlayEffect();
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSoulTenEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        else if (curType == LotteryType.Special)
        {
            specialEffect.ForcePlayEffect();
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSpecialEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        // The input mask blocks touches while the effect plays; ShowRewardPanel closes it again.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
    }

	void ShowRewardPanel()
	{
		// Called either directly or as the timer callback, so the reference is dropped here; a
		// timer that has already fired must not be cancelled later.
		_effectTimer = null;
		UIManager uiMgr = Singleton<UIManager>.Instance;
		// The reward list is passed only when OpenPanel reports success; the mask is closed in
		// either case.
		if (uiMgr.OpenPanel(PanelType.LotteryRewardPanel))
		{
			OpenClosePanel panel = uiMgr.GetPanel(PanelType.LotteryRewardPanel);
			LotteryRewardPanel rewardPanel = panel.GetComponent<LotteryRewardPanel>();
            List<LotteryRewardItem> items = Singleton<GameManager>.Instance.Lottery.RewardItems;
            rewardPanel.UpdateReward(items);
		}
		uiMgr.ClosePanel(PanelType.InputMaskPanel, false);
	}

	void OnPanelStartOpen(object param)
    {
        UpdatePanel();
        SubscribeCDTimeEvent();
        // The tab is chosen from the toggle states at open time; when neither the normal nor the
        // money toggle is on, the special tab is opened.
        if (normalLotteryTg.value)
        {
            OpenNormalLottery();
        }
        else if (moneyLottertyTg.value)
        {
            OpenMoneyLottery();
        }
        else
        {
            OpenSpeciaLottery();
        }
    }

    void OnNormalLotteryChange()
    {
        // UIToggle fires onChange both for the toggle being switched off and the one switched on,
        // so only the newly checked one acts; changes while the panel is closed are ignored
        // because OnPanelStartOpen picks the tab itself.
        if (!_openClosePanel.IsOpened || !UIToggle.current.value)
            return;

        OpenNormalLottery();
    }

    void OpenNormalLottery()
    {
        // Each Open helper opens one sub-panel and closes the other two, so exactly one tab
        // content is visible.
        normalLotteryOpen.Open();
        moneyLotteryOpen.Close(false);
        specialLotteryOpen.Close(false);
    }

    void OnMoneyLotteryChange()
    {
        if (!_openClosePanel.IsOpened || !UIToggle.current.value)
            return;

        OpenMoneyLottery();
    }

    void OpenMoneyLottery()
    {
        normalLotteryOpen.Close(false);
        moneyLotteryOpen.Open();
        specialLotteryOpen.Close(false);
    }

    void OnSpecialLotteryChange()
    {
        if (!_openClosePanel.IsOpened || !UIToggle.current.value)
            return;

        OpenSpeciaLottery();
    }

    void OpenSpeciaLottery()
    {
        normalLotteryOpen.Close(false);
        moneyLotteryOpen.Close(false);
        specialLotteryOpen.Open();
    }

    void OnCloseStart()
    {
        UnsubscribeCDTimeEvent();
    }	

	// 订阅倒计时
	void SubscribeCDTimeEvent()
	{
		// The handlers are added without checking the flags, so this relies on each open being
		// followed by a close before the next open.
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		lotteryMgr.OnGoldCDChanged += UpdateGoldCD;
		_isRegistGoldTime = true;
		lotteryMgr.OnSoulCDChanged += UpdateSoulCD;
		_isRegistSoulTime = true;
	}
	// 取消订阅倒计时
	void UnsubscribeCDTimeEvent()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		// Returns before clearing the flags when the manager no longer exists.
		if (gameMgr == null)
			return;

		if (_isRegistGoldTime)
		{
			gameMgr.Lottery.OnGoldCDChanged -= UpdateGoldCD;
		}
		_isRegistGoldTime = false;

		if (_isRegistSoulTime)
		{
			gameMgr.Lottery.OnSoulCDChanged -= UpdateSoulCD;
		}
		_isRegistSoulTime = false;
	}

	/// <summary>
	/// Changes the sprite only when CharacterResourceConfig finds a resource for the id and stage;
	/// the out parameter supplies the atlas that holds the portrait.
	/// </summary>
	void SetCharacterPortrait(UISprite sprite, int resourceId, int stage)
	{
		CharacterResourceConfig resCfg = null;
		CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(resourceId, stage, out resCfg);
		if (resource != null)
		{
			sprite.atlas = resCfg.PortraitAtlas;
			sprite.spriteName = resource.portrait;
			sprite.MakePixelPerfect();
		}
	}

	void UpdatePanel()
	{
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		// Cost labels, free hints and countdowns come first; the draw-count texts, first-draw
		// markers and discount badges follow.
		UpdateGoldCost();
		UpdateSoulCost();

		// The count is reduced modulo 10 to show how many draws remain to the next multiple of
		// ten: a count of 23 gives times 3 and shows 7, while 20 gives 0 and selects the other
		// string.
		int times = lotteryMgr.LotteryInfo.ALotteryCount % 10;
		if (times == 0)
        {
            labGoldCountReward.text = LanUtil.GetLanStr(2805);
		}
		else
		{
			labGoldCountReward.text = string.Format(LanUtil.GetLanStr(2804), 10 - times);
		}

		times = lotteryMgr.LotteryInfo.BLotteryCount % 10;
		if (times == 0)
		{
			labSoulCountReward.text = LanUtil.GetLanStr(2807);
		}
		else
		{
			labSoulCountReward.text = string.Format(LanUtil.GetLanStr(2806), 10 - times);
		}

		// Each first-time flag switches between two sprites, with 1 showing the first-draw sprite
		// and 0 the other; any other value hides both.
		firstSoulTenSpr.SetActive(lotteryMgr.LotteryInfo.SilverTenFirst == 1);
		otherSoulTenSpr.SetActive(lotteryMgr.LotteryInfo.SilverTenFirst == 0);
		firstSoulOneSpr.SetActive(lotteryMgr.LotteryInfo.BFirstTime == 1);
		otherSoulOneSpr.SetActive(lotteryMgr.LotteryInfo.BFirstTime == 0);

        // Exactly BASE_DISOUNT shows the no-discount badge; any other value shows the discount
        // badge with its number.
        if (lotteryMgr.GoldTenDiscountNum == LotteryMgr.BASE_DISOUNT)
        {
            goldTenDiscountObj.gameObject.SetActive(false);
            goldTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            goldTenDiscountObj.gameObject.SetActive(true);
            goldTenPreferentialObj.gameObject.SetActive(false);
            // The discount number is in ten-thousandths of full price, shown scaled to tenths:
            // 8000 becomes 8000 * 0.0001 * 10 = 8. Exactly 10000 means no discount, so the plain
            // badge is shown instead. This path formats the float to 7 digits, unlike
            // UpdateTenGoldCost, which rounds it.
            labGoldTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), (lotteryMgr.GoldTenDiscountNum * Global.INT_TO_FLOAT_FACTOR * 10).ToString("G7"));
        }

        if (lotteryMgr.SoulTenDiscountNum == LotteryMgr.BASE_DISOUNT)
        {
            soulTenDiscountObj.gameObject.SetActive(false);
            soulTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            soulTenDiscountObj.gameObject.SetActive(true);
            soulTenPreferentialObj.gameObject.SetActive(false);
            // Same scaling as the gold badge above, so 8500 is shown as 8.5.
            labSoulTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), (lotteryMgr.SoulTenDiscountNum * Global.INT_TO_FLOAT_FACTOR * 10).ToString("G7"));
        }
    }
    
	void UpdateGoldCost()
	{
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;

		// The shared builder is cleared before use because other code may have left text in it.
		StringBuilder sb = Global.defaultStringBuilder;
		// The gold free-draw limit shown as the denominator comes from lottery config entry 1.
		LotterySetting lotterySetting = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
		int curGold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        int oneTimes = lotteryMgr.GoldCost;
        // Both hints are hidden first and turned back on only in the free branch below, so they
        // end up visible only while free gold draws remain.
        if (goldBtnHintGo.activeSelf)
        {
            goldBtnHintGo.SetActive(false);
            goldTgHintGo.SetActive(false);
        }
        // Three states: while the cooldown runs, the countdown and paid cost are shown; after it,
        // a FreeCount of 0 shows the paid cost, otherwise the count used as free draws out of the
        // config limit and the free cost text.
        if (lotteryMgr.NextGoldCD <= 0)
		{
			if (lotteryMgr.FreeCount == 0)
			{
				labGoldFreeCount.text = LanUtil.GetLanStr(2801);
                labGoldCost.text = string.Format(LanUtil.GetLanStr(2004), oneTimes);
                // Affordability only changes the color: with 250 gold and a cost of 300 the label
                // turns to the disabled color.
                labGoldCost.color = (curGold >= oneTimes) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
            }
            else
			{
				sb.Clear();
                labGoldFreeCount.text = sb.AppendNumber(lotteryMgr.FreeCount).Append("/").AppendNumber(lotterySetting.CopperBoxFreeTimes).ToString();
                labGoldCost.text = LanUtil.GetLanStr(2803);
				labGoldCost.color = SceneSingleton<ColorConfig>.Instance.GetEnabledColor();
                if (!goldBtnHintGo.activeSelf)
                {
                    goldBtnHintGo.SetActive(true);
                    goldTgHintGo.SetActive(true);
                }
			}
		}
		else
		{
			// NextGoldCD is positive here, so UpdateGoldCD only writes the countdown and does not
			// call back into this method.
			UpdateGoldCD(lotteryMgr.NextGoldCD);
            labGoldCost.text = string.Format(LanUtil.GetLanStr(2004), oneTimes);
            labGoldCost.color = (curGold >= oneTimes) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
        }
        labGoldCostTen.color = (curGold >= lotteryMgr.GoldTenCost) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
    }

	/// <summary>
	/// Handler for LotteryMgr's cooldown tick. A positive value only updates the countdown text;
	/// zero or less triggers a full UpdateGoldCost, which reads NextGoldCD itself and falls back to
	/// the countdown if it is still positive.
	/// </summary>
	void UpdateGoldCD(float cd)
	{
		if (cd > 0)
		{
			labGoldFreeCount.text = string.Format(LanUtil.GetLanStr(2802), cd.TimeToString2());
		}
		else
		{
			UpdateGoldCost();
		}
	}

	void UpdateSoulCost()
	{
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int curSoul = playerInfo.Soul;
		// The soul single draw has no free-count limit: a running cooldown means a paid draw with
		// a visible countdown, and a finished one means a free draw with the countdown hidden and
		// the hints shown.
		if (lotteryMgr.NextSoulCD > 0)
		{
			UpdateSoulCD(lotteryMgr.NextSoulCD);
            int oneTimes = lotteryMgr.SoulCost;
            labSoulCost.text = string.Format(LanUtil.GetLanStr(2004), oneTimes);
            labSoulFreeTime.gameObject.SetActive(true);
            labSoulCost.color = (curSoul >= oneTimes) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
            if (soulBtnHintGo.activeSelf){
                soulBtnHintGo.SetActive(false);
                soulTgHintGo.SetActive(false);
            }
        }
        else
		{
			labSoulCost.text = LanUtil.GetLanStr(2803);
			labSoulFreeTime.gameObject.SetActive(false);
			labSoulCost.color = SceneSingleton<ColorConfig>.Instance.GetEnabledColor();
            if (!soulBtnHintGo.activeSelf)
            {
                soulBtnHintGo.SetActive(true);
                soulTgHintGo.SetActive(true);
            }
        }
        labSoulCostTen.color = (curSoul >= lotteryMgr.SoulTenCost) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
        // The special draw cost is also paid in soul, so its color is refreshed together with the
        // soul costs.
        labSpecialCost.color = (curSoul >= lotteryMgr.SpecialCost) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
    }

	/// <summary>
	/// Mirrors UpdateGoldCD: zero or less hands over to UpdateSoulCost, which reads NextSoulCD
	/// again.
	/// </summary>
	void UpdateSoulCD(float cd)
	{
		if (cd > 0)
		{
			labSoulFreeTime.text = string.Format(LanUtil.GetLanStr(2802), cd.TimeToString2());
		}
		else
		{
			UpdateSoulCost();
		}
	}

	void OnBuyByGold()
	{
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		StartLotteryResult result = lotteryMgr.StartLottery(LotteryType.Gold);
		// Both Ok and Free count as started; any other result shows the gold exchange notice.
		if (result != StartLotteryResult.Ok && result != StartLotteryResult.Free)
		{
			Singleton<AlertMgr>.Instance.NoticeExchangeGold();
		}
	}

	void OnBuyTenByGold()
	{
		LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
		StartLotteryResult result = lotteryMgr.StartLottery(LotteryType.TenGold);
		// For the ten gold draw, any result other than Ok shows the gold exchange notice.
		if (result != StartLotteryResult.Ok)
		{
			Singleton<AlertMgr>.Instance.NoticeExchangeGold();
		}
	}

	void OnBuyBySoul()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // When updating is enabled and sub-package resources are incomplete, only players with a
        // BLotteryCount above zero are sent back to the forced update; at zero the draw can still
        // go ahead.
        if (!AppConst.IsDisableUpdate)
		{
			if (!Singleton<GameSubPackManager>.Instance.AllResourceUpdateSuccessed)
            {
                if (lotteryMgr.LotteryInfo.BLotteryCount > 0)
                    Singleton<GameSubPackManager>.Instance.ContinueForceUpdate();
                else
                    LotteryBySoul();
            }
			else
			{
                LotteryBySoul();
			}
		}
		else
        {
            LotteryBySoul();
        }
	}

    void LotteryBySoul()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // Checks first without starting, because a paid draw needs confirmation: Free starts at
        // once, Ok asks with the soul cost, the daily limit shows a tip, and every other result
        // shows the recharge notice.
        StartLotteryResult result = lotteryMgr.CanStartLottery(LotteryType.Soul);
        if (result == StartLotteryResult.TodayTimesLimit)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2817));
        }
        else if (result == StartLotteryResult.Free)
        {
            lotteryMgr.StartLottery(LotteryType.Soul);
            return;
        }
        else if (result == StartLotteryResult.Ok)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2815), lotteryMgr.SoulCost), EnterSoulLottery);
        }
        else
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

	/// <summary>
	/// Callback of the yes/no dialog; a draw starts only on confirmation.
	/// </summary>
	void EnterSoulLottery(bool yesOrNo)
	{
		if (yesOrNo)
		{
			Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.Soul);
		}
	}

	void OnBuyTenBySoul()
	{
		// The ten soul draw and the special draw both require every sub-package resource while
		// updating is enabled, with no exception for a first draw.
		if (AppConst.IsDisableUpdate)
		{
			BuyTenBySoul();
		}
		else
		{
			if (Singleton<GameSubPackManager>.Instance.AllResourceUpdateSuccessed)
			{
				BuyTenBySoul();
			}
			else
			{
				Singleton<GameSubPackManager>.Instance.ContinueForceUpdate();
				return;
			}
		}
    }

    void BuyTenBySoul()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Results other than the three handled here produce no feedback.
        StartLotteryResult result = gameMgr.Lottery.CanStartLottery(LotteryType.TenSoul);
        if (result == StartLotteryResult.Ok)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2815), gameMgr.Lottery.SoulTenCost), EnterTenSoulLottery);
        }
        else if (result == StartLotteryResult.NotSoul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
        else if (result == StartLotteryResult.TodayTimesLimit)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2817));
        }
    }

	void EnterTenSoulLottery(bool yesOrNo)
	{
		if (yesOrNo)
		{
			Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.TenSoul);
		}
	}

    void OnBuySpecial()
    {
        if (AppConst.IsDisableUpdate)
        {
            BuySpecial();
        }
        else
        {
            if (Singleton<GameSubPackManager>.Instance.AllResourceUpdateSuccessed)
            {
                BuySpecial();
            }
            else
            {
                Singleton<GameSubPackManager>.Instance.ContinueForceUpdate();
                return;
            }
        }
    }

    void BuySpecial()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unlike the soul draws, the special draw starts without a confirmation dialog; only
        // NotSoul and the daily limit are reported.
        StartLotteryResult result = gameMgr.Lottery.StartLottery(LotteryType.Special);
        if (result == StartLotteryResult.NotSoul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
        else if (result == StartLotteryResult.TodayTimesLimit)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2817));
        }
    }

	void PlayerAttributeChanged(PlayerAttributeType type, int changeValue)
	{
		// Attribute changes are ignored while the lottery is closed; otherwise only the currency
		// that changed has its labels refreshed.
		if (!Singleton<GameManager>.Instance.Lottery.IsLotteryOpen)
		{
			return;
		}
		if (type == PlayerAttributeType.Gold)
		{
			UpdateGoldCost();
		}
		else if (type == PlayerAttributeType.Soul)
		{
			UpdateSoulCost();
		}
	}

	public void OnOpenMainPanel()
	{
		// Does nothing when the scene has no MainSceneUIManager.
		MainSceneUIManager mainMgr = SceneSingleton<MainSceneUIManager>.Instance;
		if (mainMgr != null)
		{
			mainMgr.ClosePanel(PanelType.LotteryPanel);
		}
	}

	public void OnOpenCopperCharacterPreview()
	{
		OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Copper);
    }

    public void OnOpenSilverCharacterPreview()
    {
        OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Silver);
    }

    public void OnOpenGoldCharacterPreview()
    {
        OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Gold);
    }

    private void OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType type)
    {
        // The preview is opened with the Lottery system type and the quality picked by one of the
        // three public handlers above.
        CharacterShowPanel.PreviewType previewType = new CharacterShowPanel.PreviewType() { systemType = SystemType.Lottery, qualityType = type };
        characterShowPanel.Open(false, previewType);
    }

    private void OnLotteryDiscountChange(LotteryType type)
    {
        // Changes that arrive while the panel is closed are dropped here; UpdatePanel refreshes
        // the badges on the next open, but not the ten-draw cost text.
        if (!_openClosePanel.IsOpened) return;

        if (type == LotteryType.TenGold)
        {
            UpdateTenGoldCost();
        }
        else if (type == LotteryType.TenSoul)
        {
            UpdateTenSoulCost();
        }
    }

    void UpdateTenGoldCost()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // Reads the ten-draw cost again because a discount change alters the price, then recolors
        // it against the current gold.
        int oneTimes = lotteryMgr.GoldTenCost;
        labGoldCostTen.text = string.Format(LanUtil.GetLanStr(2004), oneTimes);

        int curGold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        labGoldCostTen.color = (curGold >= oneTimes) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
        if (lotteryMgr.GoldTenDiscountNum == LotteryMgr.BASE_DISOUNT)
        {
            goldTenDiscountObj.gameObject.SetActive(false);
            goldTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            goldTenDiscountObj.gameObject.SetActive(true);
            goldTenPreferentialObj.gameObject.SetActive(false);
            // Rounded to a whole number here, so a value of 8500 no longer shows as 8.5 the way
            // UpdatePanel formats it.
            labGoldTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), MathUtil.RoundToInt(lotteryMgr.GoldTenDiscountNum * Global.INT_TO_FLOAT_FACTOR * 10));
        }
    }

    void UpdateTenSoulCost()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        // Same steps as UpdateTenGoldCost, using soul and the soul discount.
        int oneTimes = lotteryMgr.SoulTenCost;
        labSoulCostTen.text = string.Format(LanUtil.GetLanStr(2004), oneTimes);

        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        labSoulCostTen.color = (curSoul >= oneTimes) ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
        if (lotteryMgr.SoulTenDiscountNum == LotteryMgr.BASE_DISOUNT)
        {
            soulTenDiscountObj.gameObject.SetActive(false);
            soulTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            soulTenDiscountObj.gameObject.SetActive(true);
            soulTenPreferentialObj.gameObject.SetActive(false);
            labSoulTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), MathUtil.RoundToInt(lotteryMgr.SoulTenDiscountNum * Global.INT_TO_FLOAT_FACTOR * 10));
        }
    }
}
