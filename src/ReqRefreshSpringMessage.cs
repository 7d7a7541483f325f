using System.IO;

/// <summary>
/// Asks to refresh the lucky combinations of the hot spring SpringId; answered by
/// ResRefreshLuckyCombinationsMessage. Id 910180.
/// </summary>
public class ReqRefreshSpringMessage : Message
{
    private int _springId;

    public ReqRefreshSpringMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _springId);
    }

    public override void Deserialize(Stream stream)
    {
        _springId = SerializeUtils.ReadInt(stream);
    }

    public int SpringId
    {
        get { return _springId; }
        set { _springId = value; }
    }

    public override int GetId()
    {
        return 910180;
    }
}
