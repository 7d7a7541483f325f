/*
 * Plain data structs for configuration and sync payloads: item and reward pairs, shake settings,
 * skill text ids, system targets and training buff limits. Those marked [System.Serializable] can
 * be serialized by Unity as fields, while ServerListInfo, SyncPlayer and both SystemCampParam
 * structs lack the attribute.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct ResonanceGroupLevel
{
    public int skillLevel;
    public int buffLevel;
}

[System.Serializable]
public struct RevealItem
{
    public int id;
    public int count;
}

[System.Serializable]
public struct RewardItem
{
    public int itemId;
    public int itemCount;
}

public struct ServerListInfo
{
    public string version;
    /// <summary>
    /// Copying this struct copies the List reference, so both copies share and edit one group list.
    /// </summary>
    public List<ServerGroupInfo> serverGroupList;
}

[System.Serializable]
public struct ShakeArguments
{
    public float duration;
    public float frequency;
    /// <summary>
    /// amplitude is a Vector3, so each axis can shake by its own amount.
    /// </summary>
    public Vector3 amplitude;
}

[System.Serializable]
public struct SignRewardItem
{
    public int itemId;
    public int itemCount;
    public int vipLv;
    public int multiply;
}

[System.Serializable]
public struct SkillDescription
{
    public int name;
    public int desc;
    public int skillId;
}

[System.Serializable]
public struct SkillSign
{
    public int backColorId;
    public int descId;
}

[System.Serializable]
public struct StageUpNeed
{
    public int characterId;
    public int relativeType;
    public int strId;
}

public struct SyncPlayer
{
    public PlayerSyncInfo player;
    public CharacterSyncInfo character;
}

public struct SystemCampParam
{
    public int condition;
    public int value;
}

/// <summary>
/// Same fields as SystemCampParam but a separate type, and C# gives no conversion between the two.
/// </summary>
public struct SystemCampParamExtend
{
    public int condition;
    public int value;
}

[System.Serializable]
public struct SystemItem
{
    public SystemType systemType;
    /// <summary>
    /// As with ServerListInfo, copies of SystemItem share one sceneTypeList.
    /// </summary>
    public List<SceneType> sceneTypeList;
    public PanelType panelType;
    public bool isExclusive;
}

[System.Serializable]
public struct TagNamePair
{
    public string tag;
    public string name;
}

[System.Serializable]
public struct TargetSystem
{
    public int systemType;
    public int param1;
    public int param2;
    public int param3;
}

[System.Serializable]
public struct TextTargetSystem
{
    /// <summary>
    /// Matches TargetSystem's layout with an extra param4.
    /// </summary>
    public int systemType;
    public int param1;
    public int param2;
    public int param3;
    public int param4;
}

[System.Serializable]
public struct TopArenaRule
{
    public int maxSuperCaptain;
    public int maxCaptain;
    public int maxCommon;
}

[System.Serializable]
public struct TrainingBuff
{
    public int buffId;
    public float maxPercent;
}

[System.Serializable]
public struct TrainingBuffMaxLv
{
    public int buffId;
    public int maxLv;
}
