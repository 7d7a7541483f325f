/*
 * Carries one long value, written and read as a single long.
 */
using System.IO;

/// <summary>
/// Reply to ReqServerInfoMessage.
/// </summary>
public class ResServerInfoMessage : Message {
    private long _serverOpenTime; // When the server opened, in milliseconds since 1970

    public ResServerInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _serverOpenTime);
    }

    public override void Deserialize(Stream stream) {
        _serverOpenTime = SerializeUtils.ReadLong(stream);
    }

    /// <summary>
    /// No conversion happens here; callers get the raw millisecond count and must divide by 1000 to
    /// get seconds.
    /// </summary>
    public long ServerOpenTime {
        get {
            return this._serverOpenTime;
        }
        set {
            this._serverOpenTime = value;
        }
    }

    public override int GetId () {
        return 100105;
    }
}
