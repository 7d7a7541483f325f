/*
 * Carries three int settings followed by two counted lists, item beans and int percentages. Each
 * list goes as a short count followed by its entries, the item list first. Deserialize reads the
 * fields in the same order and builds new lists. The getters hand out the live lists, so a caller
 * that changes them also changes what Serialize writes next.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The resource retrieve settings: unlock conditions, days kept, the items it costs and the share of
/// each kind of retrieve in percent. It arrives as its subclass ResourcebacksettingMessage, named after
/// the event RetrieveMgr attaches to. Id 813180.
/// </summary>
public class ResResourcebacksettingMessage : Message
{
    private int _conditionLevelId;

    private int _conditionPlayerLevel;

    private int _maxBackDays;

    private List<ItemInfo> _needItem = new List<ItemInfo>();

    /// <summary>
    /// Entries keep the order they were received in; nothing here checks that they lie within 0 to
    /// 100 or add up to any total.
    /// </summary>
    private List<int> _percentExchange = new List<int>();

    public ResResourcebacksettingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _conditionLevelId);
        SerializeUtils.WriteInt(stream, _conditionPlayerLevel);
        SerializeUtils.WriteInt(stream, _maxBackDays);
        // Each list count is cast to short, so each list must stay at or under 32767 entries. The
        // whole item list is written before the percent list's count starts.
        SerializeUtils.WriteShort(stream, (short)_needItem.Count);
        for (int i = 0; i < _needItem.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _needItem[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_percentExchange.Count);
        for (int i = 0; i < _percentExchange.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _percentExchange[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _conditionLevelId = SerializeUtils.ReadInt(stream);
        _conditionPlayerLevel = SerializeUtils.ReadInt(stream);
        _maxBackDays = SerializeUtils.ReadInt(stream);
        // Both lists are replaced, not cleared, so references taken earlier from GetNeedItem or
        // GetPercentExchange keep the old contents.
        _needItem = new List<ItemInfo>();
        short needItemCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < needItemCount; i++)
        {
            _needItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
        _percentExchange = new List<int>();
        // A zero or negative count leaves the percent list empty, because the loop does not run.
        short percentExchangeCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < percentExchangeCount; i++)
        {
            _percentExchange.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int ConditionLevelId
    {
        get { return _conditionLevelId; }
        set { _conditionLevelId = value; }
    }

    public int ConditionPlayerLevel
    {
        get { return _conditionPlayerLevel; }
        set { _conditionPlayerLevel = value; }
    }

    public int MaxBackDays
    {
        get { return _maxBackDays; }
        set { _maxBackDays = value; }
    }

    public List<ItemInfo> GetNeedItem()
    {
        return _needItem;
    }

    public List<int> GetPercentExchange()
    {
        return _percentExchange;
    }

    public override int GetId()
    {
        return 813180;
    }
}
