/*
 * Sends the camp id and the times count as two ints, in that order. The layout is the same as
 * ReqCampRewardMessage, so only the id returned by GetId tells the two apart.
 */
using System.IO;

/// <summary>
/// Asks for the reward of an extended camp activity, Times times. Id 903142.
/// </summary>
public class ReqCampRewardExtendMessage : Message
{
    private int _campId;

    /// <summary>
    /// Times is passed through as given, and this class sets no range on it.
    /// </summary>
    private int _times;

    public ReqCampRewardExtendMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _campId);
        SerializeUtils.WriteInt(stream, _times);
    }

    public override void Deserialize(Stream stream)
    {
        _campId = SerializeUtils.ReadInt(stream);
        _times = SerializeUtils.ReadInt(stream);
    }

    public int CampId
    {
        get { return _campId; }
        set { _campId = value; }
    }

    public int Times
    {
        get { return _times; }
        set { _times = value; }
    }

    public override int GetId()
    {
        return 903142;
    }
}
