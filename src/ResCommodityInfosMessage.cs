/*
 * Sends four lists in a fixed order: normal commodities, growth cards, month cards and
 * fistChargeInfos. Each is written as a short count followed by that many beans. Deserialize walks
 * the same four blocks in the same order, so each count is read right after the previous list's
 * last bean. A bean that reads a different number of bytes than it wrote shifts every later block.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The recharge commodities by kind. Id 912243.
/// </summary>
public class ResCommodityInfosMessage : Message
{
    private List<NormalCommodityInfo> _normalInfos = new List<NormalCommodityInfo>();

    private List<GrowthCardInfo> _growthCardInfos = new List<GrowthCardInfo>();

    private List<MonthCardInfo> _monthCardInfos = new List<MonthCardInfo>();

    private List<FirstChargeCommodityInfo> _fistChargeInfos = new List<FirstChargeCommodityInfo>();

    public ResCommodityInfosMessage() { }

    public override void Serialize(Stream stream)
    {
        // Every count is a short, so each list must stay at or under 32767 entries.
        SerializeUtils.WriteShort(stream, (short)_normalInfos.Count);
        for (int i = 0; i < _normalInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _normalInfos[i]);
        }
        // An empty list still writes its zero count, so the reader always finds four counts even
        // when some lists have no entries.
        SerializeUtils.WriteShort(stream, (short)_growthCardInfos.Count);
        for (int i = 0; i < _growthCardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _growthCardInfos[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_monthCardInfos.Count);
        for (int i = 0; i < _monthCardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _monthCardInfos[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_fistChargeInfos.Count);
        for (int i = 0; i < _fistChargeInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _fistChargeInfos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // New lists replace the old ones, so lists taken earlier from the getters keep their
        // previous contents.
        _normalInfos = new List<NormalCommodityInfo>();
        short normalInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < normalInfosCount; i++)
        {
            _normalInfos.Add(SerializeUtils.ReadBean<NormalCommodityInfo>(stream));
        }
        _growthCardInfos = new List<GrowthCardInfo>();
        short growthCardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < growthCardInfosCount; i++)
        {
            _growthCardInfos.Add(SerializeUtils.ReadBean<GrowthCardInfo>(stream));
        }
        _monthCardInfos = new List<MonthCardInfo>();
        short monthCardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < monthCardInfosCount; i++)
        {
            _monthCardInfos.Add(SerializeUtils.ReadBean<MonthCardInfo>(stream));
        }
        // The last block is read only after the three earlier lists are fully consumed. Reordering
        // any block in one method but not the other mislabels all the blocks that follow.
        _fistChargeInfos = new List<FirstChargeCommodityInfo>();
        short fistChargeInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < fistChargeInfosCount; i++)
        {
            _fistChargeInfos.Add(SerializeUtils.ReadBean<FirstChargeCommodityInfo>(stream));
        }
    }

    public List<NormalCommodityInfo> GetNormalInfos()
    {
        return _normalInfos;
    }

    public List<GrowthCardInfo> GetGrowthCardInfos()
    {
        return _growthCardInfos;
    }

    public List<MonthCardInfo> GetMonthCardInfos()
    {
        return _monthCardInfos;
    }

    public List<FirstChargeCommodityInfo> GetFistChargeInfos()
    {
        return _fistChargeInfos;
    }

    public override int GetId()
    {
        return 912243;
    }
}
