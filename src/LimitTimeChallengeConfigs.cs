/*
 * Indexes LimitTimeChallengeConfig rows by Id. LoadConfig fills the dictionary from a file keyed
 * on the "Id" column. OnAfterDeserialize instead rebuilds it from the serialized list, and
 * OnBeforeSerialize copies its values back into a new list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class LimitTimeChallengeConfigs
{
	private Dictionary<int, LimitTimeChallengeConfig> _configs;

	[SerializeField]
	private List<LimitTimeChallengeConfig> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LimitTimeChallengeConfig>(path, "Id");
	}

	public LimitTimeChallengeConfig GetConfigById(int id)
	{
		LimitTimeChallengeConfig result = null;
		// A miss leaves result null, and GetConfigById logs it only when Global.DEBUG is set.
		this._configs.TryGetValue(id, out result);
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LimitTimeChallengeConfig config for: " + id);
		}
		return result;
	}

	public LimitTimeChallengeConfig FindConfigById(int id)
	{
		LimitTimeChallengeConfig result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LimitTimeChallengeConfig> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LimitTimeChallengeConfig>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		// The new list takes the dictionary's enumeration order.
		this._configList = new List<LimitTimeChallengeConfig>();
		this._configList.AddRange(this._configs.Values);
	}
}
