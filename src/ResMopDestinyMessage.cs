/*
 * Carries a result code and a list of MopReward beans. Serialize writes the int result, a short
 * count and then each reward, and Deserialize reads them back in that order into a new list. The
 * getter returns the live list for callers to fill before sending.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqMopDestinyMessage: Result 0 is success, with one MopReward per sweep. Id 906280.
/// </summary>
public class ResMopDestinyMessage : Message
{
    private int _result;

    private List<MopReward> _destinyMopReward = new List<MopReward>();

    public ResMopDestinyMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteShort(stream, (short)_destinyMopReward.Count);
        for (int i = 0; i < _destinyMopReward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _destinyMopReward[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _destinyMopReward = new List<MopReward>();
        // The count is read as a short. A count above 32767 cannot survive the short cast on
        // write, so lists must stay within that range.
        short destinyMopRewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < destinyMopRewardCount; i++)
        {
            _destinyMopReward.Add(SerializeUtils.ReadBean<MopReward>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public List<MopReward> GetDestinyMopReward()
    {
        return _destinyMopReward;
    }

    public override int GetId()
    {
        return 906280;
    }
}
