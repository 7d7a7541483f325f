/*
 * Wraps one ArenaOpponentInfo bean for a single changed arena opponent, and that bean is the whole
 * message on the stream.
 */
using System.IO;

/// <summary>
/// One changed arena opponent.
/// </summary>
public class ResUpdateEnemyArenaInfoMessage : Message {

    private ArenaOpponentInfo _arenaInfo = new ArenaOpponentInfo();

    public ResUpdateEnemyArenaInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _arenaInfo);
    }

    public override void Deserialize(Stream stream) {
        // Replaces the held bean with the one just read rather than filling in the old object.
        _arenaInfo = SerializeUtils.ReadBean<ArenaOpponentInfo>(stream);
    }

    public ArenaOpponentInfo ArenaInfo {
        get {
            return this._arenaInfo;
        }
        set {
            this._arenaInfo = value;
        }
    }

    public override int GetId () {
        return 209231;
    }
}
