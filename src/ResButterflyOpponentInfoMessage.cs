/*
 * Carries a list of ButterflyOpponentInfo as a short count followed by that many beans. Serialize
 * writes the entries in index order, and Deserialize reads the count and then rebuilds a new list
 * entry by entry.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The current butterfly opponents. Id 902244.
/// </summary>
public class ResButterflyOpponentInfoMessage : Message
{
    private List<ButterflyOpponentInfo> _butterflyOpponentInfo = new List<ButterflyOpponentInfo>();

    public ResButterflyOpponentInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so the list must hold at most 32767 opponents. For
        // example, two opponents write the short 2 and then two beans.
        SerializeUtils.WriteShort(stream, (short)_butterflyOpponentInfo.Count);
        for (int i = 0; i < _butterflyOpponentInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _butterflyOpponentInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A new list replaces the old one, so a list returned earlier by GetButterflyOpponentInfo
        // keeps its entries.
        _butterflyOpponentInfo = new List<ButterflyOpponentInfo>();
        // A zero or negative count makes the loop run zero times, leaving the list empty.
        short butterflyOpponentInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < butterflyOpponentInfoCount; i++)
        {
            _butterflyOpponentInfo.Add(SerializeUtils.ReadBean<ButterflyOpponentInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the live list; changes to it are what the next Serialize writes.
    /// </summary>
    public List<ButterflyOpponentInfo> GetButterflyOpponentInfo()
    {
        return _butterflyOpponentInfo;
    }

    public override int GetId()
    {
        return 902244;
    }
}
