/*
 * Sends the unlimit id, the main character id, then two counted lists: supporting character ids as
 * ints and other players' ids as longs. Each list is a short count followed by its items, and
 * Deserialize walks the same order. For example, id 3, character 9, supporters [2, 4] and players
 * [] go out as 3, 9, 2, 2, 4, 0.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Starts an unlimit fight with one character and its supporters; answered by ResStartUnlimitFightBattleMessage.
/// </summary>
public class ReqStartUnlimitFightBattleMessage : Message {

    private int _unlimitId;
    private int _characterId;
    /// <summary>
    /// Starts empty so Serialize writes a count of 0 when no supporter is set.
    /// </summary>
    private List<int> _supportCharacterId = new List<int>();
    /// <summary>
    /// Player ids are longs, so this list uses WriteLong and ReadLong, unlike the int list before
    /// it.
    /// </summary>
    private List<long> _supportOtherPlayerId = new List<long>();

    public ReqStartUnlimitFightBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _unlimitId);
        SerializeUtils.WriteInt(stream, _characterId);
        // This list and its count must come before the player list, or the reader would take ints
        // for longs.
        SerializeUtils.WriteShort(stream, (short)_supportCharacterId.Count);
        for (int i = 0; i < _supportCharacterId.Count; i ++) {
            SerializeUtils.WriteInt(stream, _supportCharacterId[i]);
        }
        // The second count follows the last supporter int directly, with no marker between the
        // lists.
        SerializeUtils.WriteShort(stream, (short)_supportOtherPlayerId.Count);
        for (int i = 0; i < _supportOtherPlayerId.Count; i ++) {
            SerializeUtils.WriteLong(stream, _supportOtherPlayerId[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _unlimitId = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        // Both lists are rebuilt from scratch, so lists passed to the setters are not changed by
        // reading.
        _supportCharacterId = new List<int>();
        int _supportCharacterIdLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _supportCharacterIdLength; i ++) {
            _supportCharacterId.Add(SerializeUtils.ReadInt(stream));
        }
        _supportOtherPlayerId = new List<long>();
        // A count of 0 reads no longs and leaves the list empty.
        int _supportOtherPlayerIdLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _supportOtherPlayerIdLength; i ++) {
            _supportOtherPlayerId.Add(SerializeUtils.ReadLong(stream));
        }
    }

    public int UnlimitId {
        get {
            return this._unlimitId;
        }
        set {
            this._unlimitId = value;
        }
    }

    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public List<int> GetSupportCharacterId () {
        return this._supportCharacterId;
    }
    /// <summary>
    /// Stores the caller's list itself, so later edits still go out; null makes Serialize throw.
    /// </summary>
    public void SetSupportCharacterId (List<int> supportCharacterId) {
        this._supportCharacterId = supportCharacterId;
    }

    public List<long> GetSupportOtherPlayerId () {
        return this._supportOtherPlayerId;
    }
    public void SetSupportOtherPlayerId (List<long> supportOtherPlayerId) {
        this._supportOtherPlayerId = supportOtherPlayerId;
    }

    public override int GetId () {
        return 967101;
    }
}
