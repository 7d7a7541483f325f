/*
 * Response with a result code and a list of exploration missions. It is written as an int, then a
 * 16-bit count, then one ExplorationMissionInfo bean per mission, and read back in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ResRefreshExplorationMissionsMessage : Message {

    /// <summary>
    /// The code and the list are written independently, so a non-zero state such as 2 still carries
    /// a list, possibly an empty one.
    /// </summary>
    private int _state; // 结果码，0成功，1今日探险次数已用完，2善意金币不足，3任务不可重复接, 4探险次数已达上限

    private List<ExplorationMissionInfo> _missions = new List<ExplorationMissionInfo>(); // 仙境探险任务列表

    public ResRefreshExplorationMissionsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _state); // 结果码，0成功，1今日探险次数已用完，2善意金币不足，3任务不可重复接, 4探险次数已达上限
        // For three missions this writes 3 and then three beans; an empty list writes only 0.
        SerializeUtils.WriteShort(stream, (short)_missions.Count); // 仙境探险的最大数目
        for (int i = 0; i < _missions.Count; i ++) {
            SerializeUtils.WriteBean(stream, _missions[i]); // 仙境探险任务信息
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        _state = SerializeUtils.ReadInt(stream); // 结果码，0成功，1今日探险次数已用完，2善意金币不足，3任务不可重复接, 4探险次数已达上限
        // Replaced rather than cleared, so earlier references from GetMissions are unaffected.
        _missions = new List<ExplorationMissionInfo>();
        int _missionsLength = (int) SerializeUtils.ReadShort(stream); // 仙境探险的最大数目
        for (int i = 0; i < _missionsLength; i ++) {
            _missions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream)); // 仙境探险任务信息
        }
    }

    public int State {
        get {
            return this._state;
        }
        set {
            this._state = value;
        }
    }
    /// <summary>
    /// Returns the live list; edits the caller makes change the next Serialize.
    /// </summary>
    public List<ExplorationMissionInfo> GetMissions () {
        return this._missions;
    }
    public void SetMissions (List<ExplorationMissionInfo> missions) {
        this._missions = missions;
    }

    public override int GetId () {
        return 830203;
    }
}
