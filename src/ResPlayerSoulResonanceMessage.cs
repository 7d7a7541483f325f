/*
 * Sends the resonance entries as a short count followed by one SoulResonance bean each, and
 * Deserialize rebuilds the list from that count.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every soul resonance skill of the player with its level and whether it is selected. Id 917286.
/// </summary>
public class ResPlayerSoulResonanceMessage : Message
{
    private List<SoulResonance> _soulResonanceList = new List<SoulResonance>();

    public ResPlayerSoulResonanceMessage() { }

    public override void Serialize(Stream stream)
    {
        // An empty list writes just a count of 0, which the reader turns back into an empty list.
        SerializeUtils.WriteShort(stream, (short)_soulResonanceList.Count);
        for (int i = 0; i < _soulResonanceList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _soulResonanceList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _soulResonanceList = new List<SoulResonance>();
        short soulResonanceListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < soulResonanceListCount; i++)
        {
            _soulResonanceList.Add(SerializeUtils.ReadBean<SoulResonance>(stream));
        }
    }

    /// <summary>
    /// Returns the message's own list, not a copy, so adding or removing entries changes what the
    /// next Serialize writes.
    /// </summary>
    public List<SoulResonance> GetSoulResonanceList()
    {
        return _soulResonanceList;
    }

    public override int GetId()
    {
        return 917286;
    }
}
