/*
 * Indexes LimitArenaSetting rows by Id. LoadConfig reads them from a file keyed on the "Id"
 * column, and the two serialize methods move them between the dictionary and the serialized list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class LimitArenaSettings
{
	private Dictionary<int, LimitArenaSetting> _configs;

	[SerializeField]
	private List<LimitArenaSetting> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LimitArenaSetting>(path, "Id");
	}

	public LimitArenaSetting GetConfigById(int id)
	{
		LimitArenaSetting result = null;
		this._configs.TryGetValue(id, out result);
		// Does the same lookup as FindConfigById plus a debug-build warning, and callers get null
		// on a miss either way.
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LimitArenaSetting config for: " + id);
		}
		return result;
	}

	public LimitArenaSetting FindConfigById(int id)
	{
		LimitArenaSetting result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LimitArenaSetting> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LimitArenaSetting>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			// A repeated Id in the list makes Add throw.
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<LimitArenaSetting>();
		this._configList.AddRange(this._configs.Values);
	}
}
