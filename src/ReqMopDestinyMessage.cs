using System.IO;

/// <summary>
/// Asks to sweep (auto-clear) a cleared destiny stage: Index is the destiny id of the character's
/// chosen difficulty, Character the character id; answered by ResMopDestinyMessage. Id 906180.
/// </summary>
public class ReqMopDestinyMessage : Message
{
    private int _index;

    private int _character;

    public ReqMopDestinyMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _index);
        SerializeUtils.WriteInt(stream, _character);
    }

    public override void Deserialize(Stream stream)
    {
        _index = SerializeUtils.ReadInt(stream);
        _character = SerializeUtils.ReadInt(stream);
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public int Character
    {
        get { return _character; }
        set { _character = value; }
    }

    public override int GetId()
    {
        return 906180;
    }
}
