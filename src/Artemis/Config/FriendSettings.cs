/*
 * Stores friend-system limits per config ID. FriendSetting is a record of six integers.
 * FriendSettings keeps these records in two places: an unserialized dictionary used for lookups
 * and a serialized list. Either LoadConfig or OnAfterDeserialize must fill the dictionary before
 * any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

	
	[System.Serializable]
	public class FriendSetting
	{
		[SerializeField]
		int _configID;
		[SerializeField]
		int _needPlayerLevel;
		[SerializeField]
		int _buttonTimeInterval;
		[SerializeField]
		int _friendsMaximumNumber;
		[SerializeField]
		int _shieldingMaximumNumber;
		[SerializeField]
		int _giftsMaximumNumber;


		public int ConfigID
		{
			get
			{
				return _configID;
			}
			set
			{
				_configID = value;
			}
		}		
		public int NeedPlayerLevel
		{
			get
			{
				return _needPlayerLevel;
			}
			set
			{
				_needPlayerLevel = value;
			}
		}		
		public int ButtonTimeInterval
		{
			get
			{
				return _buttonTimeInterval;
			}
			set
			{
				_buttonTimeInterval = value;
			}
		}		
		public int FriendsMaximumNumber
		{
			get
			{
				return _friendsMaximumNumber;
			}
			set
			{
				_friendsMaximumNumber = value;
			}
		}		
		public int ShieldingMaximumNumber
		{
			get
			{
				return _shieldingMaximumNumber;
			}
			set
			{
				_shieldingMaximumNumber = value;
			}
		}		
		public int GiftsMaximumNumber
		{
			get
			{
				return _giftsMaximumNumber;
			}
			set
			{
				_giftsMaximumNumber = value;
			}
		}	

	}

	[System.Serializable]
	public class FriendSettings
	{

		/// <summary>
		/// Null until filled, so lookups before then throw NullReferenceException.
		/// </summary>
		private Dictionary<int ,FriendSetting> _configs;

		[SerializeField]
		private List<FriendSetting> _configList;


		public void LoadConfig(string path)
		{
			// The list is not refreshed here; only OnBeforeSerialize rebuilds it.
			_configs = ConfigLoader.Load<int,FriendSetting>(path,"ConfigID");
			CheckData ();
		}

		/// <summary>
		/// Returns null for an unknown ID, logging a warning only when Global.DEBUG is set;
		/// FindConfigById is the silent variant.
		/// </summary>
		public FriendSetting GetConfigById(int id)
		{
			FriendSetting config = null;
			_configs.TryGetValue(id,out config);
			if(config == null && Global.DEBUG)
			{
				Debug.LogWarning("Failed to find FriendSetting config for: " + id);
			}
			return config;
		}

		public FriendSetting FindConfigById(int id)
		{
			FriendSetting config = null;
			_configs.TryGetValue(id,out config);
			return config;
		}

		public Dictionary<int ,FriendSetting> Configs
		{
			get { return _configs;}
		}

		public void OnAfterDeserialize()
		{
			_configs = new Dictionary<int, FriendSetting>();
			for(int i=0; i<_configList.Count; i++)
			{
				// Add throws ArgumentException if two list entries share a ConfigID.
				_configs.Add(_configList[i].ConfigID,_configList[i]);
			}
		}
		
		public void OnBeforeSerialize()
		{
			_configList = new List<FriendSetting>();
			// Entry order follows dictionary enumeration, not ID order.
			_configList.AddRange(_configs.Values);
		}

		public void CheckData()
		{	
		}

	}

