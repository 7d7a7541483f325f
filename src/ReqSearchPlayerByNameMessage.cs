/*
 * Request carrying one player name string, written and read with the SerializeUtils string
 * helpers.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqSearchPlayerByNameMessage : Message {

    /// <summary>
    /// Starts as null, not an empty string, until PlayerName is set.
    /// </summary>
    private string _playerName; // 玩家名

    public ReqSearchPlayerByNameMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteString(stream, _playerName); // 玩家名
    }

    public override void Deserialize(System.IO.Stream stream) {
        _playerName = SerializeUtils.ReadString(stream); // 玩家名
    }

    public string PlayerName {
        get {
            return this._playerName;
        }
        set {
            this._playerName = value;
        }
    }

    public override int GetId () {
        return 223202;
    }
}
