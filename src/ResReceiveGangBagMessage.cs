using System.IO;

/// <summary>
/// Reply to ReqReceiveGangBagMessage: Res is an ErrorCodeId (Succeed when opened), Gold the gold
/// received. Id 909283.
/// </summary>
public class ResReceiveGangBagMessage : Message
{
    private int _res;

    private int _gold;

    public ResReceiveGangBagMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _res);
        SerializeUtils.WriteInt(stream, _gold);
    }

    public override void Deserialize(Stream stream)
    {
        _res = SerializeUtils.ReadInt(stream);
        _gold = SerializeUtils.ReadInt(stream);
    }

    public int Res
    {
        get { return _res; }
        set { _res = value; }
    }

    public int Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    public override int GetId()
    {
        return 909283;
    }
}
