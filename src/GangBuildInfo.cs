/*
 * Holds the client-side state of one gang building. Its id and level come from a server BuildInfo,
 * and its type comes from the building config. For FunctionPrivilege buildings only, it also holds
 * the privilege bonuses of the current level. A level change rebuilds those bonuses. Every
 * per-level lookup (description, next-level upgrade check, max-level check) goes through the
 * config id that GangBuildLevelConfig.GetConfigId derives from the building id and a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangBuildInfo
{
    private int _buidId;
    private int _level;
    private GangBuildType _type;

    /// <summary>
    /// Stays null for buildings of any other type, because only the constructor and the Level
    /// setter fill it, and both do so only for FunctionPrivilege.
    /// </summary>
    private List<PrivilegeInfo> _privilegesList;

    public GangBuildInfo(BuildInfo buildInfo)
    {
        _buidId = buildInfo.Id;
        _level = buildInfo.Level;

        GangBuildConfig config = Singleton<ConfigManager>.Instance.GangBuildConfig.GetConfigById(_buidId);
        _type = (GangBuildType)config.Type;
        // Type must be set before this test. For other types no privilege list is built.
        if (_type == GangBuildType.FunctionPrivilege)
        {
            UpdatePrivileges();
        }
    }

    public int BuildId
    {
        get { return _buidId; }
    }

    public int Level
    {
        get { return _level; }
        set
        {
            // Setting the same level returns early, so privileges are rebuilt only on a real
            // change.
            if (_level == value) return;

            _level = value;
            if (_type == GangBuildType.FunctionPrivilege)
            {
                UpdatePrivileges();
            }
        }
    }

    public GangBuildType Type
    {
        get { return _type; }
    }

    /// <summary>
    /// 得到加成效果
    /// </summary>
    public List<PrivilegeInfo> PrivilegesList
    {
        get { return _privilegesList; }
    }

    /// <summary>
    /// 得到效果描述
    /// </summary>
    public string GetDesc()
    {
        int id = GangBuildLevelConfig.GetConfigId(_buidId, _level);
        
        GangBuildLevelConfig config = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(id);
        return LanUtil.GetLanStr(config.DescID);
    }

    /// <summary>
    /// 判断是否达到升级条件
    /// </summary>
    public GangBuildUpgradeResult CheckCanUpgrade()
    {
        // Looks up level + 1, so for a building at level 3 the level-4 row decides. No row means
        // MaxLevel.
        int id = GangBuildLevelConfig.GetConfigId(_buidId, _level + 1);
        GangBuildLevelConfig config = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.FindConfigById(id);
        if (config == null)
        {
            return GangBuildUpgradeResult.MaxLevel;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        int gangLevel = gameMgr.GangLevelMgr.GangLevel;

        // The checks run in order: gang level, then build points. A building short on both reports
        // NoGangLevel.
        if (config.NeedGangLevel > gangLevel)
        {
            return GangBuildUpgradeResult.NoGangLevel;
        }
        
        if (config.BuildExp > gameMgr.GangMgr.GangDetail.GangBuildPoint)
        {
            return GangBuildUpgradeResult.NoBuildPoint;
        }

        return GangBuildUpgradeResult.Success;
    }

    /// <summary>
    /// 是否满级
    /// </summary>
    public bool IsMaxLevel()
    {
        int id = GangBuildLevelConfig.GetConfigId(_buidId, _level + 1);
        GangBuildLevelConfig config = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(id);
        return config == null;
    }

    private void UpdatePrivileges()
    {
        // Reuses one list and clears it, so callers holding PrivilegesList see the new entries in
        // the same object.
        if (_privilegesList == null)
        {
            _privilegesList = new List<PrivilegeInfo>();
        }
        _privilegesList.Clear();

        int id = GangBuildLevelConfig.GetConfigId(_buidId, _level);
        GangBuildLevelConfig config = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(id);
        Privilege[] datas = config.Privilege;

        for (int i = 0; i < datas.Length; ++i)
        {
            _privilegesList.Add(new PrivilegeInfo(datas[i]));
        }
    }
}
