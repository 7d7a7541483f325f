/*
 * Carries just the bath count as one int, written and read with the matching call pair, so the
 * payload is that single value and nothing else.
 */
using System.IO;

/// <summary>
/// The hot spring bath count.
/// </summary>
public class ResSpringTimesMessage : Message {

    private int _times;

    public ResSpringTimesMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _times);
    }

    public override void Deserialize(Stream stream) {
        _times = SerializeUtils.ReadInt(stream);
    }

    public int Times {
        get {
            return this._times;
        }
        set {
            this._times = value;
        }
    }

    public override int GetId () {
        return 972203;
    }
}
