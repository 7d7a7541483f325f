/*
 * Carries a result code followed by a list of MopReward beans. Serialize writes the int, then a
 * short count, then each reward, and Deserialize reads them in that same order. The getter exposes
 * the live list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqMopSoulTrialMessage: Result 0 is success, with one MopReward per level swept. Id 913280.
/// </summary>
public class ResMopSoulTrialMessage : Message
{
    private int _result;

    private List<MopReward> _soulTrialMopReward = new List<MopReward>();

    public ResMopSoulTrialMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteShort(stream, (short)_soulTrialMopReward.Count);
        for (int i = 0; i < _soulTrialMopReward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _soulTrialMopReward[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _soulTrialMopReward = new List<MopReward>();
        // For example, two levels swept arrive as the count 2 followed by two MopReward beans, and
        // the loop reads exactly two. A count above 32767 cannot pass through the short.
        short soulTrialMopRewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < soulTrialMopRewardCount; i++)
        {
            _soulTrialMopReward.Add(SerializeUtils.ReadBean<MopReward>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public List<MopReward> GetSoulTrialMopReward()
    {
        return _soulTrialMopReward;
    }

    public override int GetId()
    {
        return 913280;
    }
}
