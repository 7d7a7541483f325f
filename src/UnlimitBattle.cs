/*
 * Controls the panel for the current unlimited battle stage, UnlimitMgr.CurUnlimitInfo. It shows
 * the boss name, luck progress, luck description, free attempts or cost item, the sweep and fight
 * buttons, and a reward preview. Sweep and fast-mop clicks go to UnlimitMgr, and any failure
 * result becomes a tip or a purchase prompt. A finished mop opens RewardPanel with MopRewardList.
 * A single-info update that arrives while RewardPanel is open waits until that panel finishes
 * closing before the stage is re-prepared and redrawn. Every event handler returns early while
 * this panel is closed, and OnOpenStart performs the full refresh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class UnlimitBattle : MonoBehaviour
{
	public float specialRewardDelay = 0.5f;
	/// <summary>
	/// This is the number of seconds, on unscaled time, that the fight button stays disabled after
	/// a special boss is shown.
	/// </summary>
	public float delayEnableFightBtn = 2f;

	public UIGrid gridReward;
	public UISprite progress;
	public UILabel labelLuckDescription;
	public UILabel labelName;
	public UIButton btnSweep;
    public UIButton btnFight;
    public UIButton btnFastMop;
	public UILabel itemNum;
	public UILabel labelFreeTimes;
	public IconController costItem;

	/// <summary>
	/// The template icon is the first ItemIconInfo found under gridReward. It is cloned whenever
	/// the preview needs more icons than exist.
	/// </summary>
	private ItemIconInfo _rewardIcon;
	/// <summary>
	/// This is the pool of preview icons. It grows as needed and never shrinks; surplus icons are
	/// deactivated instead.
	/// </summary>
	private List<ItemIconInfo> _rewardList;
	private OpenClosePanel _openClosePanel;

	void Awake()
	{
		// Unlike the ranking panels, Awake logs a missing binding and then continues with the
		// setup below.
		if (gridReward == null || 
			progress == null || 
			labelName == null || 
			btnSweep == null || 
			itemNum == null || 
			labelLuckDescription == null || 
			labelFreeTimes == null || 
			btnFight == null ||
            btnFastMop == null)
		{
			if(Global.DEBUG)
				Debug.LogError("UnlimitBattle component not bind!");
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

		_rewardList = new List<ItemIconInfo>();
		// The ItemIconInfo components found under the grid are hidden until UpdateReward shows
		// them. At least one must be found, because _rewardList[0] is read as the template.
		gridReward.GetComponentsInChildren(_rewardList);
		for(int i = 0; i < _rewardList.Count; i++)
		{
			_rewardList[i].gameObject.SetActive(false);
		}
		_rewardIcon = _rewardList[0];

		EventDelegate.Add(btnSweep.onClick, OnSweepClick);
        EventDelegate.Add(btnFastMop.onClick, OnFastMopClick);

		GameManager dataMgr = Singleton<GameManager>.Instance;
		dataMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;
		UnlimitMgr unlimitMgr = dataMgr.UnlimitMgr;
		unlimitMgr.InitializeEvent += OnInitialize;
		unlimitMgr.UpdateSingleInfoEvent += OnUpdateSingleInfo;
		unlimitMgr.MopFinishedEvent += OnMopFinished;
		unlimitMgr.ResetClearLuckyTimeEvent += OnResetClearLuckyTime;
        unlimitMgr.FastMopEnabledChangedEvent += OnFastMopEnabledChanged;
        unlimitMgr.FastMopFinishedEvent += OnFastMopFinished;
    }

	void OnDestroy()
	{
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
		}

		GameManager dataMgr = Singleton<GameManager>.Instance;
		if (dataMgr != null)
		{
			dataMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;
			dataMgr.UnlimitMgr.InitializeEvent -= OnInitialize;
			dataMgr.UnlimitMgr.UpdateSingleInfoEvent -= OnUpdateSingleInfo;
			dataMgr.UnlimitMgr.MopFinishedEvent -= OnMopFinished;
			dataMgr.UnlimitMgr.ResetClearLuckyTimeEvent -= OnResetClearLuckyTime;
            dataMgr.UnlimitMgr.FastMopEnabledChangedEvent -= OnFastMopEnabledChanged;
            dataMgr.UnlimitMgr.FastMopFinishedEvent -= OnFastMopFinished;
        }
	}

	void OnOpenStart(object param)
	{
		UpdateUnlimitInfo();
        // The fast-mop button's visibility is refreshed on every open together with the stage
        // info.
        UpdateFastMopState();
    }

	void OnInitialize()
	{
		if (!_openClosePanel.IsOpened)
			return;

		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103723));
	}

    void OnFastMopEnabledChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;
        UpdateFastMopState();
    }
    void UpdateFastMopState()
    {
        bool isEable = Singleton<GameManager>.Instance.UnlimitMgr.IsFastMopEnabled;
        btnFastMop.gameObject.SetActive(isEable);
    }
	void OpenRewardPanel()
	{
		UIManager uiMgr = Singleton<UIManager>.Instance;
		bool rewarPanelOpened = uiMgr.OpenPanel(PanelType.RewardPanel, false);
		if(rewarPanelOpened)
		{
			OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
			RewardPanel panel = rewardPanel.GetComponent<RewardPanel>();
            List<RewardItem> itemList = Singleton<GameManager>.Instance.UnlimitMgr.MopRewardList;
			panel.UpdateReward(itemList, null, null);
		}
	}
	void OnResetClearLuckyTime()
	{
		if(!_openClosePanel.IsOpened)
			return;
		// The tip appears only when LuckyLeftClearTime has reached exactly 0.
		if( Singleton<GameManager>.Instance.UnlimitMgr.LuckyLeftClearTime == 0 )
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103720));
	}
	void OnItemInfoChange(ItemInfo item, int oldCount)
	{
		if(!_openClosePanel.IsOpened)
			return;

		UnlimitFightBaseInfo curInfo = Singleton<GameManager>.Instance.UnlimitMgr.CurUnlimitInfo;
		UnlimitFightConfig config = UnlimitMgr.GetUnlimitFightConfig(curInfo.Id);
		// The cost count is redrawn only when the changed item is the NeedItem of the current
		// stage's config.
		if(config.NeedItem == item.ItemId)
		{
			UpdateCostItemNum(item.ItemId);
		}
	}

	void OnUpdateSingleInfo(int id)
	{
		if(!_openClosePanel.IsOpened)
			return;

		UIManager uiMgr = Singleton<UIManager>.Instance;
		OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
		// If RewardPanel is open, UpdateUnlimit is deferred to its close-finished event; otherwise
		// it runs at once.
		if(rewardPanel.IsOpened)
		{
			rewardPanel.OnCloseFinishedEvent += OnRewardPanelCloseFinished;
		}
		else
		{
			UpdateUnlimit();
		}
	}

	void UpdateUnlimit()
	{
		UnlimitMgr unlimitMgr = Singleton<GameManager>.Instance.UnlimitMgr;
		// The current stage is prepared again, with false as the second argument, before the
		// labels and buttons are redrawn from it.
		unlimitMgr.PrepareUnlimit(unlimitMgr.CurUnlimitInfo.Id, false);

		UpdateUnlimitInfo();
	}

	void OnRewardPanelCloseFinished()
	{
		UpdateUnlimit();

		UIManager uiMgr = Singleton<UIManager>.Instance;
		OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
		// The handler unsubscribes itself after running, so each deferral triggers exactly one
		// refresh, and later RewardPanel closes do not.
		rewardPanel.OnCloseFinishedEvent -= OnRewardPanelCloseFinished;
	}

	void OnSweepClick()
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		MopUnlimitResult result = Singleton<GameManager>.Instance.UnlimitMgr.MopUnlimit();
		// Only these three results produce a message here; any other result shows nothing from
		// this method.
		if(result == MopUnlimitResult.CostItemNotEnougn)
		{
			BuyCostItem();
		}
		else if(result == MopUnlimitResult.NeverWinBoss)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103716));
		}
		else if(result == MopUnlimitResult.SpecialBoss)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103711));
		}
	}
    void OnFastMopClick()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        // CanFastMopUnlimit only checks whether a fast mop is possible. FastMopUnlimit runs later,
        // and only if the player answers yes in the confirmation built from string 6589 and the
        // cost item name. A shortage here opens a notice naming the item instead of the purchase
        // prompt used by sweeping.
        MopUnlimitResult result = Singleton<GameManager>.Instance.UnlimitMgr.CanFastMopUnlimit();
        if (result != MopUnlimitResult.Normal)
        {
            if (result == MopUnlimitResult.CostItemNotEnougn)
            {
                alertMgr.OpenYesPanel(string.Format(LanUtil.GetLanStr(6590), GetCostItemName()));
            }
            else if (result == MopUnlimitResult.NeverWinBoss)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6588));
            }
            else if (result == MopUnlimitResult.SpecialBoss)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103711));
            }
        }
        else 
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(6589), GetCostItemName()), FastMopCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110));
    }
    /// <summary>
    /// The cost item name is resolved from the current stage's NeedItem, through the item config,
    /// into a localized string.
    /// </summary>
    static string GetCostItemName()
    {
        UnlimitFightBaseInfo curInfo = Singleton<GameManager>.Instance.UnlimitMgr.CurUnlimitInfo;
        UnlimitFightConfig config = UnlimitMgr.GetUnlimitFightConfig(curInfo.Id);
        int nameId = Singleton<ConfigManager>.Instance.Item.GetConfigById(config.NeedItem).ItemName;
        return LanUtil.GetLanStr(nameId);
    }
    void FastMopCallBack(bool yesOrNo)
    {
        if (yesOrNo)
            Singleton<GameManager>.Instance.UnlimitMgr.FastMopUnlimit();
    }
	/// <summary>
	/// Because this method is static and public, the purchase prompt can be opened without a panel
	/// instance. Only a yes answer continues to OpenRechargeSoul(0).
	/// </summary>
	public static void BuyCostItem()
	{
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(103708), BuyItemCallBack, LanUtil.GetLanStr(103709), LanUtil.GetLanStr(2110), true);
	}
	
	private static void BuyItemCallBack(bool yesOrNo)
	{
		if (yesOrNo == false)
			return;
		Singleton<AlertMgr>.Instance.OpenRechargeSoul(0);
	}
	/// <summary>
	/// Both normal and fast mops end by showing MopRewardList in RewardPanel, and only when this
	/// panel is open.
	/// </summary>
	void OnMopFinished()
	{
		if(!_openClosePanel.IsOpened)
			return;

		OpenRewardPanel();
	}
    void OnFastMopFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OpenRewardPanel();
    }
    void UpdateUnlimitInfo()
	{
		GameManager GM = Singleton<GameManager>.Instance;
        UnlimitMgr mgr = GM.UnlimitMgr;
		UnlimitFightBaseInfo curInfo = mgr.CurUnlimitInfo;
		UnlimitFightConfig config = UnlimitMgr.GetUnlimitFightConfig(curInfo.Id);
		// BossType indexes the stage config's Opponent array, and that entry's charId provides the
		// boss name and the unlock check.
		UnlimitFightConfig.CharacterInfo bossInfo = config.Opponent[curInfo.BossType];
		CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(bossInfo.charId);
		string name = LanUtil.GetLanStr(characterConfig.Name);
		labelName.text = name;

		//update progress
		progress.fillAmount = UnlimitMgr.GetLuckyValue(curInfo.Id, curInfo.FightTimes) * Global.INT_TO_FLOAT_FACTOR;
		
		//Update luck_description
		string sLuckDescription = string.Empty;
        bool bSpecialBoss = mgr.IsSpecialBoss;
		// A special boss's description depends on whether the main player has already unlocked
		// that character; other bosses share string 103707.
		if(bSpecialBoss)
		{
			bool isUnlock = GM.MainPlayer.IsCharacterUnlocked(bossInfo.charId);
			if(isUnlock)
			{
				sLuckDescription = string.Format(LanUtil.GetLanStr(103722), name);
			}
			else
			{
                sLuckDescription = string.Format(LanUtil.GetLanStr(103710), name);
			}
		}
		else
		{
			sLuckDescription = LanUtil.GetLanStr(103707);
		}
		labelLuckDescription.text = sLuckDescription;

		//update selfcost
		if (curInfo.FreeTimesLeft > 0)
		{
			costItem.gameObject.SetActive(false);

			labelFreeTimes.gameObject.SetActive(true);
			labelFreeTimes.text = string.Format(LanUtil.GetLanStr(103718), curInfo.FreeTimesLeft, config.FreeTime);
		}
		else 
		{
			labelFreeTimes.gameObject.SetActive(false);

			costItem.gameObject.SetActive(true);
			
			int needItemId = config.NeedItem;
			costItem.SetIcon(needItemId, 0d);
			
			UpdateCostItemNum(needItemId);
		}

		//update btn
		if(bSpecialBoss)
		{
			btnSweep.gameObject.SetActive(false);
			
			btnFight.gameObject.SetActive(true);
			btnFight.isEnabled = false;
			Singleton<TimerEventMgr>.Instance.Add(delayEnableFightBtn, EnableFightBtn, TimeType.Unscaled);
		}
		else
		{
			bool isPass = curInfo.Pass == 1;
			btnSweep.gameObject.SetActive(isPass);
			btnFight.gameObject.SetActive(!isPass);
			btnFight.isEnabled = true;
		}

		UpdateReward();
	}

	void EnableFightBtn()
	{
		btnFight.isEnabled = true;
	}

	void UpdateCostItemNum(int itemId)
	{
        int itemCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId);
		// The count is formatted against a requirement of 1. Colour 0 applies when at least one
		// item is held and colour 14 when none is, so 0 items give colour 14.
		itemNum.text = string.Format(LanUtil.GetLanStr(1004), itemCount, 1);
		int colorIndex = itemCount >= 1? 0 : 14;
		itemNum.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorIndex);
	}
		
	void UpdateReward()
	{
		GameManager GM = Singleton<GameManager>.Instance;
		UnlimitFightBaseInfo curInfo = GM.UnlimitMgr.CurUnlimitInfo;
		int[] reward = UnlimitMgr.GetUnlimitFightConfig(curInfo.Id).RewardPreview;

		int i = 0;
		ItemIconInfo iconInfo = null;
		// Each reward id reuses a pooled icon or clones the template under the same parent and
		// scale. With 5 rewards and 3 icons, two clones are added; if a later stage has 2 rewards,
		// icons 2 to 4 are hidden by the next loop.
		for(;i < reward.Length; ++i)
		{
			if(i < _rewardList.Count)
			{
				iconInfo = _rewardList[i];
			}
			else
			{
				Transform tf = _rewardIcon.transform;
				iconInfo = (ItemIconInfo)Instantiate(_rewardIcon, tf.position, tf.rotation);
				iconInfo.transform.parent = tf.parent;
				iconInfo.transform.localScale = tf.localScale;
				_rewardList.Add(iconInfo);
			}
			
			iconInfo.gameObject.SetActive(true);
			iconInfo.SetItem(reward[i], null);
		}
		
		for(; i < _rewardList.Count; ++i)
		{
			_rewardList[i].gameObject.SetActive(false);
		}
		
		// Reposition lays the grid out again after icons have been shown, hidden or added.
		gridReward.Reposition();
	}
}
