/*
 * Wraps one DestinyInfo bean, sent as a single bean with no count before it.
 */
using System.IO;

/// <summary>
/// One changed destiny.
/// </summary>
public class ResSingleDestinyInfoMessage : Message {

    /// <summary>
    /// Starts as a new bean so the getter returns an object before any read; Deserialize replaces
    /// it with the bean it reads.
    /// </summary>
    private DestinyInfo _destinyInfo = new DestinyInfo();

    public ResSingleDestinyInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _destinyInfo);
    }

    public override void Deserialize(Stream stream) {
        _destinyInfo = SerializeUtils.ReadBean<DestinyInfo>(stream);
    }

    public DestinyInfo DestinyInfo {
        get {
            return this._destinyInfo;
        }
        set {
            this._destinyInfo = value;
        }
    }

    public override int GetId () {
        return 969207;
    }
}
