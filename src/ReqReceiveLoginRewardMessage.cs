using System.IO;

/// <summary>
/// Asks for the login reward of the given day; answered by ResReceiveLoginRewardMessage. Id 910181.
/// </summary>
public class ReqReceiveLoginRewardMessage : Message
{
    private int _day;

    public ReqReceiveLoginRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _day);
    }

    public override void Deserialize(Stream stream)
    {
        _day = SerializeUtils.ReadInt(stream);
    }

    public int Day
    {
        get { return _day; }
        set { _day = value; }
    }

    public override int GetId()
    {
        return 910181;
    }
}
