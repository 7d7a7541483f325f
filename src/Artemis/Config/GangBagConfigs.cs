/*
 * Indexes GangBagConfig records by their Id with the same dictionary-plus-serialized-list scheme:
 * LoadConfig or OnAfterDeserialize fills the dictionary, and OnBeforeSerialize copies it back to
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

	
	[System.Serializable]
	public class GangBagConfigs
	{

		private Dictionary<int ,GangBagConfig> _configs;

		[SerializeField]
		private List<GangBagConfig> _configList;


		public void LoadConfig(string path)
		{
			// Keyed by the Id column; the serialized list keeps its old contents until
			// OnBeforeSerialize runs.
			_configs = ConfigLoader.Load<int,GangBagConfig>(path,"Id");
		}

		public GangBagConfig GetConfigById(int id)
		{
			GangBagConfig config = null;
			_configs.TryGetValue(id,out config);
			if(config == null && Global.DEBUG)
			{
				Debug.LogWarning("Failed to find GangBagConfig config for: " + id);
			}
			return config;
		}

		public GangBagConfig FindConfigById(int id)
		{
			GangBagConfig config = null;
			_configs.TryGetValue(id,out config);
			return config;
		}

		public Dictionary<int ,GangBagConfig> Configs
		{
			get { return _configs;}
		}

		public void OnAfterDeserialize()
		{
			_configs = new Dictionary<int, GangBagConfig>();
			for(int i=0; i<_configList.Count; i++)
			{
				// Duplicate Ids make Add throw ArgumentException.
				_configs.Add(_configList[i].Id,_configList[i]);
			}
		}
		
		public void OnBeforeSerialize()
		{
			_configList = new List<GangBagConfig>();
			_configList.AddRange(_configs.Values);
		}

	}

