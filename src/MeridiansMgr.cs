/*
 * Tracks the player's progress through a chain of meridian nodes and decides whether the next one
 * can be activated. ResMeridiansInfoMessage rebuilds the node state from config and the server's
 * current id into three views of the same MeridiansData objects: a dictionary by id, a list in
 * config order and groups keyed by id/100. ResMeridiansActiveMessage then advances the WILL_ACTIVE
 * marker one node per successful activation. Whether an upgrade is possible depends on the level
 * unlock, the bag item counts and the Star attribute, and item or Star changes raise
 * OnIsCanLevelUpChangeEvent so listeners can query IsCanUpLevel again. Init must run before any
 * responses arrive, because it subscribes the handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public enum MeridiansActiveState
{
	NOT_ACTIVE,		//未激活
	WILL_ACTIVE,	//未激活，但下一个可激活
	ACTIVE,			//已激活
}

public class MeridiansMgr : GameSystem
{
    /// <summary>
    /// Once set to true, this stays true: CheckSystemOpen only sets it, and only OnStart(true)
    /// clears it.
    /// </summary>
    bool _isSystemOpen;
    /// <summary>
    /// Holds the id of the latest active node; CurAddtionAttri treats 0 as nothing active.
    /// </summary>
    int _curId;
	Dictionary<int, MeridiansData> _meridiansDatasDic = new Dictionary<int, MeridiansData>();
	/// <summary>
	/// Follows the enumeration order of the config dictionary; IsLastItem and the activation walk
	/// both depend on this order.
	/// </summary>
	List<MeridiansData> _meridiansDatas = new List<MeridiansData>();
	/// <summary>
	/// Groups nodes by id/100, so ids 101 to 105 fall under key 1.
	/// </summary>
	Dictionary<int, List<MeridiansData>> _meridiansStageDic = new Dictionary<int, List<MeridiansData>>();
	bool _isCanUpLevel;

    #region event
    public event Callback OnRefreshMeridiansInfoEvent;//刷新对应的等级的属性(玩家激活了)
    public event Callback<int> OnErrorMessageEvent;//消息错误
	public event Callback OnIsCanLevelUpChangeEvent;//是否可以升级的条件改变了
    #endregion

	#region Property
    public int CurId
    {
        get
        {
            return _curId;
        }
    }
    
	//当前经脉是否是突破的item
	public bool CurIdIsIsBreakthroughItem()
	{
		return IsBreakthroughItem(_curId);
	}

	//该经脉是否是突破的item
	public bool IsBreakthroughItem(int id)
	{
		// Returns true only when the id is the last entry of its stage list; for a stage list of
		// 101, 102, 103, only 103 qualifies. An unbuilt stage gives an empty list, so the result
		// is false.
		List<MeridiansData> meridiansDataList = GetDataListByStartId(id);
		for(int i = 0, length = meridiansDataList.Count; i < length; i++)
		{
			if(id == meridiansDataList[i].Id && i == length-1)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsLastItem()
	{
		// With no data loaded this counts as the last item, so IsCanUpLevel stays false until the
		// info response arrives.
		if(_meridiansDatas.Count == 0)
		{
			return true;
		}
		int maxIndex = _meridiansDatas.Count;
		int maxId = _meridiansDatas[maxIndex - 1].Id;
		return _curId == maxId;
	}
    #endregion

	#region Request or Response
	//根据起始Id获取对应的List
	public List<MeridiansData> GetDataListByStartId(int startId)
	{
		// Uses the same hundreds grouping as the info response. Returns an empty list if no
		// info message has built this stage.
		int stage = startId / 100;
		List<MeridiansData> meridiansDataList;
		if(!_meridiansStageDic.TryGetValue(stage, out meridiansDataList))
		{
			return new List<MeridiansData>();
		}
		return meridiansDataList;
	}

	public MeridiansData GetDataById(int id)
	{
		// Throws KeyNotFoundException for an id that no info response has loaded.
		return _meridiansDatasDic[id];
	}
    void OnPlayerAttributeChanged(PlayerAttributeType type,int level)
    {
        // A level change may open the system. Once it is open, a Star change fires the event
        // because Star is the cost that CheckIsCanUpLevel compares against.
        if (type == PlayerAttributeType.Level)
        {
            CheckSystemOpen();
        }
        if (!_isSystemOpen)
        {
            return;
        }
        if(type == PlayerAttributeType.Star)
        {
			if (OnIsCanLevelUpChangeEvent != null)
			{
				OnIsCanLevelUpChangeEvent();
			}
        }
    }


    public override void OnStart(bool isInit)
    {
        if(!isInit)
        {
            return;
        }
        
        _isSystemOpen = false;
        CheckSystemOpen();
    }

    void CheckSystemOpen()
    {
        if(_isSystemOpen)
        {
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        int playerLevel = gameManager.MainPlayer.PlayerInfo.PlayerLevel;
        // The unlock threshold comes from entry 1 of MeridiansSetting.
        int needLevel = Singleton<ConfigManager>.Instance.MeridiansSetting.FindConfigById(1).NeedLevel;

        if (playerLevel >= needLevel)
        {
            _isSystemOpen = true;
            // The latch above ensures the unlock manager is told only once.
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Meridians, true);
        }
    }

	public bool IsCanUpLevel
	{
		get
		{
			if(!_isSystemOpen)
			{
				return false;
			}
			if(IsLastItem())
			{
				return false;
			}
			return CheckIsCanUpLevel();
		}
	}

	bool CheckIsCanUpLevel()
	{
		// Reads the config of the current id through the GameManager's MeridiansMgr instead of
		// _curId.
		MeridiansConfig meridiansConfig = Singleton<ConfigManager>.Instance.MeridiansConfig.GetConfigById(Singleton<GameManager>.Instance.MeridiansMgr.CurId);
		ItemNeed[] itemNeedArray = meridiansConfig.NeedItem;
		// Each required item must be covered; for example, needing 3 of an item while holding 2
		// returns false before Star is checked.
		for(int i = 0, count = itemNeedArray.Length; i < count; i++)
		{
			ItemNeed itemNeed = itemNeedArray[i];
			int needItemCount = itemNeed.count;
			int bagItemCount = ItemUtil.GetItemCount(itemNeed.id);
			if(bagItemCount < needItemCount)
			{
				return false;
			}
		}

		int needHeart = meridiansConfig.ConsumptionInPower;
        // Star must be at least ConsumptionInPower, so equal values pass.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Star < needHeart)
		{
			return false;
		}
		return true;
	}

    void OnItemInfoChanged(ItemInfo itemInfo, int count)
	{
        if (!_isSystemOpen)
        {
            return;
        }
		if (OnIsCanLevelUpChangeEvent != null)
		{
			OnIsCanLevelUpChangeEvent();
		}
	}
	#endregion

	public override void Init()
	{
		SubscribeEvent();
	}

	public override void Destroy()
	{
		UnsubscribeEvent();
	}
	
	public bool ReqMeridiansActiveMessage()
	{
		ReqMeridiansActiveMessage message = new ReqMeridiansActiveMessage();
		// Checks only costs; IsCanUpLevel adds the open-system and last-item checks. When this
		// returns false, nothing is sent.
		if(!CheckIsCanUpLevel())
		{
			return false;
		}
		
		Singleton<UnityNetWork>.Instance.SendMessage(message);
		return true;
	}

//	***********************************************
//	每次升级或点亮都根据后台的数据
//	更新每一条经脉的状态
//	***********************************************
	void ResMeridiansActiveMessage(Message message)
	{
		ResMeridiansActiveMessage meridiansActiveMessage = message as ResMeridiansActiveMessage;
		// State 0 means success; any other value is passed to OnErrorMessageEvent as an error
		// code.
		if(meridiansActiveMessage.state == 0)
		{
            bool isSetWillState = false;
			// Promotes the first WILL_ACTIVE node to ACTIVE, moves _curId to it, marks the
			// following node WILL_ACTIVE and stops. For example, A,A,W,N becomes A,A,A,W. If the
			// promoted node is the last one, no node becomes WILL_ACTIVE. If no node is
			// WILL_ACTIVE, nothing changes, but the refresh still fires.
			for(int i = 0, count = _meridiansDatas.Count; i < count; i++)
			{
                MeridiansData meridiansData = _meridiansDatas[i];
                if (isSetWillState)
                {
                    meridiansData.ChangeActiveState(MeridiansActiveState.WILL_ACTIVE);
                    break;
                }
                if (meridiansData.ActiveState == MeridiansActiveState.WILL_ACTIVE)
                {
                    meridiansData.ChangeActiveState(MeridiansActiveState.ACTIVE);
                    _curId = meridiansData.Id;
                    isSetWillState = true;
                }
            }
			if (OnRefreshMeridiansInfoEvent!=null)
			{
				OnRefreshMeridiansInfoEvent();
			}
		}
		else
		{
			if (OnErrorMessageEvent!=null)
			{
				OnErrorMessageEvent(meridiansActiveMessage.state);
			}
		}
		
	}

	void ResMeridiansInfoMessage(Message message)
	{
		// Clearing first lets a repeated info message rebuild from scratch; otherwise the
		// dictionary Add calls would throw on duplicate ids.
		_meridiansDatasDic.Clear();
		_meridiansDatas.Clear();
		_meridiansStageDic.Clear();

		ResMeridiansInfoMessage meriInfoMessage = message as ResMeridiansInfoMessage;
		_curId = meriInfoMessage.curId;
		Dictionary<int, MeridiansConfig> dict = Singleton<ConfigManager>.Instance.MeridiansConfig.Configs;
		bool isSetWillState = false;
		// ACTIVE, set for keys up to _curId, overrides WILL_ACTIVE, which applies only to the
		// entry right after _curId. With _curId 102 and keys 101 to 104, the result is A,A,W,N.
		foreach(KeyValuePair<int, MeridiansConfig> kvp in dict)
		{
			MeridiansActiveState meridiansActiveState = MeridiansActiveState.NOT_ACTIVE;
			if(isSetWillState)
			{
				meridiansActiveState = MeridiansActiveState.WILL_ACTIVE;
			}
			if(kvp.Key <= _curId)
			{
				meridiansActiveState = MeridiansActiveState.ACTIVE;
			}
			isSetWillState = kvp.Key == _curId;
			MeridiansData meridiansData = new MeridiansData(kvp.Key, meridiansActiveState, kvp.Value);
			_meridiansDatasDic.Add(kvp.Key, meridiansData);
			_meridiansDatas.Add(meridiansData);
			// Uses the same grouping that GetDataListByStartId looks up.
			int stage = kvp.Key / 100;
			List<MeridiansData> meridiansDataList;
			if(_meridiansStageDic.ContainsKey(stage))
			{
				meridiansDataList = _meridiansStageDic[stage];
			}
			else
			{
				meridiansDataList = new	List<MeridiansData>();
				_meridiansStageDic.Add(stage, meridiansDataList);
			}
			meridiansDataList.Add(meridiansData);
		}

		if (OnRefreshMeridiansInfoEvent!=null)
		{
			OnRefreshMeridiansInfoEvent();
		}		
	}
	void SubscribeEvent()
	{
		Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResMeridiansActiveMessage += ResMeridiansActiveMessage;
		protocol.OnResMeridiansInfoMessage += ResMeridiansInfoMessage;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
		Singleton<GameManager>.Instance.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
	}

	void UnsubscribeEvent()
	{
		UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
		// The null checks let teardown run after the singletons are gone.
		if(unityNetWork != null)
		{
			Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
			protocol.OnResMeridiansActiveMessage -= ResMeridiansActiveMessage;
			protocol.OnResMeridiansInfoMessage -= ResMeridiansInfoMessage;
		}


        GameManager gameManager = Singleton<GameManager>.Instance;
		if(gameManager != null)
		{
			gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
			gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
		}
	}
	
	//当前经脉加成的属性
	public CharacterAttributesMin CurAddtionAttri
	{
		get
		{
			// Returns an empty attribute set when nothing is active, rather than looking up config
			// id 0.
			if(_curId == 0)
			{
				if(Global.DEBUG)
				{
					Debug.LogWarning("Current Meridian Id  is 0");
				}
				return new CharacterAttributesMin();
			}
			return Singleton<ConfigManager>.Instance.MeridiansConfig.GetConfigById(_curId).Addattribute;
		}
	}
}

/// <summary>
/// Pairs a node id with its config and a mutable state. The same instance sits in all three
/// collections of the manager, so a state change is visible through each of them.
/// </summary>
public class MeridiansData
{
	int _id;
	MeridiansActiveState _activeState;
	MeridiansConfig _meridiansConfig;
	public MeridiansData(int id, MeridiansActiveState activeState, MeridiansConfig config)
	{
		_id = id;
		_activeState = activeState;
		_meridiansConfig = config;
	}

	public int Id
	{
		get
		{
			return _id;
		}
	}

	public MeridiansActiveState ActiveState
	{
		get
		{
			return _activeState;
		}
	}

	public MeridiansConfig Config
	{
		get
		{
			return _meridiansConfig;
		}
	}


	/// <summary>
	/// This is the only mutator; the activation response uses it to advance states in place.
	/// </summary>
	public void ChangeActiveState(MeridiansActiveState state)
	{
		_activeState = state;
	}
}
