/*
 * Response to adding several friends at once. It carries a state code, then a 16-bit count, then
 * the ids of players whose applications succeeded. Deserialize reads these in the same order and
 * rebuilds the list on every read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class ResAddAllFriendsMessage : Message {

    /// <summary>
    /// The state and the list are independent on the wire; a non-zero state such as 5 can still
    /// arrive with ids in the list, so readers check both.
    /// </summary>
    private int _state; // 回复类型 0:成功 5:我的好友已超过最大数目

    private List<long> _sucApplyList = new List<long>(); // 成功玩家的Id 最大数目10

    public ResAddAllFriendsMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _state); // 回复类型 0:成功 5:我的好友已超过最大数目
        // For two successful ids this writes 2 and then the two longs; with no successes it writes
        // only 0.
        SerializeUtils.WriteShort(stream, (short)_sucApplyList.Count); // 成功玩家的Id 最大数目10的最大数目
        for (int i = 0; i < _sucApplyList.Count; i ++) {
            SerializeUtils.WriteLong(stream, _sucApplyList[i]); // 成功玩家的Id
        }
    }

    public override void Deserialize(System.IO.Stream stream) {
        _state = SerializeUtils.ReadInt(stream); // 回复类型 0:成功 5:我的好友已超过最大数目
        // A new list replaces the old one, so lists handed out earlier by GetSucApplyList keep
        // their contents.
        _sucApplyList = new List<long>();
        int _sucApplyListLength = (int) SerializeUtils.ReadShort(stream); // 成功玩家的Id 最大数目10的最大数目
        for (int i = 0; i < _sucApplyListLength; i ++) {
            _sucApplyList.Add(SerializeUtils.ReadLong(stream)); // 成功玩家的Id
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
    /// Returns the live list, not a copy.
    /// </summary>
    public List<long> GetSucApplyList () {
        return this._sucApplyList;
    }
    public void SetSucApplyList (List<long> sucApplyList) {
        this._sucApplyList = sucApplyList;
    }

    public override int GetId () {
        return 223104;
    }
}
