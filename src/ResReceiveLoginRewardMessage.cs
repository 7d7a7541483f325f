/*
 * Two ints, a result code and then a day number, written and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqReceiveLoginRewardMessage: Res 0 is success for the day Day. Id 910281.
/// </summary>
public class ResReceiveLoginRewardMessage : Message
{
    private int _res;

    private int _day;

    public ResReceiveLoginRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        // The code comes before the day; the reader must consume them in the same order, or the
        // two values trade places.
        SerializeUtils.WriteInt(stream, _res);
        SerializeUtils.WriteInt(stream, _day);
    }

    public override void Deserialize(Stream stream)
    {
        _res = SerializeUtils.ReadInt(stream);
        _day = SerializeUtils.ReadInt(stream);
    }

    public int Res
    {
        get { return _res; }
        set { _res = value; }
    }

    public int Day
    {
        get { return _day; }
        set { _day = value; }
    }

    public override int GetId()
    {
        return 910281;
    }
}
