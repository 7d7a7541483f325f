/*
 * Indexes LimitArenaConfig rows by Id, either loading from a file keyed on the "Id" column or
 * rebuilding from the serialized list. OnBeforeSerialize copies the dictionary values back into
 * the list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class LimitArenaConfigs
{
	private Dictionary<int, LimitArenaConfig> _configs;

	[SerializeField]
	private List<LimitArenaConfig> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LimitArenaConfig>(path, "Id");
	}

	public LimitArenaConfig GetConfigById(int id)
	{
		LimitArenaConfig result = null;
		// TryGetValue leaves result null on a miss. A null dictionary, before either load path has
		// run, throws instead.
		this._configs.TryGetValue(id, out result);
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LimitArenaConfig config for: " + id);
		}
		return result;
	}

	public LimitArenaConfig FindConfigById(int id)
	{
		LimitArenaConfig result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LimitArenaConfig> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LimitArenaConfig>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			// Duplicate Ids in the list make Add throw.
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<LimitArenaConfig>();
		this._configList.AddRange(this._configs.Values);
	}
}
