using System.IO;

/// <summary>
/// The fight result against one team (Type is its CharacterRarity) of the peerless opponent. Id 916281.
/// </summary>
public class ResOnePeerlessOpponentMessage : Message
{
    private int _type;

    private int _result;

    public ResOnePeerlessOpponentMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        _type = SerializeUtils.ReadInt(stream);
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 916281;
    }
}
