/*
 * Tracks the player's cooking state on the client: cook experience and the level derived from it,
 * eat-food charges and their refill countdown, the cooked dish waiting to be eaten with its star
 * count, the next special dish in a configured order, and a per-player list of seen foods kept in
 * a local JSON cache. Server responses come in through protocol handlers subscribed in the
 * constructor; they overwrite state and raise change events. Request methods check local
 * preconditions first and then send a message. Init must run before VisitedFoodList or Save is
 * used, because it creates the visited-food dictionary. OnLogin resets state, and OnStart runs the
 * level gate that starts the countdown timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public sealed class CookMgr : GameSystem
{
	/// <summary>
	/// One line of the cooking progress narrative; the start and complete lines always carry
	/// isGoodCook false.
	/// </summary>
	public struct CookProgressResult
	{
		public bool isGoodCook;		public int textID;
	}

	/// <summary>
	/// Profit reported when no opened CookExtraProfit activity supplies its own value.
	/// </summary>
	public const int BASE_PROFIT = 10000;

	private CookingConfig _curSelelctFoodConfig;
	private int _curSpecialFoodId = 0;
	private int _cookExp = 0;
	/// <summary>
	/// Set by UpdateCookLevel to the experience earned past the thresholds already crossed; it
	/// stays 0 at the maximum level.
	/// </summary>
	private int _curRestUpLevelExp = 0;
	/// <summary>
	/// Id of the last special dish eaten as reported by the server; 0 means none, and
	/// UpdateCurSpecialFood uses it to find the next one.
	/// </summary>
	private int _eatMaxSpecialFoodId = 0;
	private int _eatFoodTotalTimes = 0;
	private int _eatFoodTimes = 0;
	private int _eatFoodMaxStoreTimes = 0;
	private int _unfinishEatFoodId = 0;
	private int _unfinishEatfoodStar = 0;
    private bool _canGiveUpFood = false;
    private bool _isSpecialCanEat = false;
    private int _maxCookLevel = 1;
    private int _cookLevel = 1;
    private int _foodProfit = BASE_PROFIT;
    private bool _isCookOpen = false;
    private TimerEvent _eatFoodTimesTimer = null;
    /// <summary>
    /// Absolute SystemTime at which the next charge is due; the field below is recomputed from it
    /// on each timer tick.
    /// </summary>
    private float _refreshEatFoodTimesTime = 0;
    private float _refreshEatFoodTimesCD = 0;

	/// <summary>
	/// Maps a player id to the food ids that player has seen, so one cache file serves several
	/// accounts; _visitedFoodList is the entry bound to the current player.
	/// </summary>
	private Dictionary<long, List<int>> _visitedFoodListDict;
	private List<int> _visitedFoodList;

	/// <summary>
	/// Text-id pools refilled from the settings for each cook and drawn from without repeats.
	/// </summary>
	private List<int> _goodCookingResultDescList = new List<int>();
	private List<int> _badCookingResultDescList = new List<int>();
	private List<CookProgressResult> _cookingProgressResult = new List<CookProgressResult>();

	public CookMgr()
	{
		// Subscribing here requires UnityNetWork, GameManager and its MainPlayer, ItemMgr, VipMgr
		// and CampMgr to exist when the manager is constructed.
		SubscribeEvent();
	}

	public event Callback			OnCookInfoChangeEvent;

	public event Callback<ItemInfo>		OnFoodMaterialChangedEvent;

	/// <summary>
	/// 打开结果面板.
	/// </summary>
	public event Callback<int>		OnCookFoodCompleteEvent;

	/// <summary>
	/// 主界面结果面板.
	/// </summary>
	public event Callback<EatFoodType>	OnUseFoodResultEvent;

	/// <summary>
	/// 设置是否能放弃食物.
	/// </summary>
	public event Callback			OnSetCanGiveUpFoodEvent;

	public event Callback			OnFoodExtraProfitChangeEvent;
	public event Callback<int>		OnEatSpecialFoodEvent;

	public event Callback			OnSpecialCanEatChangeEvent;

	/// <summary>
	/// 刷新当前选择的.
	/// </summary>
	public event Callback OnCurSelectFoodChangeEvent;

	public event Callback OnCookLevelChangeEvent;
	public event Callback OnEatFoodTimesChangeEvent;
	public event Callback OnEatFoodTotalTimesChangeEvent;
	public event Callback OnEatFoodMaxStoreTimesChangeEvent;
	public event Callback OnEatFoodTimesTickEvent;

    /// <summary>
    /// This setter and the similar ones below raise their change event only when the value actually
    /// differs.
    /// </summary>
    public bool IsSpecialCanEat
    {
        get
        {
            return _isSpecialCanEat;
        }
        private set
        {
            if (_isSpecialCanEat == value)
            {
                return;
            }

            _isSpecialCanEat = value;
            if (OnSpecialCanEatChangeEvent != null)
            {
                OnSpecialCanEatChangeEvent();
            }
        }
    }

    public bool CanGiveUpFood
    {
        get
        {
            return _canGiveUpFood;
        }
        private set
        {
            if (_canGiveUpFood == value)
            {
                return;
            }

            _canGiveUpFood = value;
            if (OnSetCanGiveUpFoodEvent != null)
            {
                OnSetCanGiveUpFoodEvent();
            }
        }
    }

	public int CookLevel
	{
		get
		{
			return _cookLevel;
		}
		private set
		{
			if (_cookLevel == value)
			{
				return;
			}

			_cookLevel = value;
			if (OnCookLevelChangeEvent != null)
			{
				OnCookLevelChangeEvent();
			}
		}
	}

	public int EatFoodTotalTimes
	{
		get
		{
			return _eatFoodTotalTimes;
		}
		private set
		{
			if (_eatFoodTotalTimes == value)
			{
				return;
			}

			_eatFoodTotalTimes = value;
			if (OnEatFoodTotalTimesChangeEvent != null)
			{
				OnEatFoodTotalTimesChangeEvent();
			}
		}
	}

	public int EatFoodTimes
	{
		get
		{
			return _eatFoodTimes;
		}
		private set
		{
			if (_eatFoodTimes == value)
			{
				return;
			}

			_eatFoodTimes = value;
			if (OnEatFoodTimesChangeEvent != null)
			{
				OnEatFoodTimesChangeEvent();
			}
		}
	}

	public int EatFoodMaxStoreTimes
	{
		get
		{
			return _eatFoodMaxStoreTimes;
		}
		private set
		{
			if (_eatFoodMaxStoreTimes == value)
			{
				return;
			}

			_eatFoodMaxStoreTimes = value;
			if (OnEatFoodMaxStoreTimesChangeEvent != null)
			{
				OnEatFoodMaxStoreTimesChangeEvent();
			}
		}
	}

	public int FoodProfit
	{
		get
		{
			return _foodProfit;
		}
		private set
		{
			if (_foodProfit == value)
			{
				return;
			}

			_foodProfit = value;
			if (OnFoodExtraProfitChangeEvent != null)
			{
				OnFoodExtraProfitChangeEvent();
			}
		}
	}

	public int CurSpecialFoodId
	{
		get
		{
			return _curSpecialFoodId;
		}
		private set
		{
			if (_curSpecialFoodId == value)
			{
				return;
			}

			_curSpecialFoodId = value;
			// A new special dish may change eligibility, which can raise
			// OnSpecialCanEatChangeEvent.
			IsSpecialCanEat = CanEatCurSpecialFood();
		}
	}

	/// <summary>
	/// 没吃完食物所做食物id.
	/// </summary>
	public int UnfinishEatFoodId
	{
		get
		{
			return _unfinishEatFoodId;
		}
		private set
		{
			if (_unfinishEatFoodId == value)
			{
				return;
			}

			_unfinishEatFoodId = value;
			// A pending dish also becomes the current selection. ResEatFood clears the backing
			// field directly, so the selection is not reset there.
			if (_unfinishEatFoodId > 0)
			{
				SetCurSelectFood(_unfinishEatFoodId);
			}
		}
	}
	public List<int> VisitedFoodList
	{
		get
		{
			// Binds lazily to the current player's list. A new empty list is registered in the
			// dictionary so later Adds are written out by Save.
			if (_visitedFoodList == null)
			{
				long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;

				if (!_visitedFoodListDict.TryGetValue(playerId, out _visitedFoodList))
				{
					_visitedFoodList = new List<int>();
					_visitedFoodListDict.Add(playerId, _visitedFoodList);
				}
			}

			return _visitedFoodList;
		}
	}

	/// <summary>
	/// 补充吃食物次数的cd.
	/// </summary>
	public float RefreshEatFoodTimesCD
	{
		get
		{
			return _refreshEatFoodTimesCD;
		}
	}

	/// <summary>
	/// 获取选中的食物.
	/// </summary>
	public CookingConfig CurSelectFoodConfig
	{
		get
		{
			return _curSelelctFoodConfig;
		}
	}

	/// <summary>
	/// 代表最大的厨艺等级.
	/// </summary>
	public int MaxCookLevel
	{
		get
		{
			return _maxCookLevel;
		}
	}

	/// <summary>
	/// 当前距离下一厨艺等级所需经验.
	/// </summary>
	public int CurRestUpLevelExp
	{
		get
		{
			return _curRestUpLevelExp;
		}
	}

	public int EatMaxSpecialFoodId
	{
		get
		{
			return _eatMaxSpecialFoodId;
		}
	}

	/// <summary>
	/// 没吃完食物的星级.
	/// </summary>
	public int UnfinishEatFoodStar
	{
		get
		{
			return _unfinishEatfoodStar;
		}
	}

	/// <summary>
	/// 是否有吃食物的权限.
	/// </summary>
	public bool IsCanEatFood
	{
		get
		{
			// True when a charge is left or the special dish is eligible; special dishes don't
			// spend charges here.
			return _eatFoodTimes > 0 || IsSpecialCanEat;
		}
	}

	public static CookingSetting CookingSetting
	{
		get
		{
			// All cooking tuning comes from the single setting row with id 1.
			return Singleton<ConfigManager>.Instance.CookSetting.GetConfigById(1);
		}
	}

	public List<CookProgressResult> CookingProgressResultList
	{
		get
		{
			return _cookingProgressResult;
		}
	}

	/// <summary>
	/// 记录当前玩家选择的美食.
	/// </summary>
	public void SetCurSelectFood(int foodId)
	{
		CookingConfig foodConfig = Singleton<ConfigManager>.Instance.Cooking.GetConfigById(foodId);
		// Unknown ids are ignored and leave the previous selection in place.
		if (foodConfig == null)
		{
			return;
		}

		// Reselecting the same config raises no event.
		if (_curSelelctFoodConfig == foodConfig)
		{
			return;
		}

		_curSelelctFoodConfig = foodConfig;

		// 厨艺等级分先后，需要先拥有比较低等级的食物之后，才可以拥有高等级的食物，即食物的到达性.
		if (_cookLevel >= foodConfig.FoodLevel)
		{
			AddToVisitedFoodList(foodId);
		}

		if (OnCurSelectFoodChangeEvent != null)
		{
			OnCurSelectFoodChangeEvent();
		}
	}

	/// <summary>
	/// Computes t2 = 10000 − (CookLevel − curFoodLv) × LevelRatio, then returns (last −
	/// second-to-last NeedGoodString) / t2, clamped to 0..1. With LevelRatio 1000, cook level 5,
	/// food level 2 and a string ending 6000, 9000, this gives 3000 / 7000 ≈ 0.43. NeedGoodString
	/// needs at least two entries.
	/// </summary>
	public float CalculateThreeStarProbablity(int curFoodLv)
	{
		CookingSetting cookingSetting = CookingSetting;
		float t1 = 10000f;
		float t2 = t1 - (CookLevel - curFoodLv) * cookingSetting.LevelRatio;

		// Once the level surplus uses up the 10000 base, three stars are certain; a food above the
		// cook level makes t2 larger and the chance smaller.
		if (t2 <= 0)
		{
			return 1f;
		}

		int[] cookNeedStar = cookingSetting.NeedGoodString;
		int needLength = cookNeedStar.Length;
		int need1 = cookNeedStar[needLength - 1];
		int need2 = cookNeedStar[needLength - 2];

		float probability = (need1 - need2) / t2;
		probability = Mathf.Clamp(probability, 0, 1);

		return probability;
	}

	/// <summary>
	/// Each level config's Exp is the cost to go from level i to i+1, and the costs accumulate.
	/// With costs 100 and 200 and 250 experience, level 2 is reached and 150 remains toward level
	/// 3. It expects a config for every id from 1 to MaxCookLevel − 1.
	/// </summary>
	private void UpdateCookLevel()
	{
		int level = 1;

		CookingLevelConfigs levelConfigs = Singleton<ConfigManager>.Instance.CookingLevelConfig;
		CookingLevelConfig levelConfig = null;
		int totalExp = 0;
		_curRestUpLevelExp = 0;

		for (int i = 1; i < MaxCookLevel; i++)
		{
			levelConfig = levelConfigs.GetConfigById(i);
			if (_cookExp >= levelConfig.Exp + totalExp)
			{
				level = i + 1;
				totalExp += levelConfig.Exp;
			}
			else
			{
				_curRestUpLevelExp = _cookExp - totalExp;
				break;
			}
		}

		CookLevel = level;
	}

	#region GameSystem

	public override void Destroy()
	{
		// Also cancels the countdown timer so it stops calling into this manager.
		UnsubscribeEvent();
	}

	private void SubscribeEvent()
	{
		UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
				
		Protocol protocol = netWork.Protocol;
		protocol.OnResCookInfoMessage += ResCookInfo;
		protocol.OnResCookFoodMessage += ResCookFood;
		protocol.OnResUseFoodMessage += ResEatFood;
		protocol.OnResEatSpecialFoodMessage += ResEatSpecialFood;
		protocol.OnResEatFoodNumMessage += ResEatFoodTimes;

		GameManager gameMgr = Singleton<GameManager>.Instance;

		MainPlayer player = gameMgr.MainPlayer;
		player.OnFightAbilityChangedEvent += OnFightAbilityChanged;
		player.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

		gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;

		gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
		gameMgr.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
		gameMgr.CampMgr.OnActivityChangeEvent += OnActivityChange;
	}

	private void UnsubscribeEvent()
	{
		// The singletons are null-checked here because they may already be torn down at shutdown.
		UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
		if (netWork != null)
		{
			Protocol protocol = netWork.Protocol;

			protocol.OnResCookInfoMessage -= ResCookInfo;
			protocol.OnResCookFoodMessage -= ResCookFood;
			protocol.OnResUseFoodMessage -= ResEatFood;
			protocol.OnResEatSpecialFoodMessage -= ResEatSpecialFood;
			protocol.OnResEatFoodNumMessage -= ResEatFoodTimes;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			MainPlayer player = gameMgr.MainPlayer;
			player.OnFightAbilityChangedEvent -= OnFightAbilityChanged;
			player.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

			gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;

			gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
			gameMgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
			gameMgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
		}

		if (_eatFoodTimesTimer != null)
		{
			_eatFoodTimesTimer.Cancel();
			_eatFoodTimesTimer = null;
		}
	}

	public override void Init()
	{
		// The maximum level is computed before anything else because UpdateCookLevel loops up to
		// it.
		InitMaxCookLevel();
		LoadLocalCache();
	}

	public override void OnLogin(bool isInit)
	{
		// Only an initial login resets state.
		if (!isInit)
		{
			return;
		}

		// Fields are written directly, bypassing the setters, so no change events fire during the
		// reset.
		_unfinishEatFoodId = 0;
		_unfinishEatfoodStar = 0;
		_eatMaxSpecialFoodId = 0;
		_eatFoodTimes = 0;
		_eatFoodTotalTimes = 0;
		_eatFoodMaxStoreTimes = 0;
		_cookExp = 0;
		_curRestUpLevelExp = 0;
		_cookLevel = 1;
		_isSpecialCanEat = false;
		_curSpecialFoodId = 0;
		// Cleared so the next VisitedFoodList access binds to the list of the player now logged
		// in.
		_visitedFoodList = null;

		if (_eatFoodTimesTimer != null)
		{
			_eatFoodTimesTimer.Cancel();
			_eatFoodTimesTimer = null;
		}
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit)
		{
			return;
		}

		// Clearing the flag forces CheckSystemUnlock to test the level again and restart the
		// timer.
		_isCookOpen = false;
		CheckSystemUnlock();
	}

	private void CheckSystemUnlock()
	{
		// Once open, further level changes do nothing, so only one timer is started per open.
		if (_isCookOpen)
		{
			return;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		int playerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
		if (playerLevel >= CookingSetting.NeedPlayerLevel)
		{
			_isCookOpen = true;
			gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Cook, true);

			// The handle is kept so that logout and Destroy can cancel it.
			_eatFoodTimesTimer = Singleton<TimerEventMgr>.Instance.Add(0.0f, UpdateEatFoodTimesCD, 0, 1.0f, TimeType.Unscaled);
		}
	}

	/// <summary>
	/// The highest level-config id is taken as the level cap; with no configs it stays 1.
	/// </summary>
	private void InitMaxCookLevel()
	{
		Dictionary<int, CookingLevelConfig> configs = Singleton<ConfigManager>.Instance.CookingLevelConfig.Configs;
		foreach (int id in configs.Keys)
		{
			if (id > _maxCookLevel)
			{
				_maxCookLevel = id;
			}
		}
	}

	#endregion

	#region events
	 
	private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
	{
		// Only level changes can open the system.
		if (type != PlayerAttributeType.Level)
		{
			return;
		}

		CheckSystemUnlock();
	}

	private void OnVipPrivilegeChange()
	{
		VipMgr vip = Singleton<GameManager>.Instance.VipMgr;

		// Giving up a dish requires a positive RedoCook privilege value.
		if (vip.GetVipInfo(PrivilegeID.RedoCook).Value > 0)
		{
			CanGiveUpFood = true;
		}
		else
		{
			CanGiveUpFood = false;
		}

		// 设置食物储存次数
		PrivilegeInfo info = vip.GetVipInfo(PrivilegeID.EatFoodMaxStoreTimes);
		EatFoodMaxStoreTimes = info.GetFunctionValue();
	}

	private void OnItemInfoChange(ItemInfo item, int changedCount)
	{
		ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);

		// Only material items are forwarded, for recipe material displays; the item config is
		// assumed to exist.
		if (config.ItemType != (int)ItemType.Material)
		{
			return;
		}

		if (OnFoodMaterialChangedEvent != null)
		{
			OnFoodMaterialChangedEvent(item);
		}
	}

	private void OnFightAbilityChanged(int changeType)
	{
		// Special dishes are gated by fight ability, so eligibility is re-evaluated on every
		// change.
		IsSpecialCanEat = CanEatCurSpecialFood();
	}

	#endregion

	#region cook

	/// <summary>
	/// 烹饪当前选择的食物.
	/// </summary>
	public CookFoodResult CookCurFood()
	{
		// The returned result reflects only local checks; the cooked dish arrives later in
		// ResCookFood.
		if (!_isCookOpen)
		{
			return CookFoodResult.CookNotOpen;
		}

		CookFoodResult result = CheckCanCookFood(CurSelectFoodConfig);
		if (result == CookFoodResult.Success)
		{
			ReqCookFood(CurSelectFoodConfig.FoodId);
		}

		return result;
	}

	/// <summary>
	/// 计算烹饪当前选择的食物所需灵魂数量.
	/// </summary>
	public int GetCookCurFoodBySoul()
	{
		return CalculateSoulCost(CurSelectFoodConfig);
	}

	/// <summary>
	/// 烹饪当前选择的食物.
	/// </summary>
	public bool CookCurFoodBySoul()
	{
		// Only the player's soul is compared with the cost of the missing materials. Charges, cook
		// level and the open flag are not checked on this path. A selected food is required.
		int totalSoulCost = CalculateSoulCost(CurSelectFoodConfig);
		MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
		int soul = player.PlayerInfo.Soul;

		if (soul >= totalSoulCost)
		{
			ReqCookFood(CurSelectFoodConfig.FoodId);
			return true;
		}

		return false;
	}

	/// <summary>
	/// 检查厨艺是否足够解锁食物.
	/// </summary>
	public bool HasEnoughCookLevel(CookingConfig config)
	{
		if (_cookLevel < config.FoodLevel)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 检查是否可以烹饪选择的食物，吃食物次数、厨艺等级、食谱材料.
	/// </summary>
	public CookFoodResult CheckCanCookFood(CookingConfig foodConfig)
	{
		// The checks run in a fixed order, so the first failing one decides the result.
		if (foodConfig == null)
		{
			return CookFoodResult.InvalidFood;
		}

		if (_eatFoodTimes == 0)
		{
			return CookFoodResult.NoEatFoodTimes;
		}

		// Foods of level 0, such as special dishes, skip the level and material checks.
		if (foodConfig.FoodLevel != 0)
		{
			if (_cookLevel < foodConfig.FoodLevel)
			{
				return CookFoodResult.NotEnoughCookLevel;
			}

			if (!HasEnoughCookMaterial(foodConfig))
			{
				return CookFoodResult.NotEnoughMaterial;
			}
		}

		return CookFoodResult.Success;
	}

	/// <summary>
	/// Sums SoulValue × shortfall over the recipe's materials; materials already held in full cost
	/// nothing. Needing 5, holding 2, with SoulValue 30 adds 90. Every lacking material needs a
	/// CookingItemConfig entry.
	/// </summary>
	public int CalculateSoulCost(CookingConfig config)
	{
		ItemNeed[] needs = config.Material;
		ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
		ItemInfo item;
		ItemNeed need;
		int lackCount = 0;
		int cost = 0;
		int soulValue = 0;
		int itemCount = 0;
		CookingItemConfigs cookingItemConfig = Singleton<ConfigManager>.Instance.CookingItemConfig;

		for (int i = 0; i < needs.Length; i++)
		{
			need = needs[i];
			item = itemMgr.GetItemInfo(need.id);
			itemCount = 0;
			if (item != null)
			{
				itemCount = item.ItemCount;
			}

			lackCount = need.count - itemCount;
			if (lackCount > 0)
			{
				soulValue = cookingItemConfig.GetConfigById(need.id).SoulValue;
				cost += soulValue * lackCount;
			}
		}

		return cost;
	}

	private bool HasEnoughCookMaterial(CookingConfig foodConfig)
	{
		ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;

		ItemInfo item;
		ItemNeed need;
		ItemNeed[] needs = foodConfig.Material;
		for (int i = 0, iMax = needs.Length; i < iMax; i++)
		{
			need = needs[i];
			item = itemMgr.GetItemInfo(need.id);

			// Material entries with id 0 are ignored.
			if (need.id != 0)
			{

				if (item == null || item.ItemCount < need.count)
				{
					return false;
				}
			}
		}

		return true;
	}

	public EatFoodResult EatCurFood(EatFoodType type)
	{
		// Eating or giving up needs a pending dish from a successful cook.
		if (_unfinishEatFoodId == 0)
		{
			return EatFoodResult.NoFood;
		}

		if (type == EatFoodType.GiveUp)
		{
			if (_canGiveUpFood)
			{
				ReqEatFoodMsg(type);
				return EatFoodResult.Success;
			}
			else
			{
				return EatFoodResult.NoGiveUp;
			}
		}

		// State is updated only when ResEatFood confirms.
		ReqEatFoodMsg(type);
		return EatFoodResult.Success;
	}

	public bool EatCurSpecialFood()
	{
		if (CanEatCurSpecialFood())
		{
			ReqEatSpecialFoodMsg();
			return true;
		}

		return false;
	}

	/// <summary>
	/// A special dish is eligible when one is current, its config exists, and its required
	/// FightAbility is no more than the player's.
	/// </summary>
	public bool CanEatCurSpecialFood()
	{
		if (_curSpecialFoodId == 0)
		{
			return false;
		}

		CookingConfig foodConfig = Singleton<ConfigManager>.Instance.Cooking.GetConfigById(_curSpecialFoodId);
		if (foodConfig != null && foodConfig.FightAbility <= Singleton<GameManager>.Instance.MainPlayer.FightAbility)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Finds the last eaten dish in UniqueFoodList and offers the entry after it. For the list [a,
	/// b, c] with b eaten, c is offered. An id not in the list leaves the index at −1, so the first
	/// entry is offered. Past the end, or at an entry with an invalid config or a nonzero
	/// FoodLevel, the current special becomes 0.
	/// </summary>
	private void UpdateCurSpecialFood()
	{
		int[] foodOrder = CookingSetting.UniqueFoodList;
		int nowIndex = -1;

		// 如果等于0.代表一个特殊菜肴都没吃过
		if (_eatMaxSpecialFoodId != 0)
		{
			// index是从0开始的，需要特殊判断
			for (int i = 0, iMax = foodOrder.Length; i < iMax; i++)
			{
				if (foodOrder[i] == _eatMaxSpecialFoodId)
				{
					nowIndex = i;
					break;
				}
			}
		}

		CookingConfigs cookingConfigs = Singleton<ConfigManager>.Instance.Cooking;

		int nextIndex = nowIndex + 1;
		if (nextIndex < foodOrder.Length)
		{
			int nextId = foodOrder[nextIndex];
			CookingConfig config = cookingConfigs.GetConfigById(nextId);

			if (config == null || config.FoodLevel != 0)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning(string.Format("Invalid special food, index {0} id {1}.", nextIndex, nextId));
				}
			}
			else
			{
				CurSpecialFoodId = config.FoodId;
				return;
			}
		}

		CurSpecialFoodId = 0;
	}

	/// <summary>
	/// 默认等级了或玩过的菜list.
	/// </summary>
	public bool IsNotVisitedFood(int foodId)
	{
		if (VisitedFoodList.Contains(foodId))
		{
			return false;
		}

		return true;
	}

	private void AddToVisitedFoodList(int foodId)
	{
		if (!VisitedFoodList.Contains(foodId))
		{
			VisitedFoodList.Add(foodId);
		}
	}

	private void LoadLocalCache()
	{
		// A missing or empty cache yields an empty dictionary.
		string str = ResourceManager.LoadTextFile("Cache/CookCache", ".txt");

		if (string.IsNullOrEmpty(str))
		{
			_visitedFoodListDict = new Dictionary<long, List<int>>();
		}
		else
		{
			_visitedFoodListDict = JsonConvert.DeserializeObject<Dictionary<long, List<int>>>(str);
		}
	}

	public override void Save()
	{
		// Nothing is written if Init never ran.
		if (_visitedFoodListDict == null)
		{
			return;
		}

		string str = JsonConvert.SerializeObject(_visitedFoodListDict, Formatting.None);

		ResourceManager.SaveTextFile("Cache/CookCache", str, ".txt");
	}

	/// <summary>
	/// Builds a start line, NeedString − 2 middle lines and a complete line. The dish's star count
	/// decides how many middle lines are good, placed at random positions. The pools must hold
	/// enough texts for the good and bad slots drawn.
	/// </summary>
	private void InitCookingResultList()
	{
		_goodCookingResultDescList.Clear();
		_badCookingResultDescList.Clear();

		CookingSetting cookingSetting = CookingSetting;

		_goodCookingResultDescList.AddRange(cookingSetting.GoodString);
		_badCookingResultDescList.AddRange(cookingSetting.BadString);

		_cookingProgressResult.Clear();
		int goodCount = _unfinishEatfoodStar;
		int remainCount = cookingSetting.NeedString - 2;

		int textId = GetCookingStartDesc();
		_cookingProgressResult.Add(new CookProgressResult { textID = textId, isGoodCook = false });

		// A slot is forced good when the remaining slots can't hold the remaining goods; otherwise
		// it is good with chance goodCount / remainCount. For 3 slots and 2 stars, the first slot
		// is good with chance 2/3. If the stars outnumber the slots, every slot is good.
		for (; remainCount > 0; remainCount--)
		{
			if (remainCount <= goodCount)
			{
				goodCount--;

				textId = GetGoodCookingResultDesc();
				_cookingProgressResult.Add(new CookProgressResult { textID=textId, isGoodCook = true });
				continue;
			}

			// Unity's integer Random.Range excludes the maximum, so this yields 1..remainCount.
			int randomNumber = Random.Range(1, remainCount + 1);
			if (randomNumber <= goodCount)
			{
				goodCount--;

				textId = GetGoodCookingResultDesc();
				_cookingProgressResult.Add(new CookProgressResult { textID = textId, isGoodCook = true });
			}
			else
			{
				textId = GetBadCookingResultDesc();
				_cookingProgressResult.Add(new CookProgressResult { textID = textId, isGoodCook = false });
			}
		}

		textId = GetCookingCompleteDesc();
		_cookingProgressResult.Add(new CookProgressResult { textID = textId, isGoodCook = false });
	}

	private static int GetCookingStartDesc()
	{
		int[] startString = CookingSetting.StartString;
		int startIndex = Random.Range(0, startString.Length);
		int textId = startString[startIndex];
		return textId;
	}

	private int GetGoodCookingResultDesc()
	{
		int goodIndex = Random.Range(0, _goodCookingResultDescList.Count);
		int textId = _goodCookingResultDescList[goodIndex];
		// The pick is removed so no line repeats within one cook.
		_goodCookingResultDescList.RemoveAt(goodIndex);
		return textId;
	}

	private int GetBadCookingResultDesc()
	{
		int badIndex = Random.Range(0, _badCookingResultDescList.Count);
		int textId = _badCookingResultDescList[badIndex];
		_badCookingResultDescList.RemoveAt(badIndex);
		return textId;
	}

	private static int GetCookingCompleteDesc()
	{
		int[] completeString = CookingSetting.CompleteString;
		int completeIndex = Random.Range(0, completeString.Length);
		int textId = completeString[completeIndex];
		return textId;
	}

	public string GetCookModelName()
	{
		CookLevelFashionConfig[] configs = CookingSetting.GirlFasion;
		string modelName = string.Empty;
		CookLevelFashionConfig config;

		// The loop walks backward and overwrites, so the result is the earliest entry whose
		// cookLevel is at least the current level. For entries [3, 6, 9] and level 5 it picks 6;
		// above every entry, the result is empty.
		for (int i = configs.Length - 1; i >= 0; i--)
		{
			config = configs[i];
			if (_cookLevel <= config.cookLevel)
			{
				modelName = config.fashionName;
			}
		}

		return modelName;
	}
	#endregion

	#region msg
	private void ReqCookFood(int foodId)
	{
		ReqCookFoodMessage mes = new ReqCookFoodMessage();
		mes.FoodId = foodId;

		Singleton<UnityNetWork>.Instance.SendMessage(mes);
	}

	private void ReqEatFoodMsg(EatFoodType type)
	{
		ReqUseFoodMessage mes = new ReqUseFoodMessage();
		mes.Type = (int)type;

		Singleton<UnityNetWork>.Instance.SendMessage(mes);
	}

	private void ReqEatSpecialFoodMsg()
	{
		ReqEatSpecialFoodMessage mes = new ReqEatSpecialFoodMessage();

		Singleton<UnityNetWork>.Instance.SendMessage(mes);
	}

	/// <summary>
	/// 获取厨艺数据.
	/// </summary>
	private void ResCookInfo(Message message)
	{
		ResCookInfoMessage mes = message as ResCookInfoMessage;
		// The special dish is resolved before the level, and the pending dish is set through its
		// setter so it also becomes the selection.
		_eatMaxSpecialFoodId = mes.EatMaxSpecidFoodId;
		UpdateCurSpecialFood();

		_cookExp = mes.CookExp;
		UpdateCookLevel();

		UnfinishEatFoodId = mes.UnfinishEatFoodId;
		_unfinishEatfoodStar = mes.UnfinishEatfoodStar;

		EatFoodTotalTimes = mes.EatFoodTotalNum;
		EatFoodTimes = mes.EatFoodNum;

		_refreshEatFoodTimesCD = mes.NextAddEatFoodTime;
		// The server sends a remaining duration; it is turned into an absolute time so the timer
		// can count it down.
		_refreshEatFoodTimesTime = _refreshEatFoodTimesCD + Singleton<TimeManager>.Instance.SystemTime;

		if (OnCookInfoChangeEvent != null)
		{
			// Raised last so listeners see the complete state.
			OnCookInfoChangeEvent();
		}
	}

	private void ResCookFood(Message message)
	{
		ResCookFoodMessage mes = message as ResCookFoodMessage;
		// A nonzero Result means failure and leaves all state unchanged.
		if (mes.Result != 0)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Cook food failed: " + mes.Result);
			}

			return;
		}

		UnfinishEatFoodId = mes.FoodId;
		// The star count must be set before the narrative is built, because InitCookingResultList
		// reads it.
		_unfinishEatfoodStar = mes.FoodStar;
		InitCookingResultList();
		// The progress list is ready before listeners open the result panel.
		if (OnCookFoodCompleteEvent != null)
		{
			OnCookFoodCompleteEvent(_unfinishEatFoodId);
		}
	}

	private void ResEatFood(Message message)
	{
		ResUseFoodMessage mes = message as ResUseFoodMessage;
		if (mes.Result != 0)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning((mes.Type == (int)EatFoodType.Eat ? "eat" : "give up") + "food failed");
			}

			return;
		}

		// A confirmation for a dish other than the pending one is ignored.
		if (mes.FoodId != _unfinishEatFoodId)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("use food not equal current unfinishEatFoodId");
			}

			return;
		}
		
		_cookExp = mes.CookExp;
		UpdateCookLevel();

		EatFoodTotalTimes = mes.EatFoodTotalNum;
		EatFoodTimes = mes.EatFoodNum;

		// Raised before the pending dish is cleared, so listeners can still read it.
		if (OnUseFoodResultEvent != null)
		{
			OnUseFoodResultEvent((EatFoodType)mes.Type);
		}

		_unfinishEatFoodId = 0;
		_unfinishEatfoodStar = 0;
	}

	private void ResEatSpecialFood(Message message)
	{
		ResEatSpecialFoodMessage mes = message as ResEatSpecialFoodMessage;
		if (mes.Result != 0)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Eat special food failed: " + mes.Result);
			}

			return;
		}

		_eatMaxSpecialFoodId = mes.EatMaxSpecidFoodId;
		UpdateCurSpecialFood();

		if (OnEatSpecialFoodEvent != null)
		{
			OnEatSpecialFoodEvent(_eatMaxSpecialFoodId);
		}
	}

	private void ResEatFoodTimes(Message message)
	{
		ResEatFoodNumMessage mes = message as ResEatFoodNumMessage;
		// Only the charge count and the countdown change; the total count is left as is.
		EatFoodTimes = mes.EatFoodNum;

		_refreshEatFoodTimesCD = mes.NextAddEatFoodTime;
		_refreshEatFoodTimesTime = _refreshEatFoodTimesCD + Singleton<TimeManager>.Instance.SystemTime;
	}

	private void UpdateEatFoodTimesCD()
	{
		// The remaining time is clamped at 0; the refill itself comes from a server message.
		_refreshEatFoodTimesCD = Mathf.Max(0f, _refreshEatFoodTimesTime - Singleton<TimeManager>.Instance.SystemTime);

		if (OnEatFoodTimesTickEvent != null)
		{
			OnEatFoodTimesTickEvent();
		}
	}
	#endregion

	#region camp function
	private void OnActivitiesChange()
	{
		UpdateFoodExtraProfit();
	}

	private void OnActivityChange(CampType type)
	{
		if (type == CampType.CookExtraProfit)
		{
			UpdateFoodExtraProfit();
		}
	}

	private void UpdateFoodExtraProfit()
	{
		int profit = BASE_PROFIT;

		// −1 is the default for no opened activity; any other value replaces BASE_PROFIT.
		int newProfit = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.CookExtraProfit, -1);

		if (newProfit != -1)
		{
			profit = newProfit;
		}

		FoodProfit = profit;
	}
	#endregion
}
