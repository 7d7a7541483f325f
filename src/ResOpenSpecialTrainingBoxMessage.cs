/*
 * Carries which training the box belongs to, as CharacterId and BuffId ints, followed by the
 * BoxInfo bean of the opened box. Deserialize reads the two ints before the bean, in that same
 * order.
 */
using System.IO;

/// <summary>
/// Reply to ReqOpenSpecialTrainingBoxMessage: the box opened in the training of CharacterId and BuffId.
/// Id 917281.
/// </summary>
public class ResOpenSpecialTrainingBoxMessage : Message
{
    private int _characterId;

    private int _buffId;

    /// <summary>
    /// Starts as an empty BoxInfo so Serialize has a bean to write before the setter is used.
    /// Deserialize replaces it.
    /// </summary>
    private BoxInfo _boxInfo = new BoxInfo();

    public ResOpenSpecialTrainingBoxMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        SerializeUtils.WriteBean(stream, _boxInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        _boxInfo = SerializeUtils.ReadBean<BoxInfo>(stream);
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int BuffId
    {
        get { return _buffId; }
        set { _buffId = value; }
    }

    public BoxInfo BoxInfo
    {
        get { return _boxInfo; }
        set { _boxInfo = value; }
    }

    public override int GetId()
    {
        return 917281;
    }
}
