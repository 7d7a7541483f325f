/*
 * Carries a list of BuffInfo as a short count and then one bean per buff. Serialize writes them in
 * list order and Deserialize rebuilds a fresh list in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every global buff the player holds. Id 911240.
/// </summary>
public class ResBuffInfoMessage : Message
{
    private List<BuffInfo> _buffInfo = new List<BuffInfo>();

    public ResBuffInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so the list must hold at most 32767 buffs for the count
        // to match.
        SerializeUtils.WriteShort(stream, (short)_buffInfo.Count);
        for (int i = 0; i < _buffInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _buffInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _buffInfo = new List<BuffInfo>();
        // A zero or negative count leaves the new list empty.
        short buffInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < buffInfoCount; i++)
        {
            _buffInfo.Add(SerializeUtils.ReadBean<BuffInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<BuffInfo> GetBuffInfo()
    {
        return _buffInfo;
    }

    public override int GetId()
    {
        return 911240;
    }
}
