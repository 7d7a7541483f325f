using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena rank rewards, one row per band of ranks; looked up by rank, not by id.
/// </summary>
[Serializable]
public class ArenaConfigs
{
    [SerializeField]
    private List<ArenaConfig> _configList;

    /// <summary>
    /// The band holding rank, or null when no band does.
    /// </summary>
    public ArenaConfig GetArenaConfigByRank(int rank)
    {
        for (int i = 0; i < _configList.Count; i++)
        {
            if (rank >= _configList[i].MinRank && rank <= _configList[i].MaxRank)
            {
                return _configList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The list is read as it is; there is no lookup to rebuild.
    /// </summary>
    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
