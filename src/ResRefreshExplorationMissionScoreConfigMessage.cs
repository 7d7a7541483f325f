/*
 * Response holding score reward entries as plain strings, written as a 16-bit count followed by
 * one string each. The strings travel as-is; any structure inside them is left to the code that
 * reads the list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ResRefreshExplorationMissionScoreConfigMessage : Message {

    /// <summary>
    /// Starts empty, so a new instance serializes with count 0.
    /// </summary>
    private List<string> _scoreConfigs = new List<string>(); // 积分奖励列表

    public ResRefreshExplorationMissionScoreConfigMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_scoreConfigs.Count); // 积分奖励列表的最大数目
        for (int i = 0; i < _scoreConfigs.Count; i ++) {
            SerializeUtils.WriteString(stream, _scoreConfigs[i]); // 完成数和积分
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        // A new list is built on every read, so earlier references from GetScoreConfigs keep their
        // old entries.
        _scoreConfigs = new List<string>();
        int _scoreConfigsLength = (int) SerializeUtils.ReadShort(stream); // 积分奖励列表的最大数目
        for (int i = 0; i < _scoreConfigsLength; i ++) {
            _scoreConfigs.Add(SerializeUtils.ReadString(stream)); // 完成数和积分
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<string> GetScoreConfigs () {
        return this._scoreConfigs;
    }
    public void SetScoreConfigs (List<string> scoreConfigs) {
        this._scoreConfigs = scoreConfigs;
    }

    public override int GetId () {
        return 830209;
    }
}
