/*
 * Sends a list of WorldBossRank beans and then one more WorldBossRank bean on its own: a short
 * count, each ranked bean, then the single bean. Deserialize reads the list into a new instance
 * before the final bean, so that bean's position on the wire depends on the list length.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The world boss damage ranking and the last attacker. Id 915243.
/// </summary>
public class ResFightResultMessage : Message
{
    private List<WorldBossRank> _rankList = new List<WorldBossRank>();

    /// <summary>
    /// This starts as a new bean, so a default message still writes one. Deserialize replaces it
    /// with the bean it reads.
    /// </summary>
    private WorldBossRank _lastAtk = new WorldBossRank();

    public ResFightResultMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_rankList.Count);
        for (int i = 0; i < _rankList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rankList[i]);
        }
        SerializeUtils.WriteBean(stream, _lastAtk);
    }

    public override void Deserialize(Stream stream)
    {
        _rankList = new List<WorldBossRank>();
        short rankListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rankListCount; i++)
        {
            _rankList.Add(SerializeUtils.ReadBean<WorldBossRank>(stream));
        }
        _lastAtk = SerializeUtils.ReadBean<WorldBossRank>(stream);
    }

    public List<WorldBossRank> GetRankList()
    {
        return _rankList;
    }

    public WorldBossRank LastAtk
    {
        get { return _lastAtk; }
        set { _lastAtk = value; }
    }

    public override int GetId()
    {
        return 915243;
    }
}
