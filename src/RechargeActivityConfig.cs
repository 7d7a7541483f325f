/*
 * Holds one recharge activity row: its integer type and an icon description struct, which
 * ParseIconInfo builds from text through ConfigLoader.ParseStruct.
 */
using System;
using UnityEngine;

[Serializable()]
public class RechargeActivityConfig {

    /// <summary>
    /// ActivityIconInfo is a value type, so IconInfo returns a copy. To change one member, read it,
    /// edit the local copy and assign it back through the setter.
    /// </summary>
    [Serializable()]
    public struct ActivityIconInfo {
        public int imgID;   // 活动ICON图片的资源ID
        public int itemId;   // 对应的物品ID
        public int rewardNameId;
    }

    [SerializeField]
    private int _activityType;   // 活动类型：1探索等级活动，2全服大战等级活动，3怪物争霸等级活动，4成长基金活动，5首充活动，6终身卡活动
    [SerializeField]
    private RechargeActivityConfig.ActivityIconInfo _iconInfo;   // 活动图标配置（）

    public int ActivityType {
        get {
            return this._activityType;
        }
        set {
            this._activityType = value;
        }
    }
    public RechargeActivityConfig.ActivityIconInfo IconInfo {
        get {
            return this._iconInfo;
        }
        set {
            this._iconInfo = value;
        }
    }

    /// <summary>
    /// Overwrites the whole struct with the parsed result, so no member keeps its earlier value.
    /// </summary>
    public void ParseIconInfo(string text) {
        this._iconInfo = ConfigLoader.ParseStruct<RechargeActivityConfig.ActivityIconInfo>(text);
    }
}
