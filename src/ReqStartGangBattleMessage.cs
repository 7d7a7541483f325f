/*
 * Sends just the enemy player id, one long that is the whole body, and Deserialize reads it back
 * the same way.
 */
using System.IO;

/// <summary>
/// Starts a guild battle against one player; answered by ResStartGangBattleMessage.
/// </summary>
public class ReqStartGangBattleMessage : Message {

    /// <summary>
    /// No character list travels with this message, unlike the other battle starts.
    /// </summary>
    private long _enemyPlayerId;

    public ReqStartGangBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _enemyPlayerId);
    }

    public override void Deserialize(Stream stream) {
        _enemyPlayerId = SerializeUtils.ReadLong(stream);
    }

    public long EnemyPlayerId {
        get {
            return this._enemyPlayerId;
        }
        set {
            this._enemyPlayerId = value;
        }
    }

    public override int GetId () {
        return 966100;
    }
}
