/*
 * Carries a single int result code, written and read as one int.
 */
using System.IO;

/// <summary>
/// Reply to ReqRewardGangPrayMessage: Result 0 is success. Id 909281.
/// </summary>
public class ResRewardGangPrayMessage : Message
{
    /// <summary>
    /// Defaults to 0, so a message built locally and never filled reads as the success code.
    /// </summary>
    private int _result;

    public ResRewardGangPrayMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 909281;
    }
}
