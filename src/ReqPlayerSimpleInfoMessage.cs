/*
 * Request carrying a list of player ids, written as a 16-bit count followed by one long per id and
 * read back the same way.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ReqPlayerSimpleInfoMessage : Message {

    private List<long> _playerIds = new List<long>(); // 玩家id列表

    public ReqPlayerSimpleInfoMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        // For ids [7, 9] this writes the count 2 and then the longs 7 and 9; an empty list writes
        // only the count 0.
        SerializeUtils.WriteShort(stream, (short)_playerIds.Count); // 玩家id列表的最大数目
        for (int i = 0; i < _playerIds.Count; i ++) {
            SerializeUtils.WriteLong(stream, _playerIds[i]); // 玩家id
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        // A new list is built on every read, so earlier references from GetPlayerIds are not
        // affected.
        _playerIds = new List<long>();
        int _playerIdsLength = (int) SerializeUtils.ReadShort(stream); // 玩家id列表的最大数目
        for (int i = 0; i < _playerIdsLength; i ++) {
            _playerIds.Add(SerializeUtils.ReadLong(stream)); // 玩家id
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<long> GetPlayerIds () {
        return this._playerIds;
    }
    public void SetPlayerIds (List<long> playerIds) {
        this._playerIds = playerIds;
    }

    public override int GetId () {
        return 223213;
    }
}
