using System.IO;

/// <summary>
/// Takes a bath in a hot spring in the chosen mode; answered by ResEnterSpringMessage. Id 910141.
/// </summary>
public class ReqEnterSpringMessage : Message
{
    private int _springId;

    private int _springTimeType;

    public ReqEnterSpringMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _springId);
        SerializeUtils.WriteInt(stream, _springTimeType);
    }

    public override void Deserialize(Stream stream)
    {
        _springId = SerializeUtils.ReadInt(stream);
        _springTimeType = SerializeUtils.ReadInt(stream);
    }

    public int SpringId
    {
        get { return _springId; }
        set { _springId = value; }
    }

    public int SpringTimeType
    {
        get { return _springTimeType; }
        set { _springTimeType = value; }
    }

    public override int GetId()
    {
        return 910141;
    }
}
