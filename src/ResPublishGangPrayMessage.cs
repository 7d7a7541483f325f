/*
 * Carries one int result code as its only field in both directions.
 */
using System.IO;

/// <summary>
/// Reply to ReqPublishGangPrayMessage: Result 0 is success. Id 909280.
/// </summary>
public class ResPublishGangPrayMessage : Message
{
    private int _result;

    public ResPublishGangPrayMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        // The code is kept exactly as read; no value is rejected here.
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 909280;
    }
}
