/*
 * Holds the character lottery config table as a dictionary keyed by Id, filled either by
 * LoadConfig from a table file or by OnAfterDeserialize from the serialized _configList. Lookups
 * go through GetConfigById or FindConfigById, and GetConfigBySoulPiece uses a second index keyed
 * by each config's Item, built the first time it is called. One of the two loaders must run before
 * any lookup, since every lookup reads _configs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LotteryCharacterConfigs
{
    /// <summary>
    /// Primary table keyed by Id; null until LoadConfig or OnAfterDeserialize assigns it.
    /// </summary>
    private Dictionary<int, LotteryCharacterConfig> _configs;

    /// <summary>
    /// Serialized mirror of _configs; it is only kept in step when OnBeforeSerialize or
    /// OnAfterDeserialize is called.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<LotteryCharacterConfig> _configList;

    /// <summary>
    /// Reverse index from Item to config; null until the first GetConfigBySoulPiece call builds it.
    /// </summary>
    private Dictionary<int, LotteryCharacterConfig> _soulPieceLotteryDict;

    public void LoadConfig(string path)
    {
        // The loader reads the table at path and keys each row by its "Id" column.
        _configs = ConfigLoader.Load<int, LotteryCharacterConfig>(path, "Id");
    }

    public LotteryCharacterConfig GetConfigById(int id)
    {
        LotteryCharacterConfig config = null;
        _configs.TryGetValue(id, out config);

        // The warning only appears in debug builds; release builds return null without a message.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LotteryCharacterConfig config for: " + id);
        }

        return config;
    }

    /// <summary>
    /// Same lookup as GetConfigById without the warning, for callers that expect a miss.
    /// </summary>
    public LotteryCharacterConfig FindConfigById(int id)
    {
        LotteryCharacterConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, LotteryCharacterConfig> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, LotteryCharacterConfig>();
		for (int i=0; i<_configList.Count; ++i)
		{
			// Dictionary.Add throws on a repeated Id, so the serialized list must hold unique Ids.
			_configs.Add(_configList[i].Id, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<LotteryCharacterConfig>();
		// The list is rebuilt on every call, in the dictionary's enumeration order.
		_configList.AddRange(_configs.Values);
	}

    private void InitSoulPieceLotteryDic()
    {
        _soulPieceLotteryDict = new Dictionary<int, LotteryCharacterConfig>();
        
        foreach(LotteryCharacterConfig config in _configs.Values)
        {
            int soulPieceId = config.Item;
            // When two configs share an Item, the one enumerated first is kept and later ones are
            // skipped, so each Item maps to exactly one config.
            if(_soulPieceLotteryDict.ContainsKey(soulPieceId))
            {
                if(Global.DEBUG)
                {
					Debug.LogWarning(string.Format("LotteryCharacterConfig : {0} item is repetition", soulPieceId));
                }

                continue;
            }

             _soulPieceLotteryDict.Add(soulPieceId, config);           
        }
    }


	public LotteryCharacterConfig GetConfigBySoulPiece(int itemId)
    {
        // The index is built once from _configs as it is at this moment; calling LoadConfig
        // afterwards does not rebuild it.
        if(_soulPieceLotteryDict == null)
        {
            InitSoulPieceLotteryDic();
        }

        LotteryCharacterConfig config = null;
        if(_soulPieceLotteryDict.TryGetValue(itemId, out config))
        {
            return config;
        }

        return null;
    }
}
