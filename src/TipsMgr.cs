/*
 * Groups tip configs into buckets by player level range and picks a random tip string id for a
 * level. Init must run first: it builds the buckets, copies bucket 0 into every other bucket and
 * removes it, so lookups use groups 1 onward.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsMgr : GameSystem
{
    private Dictionary<int, List<TipsConfig>> _tipsDic = new Dictionary<int, List<TipsConfig>>();

    public TipsMgr()
    {
    }

    public override void Destroy()
    {
    
    }

    public override void Init()
    {
        GlobalSetting globalCfg = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        // One empty bucket per PlayerLevelRange entry; a tip whose range index has no bucket is
        // dropped below.
        for (int i = 0; i < globalCfg.PlayerLevelRange.Length; ++i)
        {
            List<TipsConfig> tips = new List<TipsConfig>();
            _tipsDic.Add(i, tips);
        }

        // Classify.
        Dictionary<int, TipsConfig> dic = Singleton<ConfigManager>.Instance.TipsConfig.Configs;
        foreach (TipsConfig config in dic.Values)
        {
            List<TipsConfig> tempList = null;
            if (_tipsDic.TryGetValue(config.PlayerLevelRange, out tempList))
            {
                tempList.Add(config);
            }
        }

        // If lvl group is 0, it contains all tips.
        List<TipsConfig> tmpList = null;
        // Group 0 is removed before the copy so its tips are not added to itself.
        if (_tipsDic.TryGetValue(0, out tmpList))
        {
            _tipsDic.Remove(0);
            for (int i = 0; i < tmpList.Count; ++i)
            {
                foreach (List<TipsConfig> list in _tipsDic.Values)
                {
                    list.Add(tmpList[i]);
                }
            }
        }
    }

    public int GetRandTips(int level)
    {
        // Get level range group id.
        int groupId = GetLevelGroup(level);

        List<TipsConfig> targetList = null;
        // Returns -1 when the group has no bucket or no tips, as with a single level range, whose
        // only bucket 0 was removed.
        if (!_tipsDic.TryGetValue(groupId, out targetList) || targetList.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Tips group id is error!");
            }
            return -1;
        }
        // Unity's integer Random.Range excludes the maximum, so every index is valid.
        int index = Random.Range(0, targetList.Count);
        return targetList[index].GlobalStringId;
    }

    private int GetLevelGroup(int level)
    {
        GlobalSetting globalCfg = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        int groupId = 0;
        for (int i = 0; i < globalCfg.PlayerLevelRange.Length; ++i)
        {
            if (level > globalCfg.PlayerLevelRange[i])
            {
                groupId = i;
            }
            else
            {
                break;
            }
        }
        // Max level range group loads last group's tips.
        if (groupId == globalCfg.PlayerLevelRange.Length - 1)
        {
            --groupId;
        }
        return ++groupId;
    }
}
