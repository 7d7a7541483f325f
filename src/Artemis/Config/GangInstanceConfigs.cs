/*
 * Defines one gang instance activity record and a table that indexes those records by Id.
 * GangInstanceConfig holds scalar fields plus an opponent pair, a reward item array and a rank
 * reward array. Its Parse methods turn raw text into the fields that need conversion.
 * GangInstanceConfigs keeps an unserialized dictionary for lookups and a serialized list, filled
 * by LoadConfig or OnAfterDeserialize, and also exposes that list directly.
 */
using UnityEngine;
using System.Collections.Generic;

	/*帮会B本表结构*/
	[System.Serializable]
	public class GangInstanceConfig
	{
		[SerializeField]
		int _id;//活动ID
		[SerializeField]
		int _name;//活动名称
		/// <summary>
		/// Set from text through ParseOpponent rather than a plain integer parse.
		/// </summary>
		[SerializeField]
		IdPair _opponent;//挑战对手
		[SerializeField]
		int _levelId;//关卡
		[SerializeField]
		int _monsterID;//玩家挑战BOSS怪种族ID
		[SerializeField]
		int _reward;//帮派经验奖励
		[SerializeField]
		RewardItem [] _rewardItem;//活动奖励ID:战斗获胜奖励道具
		[SerializeField]
		int _percent;//战斗奖励概率
		[SerializeField]
		int _open;//活动开启模式
		[SerializeField]
		int _active;//活动开启条件
		[SerializeField]
		int _time;//活动持续时间
		/// <summary>
		/// Filled by ParseRankReward, which splits its text on semicolons.
		/// </summary>
		[SerializeField]
		int [] _rankReward;//排名奖励
		[SerializeField]
		int _inactiveDesc;//活动未开启表述
		[SerializeField]
		int _dayTimes;//门票数量
		/// <summary>
		/// The only floating-point field; ParseBattleTime converts it.
		/// </summary>
		[SerializeField]
		float _battleTime;//战斗时间
		[SerializeField]
		int _killReward;//击杀奖励宝箱

		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}		
		public int Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}		
		public IdPair Opponent
		{
			get
			{
				return _opponent;
			}
			set
			{
				_opponent = value;
			}
		}		
		public int LevelId
		{
			get
			{
				return _levelId;
			}
			set
			{
				_levelId = value;
			}
		}		
		public int MonsterID
		{
			get
			{
				return _monsterID;
			}
			set
			{
				_monsterID = value;
			}
		}		
		public int Reward
		{
			get
			{
				return _reward;
			}
			set
			{
				_reward = value;
			}
		}		
		public RewardItem[] RewardItem
		{
			get
			{
				return _rewardItem;
			}
			set
			{
				_rewardItem = value;
			}
		}		
		public int Percent
		{
			get
			{
				return _percent;
			}
			set
			{
				_percent = value;
			}
		}		
		public int Open
		{
			get
			{
				return _open;
			}
			set
			{
				_open = value;
			}
		}		
		public int Active
		{
			get
			{
				return _active;
			}
			set
			{
				_active = value;
			}
		}		
		public int Time
		{
			get
			{
				return _time;
			}
			set
			{
				_time = value;
			}
		}		
		public int[] RankReward
		{
			get
			{
				return _rankReward;
			}
			set
			{
				_rankReward = value;
			}
		}		
		public int InactiveDesc
		{
			get
			{
				return _inactiveDesc;
			}
			set
			{
				_inactiveDesc = value;
			}
		}		
		public int DayTimes
		{
			get
			{
				return _dayTimes;
			}
			set
			{
				_dayTimes = value;
			}
		}		
		public float BattleTime
		{
			get
			{
				return _battleTime;
			}
			set
			{
				_battleTime = value;
			}
		}		
		public int KillReward
		{
			get
			{
				return _killReward;
			}
			set
			{
				_killReward = value;
			}
		}	
		/// <summary>
		/// Each Parse method overwrites its field with the converted text, so calling one twice
		/// keeps only the last value.
		/// </summary>
		public void ParseReward(string text)
		{
			_reward = ConfigLoader.ParseInt(text);
		}	
		public void ParseRankReward(string text)
		{
			// Semicolon is the separator handed to ConfigLoader.Split; the result replaces the
			// whole array.
			_rankReward = ConfigLoader.Split(text,';');
		}	
		public void ParseRewardItem(string text)
		{
			// Replaces the whole reward item array with the parsed structs.
			_rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
		}	
		public void ParseBattleTime(string text)
		{
			_battleTime = ConfigLoader.ParseFloat(text);
		}	
		public void ParseOpponent(string text)
		{
			_opponent = ConfigLoader.ParseStruct<IdPair>(text);
		}	
	}

	/*帮会B本配置表*/
	[System.Serializable]
	public class GangInstanceConfigs
	{

		/// <summary>
		/// Null until LoadConfig or OnAfterDeserialize runs; lookups and OnBeforeSerialize would
		/// throw NullReferenceException before that.
		/// </summary>
		private Dictionary<int ,GangInstanceConfig> _configs;

		[SerializeField]
		private List<GangInstanceConfig> _configList;


		public void LoadConfig(string path)
		{
			_configs = ConfigLoader.Load<int,GangInstanceConfig>(path,"Id");
		}

		/// <summary>
		/// Returns null for a missing Id and warns only when Global.DEBUG is set; FindConfigById
		/// returns the same result without logging.
		/// </summary>
		public GangInstanceConfig GetConfigById(int id)
		{
			GangInstanceConfig config = null;
			_configs.TryGetValue(id,out config);
			if(config == null && Global.DEBUG)
			{
				Debug.LogWarning("Failed to find GangInstanceConfig config for: " + id);
			}
			return config;
		}

		public GangInstanceConfig FindConfigById(int id)
		{
			GangInstanceConfig config = null;
			_configs.TryGetValue(id,out config);
			return config;
		}

		public Dictionary<int ,GangInstanceConfig> Configs
		{
			get { return _configs;}
		}

		public void OnAfterDeserialize()
		{
			_configs = new Dictionary<int, GangInstanceConfig>();
			for(int i=0; i<_configList.Count; i++)
			{
				// Add throws ArgumentException if two list entries share an Id.
				_configs.Add(_configList[i].Id,_configList[i]);
			}
		}
		
		public void OnBeforeSerialize()
		{
			_configList = new List<GangInstanceConfig>();
			_configList.AddRange(_configs.Values);
		}

		/// <summary>
		/// Exposes the serialized list itself, not a copy; after LoadConfig it can lag behind
		/// Configs until OnBeforeSerialize rebuilds it.
		/// </summary>
		public List<GangInstanceConfig> ConfigList
		{
			get
			{
				return _configList;
			}
		}

	}
