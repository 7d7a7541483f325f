/*
 * Holds battle team data. FighterGroup keeps a type, a list of FighterMin entries, a list of soul
 * resonances, and a level, name and soul skeleton stage. Its SetFigherInfo overloads either
 * replace the team with a single fighter or only change the level, name and stage. FighterMin is a
 * small value type with an id, stage, growth, power and support skill. When set, it decides
 * whether the id is a character or a monster, and later looks up its portrait and name in the
 * matching config.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗队伍组
/// </summary>
public class FighterGroup
{
    private FighterGroupType _groupType;

    /// <summary>
    /// Returned as-is by FighterList, so callers that change that list change this group directly.
    /// </summary>
    private List<FighterMin> _fighterList;
    public int SoulSkeletonStage
    {
        get { return _soulSkeletonStage; }
    }
    private List<SoulResonance> _soulResonanceList;//魂共鸣

    private int _groupLevel = 0;
    private string _groupName = string.Empty;

    /// <summary>
    /// Reset to 0 by Clear and by the single-fighter setters; only the three-argument SetFigherInfo
    /// sets a non-zero stage.
    /// </summary>
    private int _soulSkeletonStage;
    public FighterGroup(FighterGroupType type)
    {
        _groupType = type;
        _fighterList = new List<FighterMin>();
        _soulResonanceList = new List<SoulResonance>();
    }

    public FighterGroupType GroupType
    {
        get { return _groupType; }
    }

    public int FighterId
    {
        get 
        {
            // An empty team reports id 0 instead of throwing.
            if (_fighterList.Count == 0)
            {
                return 0;
            }

            return _fighterList [0].Id;
        }
    }

    public List<FighterMin> FighterList
    {
        get
        {
            return _fighterList;
        }
    }

    public int GroupLevel
    {
        get
        {
            return _groupLevel;
        }
    }

    public string GroupName
    {
        get
        {
            return _groupName;
        }
    }

    public List<SoulResonance> SoulResonaceList
    {
        get
        {
            return _soulResonanceList;
        }
    }

    /// <summary>
    /// Adds up FighterPower across all members; an empty team gives 0.
    /// </summary>
    public float GetFighterPower()
    {
        float power = 0f;
        for (int i = 0; i < _fighterList.Count; i++)
        {
            power += _fighterList [i].FighterPower;
        }

        return power;
    }

    /// <summary>
    /// Copies the entries into this group's own lists, so later Add or Clear on either group does
    /// not touch the other's list. FighterMin entries are copied as values because they are
    /// structs.
    /// </summary>
    public void DeepClone(FighterGroup src)
    {
        _groupType = src._groupType;
        _fighterList.Clear();
        _fighterList.AddRange(src._fighterList);

        _soulResonanceList.Clear();
        _soulResonanceList.AddRange(src._soulResonanceList);

        _groupLevel = src._groupLevel;
        _groupName = src._groupName;
        _soulSkeletonStage = src._soulSkeletonStage;
    }

    /// <summary>
    /// The soul resonance list is left alone here; ClearSoulResonanceList empties it separately.
    /// </summary>
    public void Clear()
    {
        _fighterList.Clear();
        _groupName = string.Empty;
        _groupLevel = 0;
        _soulSkeletonStage = 0;
    }

    /// <summary>
    /// Replaces the whole team with one fighter and takes the group name from that fighter's config
    /// name, which is empty when none is found.
    /// </summary>
    public void SetFigherInfo(FighterMin fighterMin, int lv = 0)
    {
        _fighterList.Clear();
        _fighterList.Add(fighterMin);
        _groupLevel = lv;
        _groupName = fighterMin.GetFighterName();
        _soulSkeletonStage = 0;
    }
    
    /// <summary>
    /// Same as the overload above, except the caller supplies the group name.
    /// </summary>
    public void SetFigherInfo(FighterMin fighterMin, string name, int lv = 0)
    {
        _fighterList.Clear();
        _fighterList.Add(fighterMin);
        _groupLevel = lv;
        _groupName = name;
        _soulSkeletonStage = 0;
    }
    
    /// <summary>
    /// Leaves the fighter list unchanged; only the level, name and soul skeleton stage are set.
    /// </summary>
    public void SetFigherInfo(int lv, string name,int soulSkeletonStage)
    {
        _groupLevel = lv;
        _groupName = name;
        _soulSkeletonStage = soulSkeletonStage;
    }

    public void ClearSoulResonanceList()
    {
        _soulResonanceList.Clear();
    }

    public void AddSoulResonace(SoulResonance soulResonance)
    {
        _soulResonanceList.Add(soulResonance);
    }

    /// <summary>
    /// A null list just leaves the resonance list empty.
    /// </summary>
    public void SetSoulResonanceList(List<SoulResonance> list)
    {
        _soulResonanceList.Clear();
        if (list != null)
        {
            _soulResonanceList.AddRange(list);
        }
    }
}

/// <summary>
/// 只包含战力，佣兵自己的阶级信息等
/// 不包含武将详情配置id,武将装备详情信息等
/// </summary>
public struct FighterMin
{
    private int _id;
    private int _stage;
    private int _growthLevel;
    private float _fightPower;

    //支援技能信息
    private int _supportSkillId;
    private int _supportSkillLevel;

    private bool _isPlayer;

    /// <summary>
    /// Unspecified values default to 0. Because this is a struct, calling Set on an element read
    /// from a List changes only that copy.
    /// </summary>
    public void Set(int id, int stage = 0, int growthLevel = 0, float power = 0f, int supportSkillId = 0, int supportSkillLevel = 0)
    {
        _id = id;
        _stage = stage;
        _growthLevel = growthLevel;
        _fightPower = power;
        _supportSkillId = supportSkillId;
        _supportSkillLevel = supportSkillLevel;

        // The id counts as a player character only when the Character config has an entry for it;
        // any other id is looked up as a monster.
        _isPlayer = !(ConfigManager.Instance.Character.FindConfigById(_id) == null);
    }

    public void Clear()
    {
        _id = 0;
        _stage = 0;
        _growthLevel = 0;
        _fightPower = 0;
        _supportSkillId = 0;
        _supportSkillLevel = 0;
        _isPlayer = false;
    }

    public int Id
    {
        get
        {
            return _id;
        }
    }

    public int Stage
    {
        get
        {
            return _stage;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _growthLevel;
        }
    }

    public float FighterPower
    {
        get
        {
            return _fightPower;
        }
		// Like Set, this setter only affects the copy it is called on when the value was read from
		// a collection.
		set{
			_fightPower = value;
		}
    }

    public int SupportSkillId
    {
        get
        {
            return _supportSkillId;
        }
    }

    public int SupportSkillLevel
    {
        get
        {
            return _supportSkillLevel;
        }
    }

    /// <summary>
    /// Returns 0 when the matching config has no entry for the id.
    /// </summary>
    public int GetPortraitResId()
    {
        int resId = 0;
        if (_isPlayer)
        {
            CharacterConfig tempConfig = ConfigManager.Instance.Character.GetConfigById(_id);
            if (tempConfig != null)
            {
                resId = tempConfig.ResourceId;
            }
        }
        else
        {
            MonsterConfig tempConfig = ConfigManager.Instance.MonsterConfig.GetConfigById(_id);
            if (tempConfig != null)
            {
                resId = tempConfig.ResourceId;
            }
        }
        
        return resId;
    }
    
    public string GetFighterName()
    {
        int nameId = 0;
        if (_isPlayer)
        {
            CharacterConfig tempConfig = ConfigManager.Instance.Character.GetConfigById(_id);
            if (tempConfig != null)
            {
                nameId = tempConfig.Name;
            }
        }
        else
        {
            MonsterConfig tempConfig = ConfigManager.Instance.MonsterConfig.GetConfigById(_id);
            if (tempConfig != null)
            {
                nameId = tempConfig.Name;
            }
        }

        // A name id of 0 means no config was found, and an empty string is returned instead of a
        // language lookup.
        if (nameId == 0)
        {
            return string.Empty;
        }

        return LanUtil.GetLanStr(nameId);
    }
}
