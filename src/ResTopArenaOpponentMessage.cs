/*
 * Wraps one TopArenaFightersInfo bean describing the opponents and moves it to or from a stream as
 * a single bean.
 */
using System.IO;

/// <summary>
/// The top arena opponents.
/// </summary>
public class ResTopArenaOpponentMessage : Message {

    /// <summary>
    /// Starts as an empty instance, so Serialize has a bean to write even before OppoInfo is set.
    /// </summary>
    private TopArenaFightersInfo _oppoInfo = new TopArenaFightersInfo();

    public ResTopArenaOpponentMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _oppoInfo);
    }

    public override void Deserialize(Stream stream) {
        _oppoInfo = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
    }

    public TopArenaFightersInfo OppoInfo {
        get {
            return this._oppoInfo;
        }
        set {
            this._oppoInfo = value;
        }
    }

    public override int GetId () {
        return 964203;
    }
}
