/*
 * Scene singleton mapping skill ids to PrefabConfig entries, each holding groups of prefab names
 * plus AttackAttributes. Unity serializes the skillConfigs list. After deserialization the list is
 * moved into skillConfigDict and set to null, and before serialization it is rebuilt from the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色技能
/// </summary>
public class SkillPrefabConfig : SceneSingleton<SkillPrefabConfig>, ISerializationCallbackReceiver
{
    [Serializable]
    public class PrefabGroup
    {
        public string[] prefabList;
    }
    // 描述一个技能所有prefab
    [Serializable]
    public class PrefabConfig
    {
        public int id;
        public PrefabGroup[] prefabGroupList;
        public AttackAttributes attributes;

        public PrefabGroup GetPrefabGroup(int index)
        {
            int count = prefabGroupList.Length;
            // index is 0-based, unlike the 1-based phases in SkillAnimationConfig; an index out of
            // range returns null.
            if (index < 0 || index >= count)
            {
                if (Global.DEBUG)
                    Debug.LogWarning(string.Format("Skill prefab index {0} out of range [{1},{2}]", index, 0, count - 1));
                return null;
            }
            return prefabGroupList[index];
        }
    }

    // 所有技能prefab配置
    public List<PrefabConfig> skillConfigs;
    public Dictionary<int, PrefabConfig> skillConfigDict = new Dictionary<int, PrefabConfig>();

    public void OnAfterDeserialize()
    {
        Awake();

        skillConfigDict.Clear();
        for (int i = 0; i < skillConfigs.Count; i++)
        {
            PrefabConfig p = skillConfigs[i];
            // For duplicate ids the first entry is kept, and later ones are logged and dropped.
            if (!skillConfigDict.ContainsKey(p.id))
            {
                skillConfigDict.Add(p.id, p);
            }
            else
            {
                Debug.LogErrorFormat("PrefabGroup already exists key:{0}", p.id);
            }
        }
        skillConfigs = null;
    }

    public void OnBeforeSerialize()
    {
        // Rebuilt only while the list is null. Dictionary value order is not guaranteed, so the
        // saved order may differ from the loaded one.
        if (skillConfigs == null)
            skillConfigs = new List<PrefabConfig>(skillConfigDict.Values);
    }

    public PrefabConfig FindPrefabConfig(int id)
    {
        PrefabConfig config = null;
        // A missing id returns null without a warning; GetPrefabConfig adds the debug warning.
        skillConfigDict.TryGetValue(id, out config);
        return config;
    }

    public PrefabConfig GetPrefabConfig(int id)
    {
        PrefabConfig config = FindPrefabConfig(id);
        if (config == null && Global.DEBUG)
            Debug.LogWarning("Failed to get skill prefab config for: " + id);
        return config;
    }

    public PrefabGroup GetPrefabGroup(int id, int index)
    {
        PrefabConfig config = GetPrefabConfig(id);
        // Returns null for a missing id; a bad index also returns null, from
        // PrefabConfig.GetPrefabGroup.
        if (config == null)
            return null;
        return config.GetPrefabGroup(index);
    }
}
