/*
 * Request carrying a relationship type and a list of player ids. It is written as an int, then a
 * 16-bit count, then one long per id, and Deserialize reads it back in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ReqAddAllFriendsMessage : Message {

    private int _relationshipType; // 关系类型 Constants中的常量

    /// <summary>
    /// Starts empty so Serialize works on a new instance; its note gives a cap of 55, but Serialize
    /// sends whatever the list holds.
    /// </summary>
    private List<long> _playerId = new List<long>(); // 玩家Id 最大数目55

    public ReqAddAllFriendsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _relationshipType); // 关系类型 Constants中的常量
        SerializeUtils.WriteShort(stream, (short)_playerId.Count); // 玩家Id 最大数目55的最大数目
        for (int i = 0; i < _playerId.Count; i ++) {
            SerializeUtils.WriteLong(stream, _playerId[i]); // 玩家Id
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        _relationshipType = SerializeUtils.ReadInt(stream); // 关系类型 Constants中的常量
        // Replaced rather than cleared, so a list obtained earlier from GetPlayerId is left
        // unchanged by a new read.
        _playerId = new List<long>();
        int _playerIdLength = (int) SerializeUtils.ReadShort(stream); // 玩家Id 最大数目55的最大数目
        for (int i = 0; i < _playerIdLength; i ++) {
            _playerId.Add(SerializeUtils.ReadLong(stream)); // 玩家Id
        }
    }

    public int RelationshipType {
        get {
            return this._relationshipType;
        }
        set {
            this._relationshipType = value;
        }
    }
    /// <summary>
    /// Returns the live list; ids added to it change what Serialize sends.
    /// </summary>
    public List<long> GetPlayerId () {
        return this._playerId;
    }
    public void SetPlayerId (List<long> playerId) {
        this._playerId = playerId;
    }

    public override int GetId () {
        return 223205;
    }
}
