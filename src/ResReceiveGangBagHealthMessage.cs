using System.IO;

/// <summary>
/// Reply to ReqReceiveGangBagHealthMessage: the health received and the member count it was shared by.
/// Id 909282.
/// </summary>
public class ResReceiveGangBagHealthMessage : Message
{
    private int _health;

    private int _memberNum;

    public ResReceiveGangBagHealthMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _health);
        SerializeUtils.WriteInt(stream, _memberNum);
    }

    public override void Deserialize(Stream stream)
    {
        _health = SerializeUtils.ReadInt(stream);
        _memberNum = SerializeUtils.ReadInt(stream);
    }

    public int Health
    {
        get { return _health; }
        set { _health = value; }
    }

    public int MemberNum
    {
        get { return _memberNum; }
        set { _memberNum = value; }
    }

    public override int GetId()
    {
        return 909282;
    }
}
