/*
 * One read-only combination row filled by Unity serialization, with helpers to test membership and
 * to copy out its rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 温泉组合公式 A lucky combination of characters and its reward.
/// </summary>
[Serializable]
public class SpringCombinationConfig
{
    [SerializeField] int _id;
    [SerializeField] int[] _characters;
    [SerializeField] RewardItem[] _reward;

    public int Id { get { return _id; } }
    public int[] Characters { get { return _characters; } }

    public bool IsContainCharacter(int characterId)
    {
        // Searches the array linearly and is true when the id appears anywhere in it.
        return Array.IndexOf(_characters, characterId) >= 0;
    }

    public List<RewardItem> GetRewardList()
    {
        // Copies the array into a new list, so changing the list leaves the config row untouched.
        return new List<RewardItem>(_reward);
    }
}
