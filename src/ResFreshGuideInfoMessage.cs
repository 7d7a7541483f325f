/*
 * Response listing completed guide step ids, written as a 16-bit count followed by one int per id.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ResFreshGuideInfoMessage : Message {

    private List<int> _completedIds = new List<int>(); // 已完成的步骤ID

    public ResFreshGuideInfoMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_completedIds.Count); // 已完成的步骤ID的最大数目
        // foreach walks the list in index order, which is the order Deserialize adds the entries
        // back.
        foreach (int item in _completedIds) {
            SerializeUtils.WriteInt(stream, item); // 已完成的步骤ID
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        int _completedIdsLength = (int) SerializeUtils.ReadShort(stream); // 已完成的步骤ID的最大数目
        for (int i = 0; i < _completedIdsLength; i ++) {
            _completedIds.Add(SerializeUtils.ReadInt(stream)); // 已完成的步骤ID
        }
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes show up in the next Serialize.
    /// </summary>
    public List<int> GetCompletedIds () {
        return this._completedIds;
    }
    public void SetCompletedIds (List<int> completedIds) {
        this._completedIds = completedIds;
    }

    public override int GetId () {
        return 213101;
    }
}
