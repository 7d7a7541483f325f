/*
 * Tracks one resonance group, whose level is the sum of its members' levels. UpdateLevelAndBuff
 * adds a tier bonus from the group config to reach the buff level, then adds or raises the group
 * buff through the global buff manager. OnSoulResonanceUp recomputes only for ids in this group,
 * and the description text depends on whether the buff level is positive.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulResonanceGroupInfo
{
    int _id;
    int _level;
    int _buffLevel;
    /// <summary>
    /// Holds the caller's list reference, so changes to member levels made elsewhere are seen on
    /// the next recompute.
    /// </summary>
    List<SoulResonance> _soulResonanceList;

    public SoulResonanceGroupInfo(int id, List<SoulResonance> soulResonanceList)
    {
        _id = id;
        _soulResonanceList = soulResonanceList;
    }

    /// <summary>
    /// Matches the raised id against each member's SkillId; ids outside this group are ignored.
    /// </summary>
    public void OnSoulResonanceUp(int soulResonanceId)
    {
        bool isUp = false;
        for (int i = 0; i < _soulResonanceList.Count; ++i)
        {
            if (_soulResonanceList[i].SkillId == soulResonanceId)
            {
                isUp = true;
                break;
            }
        }
        if (isUp == false)
        {
            return;
        }

        UpdateLevelAndBuff();
    }

    public void UpdateLevelAndBuff()
    {
        _level = 0;
        for (int i = 0; i < _soulResonanceList.Count; ++i)
        {
            _level += _soulResonanceList[i].Level;
        }

        SoulResonanceGroupConfig ssgc = Singleton<ConfigManager>.Instance.SoulResonanceGroupConfig.GetConfigById(_id);
        ResonanceGroupLevel[] rgl = ssgc.ResonanceGroupLevel;
        int curBuffLevel = 0;
        // Tiers must be ascending by skillLevel, because the loop stops at the first unmet tier
        // and keeps the last met buffLevel. Example: tiers (5→1) and (10→3) at level 7 give a
        // bonus of 1 and a buff level of 8.
        for (int i = 0; i < rgl.Length; ++i)
        {
            if (_level >= rgl[i].skillLevel)
            {
                curBuffLevel = rgl[i].buffLevel;
            }
            else
            {
                break;
            }
        }
        _buffLevel = _level + curBuffLevel;
        // At buff level 0 the buff manager is not called.
        if (_buffLevel > 0)
        {
            GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;
            if (buffMgr.HasBuff(ssgc.ResonanceGroupBuff))
            {
                buffMgr.BuffLevelUp(ssgc.ResonanceGroupBuff, _buffLevel);
            }
            else
            {
                buffMgr.AddBuff(ssgc.ResonanceGroupBuff, _buffLevel, 0f, 0);
            }
        }
    }

    public int Id
    {
        get
        {
            return _id;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
    }

    public List<SoulResonance> SoulResonanceList
    {
        get
        {
            return _soulResonanceList;
        }
    }

    public string GetSoulResonanceGroupDesc()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        SoulResonanceGroupConfig rgc = configMgr.SoulResonanceGroupConfig.GetConfigById(_id);
        // With a positive buff level, the localized text is formatted with the buff's attributes;
        // a missing buff config yields an empty string.
        if (_buffLevel > 0)
        {
            SystemBuffConfig sbc = configMgr.SystemBuff.GetConfigById(rgc.ResonanceGroupBuff);
            if (sbc != null)
            {
                return string.Format(LanUtil.GetLanStr(rgc.Desc), sbc.GetBuffAttributeDesc(_buffLevel, 1f));
            }
            if (Global.DEBUG)
            {
                Debug.LogWarning("not exist system buff：" + rgc.ResonanceGroupBuff);
            }
            return string.Empty;
        }
        return LanUtil.GetLanStr(rgc.InitializeDesc);
    }

    /// <summary>
    /// Zeroes both levels and each member's Level and IsEnable in place in the shared list.
    /// </summary>
    public void ResetSoulResonanceGroupInfo()
    {
        _level = 0;
        _buffLevel = 0;
        for (int i = 0; i < _soulResonanceList.Count; ++i)
        {
            SoulResonance sr = _soulResonanceList[i];
            sr.Level = 0;
            sr.IsEnable = 0;
        }
    }
}
