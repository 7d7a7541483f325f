/*
 * Two ints travel in a fixed order, the result and then the current power id, and Deserialize
 * reads them back in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqFastStrengthenDeathpowerMessage: Result 0 is success, then the new power id.
/// Id 905241.
/// </summary>
public class ResFastStrengthenDeathpowerMessage : Message
{
    private int _result;

    /// <summary>
    /// This is sent whatever the result is, so on a non-zero Result it holds whatever was last set
    /// or read.
    /// </summary>
    private int _curPowerId;

    public ResFastStrengthenDeathpowerMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _curPowerId);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _curPowerId = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int CurPowerId
    {
        get { return _curPowerId; }
        set { _curPowerId = value; }
    }

    public override int GetId()
    {
        return 905241;
    }
}
