/*
 * Carries a ranking reply in a fixed order: result, rank type, a short-counted list of
 * CampRankInfo beans, then the player's own rank. The own rank sits after the variable-length
 * list, so the reader finds it only after consuming exactly the counted number of beans. A wrong
 * count, or a bean that reads more or less than it wrote, misplaces it.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqCampRankMessage: result code, the rank type, the ranking and the player's own rank.
/// Id 903242.
/// </summary>
public class ResCampRankMessage : Message
{
    private int _result;

    private int _rankType;

    private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();

    private int _selfRank;

    public ResCampRankMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _rankType);
        // Keep the list at or under 32767 entries, the largest count a short holds.
        SerializeUtils.WriteShort(stream, (short)_rankInfo.Count);
        for (int i = 0; i < _rankInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rankInfo[i]);
        }
        SerializeUtils.WriteInt(stream, _selfRank);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _rankType = SerializeUtils.ReadInt(stream);
        _rankInfo = new List<CampRankInfo>();
        short rankInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rankInfoCount; i++)
        {
            _rankInfo.Add(SerializeUtils.ReadBean<CampRankInfo>(stream));
        }
        // This is read last because it was written last, after the final bean.
        _selfRank = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int RankType
    {
        get { return _rankType; }
        set { _rankType = value; }
    }

    public List<CampRankInfo> GetRankInfo()
    {
        return _rankInfo;
    }

    public int SelfRank
    {
        get { return _selfRank; }
        set { _selfRank = value; }
    }

    public override int GetId()
    {
        return 903242;
    }
}
