/*
 * Describes one month card row: integer ids for its task, name, description, linked mission and
 * tip texts, plus an array of RewardItem entries. Fields are exposed through unchecked get/set
 * properties, and ParseRewardItem fills the reward array from text through ConfigLoader.
 * MonthCardConfigs keys these rows by MonthlyCardTaskID and can also search them by MissionID.
 */
using System;
using UnityEngine;

[Serializable()]
public class MonthCardConfig {

    [SerializeField]
    private int _monthlyCardTaskID;   // 月卡任务ID
    [SerializeField]
    private int _name;   // 名称
    [SerializeField]
    private int _desc;   // 说明
    [SerializeField]
    private RewardItem[] _rewardItem;   // 属性数据（格式：{ int1， int2 }, ...）
    [SerializeField]
    private int _missionID;   // 月卡关联的任务ID
    [SerializeField]
    private int _tipsName;   // 月卡TIPS名称
    [SerializeField]
    private int _tipsDesc;   // 月卡TIPS说明

    public int MonthlyCardTaskID {
        get {
            return this._monthlyCardTaskID;
        }
        set {
            this._monthlyCardTaskID = value;
        }
    }
    public int Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }
    public int Desc {
        get {
            return this._desc;
        }
        set {
            this._desc = value;
        }
    }
    public RewardItem[] RewardItem {
        get {
            return this._rewardItem;
        }
        set {
            this._rewardItem = value;
        }
    }
    public int MissionID {
        get {
            return this._missionID;
        }
        set {
            this._missionID = value;
        }
    }
    public int TipsName {
        get {
            return this._tipsName;
        }
        set {
            this._tipsName = value;
        }
    }
    public int TipsDesc {
        get {
            return this._tipsDesc;
        }
        set {
            this._tipsDesc = value;
        }
    }

    /// <summary>
    /// Replaces the reward array with the result of ConfigLoader.ParseArrayOfStruct for the text.
    /// Previous entries are dropped.
    /// </summary>
    public void ParseRewardItem(string text) {
        this._rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}
