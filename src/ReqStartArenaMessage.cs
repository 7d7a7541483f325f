/*
 * Sends the enemy player id as a long, the enemy rank as an int and then a counted list of own
 * character ids. Deserialize reads the same three in order and builds a new list. For example,
 * enemy 42 at rank 3 with characters [1, 4] goes out as 42, 3, 2, 1, 4.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Starts an arena battle against one player at his rank; answered by ResStartArenaMessage.
/// </summary>
public class ReqStartArenaMessage : Message {

    /// <summary>
    /// A long, so it is written with WriteLong, not WriteInt.
    /// </summary>
    private long _enemyPlayerId;
    /// <summary>
    /// Sent alongside the id; this message does not check that the two match.
    /// </summary>
    private int _enemyPlayerRank;
    private List<int> _characterIds = new List<int>();

    public ReqStartArenaMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _enemyPlayerId);
        SerializeUtils.WriteInt(stream, _enemyPlayerRank);
        // Short count first, then one int per character.
        SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
        for (int i = 0; i < _characterIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _characterIds[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _enemyPlayerId = SerializeUtils.ReadLong(stream);
        _enemyPlayerRank = SerializeUtils.ReadInt(stream);
        // A new list, so one passed to SetCharacterIds is left as it was.
        _characterIds = new List<int>();
        int _characterIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _characterIdsLength; i ++) {
            _characterIds.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public long EnemyPlayerId {
        get {
            return this._enemyPlayerId;
        }
        set {
            this._enemyPlayerId = value;
        }
    }

    public int EnemyPlayerRank {
        get {
            return this._enemyPlayerRank;
        }
        set {
            this._enemyPlayerRank = value;
        }
    }

    public List<int> GetCharacterIds () {
        return this._characterIds;
    }
    /// <summary>
    /// Keeps the reference; null makes Serialize throw.
    /// </summary>
    public void SetCharacterIds (List<int> characterIds) {
        this._characterIds = characterIds;
    }

    public override int GetId () {
        return 209130;
    }
}
