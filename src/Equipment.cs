/*
 * Holds one piece of equipment and keeps its six attributes in step with its level, stage and
 * growth level. Every setter that changes one of those values recomputes the attributes from the
 * stage's config row, scaled by a growth ratio built from the shared growth tables.
 */
using UnityEngine;

public class Equipment
{
    private EquipInfo _info;

    private CharacterAttributesMin _attributes = new CharacterAttributesMin();
    public Equipment(EquipInfo info)
    {
        _info = info;
        UpdateAttributes();
    }

    public EquipInfo Info
    {
        get { return _info; }
    }

    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
    }

    public int Level
    {
        get { return _info.Level; }
        set
        {
            if (_info.Level == value)
            {
                return;
            }
            _info.Level = value;
            UpdateAttributes();
        }
    }

    public int Stage
    {
        get { return _info.Stage; }
        set
        {
            if (_info.Stage == value)
            {
                return;
            }
            _info.Stage = value;
            UpdateAttributes();
        }
    }

    public int GrowthLevel
    {
        get { return _info.GrowthLevel; }
        set
        {
            if (_info.GrowthLevel == value)
            {
                return;
            }
            _info.GrowthLevel = value;
            UpdateAttributes();
        }
    }

    public int StageId
    {
        // Combines the equipment id and the current stage into the id used to look up the stage's
        // config row.
        get { return EquipmentRankupConfig.GetConfigId(_info.EquipmentId, Stage); }
    }

    private void UpdateAttributes()
    {
        EquipmentRankupConfigs equipmentConfigs = ConfigManager.Instance.EquipStage;
        EquipmentRankupConfig equipmentConfig = equipmentConfigs.GetConfigById(StageId);
        // If no config row exists for the current stage, the attributes keep their previous
        // values.
        if (equipmentConfig == null)
        {
            return;
        }
        CharacterAttributesMin configAttributes = equipmentConfig.Attributes;
        // Unlike the character's base attributes, crit and mp are scaled by the ratio too.
        float ratio = GetGrowthRatio(_info.Level, Info.Stage, _info.GrowthLevel);
        _attributes.atk = configAttributes.atk * ratio;
        _attributes.def = configAttributes.def * ratio;
        _attributes.crit = configAttributes.crit * ratio;
        _attributes.hp = configAttributes.hp * ratio;
        _attributes.mp = configAttributes.mp * ratio;
        _attributes.sta = configAttributes.sta * ratio;
    }

    public static float GetGrowthRatio(int level, int stage, int growthLevel)
    {
        // The level multiplies the per-level rate, so level 0 gives a ratio of exactly 1 and the
        // config attributes unchanged.
        return 1.0f + GetGrowthRatio(stage, growthLevel) * level;
    }

    public static float GetGrowthRatio(int stage, int growthLevel)
    {
        ConfigManager configMgr = ConfigManager.Instance;
        ExceedGrowthConfig config = configMgr.ExceedGrowthConfig.GetConfigById(growthLevel);
        ExceedGrowthSetting setting = configMgr.ExceedGrowthSetting.GetConfigById(1);
        // The stage is an exponent on the growth setting, so each stage multiplies the rate by the
        // same factor, and stage 0 gives 1.
        float baseRate = Mathf.Pow(setting.EquipmentGrowthRatio * Global.INT_TO_FLOAT_FACTOR, stage);
        return config.EquipmentGrowthRate * baseRate * Global.INT_TO_FLOAT_FACTOR;
    }
}
