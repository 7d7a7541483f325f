/*
 * Keeps the client-side state of the lottery (gacha) system and decides whether a draw may start,
 * is free or is blocked. Server messages, subscribed in the constructor, fill the free-draw info,
 * daily limit counts and reward lists. Game events for level progress, VIP privileges and camp
 * activities refresh the unlock flag, the special-reward flag and discounted prices. Init must run
 * before prices are read, because it seeds the per-type cost list from lottery setting 1. After
 * each info update, a repeating timer counts both cooldowns down and raises events, while callers
 * check and send draws through CanStartLottery and StartLottery.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LotteryMgr : GameSystem
{
	public const int BASE_DISOUNT = 10000;

	public enum RewardType //需要与LotterReward.proto里的类型对应
	{
		Normal = 0, //普通奖励
		Special = 1, //金抽额外奖励
	}

	//抽奖类型
	public struct LotteryCostInfo
	{
		public LotteryType type;
		public int originalCost; //原价
		public int cost; //折扣价
		/// <summary>
		/// UpdateCostInfo scales originalCost by this value; BASE_DISOUNT means full price.
		/// </summary>
		public int discount; //折扣：Type*10000 ， 10000为无任何折扣
		/// <summary>
		/// IsReachTodayLimitTimes treats 0 as unlimited.
		/// </summary>
		public int dayLimitTimes; //每天抽奖次数限制，0无限制
		public int todayTime; //当天已经抽的次数
	}

	/// <summary>
	/// 抽奖信息改变事件
	/// </summary>
	public event Callback OnLotteryInfoChanged;
	/// <summary>
	/// 金钱抽奖CD改变事件
	/// </summary>
	public event Callback<float> OnGoldCDChanged;
	/// <summary>
	/// 英魂抽奖CD改变事件
	/// </summary>
	public event Callback<float> OnSoulCDChanged;
	/// <summary>
	/// 可以进行免费抽奖事件
	/// </summary>
	public event Callback OnCanFreeLotteryEvent;
	/// <summary>
	/// 抽奖奖励改变事件
	/// </summary>
	public event Callback OnLotteryRewardEvent;
	/// <summary>
	/// 黄金宝箱特殊奖励开启状态改变事件
	/// </summary>
	public event Callback OnGoldSpecialRewardChangeEvent;
	/// <summary>
	/// 活动奖励折扣改变事件
	/// </summary>
	public event Callback<LotteryType> OnLotteryDiscountChangeEvent;
	/// <summary>
	/// 今日黄金宝箱已抽次数更新
	/// </summary>
	public event Callback LimitTimesInfoChangedEvent;

	/// <summary>
	/// 上一抽
	/// </summary>
	public LotteryType LastType
	{
		get { return _lastType; }
	}

	//黄金价格
	public int GoldCost
	{
		get { return GetCostInfo(LotteryType.Gold).cost; }
	}

	//十黄金价格
	public int GoldTenCost
	{
		get { return GetCostInfo(LotteryType.TenGold).cost; }
	}

	//王者价格
	public int SoulCost
	{
		get { return GetCostInfo(LotteryType.Soul).cost; }
	}

	//十王者价格
	public int SoulTenCost
	{
		get { return GetCostInfo(LotteryType.TenSoul).cost; }
	}

	//黄金特殊奖励价格
	public int SpecialCost
	{
		get { return GetCostInfo(LotteryType.Special).cost; }
	}

	//十黄金折扣参数
	public int GoldTenDiscountNum
	{
		get { return GetCostInfo(LotteryType.TenGold).discount; }
	}

	//十王者折扣参数
	public int SoulTenDiscountNum
	{
		get { return GetCostInfo(LotteryType.TenSoul).discount; }
	}

	public bool IsCanFreeLottery
	{
		get { return _isCanFreeLottery; }
		// Raises OnCanFreeLotteryEvent only when the value actually flips, so repeated timer ticks
		// with the same result stay silent.
		private set
		{
			if (_isCanFreeLottery == value) 
			{
				return;
			}

			_isCanFreeLottery = value;

			if (OnCanFreeLotteryEvent != null)
			{
				OnCanFreeLotteryEvent.Invoke();
			}
		}
	}

	/// <summary>
	/// 抽奖物品列表
	/// </summary>
	public List<LotteryRewardItem> RewardItems
	{
		get { return _rewardItems; }
	}

	/// <summary>
	/// 是否可以进行抽奖
	/// </summary>
	public bool IsLotteryOpen
	{
		get { return _isLotteryOpen; }
	}

	/// <summary>
	/// 黄金特殊奖励开启
	/// </summary>
	public bool GoldSpecialRewardStatus
	{
		get { return _goldSpecialRewardStatus; }
	}

	/// <summary>
	/// Undoes every subscription made in the constructor and Init and stops the cooldown timer; the
	/// null checks let it run during shutdown after the singletons are gone.
	/// </summary>
	public override void Destroy()
	{
		if(Singleton<UnityNetWork>.Instance != null)
		{
			Protocol mProtocol = Singleton<UnityNetWork>.Instance.Protocol;
			mProtocol.OnResLotteryInfoMessage -= ResLotteryInfoMessage;
			mProtocol.OnResLotteryLimitInfoMessage -= ResLotteryLimitInfo;
			mProtocol.OnResLotteryRewardMessage -= ResLotteryReward;
		}

		GameManager gameManager = Singleton<GameManager>.Instance;
		if (gameManager != null)
		{
			gameManager.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
			gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
			gameManager.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
			gameManager.CampMgr.OnActivityChangeEvent -= OnActivityChange;
		}
		if (_timerEvent != null)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}
	}

	public override void Init()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
		gameManager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
		gameManager.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
		gameManager.CampMgr.OnActivityChangeEvent += OnActivityChange;

		// The Count guard makes repeated Init calls seed the five cost entries only once, each at
		// full price with BASE_DISOUNT until an activity changes it.
		LotterySetting setting = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
		if (_costInfo.Count == 0)
		{
			LotteryCostInfo info;
			info = new LotteryCostInfo() { type = LotteryType.Gold, originalCost = setting.CopperBoxMoneyCost, cost = setting.CopperBoxMoneyCost, discount = BASE_DISOUNT};
			_costInfo.Add(info);
			info = new LotteryCostInfo() { type = LotteryType.TenGold, originalCost = setting.CopperBoxTenTimesCost, cost = setting.CopperBoxTenTimesCost, discount = BASE_DISOUNT };
			_costInfo.Add(info);
			info = new LotteryCostInfo() { type = LotteryType.Soul, originalCost = setting.SilverBoxSoulCost, cost = setting.SilverBoxSoulCost, discount = BASE_DISOUNT };
			_costInfo.Add(info);
			info = new LotteryCostInfo() { type = LotteryType.TenSoul, originalCost = setting.SilverBoxTenTimesCost, cost = setting.SilverBoxTenTimesCost, discount = BASE_DISOUNT };
			_costInfo.Add(info);
			info = new LotteryCostInfo() { type = LotteryType.Special, originalCost = setting.GoldBoxSoulCost, cost = setting.GoldBoxSoulCost, discount = BASE_DISOUNT };
			_costInfo.Add(info);
		}
	}

	/// <summary>
	/// Only the initial start resets the unlock flag and re-evaluates it. It also computes the
	/// special-reward status without raising its change event.
	/// </summary>
	public override void OnStart(bool isInit) 
	{
		if (!isInit)
		{
			return;
		}

		_isLotteryOpen = false;
		OnUpdateLevelRecord();

		UpdateGoldSpecialStatus();
	}

	/// <summary>
	/// Replaces the reward list with the server's list. An empty list logs and returns without
	/// raising OnLotteryRewardEvent, so listeners keep nothing new.
	/// </summary>
	private void ResLotteryReward(Message msg)
	{
		ResLotteryRewardMessage message = msg as ResLotteryRewardMessage;
		_rewardItems = message.GetRewardList();
		if (_rewardItems.Count == 0) {
			if (Global.DEBUG)
			{
				Debug.LogWarning("ResLotteryRewardMessage lottery RewardList is empty!");
			}
			return;
		}

		//打乱列表，因为服务器返回的物品顺序是特殊奖励>衍生物资>碎片>随机物资
		int count = _rewardItems.Count;
		// Fisher–Yates shuffle: the int overload of Random.Range excludes its max, so targetIndex
		// lies in [i, count-1] and every ordering is possible.
		for (int i = 0; i < count; i++) 
		{
			int targetIndex = UnityEngine.Random.Range(i, count);
			LotteryRewardItem tempItem = _rewardItems[targetIndex];
			_rewardItems[targetIndex] = _rewardItems[i];
			_rewardItems[i] = tempItem;
		}

		//将英魂碎片中最多的放到第一格
		CharacterConfigs characters = Singleton<ConfigManager>.Instance.Character;
		LotteryRewardItem mostDupeCharacterItem = null;
		for (int j = 0; j < count; j++)
		{
			// Skips the last slot, which has no later items to compare against. Items whose id
			// maps to character id 0 are also skipped, so only soul pieces take part.
			if (j >= count - 1 || characters.GetSoulPieceCharacterId(_rewardItems[j].ItemId) == 0) 
			{
				continue;
			}
			// For slot j, any later item with the same ItemId and a larger ItemCount is swapped
			// into j. For example, the same piece appearing at j with 3 and at a later index with
			// 5 ends with 5 at j.
			for (int i = j + 1; i < count; i++) 
			{
				mostDupeCharacterItem = _rewardItems[j];
				var item = _rewardItems[i];
				if (item.ItemId == mostDupeCharacterItem.ItemId && item.ItemCount > mostDupeCharacterItem.ItemCount)
				{
					_rewardItems[j] = item;
					_rewardItems[i] = mostDupeCharacterItem;
				}
			}
		}

		if (OnLotteryRewardEvent != null)
		{
			OnLotteryRewardEvent.Invoke();
		}
	}

	/// <summary>
	/// Opening is one-way: once _isLotteryOpen is set, later level changes return at once. For
	/// example, with NeedLevel 10, reaching normal level 10 opens the lottery and notifies the
	/// unlock manager.
	/// </summary>
	private void OnUpdateLevelRecord()
	{
		if (_isLotteryOpen)
		{
			return;
		}
		LotterySetting lotterySetting = GetLotterySetting();
		if (Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= lotterySetting.NeedLevel)
		{
			_isLotteryOpen = true;
			Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Lottery, true, 0);
		}
	}

	/// <summary>
	/// Returns true only for SoulPiece items whose lottery character config exists and whose count
	/// reaches that config's Discount value. Any other item type returns false.
	/// </summary>
	public static bool IsEnoughSoulPieces(int itemId, int count)
	{
		ConfigManager config = Singleton<ConfigManager>.Instance;
		ItemConfig item = config.Item.GetConfigById(itemId);
		if (item.ItemType != (int)ItemType.SoulPiece) //物资
		{
			return false;
		}
		LotteryCharacterConfig characterConfig = config.LotteryCharacterConfig.GetConfigBySoulPiece(itemId);
		if (characterConfig == null)
		{
			if (Global.DEBUG) 
			{
				Debug.LogWarning(string.Format("Failed to find lotter character config by soul piece id {0}!", itemId));
			}
			return false;
		}
		return count >= characterConfig.Discount;
	}

	/// <summary>
	/// Server snapshot; its ALeftCount is the remaining free gold draws that FreeCount exposes.
	/// </summary>
	private LotteryInfo _lotteryInfo; //英雄信息
	/// <summary>
	/// The CD fields hold seconds remaining, and the Time fields hold the absolute SystemTime at
	/// which each cooldown ends.
	/// </summary>
	private float _nextGoldCD; //英雄免费刷新时间
	private float _nextGoldTime; //英雄可以免费刷新的时间
	private float _nextSoulCD; //英魂免费刷新时间
	private float _nextSoulTime; //英魂免费刷新时间
	/// <summary>
	/// Timer that drives UpdateCDTime; it is null whenever no cooldown is running.
	/// </summary>
	private TimerEvent _timerEvent; //冲计时器
	private bool _isCanFreeLottery;
	private bool _isLotteryOpen;

	private LotteryType _lastType;
	/// <summary>
	/// One entry per LotteryType, looked up by linear search; entries are structs, so changes must
	/// be written back by index.
	/// </summary>
	private List<LotteryMgr.LotteryCostInfo> _costInfo = new List<LotteryMgr.LotteryCostInfo>();

	private List<LotteryRewardItem> _rewardItems = new List<LotteryRewardItem>(); //抽奖奖励物品列表

	private bool _goldSpecialRewardStatus; //黄金特殊奖励开启状态

	/// <summary>
	/// Subscribes to server lottery messages at construction, before Init; Destroy removes the same
	/// three handlers.
	/// </summary>
	public LotteryMgr()
	{
		Protocol mProtocol = Singleton<UnityNetWork>.Instance.Protocol;
		mProtocol.OnResLotteryInfoMessage += ResLotteryInfoMessage;
		mProtocol.OnResLotteryLimitInfoMessage += ResLotteryLimitInfo;
		mProtocol.OnResLotteryRewardMessage += ResLotteryReward;
	}

	public int FreeCount
	{
		get 
		{
			return _lotteryInfo.ALeftCount;
		}
	}

	/// <summary>
	/// 黄金抽奖距离可免费CD
	/// </summary>
	public float NextGoldCD
	{
		get { return _nextGoldCD; }
	}

	/// <summary>
	/// 英魂抽奖距离可免费CD
	/// </summary>
	public float NextSoulCD
	{
		get { return _nextSoulCD; }
	}

	public LotteryInfo LotteryInfo 
	{
		get 
		{
			return _lotteryInfo;
		}
		// Cancels any running countdown before starting a new one, so two timers never tick
		// together. For example, ACdTime 90 with SystemTime 1000 gives _nextGoldTime 1090. The
		// timer starts only if either cooldown is positive, and the free state is re-evaluated
		// either way.
		set
		{
			_lotteryInfo = value;
			_nextGoldCD = _lotteryInfo.ACdTime;
			_nextSoulCD = _lotteryInfo.BCdTime;
			if (_timerEvent != null)
			{
				_timerEvent.Cancel();
				_timerEvent = null;
			}
			if (_nextGoldCD > 0 || _nextSoulCD > 0)
			{
				float systemTime = Singleton<TimeManager>.Instance.SystemTime;
				_nextGoldTime = _nextGoldCD + systemTime;
				_nextSoulTime = _nextSoulCD + systemTime;
				_timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, UpdateCDTime, 0, 1f, TimeType.Unscaled);
			}
			OnCanFreeLottery();
		}
	}


	/// <summary>
	/// Recomputes remaining time from absolute end times rather than subtracting per tick, so late
	/// or skipped ticks cannot drift. Each event fires only for a cooldown that was still running.
	/// </summary>
	private void UpdateCDTime() 
	{
		float systemTime = Singleton<TimeManager>.Instance.SystemTime;

		if (_nextGoldCD > 0)
		{
			_nextGoldCD = Mathf.Max(0, _nextGoldTime - systemTime);
			if (OnGoldCDChanged != null)
			{
				OnGoldCDChanged.Invoke(_nextGoldCD);
			}
		}

		if (_nextSoulCD > 0)
		{
			_nextSoulCD = Mathf.Max(0, _nextSoulTime - systemTime);
			if (OnSoulCDChanged != null)
			{
				OnSoulCDChanged.Invoke(_nextSoulCD);
			}
		}

		//结束
		if (_nextGoldCD == 0 && _nextSoulCD == 0)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}

		if((_nextGoldCD <= 0 && _lotteryInfo.ALeftCount > 0) || _nextSoulCD <= 0)
		{
			OnCanFreeLottery();
		}
	}

	public static LotterySetting GetLotterySetting() 
	{
		return Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
	}

	/// <summary>
	/// Free if gold is off cooldown with free draws left, or soul is off cooldown. The else branch
	/// is the exact negation, so every call sets the flag. Example: gold CD 0 with ALeftCount 0 and
	/// soul CD 20 gives false.
	/// </summary>
	private void OnCanFreeLottery()
	{
		if ((_nextGoldCD <= 0 && _lotteryInfo.ALeftCount > 0) || _nextSoulCD <= 0)
		{
			IsCanFreeLottery = true;
		}
		else if ((_nextGoldCD > 0 || _lotteryInfo.ALeftCount <= 0) && _nextSoulCD > 0)
		{
			IsCanFreeLottery = false;
		}
	}

	private void OnVipPrivilegeChange()
	{
		if (UpdateGoldSpecialStatus())
		{
			if (OnGoldSpecialRewardChangeEvent != null)
			{
				OnGoldSpecialRewardChangeEvent.Invoke();
			}
		}
	}

	/// <summary>
	/// Returns whether the VIP privilege flag changed, letting OnVipPrivilegeChange raise its event
	/// only on a real change.
	/// </summary>
	private bool UpdateGoldSpecialStatus()
	{
		bool oldStatus = _goldSpecialRewardStatus;
		PrivilegeInfo info = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.LotterySpecial);
		_goldSpecialRewardStatus = info.IsFunctionOpen();

		return oldStatus != _goldSpecialRewardStatus;
	}

	private void OnActivitiesChange()
	{
		UpdateCostInfo();
	}

	private void OnActivityChange(CampType type)
	{
		if (type == CampType.LotteryDiscount)
		{
			UpdateCostInfo();
		}
	}

	/// <summary>
	/// Recomputes each type's price from the opened LotteryDiscount activity parameter, where -1
	/// means no activity and restores BASE_DISOUNT. The event fires per type, only when its
	/// discount differs from the stored one.
	/// </summary>
	private void UpdateCostInfo()
	{
		for (int i = 0; i < _costInfo.Count; i++)
		{
			LotteryCostInfo costInfo = _costInfo[i];
			int discount = LotteryMgr.BASE_DISOUNT;
			int openedDiscount = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.LotteryDiscount, (int)costInfo.type);
			if (openedDiscount != -1)
			{
				discount = openedDiscount;
			}
			if (discount != costInfo.discount)
			{
				costInfo.discount = discount;
				costInfo.cost = MathUtil.RoundToInt(costInfo.originalCost * discount * Global.INT_TO_FLOAT_FACTOR);
				// Writes the modified struct copy back; without it the list would keep the old
				// price.
				_costInfo[i] = costInfo;
				if (OnLotteryDiscountChangeEvent != null)
				{
					OnLotteryDiscountChangeEvent.Invoke(costInfo.type);
				}
			}
		}
	}

	/// <summary>
	/// Returns a zeroed struct when the type is missing, so the price properties then read 0.
	/// </summary>
	public LotteryCostInfo GetCostInfo(LotteryType type)
	{
		for (int i = 0; i < _costInfo.Count; i++)
		{
			LotteryCostInfo costInfo = _costInfo[i];
			if (costInfo.type == type)
			{
				return costInfo;
			}
		}
		if (Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning(string.Format("Can't find costInfo lotteryType:{0}", type));
		}
		return default(LotteryCostInfo);
	}

	/// <summary>
	/// Checks run in order: unlock, then daily limit, then currency. Gold is free only with no
	/// cooldown and a free draw left, while Soul needs only an expired cooldown. Any type other
	/// than the four handled above falls through to the special-reward checks, which need the VIP
	/// flag and enough soul.
	/// </summary>
	public StartLotteryResult CanStartLottery(LotteryType type)
	{
		if (!_isLotteryOpen)
		{
			return StartLotteryResult.NotOpen;
		}
		if (IsReachTodayLimitTimes(type))
		{
			return StartLotteryResult.TodayTimesLimit;
		}

		PlayerBaseInfo mainInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int gold = mainInfo.Gold;
		int soul = mainInfo.Soul;

		if (type == LotteryType.Gold)
		{
			if (NextGoldCD > 0 || FreeCount <= 0)
			{
				return (gold < GoldCost) ? StartLotteryResult.CurrencyNotEnough : StartLotteryResult.Success;
			}
			return StartLotteryResult.Free;
		}
		if (type == LotteryType.TenGold)
		{
			return (gold < GoldTenCost) ? StartLotteryResult.CurrencyNotEnough : StartLotteryResult.Success;
		}
		if (type == LotteryType.Soul)
		{
			if (NextSoulCD > 0)
			{
				return (soul < SoulCost) ? StartLotteryResult.SoulNotEnough : StartLotteryResult.Success;
			}
			return StartLotteryResult.Free;
		}
		if (type == LotteryType.TenSoul)
		{
			return (soul < SoulTenCost) ? StartLotteryResult.SoulNotEnough : StartLotteryResult.Success;
		}

		if (!_goldSpecialRewardStatus)
		{
			return StartLotteryResult.SpecialNotOpen;
		}
		return (soul < SpecialCost) ? StartLotteryResult.SoulNotEnough : StartLotteryResult.Success;
	}

	/// <summary>
	/// 开始抽卡
	/// </summary>
	/// <param name="type">Type.</param>
	public StartLotteryResult StartLottery(LotteryType type)
	{
		StartLotteryResult result = CanStartLottery(type);
		if (result == StartLotteryResult.Success || result == StartLotteryResult.Free)
		{
			//直接向服务器发送请求
			_lastType = type;
			ReqStartLotteryMessage message = new ReqStartLotteryMessage();
			message.Type = (int)type;
			message.IsFree = (result == StartLotteryResult.Free) ? 1 : 0;
			Singleton<UnityNetWork>.Instance.SendMessage(message, false);
		}
		return result;
	}

	public void ResLotteryInfoMessage(Message msg)
	{
		ResLotteryInfoMessage message = msg as ResLotteryInfoMessage;
		// Assigning through the property restarts cooldowns and updates the free flag before
		// OnLotteryInfoChanged fires, so listeners see current values.
		LotteryInfo = message.LotteryInfo; //更新
		if (Global.DEBUG && LastType == LotteryType.Soul)
		{
			Debug.Log(String.Format("已经抽：{0}次 ",LotteryInfo.BLotteryCount));

		}
		if (OnLotteryInfoChanged != null)
		{
			OnLotteryInfoChanged.Invoke();
		}
	}

	/// <summary>
	/// Only Soul, TenSoul and Special receive limits here; within this class the gold types keep
	/// dayLimitTimes 0 and so are never limited.
	/// </summary>
	private void ResLotteryLimitInfo(Message msg)
	{
		ResLotteryLimitInfoMessage message = msg as ResLotteryLimitInfoMessage;
		UpdateLimtiInfo(LotteryType.Soul, message.OneSoulLimit, message.TodayOneSoulTime);
		UpdateLimtiInfo(LotteryType.TenSoul, message.TenSoulLimit, message.TodayTenSoulTimes);
		UpdateLimtiInfo(LotteryType.Special, message.SpecialSoulLimit, message.TodaySpecialSoulTimes);

		var str = String.Format("ResLotteryLimitInfoMessage,OneSoulLimit:{0} TodayOneSoulTime:{1} TenSoulLimit:{2} TodayTenSoulTimes:{3} SpecialSoulLimit:{4} TodaySpecialSoulTimes:{5}", 
			message.OneSoulLimit, message.TodayOneSoulTime, message.TenSoulLimit, message.TodayTenSoulTimes, message.SpecialSoulLimit, message.TodaySpecialSoulTimes);
		if (Global.LOG)
			Debug.Log(str);

		if(LimitTimesInfoChangedEvent != null)
			LimitTimesInfoChangedEvent();
	}

	/// <summary>
	/// Stops at the first matching type and writes the struct copy back; an unknown type changes
	/// nothing.
	/// </summary>
	private void UpdateLimtiInfo(LotteryType type,int dayLimitTimes, int todayTime)
	{
		for (int i = 0; i < _costInfo.Count; i++)
		{
			LotteryCostInfo costInfo = _costInfo[i];
			if (costInfo.type == type)
			{
				costInfo.dayLimitTimes = dayLimitTimes;
				costInfo.todayTime = todayTime;
				_costInfo[i] = costInfo;
				break;
			}
		}
	}

	/// <summary>
	/// Example: limit 3 with 3 draws today blocks the draw; limit 0 never blocks.
	/// </summary>
	private bool IsReachTodayLimitTimes(LotteryType type)
	{
		LotteryCostInfo costInfo = GetLotteryCostInfo(type);
		if (costInfo.dayLimitTimes == 0)
			return false;

		return costInfo.todayTime >= costInfo.dayLimitTimes;
	}

	/// <summary>
	/// Same lookup as GetCostInfo with its own warning text; a missing type yields a zeroed struct,
	/// whose limit 0 means unlimited.
	/// </summary>
	public LotteryCostInfo GetLotteryCostInfo(LotteryType type)
	{
		for (int i = 0; i < _costInfo.Count; i++)
		{
			LotteryCostInfo costInfo = _costInfo[i];
			if (costInfo.type == type)
			{
				return costInfo;
			}
		}
		if (Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning(string.Format("Can't find LotteryType:{0}", type));
		}
		return default(LotteryCostInfo);
	}
}
