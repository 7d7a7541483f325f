/*
 * Keeps the client's list of special camp activities in step with server messages, tracks which of
 * them have rewards ready to claim, and sends reward requests. Camp entries from the server are
 * wrapped in typed objects, grouped by main group and then sub group into MainCampExtend records,
 * sorted, and then checked for reward state. Init must run before any server message, since it
 * subscribes the handlers and starts the countdown timer; Destroy undoes both. Item and
 * player-attribute changes trigger a fresh reward check, and per-entrance-type "can claim" flags
 * are kept so that listeners hear only about real changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampSpecialMgr : GameSystem
{
	public event Callback OnActivitiesChangeEvent;
	public event Callback<CampTypeExtend> OnDeleteActivityEvent;
	public event Callback<CampVoExtend> SingleCampVoChangedEvent;
	public event Callback OnActivityRewardItemsEvent;
	public event Callback<CampEntranceType> CanGetRewardStateChangedEvent;
	public event Callback TickEvent;
	public event Callback OnRewardFailEvent;

	/// <summary>
	/// Batching timer; it is non-null only while received camps are being gathered in _infoList and
	/// have not yet been added.
	/// </summary>
	private TimerEvent _timer;
	/// <summary>
	/// Countdown timer created in Init; it drives LeftTimeTick until Destroy or the next Init
	/// cancels it.
	/// </summary>
	private TimerEvent _leftTimer;
	/// <summary>
	/// Real time, in seconds since startup, at which the current batch of received camps was
	/// opened.
	/// </summary>
	private float _lastTime = 0f;
	private List<MainCampExtend> _mainCampList = new List<MainCampExtend>();
	/// <summary>
	/// Item ids that some camp needs as a cost. Only these item changes make reward states be
	/// checked again.
	/// </summary>
	private List<int> _campRelatedItemList = new List<int>();
	private List<ItemInfo> _rewardItems = new List<ItemInfo>();
	private List<SoulPieceInfo> _showCharacters = new List<SoulPieceInfo>();

	/// <summary>
	/// Seconds a receive batch stays open before its camps are added in one pass.
	/// </summary>
	private float _addCampInterval = 2f;
	/// <summary>
	/// Received camp infos waiting for the batch to close. The list is cleared when the next batch
	/// opens, not when this one is added.
	/// </summary>
	private List<CampInfoExtend> _infoList = new List<CampInfoExtend>();

	/// <summary>
	/// One entry per CAMP_ENTRANCE type, holding the last "can claim" value that was announced for
	/// that entrance.
	/// </summary>
	private List<CampRewardStateExtendInfo> _rewardStateList = new List<CampRewardStateExtendInfo>();

	public CampSpecialMgr()
	{
		// Fills the reward state list with every entrance set to false, so the first real check
		// raises change events only for entrances that can claim.
		InitCampRewardStateExtend();
	}

	public List<MainCampExtend> MainCampList
	{
		get { return _mainCampList; }
	}

	/// <summary>
	/// Linear search by entrance type. Types outside CAMP_ENTRANCE, such as Normal and OldPlayer,
	/// are not found and give null.
	/// </summary>
	private CampRewardStateExtendInfo GetRewaradState(CampEntranceType type)
	{
		for (int i = 0; i < _rewardStateList.Count; i++)
		{
			CampRewardStateExtendInfo info = _rewardStateList[i];
			if (info.Type == type)
			{
				return info;
			}
		}

		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find state info CampEntranceType:{0}", type));
		}

		return null;
	}

	/// <summary>
	/// Returns the cached flag and computes nothing. It is false for entrance types that have no
	/// state entry.
	/// </summary>
	public bool IsCanGetReward(CampEntranceType type)
	{
		CampRewardStateExtendInfo state = GetRewaradState(type);
		if (state == null)
		{
			return false;
		}
		return state.CanGetReward;
	}

	public List<ItemInfo> RewardItems
	{
		get { return _rewardItems; }
	}

	public List<SoulPieceInfo> ShowCharacters
	{
		get { return _showCharacters; }
	}
	
	/// <summary>
	/// Each singleton is checked for null before the handlers are removed, then both timers are
	/// cancelled.
	/// </summary>
	public override void Destroy()
	{
		UnityNetWork net = Singleton<UnityNetWork>.Instance;
		if (net != null)
		{
			Protocol protocol = net.Protocol;
			protocol.OnResCampInfosExtendMessage -= ResCampInfos;
			protocol.OnResReceiveCampExtendMessage -= ResReceiveCamp;
			protocol.OnResCampUpdateExtendMessage -= ResCampUpdate;
			protocol.OnResRewardResultMessage -= OnResRewardResultMsg;
			protocol.OnResDeleteCampExtendMessage -= ResDeleteCamp;
			protocol.OnResCampRewardResultExtendMessage -= ResCampRewardResult;
		}

		GameManager game = Singleton<GameManager>.Instance;
		if (game != null)
		{
			game.ItemMgr.OnItemListReceivedEvent -= OnItemListReceived;
			game.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
			game.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
		}

		if (_leftTimer != null)
		{
			_leftTimer.Cancel();
			_leftTimer = null;
		}

		ClearTimer();
	}

	public override void Init()
	{
		// The cache loader has no body, so the first data comes from the server handlers below.
		LoadActivityCache();

		Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResCampInfosExtendMessage += ResCampInfos;
		protocol.OnResReceiveCampExtendMessage += ResReceiveCamp;
		protocol.OnResCampUpdateExtendMessage += ResCampUpdate;
		protocol.OnResRewardResultMessage += OnResRewardResultMsg;
		protocol.OnResDeleteCampExtendMessage += ResDeleteCamp;
		protocol.OnResCampRewardResultExtendMessage += ResCampRewardResult;

		GameManager mgr = Singleton<GameManager>.Instance;
		ItemManager itemMgr = mgr.ItemMgr;
		itemMgr.OnItemListReceivedEvent += OnItemListReceived;
		itemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
		mgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

		// Both timers are cancelled before the countdown is registered again, so a repeated Init
		// leaves only one LeftTimeTick timer running.
		if (_timer != null)
		{
			_timer.Cancel();
			_timer = null;
		}
		if (_leftTimer != null)
		{
			_leftTimer.Cancel();
			_leftTimer = null;
		}

		// Registers LeftTimeTick on unscaled time, so the countdowns keep running while game time
		// is paused or slowed.
		_leftTimer = Singleton<TimerEventMgr>.Instance.Add(0f, LeftTimeTick, 0, 1f, TimeType.Unscaled);
	}

	private void InitCampRewardStateExtend()
	{
		_rewardStateList.Clear();
		for (int i = 0; i < CAMP_ENTRANCE.Length; i++)
		{
			CampRewardStateExtendInfo rewardState = new CampRewardStateExtendInfo(CAMP_ENTRANCE[i], false);
			_rewardStateList.Add(rewardState);
		}
	}

	/// <summary>
	/// Steps every main camp's remaining time, then raises TickEvent so that open panels can redraw
	/// their countdowns.
	/// </summary>
	private void LeftTimeTick()
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			_mainCampList[i].UpdateLeftTime();
		}

		if (TickEvent != null)
		{
			TickEvent();
		}
	}

	/// <summary>
	/// Camp lists are cleared only on the first login; a later login keeps them.
	/// </summary>
	public override void OnLogin(bool isInit)
	{
		if (!isInit) return;
		
		_mainCampList.Clear();
		_campRelatedItemList.Clear();
		
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit) return;

		UpdateSystemOpenState();
		
	}
	
	/// <summary>
	/// Reports, for each of the eight entrance types in CAMP_ENTRANCE, whether some main camp maps
	/// to that type, as the unlock state of the Camp system keyed by the entrance value.
	/// </summary>
	private void UpdateSystemOpenState()
	{
		SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
		for (int i = 0; i < CAMP_ENTRANCE.Length; i++)
		{
			CampEntranceType type = CAMP_ENTRANCE[i];
			unlockMgr.UpdateSystemUnlockState(SystemType.Camp, IsCampActive(type), (int)type);
		}
	}

	public override void Save()
	{

	}

	private void LoadActivityCache()
	{
		
	}

	#region initiate

	/// <summary>
	/// A full snapshot from the server: every existing main camp and every related item id is
	/// dropped before the new list is built, and the build time is logged.
	/// </summary>
	private void ResCampInfos(Message message)
	{
		float startTime = Time.realtimeSinceStartup;
		_mainCampList.Clear();
		_campRelatedItemList.Clear();

		ResCampInfosExtendMessage msg = message as ResCampInfosExtendMessage;
		List<CampInfoExtend> infoList = msg.GetInfos();

		AddCampVo(infoList);

		float costTime = Time.realtimeSinceStartup - startTime;
		if (Global.LOG)
		{
			Debug.Log(string.Format("Init Camp Cost Time:{0}",costTime));
		}
	}

	/// <summary>
	/// Wraps and files each info, and records its cost items. Sorting, the reward check, the
	/// open-state update and OnActivitiesChangeEvent come once for the whole list and not once per
	/// entry.
	/// </summary>
	private void AddCampVo(List<CampInfoExtend> infoList)
	{
		int num = infoList.Count;
		for (int i = 0; i < num; i++)
		{
			CampVoExtend campVo = CreateCampVo(infoList[i]);
			AddToMainCampList(campVo);
			UpdateRelatedItemInfo(campVo);
		}
		
		SortCampInfo();
		UpdateCampRewardStateExtend();
		UpdateSystemOpenState();

		if (OnActivitiesChangeEvent != null)
		{
			OnActivitiesChangeEvent();
		}
	}

	/// <summary>
	/// Diagnostic only: it logs warnings and changes nothing.
	/// </summary>
	private void CheckCampVoTime()
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			foreach (KeyValuePair<int, List<CampVoExtend>> item in mainCamp.campDic)
			{
				CheckTime(item.Value, mainCamp.group, item.Key);
			}
		}
	}

	/// <summary>
	/// Compares each entry with the one before it. A previous value of 0 counts as unset, so the
	/// first entry, and any entry that follows a zero time, is not compared for that field.
	/// </summary>
	private void CheckTime(List<CampVoExtend> list,int mainGroup,int subGroup)
	{
		int startTime = 0, overTime = 0, lastTime = 0;
		CampTypeExtend campType = CampTypeExtend.None;

		for (int i = 0; i < list.Count; i++)
		{
			CampVoExtend camp = list[i];
			if (startTime != 0 && camp.StartTime != startTime
				|| overTime != 0 && camp.OverTime != overTime
				|| lastTime != 0 && camp.LeftTime != lastTime)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning(string.Format("campInfo mainGroup:{0} subGroup:{1} has different campTime"
						, mainGroup, subGroup));
				}
			}
			startTime = camp.StartTime;
			overTime = camp.OverTime;
			lastTime = camp.LeftTime;

			if (campType != CampTypeExtend.None && camp.Type != campType)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning(string.Format("campInfo mainGroup:{0} subGroup:{1} has different Type, {2}, {3}"
					, mainGroup, subGroup,camp.Type,campType));
				}
			}
			campType = camp.Type;
		}
	}

	/// <summary>
	/// Receive messages are gathered in batches. For example, messages at t=10, 10.5 and 11.8 all
	/// land in one batch opened at 10; Tick adds them together once more than 2 seconds have
	/// passed.
	/// </summary>
	private void ResReceiveCamp(Message msg)
	{
		ResReceiveCampExtendMessage rMsg = msg as ResReceiveCampExtendMessage;
		List<CampInfoExtend> infoList = rMsg.GetInfoList();

		// A message that comes more than 2 seconds after the batch opened starts a new batch. If
		// the old batch's timer is still alive, its camps are added first so they are not lost
		// when the list is cleared.
		if ((Time.realtimeSinceStartup - _lastTime) > _addCampInterval)
		{
			if (_timer != null)
			{
				ClearTimer();
				AddCampVo(_infoList);
			}
			// Clearing here drops infos that Tick has already added, because the list is kept
			// after a flush.
			_infoList.Clear();
			ClearTimer();
			_timer =  Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0f, TimeType.Unscaled);
			_lastTime = Time.realtimeSinceStartup;
		}

		_infoList.AddRange(infoList);
	}

	/// <summary>
	/// Runs from the batch timer and does nothing until the batch has been open longer than
	/// _addCampInterval. It then stops the timer and adds everything gathered.
	/// </summary>
	private void Tick()
	{
		if ((Time.realtimeSinceStartup - _lastTime) > _addCampInterval)
		{
			ClearTimer();
			AddCampVo(_infoList);
		}
	}

	private void ClearTimer()
	{
		if (_timer != null)
		{
			_timer.Cancel();
			_timer = null;
		}
	}

	/// <summary>
	/// Removes each listed id, then checks the reward flags and the open state once for the whole
	/// message.
	/// </summary>
	private void ResDeleteCamp(Message msg)
	{
		ResDeleteCampExtendMessage dMsg = msg as ResDeleteCampExtendMessage;
		List<int> delList = dMsg.GetList();

		int num = delList.Count;
		for (int i = 0; i < num; i++)
		{
			int id = delList[i];
			DeleteCamp(id);
		}

		UpdateCanGetRewardState();
		UpdateSystemOpenState();
	}

	/// <summary>
	/// Stops at the first main camp that held the id. A main camp whose last sub group has gone is
	/// removed from the list. The deleted entry's type is passed to OnDeleteActivityEvent, and an
	/// unknown id only logs a warning.
	/// </summary>
	private void DeleteCamp(int id)
	{
		CampTypeExtend type = CampTypeExtend.None;
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			type = DeleteCampInMainCmap(mainCamp, id);
			if (type != CampTypeExtend.None)
			{
				if (mainCamp.campDic.Count == 0)
				{
					_mainCampList.Remove(mainCamp);
				}
				break;
			}
		}
		
		if (type == CampTypeExtend.None)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Delete campVo id:{0} failed campVo not exist!", id));	
			}
		}
		else
		{
			if (OnDeleteActivityEvent != null)
				OnDeleteActivityEvent(type);
		}
	}

	/// <summary>
	/// Returns None when the id is not in any sub group. Changing the dictionary inside the foreach
	/// does not break the loop, because the method returns at once.
	/// </summary>
	private CampTypeExtend DeleteCampInMainCmap(MainCampExtend mainCamp, int id)
	{
		Dictionary<int, List<CampVoExtend>> dic = mainCamp.campDic;
		foreach (KeyValuePair<int, List<CampVoExtend>> item in dic)
		{
			List<CampVoExtend> list = item.Value;
			int index = FindCampVoIndex(list, id);
			if (index != -1)
			{
				CampVoExtend campVo = list[index];
				int group = campVo.SubGroup;
				CampTypeExtend type = campVo.Type;
				list.RemoveAt(index);
				// An emptied sub group loses both its dictionary key and the sub-tab entry that
				// stands for it, so the tabs and the dictionary stay matched.
				if (list.Count == 0)
				{
					dic.Remove(item.Key);
					List<CampVoExtend> subTabList = mainCamp.subTabInfoList;
					int subTabIndex = GetSubTabIndex(subTabList, group);
					subTabList.RemoveAt(subTabIndex);
				}
				return type;
			}
		}
		return CampTypeExtend.None;
	}

	private int GetSubTabIndex(List<CampVoExtend> list, int group)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].SubGroup == group)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Raises OnRewardFailEvent for every reward-result response; the message contents are not
	/// looked at.
	/// </summary>
	private void ResCampRewardResult(Message message)
	{
		ResCampRewardResultExtendMessage msg = message as ResCampRewardResultExtendMessage;

		if (OnRewardFailEvent != null)
		{
			OnRewardFailEvent();
		}
	}

	/// <summary>
	/// Copies the server's progress, reward state, reward counts and extra fields into entries that
	/// already exist; ids that are not known are skipped. The claim flags are checked once at the
	/// end.
	/// </summary>
	private void ResCampUpdate(Message message)
	{
		ResCampUpdateExtendMessage msg = message as ResCampUpdateExtendMessage;
		List<CampUpdateTriggerExtend> infoList = msg.GetInfoList();
		int num = infoList.Count;
		for (int i = 0; i < num; i++)
		{
			CampUpdateTriggerExtend updateInfo = infoList[i];
			CampVoExtend campVo = GetCampVo(updateInfo.Id);
			if (campVo != null)
			{
				campVo.Numerator = updateInfo.Numerator;
				campVo.CampRewardState = (CampRewardState)updateInfo.RewardState;
				campVo.RewardedTimes = updateInfo.RewardedTimes;
				campVo.LeftRewardTimes = updateInfo.LeftRewardTimes;
				campVo.UpdateExt1(updateInfo.Ext1);
				campVo.UpdateExt2(updateInfo.Ext2);

				if (Global.LOG)
				{
                    Debug.Log(string.Format("serverRewardState:{0} campVo rewardState:{1} campId:{2}",
                        updateInfo.RewardState, campVo.RewardState, updateInfo.Id));
				}

				if (SingleCampVoChangedEvent != null)
				{
					SingleCampVoChangedEvent(campVo);
				}
			}
		}

		UpdateCanGetRewardState();
	}

	/// <summary>
	/// Searches every main camp and sub group for the id and returns the first match.
	/// </summary>
	public CampVoExtend GetCampVo(int id)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			CampVoExtend campVo = GetCampVoInDic(mainCamp.campDic, id);
			if (campVo != null)
			{
				return campVo;
			}
		}
		return null;
	}

	private CampVoExtend GetCampVoInDic(Dictionary<int, List<CampVoExtend>> campDic, int id)
	{
		foreach (KeyValuePair<int, List<CampVoExtend>> item in campDic)
		{
			List<CampVoExtend> list = item.Value;
			int index = FindCampVoIndex(list, id);
			if (index != -1)
			{
				return list[index];
			}
		}
		return null;
	}

	/// <summary>
	/// Handles reward results only for the Camp system. Rewards are copied into new ItemInfo
	/// objects, so adding up counts never changes the message's own items.
	/// </summary>
	private void OnResRewardResultMsg(Message message)
	{
		ResRewardResultMessage msg = message as ResRewardResultMessage;
		if (msg.SystemType != (int)SystemType.Camp)
			return;
		
		List<ItemInfo> rewardInfo = msg.GetRewardInfo();
		_rewardItems.Clear();
		_showCharacters.Clear();
		
		for (int i = 0; i < rewardInfo.Count; i++)
		{
			ItemInfo itemInfo = rewardInfo[i];
			ItemInfo rewardItemInfo = new ItemInfo();
			rewardItemInfo.ItemId = itemInfo.ItemId;
			rewardItemInfo.ItemCount = itemInfo.ItemCount;
			rewardItemInfo.Validity = itemInfo.Validity;

			// Soul-piece display entries are added once per reward line and are not merged, so
			// they can repeat an item id.
			if(LotteryMgr.IsEnoughSoulPieces(rewardItemInfo.ItemId, rewardItemInfo.ItemCount))
			{
				_showCharacters.Add(new SoulPieceInfo(rewardItemInfo.ItemId, rewardItemInfo.ItemCount , false , true));
			}
			
			// Lines with the same item id are merged into the first one. For example, rewards of
			// id 7 x2 and id 7 x3 become a single id 7 x5 entry that keeps the first line's
			// validity.
			bool isSame = false;
			for (int j = 0; j < _rewardItems.Count; j++)
			{
				ItemInfo rewardItems = _rewardItems[j];
				if (rewardItems.ItemId == rewardItemInfo.ItemId)
				{
					rewardItems.ItemCount = rewardItems.ItemCount + rewardItemInfo.ItemCount;
					isSame = true;
					break;
				}
			}

			if (!isSame)
			{
				_rewardItems.Add(rewardItemInfo);
			}
		}

		if (OnActivityRewardItemsEvent != null)
		{
			OnActivityRewardItemsEvent();
		}
	}
	#endregion

	#region reward
	/// <summary>
	/// Asks the server to claim one entry once. No local check is done, unlike ReqExchangeList.
	/// </summary>
	public void ReqExchange(int id)
	{
		ReqCampRewardExtendMessage msg = new ReqCampRewardExtendMessage();
		msg.CampId = id;
		msg.Times = 1;
		Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
	}

	/// <summary>
	/// Every entry is checked before anything is sent: one that is missing or not in the Reached
	/// state returns a failure result, and no message goes out. An empty list still sends an empty
	/// request and returns Success.
	/// </summary>
	public CampGetRewardResultExtend ReqExchangeList(List<CampVoExtend> rewardList)
	{
		List<int> idList = new List<int>();

		for (int i = 0; i < rewardList.Count; i++)
		{
			CampVoExtend campInfo = GetCampVo(rewardList[i].Id, rewardList[i].MainGroup, rewardList[i].SubGroup);
			if (campInfo == null)
			{
				return CampGetRewardResultExtend.InvalidCamp;
			}

			if (campInfo.RewardState != CampRewardState.Reached)
			{
				return CampGetRewardResultExtend.NotMeetRewardCondition;
			}
			idList.Add(rewardList[i].Id);
		
		}

		ReqMultiCampRewardExtendMessage multMsg = new ReqMultiCampRewardExtendMessage();
		multMsg.SetCampIdList(idList);
		Singleton<UnityNetWork>.Instance.SendMessage(multMsg,false);

		return CampGetRewardResultExtend.Success;
	}

	#endregion

	#region get camp info

	/// <summary>
	/// Looks only inside the given main group and sub group. A missing group gives a null list,
	/// which FindCampVoIndex treats as not found.
	/// </summary>
	public CampVoExtend GetCampVo(int id, int mainGroup, int subGroup)
	{
		List<CampVoExtend> campVoList = GetCampVoList(mainGroup, subGroup);
		int index = FindCampVoIndex(campVoList, id);
		if (index == -1)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Can't find campVo id:{0},mainGroup:{1},group:{2}", id, mainGroup, subGroup));
			}
			return null;
		}
		return campVoList[index];
	}

	/// <summary>
	/// True only when every sub group has every entry in the Rewarded state. A main camp with no
	/// sub groups gives true.
	/// </summary>
	private bool IsGetAllRewardByMainGroup(MainCampExtend mainCamp)
	{
		foreach (KeyValuePair<int, List<CampVoExtend>> item in mainCamp.campDic)
		{
	        if (!IsGetAllRewardByMainGroupId(item.Value))
	        {
                return false;
	        }
		}
		return true;
	}

	/// <summary>
	/// Finds the first main camp with a sub-tab entry of this type; only the sub-tab entries are
	/// checked, not every entry.
	/// </summary>
	public MainCampExtend GetMainCampByType(CampTypeExtend type)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			if (FindCampVoIndex(mainCamp.subTabInfoList, type) != -1)
			{
				return mainCamp;
			} 
		}
		return null;
	}

	private bool CanGetReward(MainCampExtend mainCamp)
	{
		foreach (var item in mainCamp.campDic)
		{
			if (CanGetReward(item.Value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as any entry is in the Reached state, meaning its reward can be claimed now.
	/// </summary>
	private bool CanGetReward(List<CampVoExtend> campVoList)
	{
		for (int i = 0; i < campVoList.Count; i++)
		{
			if (campVoList[i].RewardState == CampRewardState.Reached)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True for an empty list, since no entry is left unrewarded.
	/// </summary>
	private bool IsGetAllRewardByMainGroupId(List<CampVoExtend> campVoList)
	{
        for (int i = 0; i < campVoList.Count; i++)
        {
            if (campVoList[i].RewardState != CampRewardState.Rewarded)
            {
                return false;
            }
        }
        return true;
	}

	/// <summary>
	/// Main camps are ordered first. Inside each one, the entries of every sub group are ordered by
	/// id, and the sub tabs by sub group.
	/// </summary>
	private void SortCampInfo()
	{
		SortMainCamp();
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend moneyCampInfo = _mainCampList[i];
			foreach (var item in moneyCampInfo.campDic)
			{
				item.Value.Sort(SortCampVoById);
			}
			
			moneyCampInfo.subTabInfoList.Sort(SortCampByGroup);
		}
	}

	private void SortMainCamp()
	{
		_mainCampList.Sort(SortCampInfo);
	}

	/// <summary>
	/// Main camps that can claim come first, ordered by group. Otherwise the order follows
	/// SortByGettedReward. For example, A (group 3, claimable), B (group 1, something unrewarded)
	/// and C (group 2, all rewarded) sort as A, B, C.
	/// </summary>
	private int SortCampInfo(MainCampExtend a, MainCampExtend b)
	{
		bool aCanGet = CanGetReward(a);
		bool bCanGet = CanGetReward(b);

		if (aCanGet && bCanGet)
		{
			return a.group < b.group ? -1 : 1;
		}
		else if (aCanGet || bCanGet)
		{
			return aCanGet ? -1 : 1;
		}

		return SortByGettedReward(a, b);
	}

	/// <summary>
	/// Here isGetA means that A still has an entry that is not rewarded; such camps come before
	/// fully rewarded ones, with ties broken by group.
	/// </summary>
	private int SortByGettedReward(MainCampExtend a, MainCampExtend b)
	{
		bool isGetA = !IsGetAllRewardByMainGroup(a);
		bool isGetB = !IsGetAllRewardByMainGroup(b);

		if (isGetA && isGetB)
		{
			return a.group < b.group ? -1 : 1;
		}
		else if (isGetA || isGetB)
		{
			return isGetA ? -1 : 1;
		}

		return a.group < b.group ? -1 : 1;
	}

	private int SortCampVoById(CampVoExtend a, CampVoExtend b)
	{
		return (a.Id < b.Id) ? -1 : 1;
	}

	private int SortCampByGroup(CampVoExtend a, CampVoExtend b)
	{
		return (a.SubGroup < b.SubGroup) ? -1 : 1;
	}
	#endregion

	#region add camp info

	/// <summary>
	/// Merges into the main camp with the same group. An entry with the same id is replaced in
	/// place; a new id is appended. A new sub group gets its own list, and this entry becomes its
	/// sub-tab entry.
	/// </summary>
	private void AddToMainCampList(CampVoExtend campVo)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			if (mainCamp.group == campVo.MainGroup)
			{
				Dictionary<int, List<CampVoExtend>> dic = mainCamp.campDic;
				int subGroup = campVo.SubGroup;
				List<CampVoExtend> greaterList = null;

				if (dic.TryGetValue(subGroup, out greaterList))
				{
					int index = FindCampVoIndex(greaterList, campVo.Id);
					if (index != -1)
					{
						greaterList[index] = campVo;
					}
					else
					{
						greaterList.Add(campVo);	
					}
				}
				else
				{
					greaterList = new List<CampVoExtend>();
					greaterList.Add(campVo);
					dic.Add(subGroup, greaterList);

					mainCamp.subTabInfoList.Add(campVo);
				}

				// The main camp's countdown is reset from each entry added whose left time
				// differs, so the last entry filed decides it.
				if (mainCamp.OverTimeLeft != campVo.LeftTime)
				{
					mainCamp.InitTime(campVo.LeftTime);
				}
				return;
			}
		}

		// No main camp has this group yet, so one is created with this entry as its first sub
		// group and sub tab.
		MainCampExtend moneyCampInfo = new MainCampExtend();
		moneyCampInfo.group = campVo.MainGroup;
		moneyCampInfo.subTabInfoList.Add(campVo);
		moneyCampInfo.InitTime(campVo.LeftTime);

		List<CampVoExtend> list = new List<CampVoExtend>();
		list.Add(campVo);
		moneyCampInfo.campDic.Add(campVo.SubGroup, list);
		_mainCampList.Add(moneyCampInfo);
	}

	/// <summary>
	/// Chooses the entry class from the info's generalize value; any other value gives null.
	/// </summary>
	private CampVoExtend CreateCampVo(CampInfoExtend data)
	{
		CampVoExtend campVo = null;
		CampGeneralizeExtend generalize = (CampGeneralizeExtend)data.Generalize;

		if (generalize == CampGeneralizeExtend.Reward)
		{
			campVo = new RewardCampVoExtend(data);
		}
		else if (generalize == CampGeneralizeExtend.Rank)
		{
			campVo = new RankingCampVoExtend(data);
		}
		else if (generalize == CampGeneralizeExtend.System)
		{
			campVo = new SystemCampVoExtend(data);
		}
		else if (generalize == CampGeneralizeExtend.NoReward)
		{
            campVo = new NoRewardVoExtend(data);
		}
		
		return campVo;
	}

	/// <summary>
	/// Returns the stored list itself and not a copy, so changes made by callers change this
	/// manager's data.
	/// </summary>
	public List<CampVoExtend> GetCampVoList(int mainGroup, int subGroup)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			if (mainCamp.group == mainGroup)
			{
				List<CampVoExtend> campVoList = null;
				if(mainCamp.campDic.TryGetValue(subGroup,out campVoList))
				{
					return campVoList;
				}
			}
		}

		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find CampVoInfo mainGroup:{0} subGroup:{1}", mainGroup, subGroup));
		}
		
		return null;
	}

	/// <summary>
	/// Null-safe: a null list gives -1.
	/// </summary>
	public static int FindCampVoIndex(List<CampVoExtend> list, int id)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				CampVoExtend campVo = list[i];
				if (campVo.Id == id)
				{
					return i;
				}
			}	
		}
		return -1;
	}

	/// <summary>
	/// Unlike the id overload, this one needs a non-null list.
	/// </summary>
	public static int FindCampVoIndex(List<CampVoExtend> list, CampTypeExtend type)
	{
		for (int i = 0; i < list.Count; i++)
		{
			CampVoExtend campVo = list[i];
			if (campVo.Type == type)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Item ids are only added here; the list is cleared only by ResCampInfos and by the first
	/// login.
	/// </summary>
	private void UpdateRelatedItemInfo(CampVoExtend campVo)
	{
		List<CampBaseReward> costItemList = campVo.GetNeedItemList();
		if (costItemList == null)
		{
			return;
		}
		for (int i = 0; i < costItemList.Count; i++)
		{
			int itemId = costItemList[i].ItemInfo.ItemId;
			if (!_campRelatedItemList.Contains(itemId))
			{
				_campRelatedItemList.Add(itemId);
			}
		}
	}

	/// <summary>
	/// Reward states are checked again only when the changed item is a cost of some camp.
	/// </summary>
	private void OnItemInfoChanged(ItemInfo itemInfo, int value)
	{
		if (!_campRelatedItemList.Contains(itemInfo.ItemId))
		{
			return;
		}
		UpdateCampRewardStateExtend();
	}

	/// <summary>
	/// Gold changes count only when item id 2 is tracked, and Soul changes only when item id 4 is
	/// tracked.
	/// </summary>
	private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
	{
		bool result =
			(type == PlayerAttributeType.Gold && _campRelatedItemList.Contains(2))
			||
			(type == PlayerAttributeType.Soul && _campRelatedItemList.Contains(4));

		if (!result)
		{
			return;
		}
		UpdateCampRewardStateExtend();
	}

	private void OnItemListReceived()
	{
		UpdateCampRewardStateExtend();
	}

	/// <summary>
	/// Refreshes every entry's reward state, then the per-entrance claim flags, which also sorts
	/// the main camps again.
	/// </summary>
	private void UpdateCampRewardStateExtend()
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			foreach (var item in mainCamp.campDic)
			{
				UpdateCampVoRewardState(item.Value);
			}
		}

		UpdateCanGetRewardState();
	}

	/// <summary>
	/// A per-entry change event is raised when the Reached state flips either way, or when the
	/// entry reports that its cost items changed.
	/// </summary>
	private void UpdateCampVoRewardState(List<CampVoExtend> campVoList)
	{
		for (int i = 0; i < campVoList.Count; i++)
		{
			CampVoExtend campVo = campVoList[i];
			bool oldState = campVo.RewardState == CampRewardState.Reached;
			campVo.UpdateRewardState();
			bool newState = campVo.RewardState == CampRewardState.Reached;

			bool needUpdate = oldState != newState || campVo.IsHasCostItemChanged;
			if (needUpdate)
			{
				if (SingleCampVoChangedEvent != null)
				{
					SingleCampVoChangedEvent(campVo);
				}
			}
		}
	}

	/// <summary>
	/// Sorts first, so listeners reacting to the events see the new order. An event is raised only
	/// when an entrance's claim flag flips; for example, false to true fires and true to true does
	/// not.
	/// </summary>
	private void UpdateCanGetRewardState()
	{
		SortMainCamp();

		for (int i = 0; i < _rewardStateList.Count; i++)
		{
			CampRewardStateExtendInfo rewardState = _rewardStateList[i];
			bool lastState = rewardState.CanGetReward;
			bool curState = CanGetReward(rewardState.Type);

			bool needUpdate = (!lastState && curState) || (lastState && !curState);
			if (needUpdate)
			{
				rewardState.CanGetReward = curState;
				if (CanGetRewardStateChangedEvent != null)
				{
					CanGetRewardStateChangedEvent(rewardState.Type);
				}
			}
		}
	}

	#endregion

	#region special request
	/// <summary>
	/// Entrance types that get a claim flag and an unlock state. Normal and OldPlayer are not in
	/// this list.
	/// </summary>
	private static CampEntranceType[] CAMP_ENTRANCE =
	{
		CampEntranceType.LimitCharge,
		CampEntranceType.RechargeLimit,
		CampEntranceType.RechargeDaysGold,
		CampEntranceType.HongBao,
		CampEntranceType.CampSpecil,
		CampEntranceType.newRechargeLimit,
		CampEntranceType.newLimitCharge,
		CampEntranceType.newRechargeDaysGold
	};

	/// <summary>
	/// True when some main camp that maps to this entrance has an entry ready to claim.
	/// </summary>
	private bool CanGetReward(CampEntranceType type)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			bool isEntrance = type == GetEntranceType(mainCamp);
			if (isEntrance && CanGetReward(mainCamp))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns -1 when no main camp has this type. Otherwise it returns the first result other than
	/// -1 from its sub groups.
	/// </summary>
	public int GetOpenedSystemParam(CampTypeExtend type,int condition = -1)
	{
		MainCampExtend mainCamp = GetMainCampByType(type);
		if (mainCamp == null)
		{//closed system
			return -1;
		}
		foreach (KeyValuePair<int, List<CampVoExtend>> item in mainCamp.campDic)
		{
			List<CampVoExtend> list = item.Value;
			int result = GetSystemCampParam(type, list, condition);
			if (result != -1)
			{
				return result;
			}
		}
		return -1;
	}

	/// <summary>
	/// Stops with -1 at the first entry of another type, so a sub group is scanned only while its
	/// entries keep matching the requested type.
	/// </summary>
	private static int GetSystemCampParam(CampTypeExtend type, List<CampVoExtend> list, int condition)
	{
		for (int i = 0; i < list.Count; i++)
		{
			CampVoExtend campVo = list[i];
			if (campVo.Type != type)
			{
				return -1;
			}
			int result = campVo.GetSystemParam(condition);
			if (result != -1)
			{
				return result;
			}
		}
		return -1;
	}
	#endregion

	#region entrance type
	private bool IsCampActive(CampEntranceType entranceType)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			if (IsTheCamp(_mainCampList[i], entranceType))
			{
				return true;
			} 
		}
		return false;
	}

	public Dictionary<int, List<CampVoExtend>> GetInfoDicByEntranceType(CampEntranceType entranceType)
	{
		MainCampExtend mainCamp = FindMainCampByEntranceType(entranceType);
		if (mainCamp != null)
		{
			return mainCamp.campDic;
		}
		return null;
	}

	public MainCampExtend FindMainCampByEntranceType(CampEntranceType entranceType)
	{
		List<MainCampExtend> mainCampList = MainCampList;
		int num = mainCampList.Count;
		for (int i = 0; i < num; i++)
		{
			MainCampExtend mainCamp = mainCampList[i];
			if (IsTheCamp(mainCamp, entranceType))
			{
				return mainCamp;
			}
		}
		return null;
	}

	public static bool IsTheCamp(MainCampExtend mainCamp, CampEntranceType entranceType)
	{
		return GetEntranceType(mainCamp) == entranceType;
	}

	/// <summary>
	/// Maps a main camp by its first sub-tab entry, so the main camp must have at least one. Type
	/// values below 10001 give Normal, values below 20001 give OldPlayer, listed special types map
	/// to their own entrance (both character-power types map to CampSpecil), and the rest give
	/// Normal.
	/// </summary>
	public static CampEntranceType GetEntranceType(MainCampExtend mainCamp)
	{
		CampVoExtend data = mainCamp.subTabInfoList[0];
		if ((int)data.Type < 10001)    return CampEntranceType.Normal;
		if ((int)data.Type < 20001)    return CampEntranceType.OldPlayer;
		if (data.Type == CampTypeExtend.RechargeLimit)  return CampEntranceType.RechargeLimit;
		if (data.Type == CampTypeExtend.LimitCharge)  return CampEntranceType.LimitCharge;
		if (data.Type == CampTypeExtend.RechargeDaysGold)  return CampEntranceType.RechargeDaysGold;
		if (data.Type == CampTypeExtend.HongBao) return CampEntranceType.HongBao;
		if (data.Type == CampTypeExtend.CharacterPower) return CampEntranceType.CampSpecil;
		if (data.Type == CampTypeExtend.CharacterPowerRecharge) return CampEntranceType.CampSpecil;
		if (data.Type == CampTypeExtend.newRechargeLimit) return CampEntranceType.newRechargeLimit;
		if (data.Type == CampTypeExtend.newLimitCharge) return CampEntranceType.newLimitCharge;
		if (data.Type == CampTypeExtend.newRechargeDaysGold) return CampEntranceType.newRechargeDaysGold;
		return CampEntranceType.Normal;
	}
	#endregion

	/// <summary>
	/// Normal, OldPlayer and any type not listed open the general camp panel. The old and new limit
	/// and recharge-limit types share one panel, as do both recharge-days types.
	/// </summary>
	public static PanelType GetPanelType(CampEntranceType type)
	{
		PanelType panelType = PanelType.CampPanel;
		switch (type)
		{
			case CampEntranceType.Normal:
				panelType = PanelType.CampPanel;
				break;
			case CampEntranceType.OldPlayer:
				panelType = PanelType.CampPanel;
				break;
			case CampEntranceType.LimitCharge:
				panelType = PanelType.LimitChargePanel;
				break;
			case CampEntranceType.RechargeLimit:
				panelType = PanelType.LimitChargePanel;
				break;
			case CampEntranceType.RechargeDaysGold:
				panelType = PanelType.RechargeDaysGoldPanel;
				break;
		    case CampEntranceType.HongBao:
                panelType = PanelType.HongBaoPanel;
		        break;
			case CampEntranceType.CampSpecil:
				panelType = PanelType.CampSpecilPanel;
				break;
			case CampEntranceType.newRechargeLimit:
				panelType = PanelType.LimitChargePanel;
				break;
			case CampEntranceType.newLimitCharge:
				panelType = PanelType.LimitChargePanel;
				break;
			case CampEntranceType.newRechargeDaysGold:
				panelType = PanelType.RechargeDaysGoldPanel;
				break;
            default:
			panelType = PanelType.CampPanel;
				break;
		}
		return panelType;
	}

	public MainCampExtend GetMainCampByGroup(int mainGroup)
	{
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			if (mainCamp.group == mainGroup)
			{
				return mainCamp;
			}
		}

		return null;
	}

	/// <summary>
	/// A subGroup of 0 means the whole main group. A missing main group or sub group gives false.
	/// </summary>
	public bool CanGetReward(int mainGroup, int subGroup = 0)
	{
		MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
		if (mainCamp == null)
		{
			return false;
		}
		if (subGroup == 0)
		{
			return CanGetReward(mainCamp);
		}
		List<CampVoExtend> campVoList = null;
		if (mainCamp.campDic.TryGetValue(subGroup, out campVoList))
		{
			return CanGetReward(campVoList);
		}
		return false;
	}

	/// <summary>
	/// Returns the group of the first matching main camp that can claim. If none can, it returns
	/// the last match in list order, or 0 when nothing matches or the list is empty.
	/// </summary>
	public int GetDefaultMainGroup(CampEntranceType entranceType)
	{
		if (_mainCampList.Count == 0)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("without camp!"));
			}
			return 0;
		}
		int group = 0;
		for (int i = 0; i < _mainCampList.Count; i++)
		{
			MainCampExtend mainCamp = _mainCampList[i];
			bool isTheCamp = IsTheCamp(mainCamp, entranceType);
			if (isTheCamp)
			{
				group = mainCamp.group;
			}
			if (CanGetReward(mainCamp)&& isTheCamp)
			{
				group = mainCamp.group;
				break;
			}
		}
		return group;
	}

	/// <summary>
	/// Returns the first reward item that the item manager reports as full, or null when there is
	/// none.
	/// </summary>
	public static ItemInfo GetFullItemAfterReward(List<CampBaseReward> rewardItemList)
	{
		ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
		for (int i = 0; i < rewardItemList.Count; i++)
		{
			ItemInfo itemInfo = rewardItemList[i].ItemInfo;
			if (itemMgr.IsFullItem(itemInfo))
			{
				return itemInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// False when the main group does not exist. True when it exists and every entry has been
	/// rewarded.
	/// </summary>
	public bool IsGetAllRewardByMainGroupId(int mainGroup)
	{
		MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
		if (mainCamp == null)
		{
			return false;
		}

		return IsGetAllRewardByMainGroup(mainCamp);
	}
}
