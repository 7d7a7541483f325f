/*
 * Carries a list of ArenaDefendInfo as a short count followed by one bean per record. Both
 * directions walk the list in index order, so record order is kept on the receiving side.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's arena defence records. Id 209142.
/// </summary>
public class ResArenaDefendInfoMessage : Message
{
    private List<ArenaDefendInfo> _arenaDefendInfo = new List<ArenaDefendInfo>();

    public ResArenaDefendInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so more than 32767 records would not be counted
        // correctly.
        SerializeUtils.WriteShort(stream, (short)_arenaDefendInfo.Count);
        for (int i = 0; i < _arenaDefendInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _arenaDefendInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A new list replaces the old one, so a list returned earlier by GetArenaDefendInfo is not
        // changed.
        _arenaDefendInfo = new List<ArenaDefendInfo>();
        // A zero or negative count leaves the list empty.
        short arenaDefendInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < arenaDefendInfoCount; i++)
        {
            _arenaDefendInfo.Add(SerializeUtils.ReadBean<ArenaDefendInfo>(stream));
        }
    }

    public List<ArenaDefendInfo> GetArenaDefendInfo()
    {
        return _arenaDefendInfo;
    }

    public override int GetId()
    {
        return 209142;
    }
}
