/*
 * Response carrying the number of free refreshes and a list of exploration missions. It is written
 * as an int, then a 16-bit count, then one ExplorationMissionInfo bean per mission. Each bean is
 * encoded by WriteBean and decoded in sequence by ReadBean, so the element layout is whatever that
 * bean type defines.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ResRefreshExplorationMissionListMessage : Message {

    private int _freeFreshTime; // 免费刷新次数

    /// <summary>
    /// Starts empty, so a new instance serializes with a mission count of 0.
    /// </summary>
    private List<ExplorationMissionInfo> _missions = new List<ExplorationMissionInfo>(); // 获得的探险任务列表

    public ResRefreshExplorationMissionListMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _freeFreshTime); // 免费刷新次数
        // The count is narrowed to a short; for four missions this writes 4 and then four beans
        // back to back.
        SerializeUtils.WriteShort(stream, (short)_missions.Count); // 探险任务的最大数目
        for (int i = 0; i < _missions.Count; i ++) {
            SerializeUtils.WriteBean(stream, _missions[i]); // 探险任务信息
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        _freeFreshTime = SerializeUtils.ReadInt(stream); // 免费刷新次数
        // Replaced rather than cleared, so a list obtained earlier from GetMissions is untouched
        // by a new read.
        _missions = new List<ExplorationMissionInfo>();
        int _missionsLength = (int) SerializeUtils.ReadShort(stream); // 探险任务的最大数目
        for (int i = 0; i < _missionsLength; i ++) {
            _missions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream)); // 探险任务信息
        }
    }

    public int FreeFreshTime {
        get {
            return this._freeFreshTime;
        }
        set {
            this._freeFreshTime = value;
        }
    }
    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<ExplorationMissionInfo> GetMissions () {
        return this._missions;
    }
    public void SetMissions (List<ExplorationMissionInfo> missions) {
        this._missions = missions;
    }

    public override int GetId () {
        return 830204;
    }
}
