/*
 * Sends the exchange entries as a short count and then one PopExchangeInfo bean each, and reads
 * them back in the same order into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The crush (pop) exchange commodities and how often each was exchanged. Id 941280.
/// </summary>
public class ResPopExchangeInfoListMessage : Message
{
    private List<PopExchangeInfo> _exchangeInfoList = new List<PopExchangeInfo>();

    public ResPopExchangeInfoListMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count goes first so the reader knows how many beans to expect; for example, two
        // entries write 2 and then two beans.
        SerializeUtils.WriteShort(stream, (short)_exchangeInfoList.Count);
        for (int i = 0; i < _exchangeInfoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _exchangeInfoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _exchangeInfoList = new List<PopExchangeInfo>();
        short exchangeInfoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < exchangeInfoListCount; i++)
        {
            _exchangeInfoList.Add(SerializeUtils.ReadBean<PopExchangeInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the live list, so callers see and change the message's own entries.
    /// </summary>
    public List<PopExchangeInfo> GetExchangeInfoList()
    {
        return _exchangeInfoList;
    }

    public override int GetId()
    {
        return 941280;
    }
}
