/*
 * Carries the reward as a list of ItemInfo beans. Serialize writes a short count and then each
 * bean in order, and Deserialize reads them back into a fresh list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Opens the phone binding, with the reward it gives. Id 940280.
/// </summary>
public class ResOpenPhoneRegMessage : Message
{
    private List<ItemInfo> _reward = new List<ItemInfo>();

    public ResOpenPhoneRegMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_reward.Count);
        // Writes one bean per reward. An empty reward still writes the count 0, so the reader
        // always finds a count.
        for (int i = 0; i < _reward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _reward[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _reward = new List<ItemInfo>();
        short rewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rewardCount; i++)
        {
            _reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public List<ItemInfo> GetReward()
    {
        return _reward;
    }

    public override int GetId()
    {
        return 940280;
    }
}
