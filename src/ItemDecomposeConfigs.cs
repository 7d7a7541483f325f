/*
 * Indexes item-decomposition rows by ID. LoadConfig fills the dictionary from a config file keyed
 * on the "ID" column. OnAfterDeserialize instead rebuilds the dictionary from the serialized list,
 * and OnBeforeSerialize copies it back. Lookups need one of the first two to have run.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class ItemDecomposeConfigs
{
	private Dictionary<int, ItemDecomposeConfig> _configs;

	[SerializeField]
	private List<ItemDecomposeConfig> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, ItemDecomposeConfig>(path, "ID");
	}

	public ItemDecomposeConfig GetConfigById(int id)
	{
		ItemDecomposeConfig result = null;
		this._configs.TryGetValue(id, out result);
		// The debug flag only adds the warning; FindConfigById does the same lookup without it,
		// and both return null on a miss.
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find ItemDecomposeConfig config for: " + id);
		}
		return result;
	}

	public ItemDecomposeConfig FindConfigById(int id)
	{
		ItemDecomposeConfig result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, ItemDecomposeConfig> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, ItemDecomposeConfig>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			// Add throws if the list holds the same ID twice.
			this._configs.Add(this._configList[i].ID, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<ItemDecomposeConfig>();
		this._configList.AddRange(this._configs.Values);
	}

	/// <summary>
	/// Returns the serialized list itself, which LoadConfig does not fill.
	/// </summary>
	public List<ItemDecomposeConfig> GetItemDecomposeList()
	{
		return _configList;
	}
}
