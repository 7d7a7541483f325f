using System.IO;

/// <summary>
/// Publishes a gang wish for the item ItemId; answered by ResPublishGangPrayMessage. Id 909181.
/// </summary>
public class ReqPublishGangPrayMessage : Message
{
    private int _itemId;

    public ReqPublishGangPrayMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _itemId);
    }

    public override void Deserialize(Stream stream)
    {
        _itemId = SerializeUtils.ReadInt(stream);
    }

    public int ItemId
    {
        get { return _itemId; }
        set { _itemId = value; }
    }

    public override int GetId()
    {
        return 909181;
    }
}
