/*
 * Holds two ints, the result and then the achievement id. Both directions keep that order, so the
 * two values never trade places.
 */
using System.IO;

/// <summary>
/// Reply to ReqAchievementRewardMessage: Result 0 is success, then the achievement id. Id 900242.
/// </summary>
public class ResAchievementRewardMessage : Message
{
    private int _result;

    private int _achieveId;

    public ResAchievementRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The achievement id is written after the result. It is sent whatever the result is, so
        // the reader always finds both ints.
        SerializeUtils.WriteInt(stream, _achieveId);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _achieveId = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int AchieveId
    {
        get { return _achieveId; }
        set { _achieveId = value; }
    }

    public override int GetId()
    {
        return 900242;
    }
}
