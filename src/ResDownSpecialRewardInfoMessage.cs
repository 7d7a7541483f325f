/*
 * Sends a list of DownSpecialRewardInfo beans as a short count and then each bean. Deserialize
 * builds a new list from that same layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The special rewards won on the server. Id 914241.
/// </summary>
public class ResDownSpecialRewardInfoMessage : Message
{
    private List<DownSpecialRewardInfo> _specialRewardInfo = new List<DownSpecialRewardInfo>();

    public ResDownSpecialRewardInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so more than 32767 entries cannot make the round trip.
        // For example, 32768 casts to -32768, and the reader's loop then adds nothing.
        SerializeUtils.WriteShort(stream, (short)_specialRewardInfo.Count);
        for (int i = 0; i < _specialRewardInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _specialRewardInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _specialRewardInfo = new List<DownSpecialRewardInfo>();
        short specialRewardInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < specialRewardInfoCount; i++)
        {
            _specialRewardInfo.Add(SerializeUtils.ReadBean<DownSpecialRewardInfo>(stream));
        }
    }

    public List<DownSpecialRewardInfo> GetSpecialRewardInfo()
    {
        return _specialRewardInfo;
    }

    public override int GetId()
    {
        return 914241;
    }
}
