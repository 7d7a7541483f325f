using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 充值配置 The store premium config.
/// </summary>
[Serializable]
public class StorePremiumConfigs
{
    private Dictionary<int, StorePremiumConfig> _configs;

    [SerializeField]
    private List<StorePremiumConfig> _configList;

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate PremiumType throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StorePremiumConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].PremiumType, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StorePremiumConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// The price factor of the times-th purchase. Counts past the end use the last factor; an
    /// unknown premium type costs the base price (1).
    /// </summary>
    public float GetPremium(int premiumType, int times)
    {
        StorePremiumConfig config = null;
        if (!_configs.TryGetValue(premiumType, out config) || config.Premium.Length == 0)
        {
            return 1f;
        }
        int index = Mathf.Clamp(times - 1, 0, config.Premium.Length - 1);
        return config.Premium[index];
    }
}
