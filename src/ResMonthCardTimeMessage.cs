using System.IO;

/// <summary>
/// A month card was bought or extended: its commodity id and the time it is valid. Id 912284.
/// </summary>
public class ResMonthCardTimeMessage : Message
{
    private int _cardId;

    private int _lastTime;

    public ResMonthCardTimeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _cardId);
        SerializeUtils.WriteInt(stream, _lastTime);
    }

    public override void Deserialize(Stream stream)
    {
        _cardId = SerializeUtils.ReadInt(stream);
        _lastTime = SerializeUtils.ReadInt(stream);
    }

    public int CardId
    {
        get { return _cardId; }
        set { _cardId = value; }
    }

    public int LastTime
    {
        get { return _lastTime; }
        set { _lastTime = value; }
    }

    public override int GetId()
    {
        return 912284;
    }
}
