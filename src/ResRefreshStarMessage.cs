/*
 * Carries three ints, moved by SerializeUtils in the fixed order stars, ratio, count, four
 * big-endian bytes each, so the body is twelve bytes; Serialize and Deserialize must keep that
 * order to match the peer.
 */
using System.IO;

/// <summary>
/// The escort cargo's stars, reward ratio and the count of star refreshes made (0: the next one is
/// free). Id 810181.
/// </summary>
public class ResRefreshStarMessage : Message
{
    private int _startNum;

    private int _rewardRatio;

    private int _count;

    public ResRefreshStarMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _startNum);
        SerializeUtils.WriteInt(stream, _rewardRatio);
        SerializeUtils.WriteInt(stream, _count);
    }

    public override void Deserialize(Stream stream)
    {
        // A body shorter than twelve bytes throws EndOfStreamException from
        // SerializeUtils.ReadByte rather than leaving a field at zero.
        _startNum = SerializeUtils.ReadInt(stream);
        _rewardRatio = SerializeUtils.ReadInt(stream);
        _count = SerializeUtils.ReadInt(stream);
    }

    public int StartNum
    {
        get { return _startNum; }
        set { _startNum = value; }
    }

    public int RewardRatio
    {
        get { return _rewardRatio; }
        set { _rewardRatio = value; }
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public override int GetId()
    {
        return 810181;
    }
}
