/*
 * Indexes arena reward rows by Id like the other config collections, and also hands out the
 * serialized list sorted by ascending Id. GetLimitArenaRewardList sorts that list in place on its
 * first call. Later calls return it as it stands, without sorting again, tracked by _isInit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LimitArenaRewardSettings
{
	private Dictionary<int, LimitArenaRewardSetting> _configs;

	[SerializeField]
	private List<LimitArenaRewardSetting> _configList;

	/// <summary>
	/// Set by the first GetLimitArenaRewardList call and never cleared here, so a list replaced
	/// afterwards by OnBeforeSerialize is returned in dictionary order.
	/// </summary>
	private bool _isInit = false;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LimitArenaRewardSetting>(path, "Id");
	}

	public LimitArenaRewardSetting GetConfigById(int id)
	{
		LimitArenaRewardSetting result = null;
		this._configs.TryGetValue(id, out result);
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LimitArenaRewardSetting config for: " + id);
		}
		return result;
	}

	public LimitArenaRewardSetting FindConfigById(int id)
	{
		LimitArenaRewardSetting result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LimitArenaRewardSetting> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LimitArenaRewardSetting>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<LimitArenaRewardSetting>();
		this._configList.AddRange(this._configs.Values);
	}

	private int SortLimitArenaReward(LimitArenaRewardSetting left, LimitArenaRewardSetting right)
	{
		// Orders by ascending Id: for ids 3 and 1 it returns 1, which moves 3 after 1.
		return (left.Id >= right.Id) ? 1 : -1;
	}

	public List<LimitArenaRewardSetting> GetLimitArenaRewardList()
	{
		if (this._isInit)
		{
			return this._configList;
		}
		this._isInit = true;
		Comparison<LimitArenaRewardSetting> comparison = new Comparison<LimitArenaRewardSetting>(this.SortLimitArenaReward);
		this._configList.Sort(comparison);
		return this._configList;
	}
}
