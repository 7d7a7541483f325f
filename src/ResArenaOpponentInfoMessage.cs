/*
 * Carries a list of ArenaOpponentInfo as a short count and then one bean per opponent. Serialize
 * writes in index order and Deserialize rebuilds a new list in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The current arena opponents. Id 209144.
/// </summary>
public class ResArenaOpponentInfoMessage : Message
{
    private List<ArenaOpponentInfo> _arenaOpponetInfo = new List<ArenaOpponentInfo>();

    public ResArenaOpponentInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so at most 32767 opponents keep the count in step with
        // the beans that follow.
        SerializeUtils.WriteShort(stream, (short)_arenaOpponetInfo.Count);
        for (int i = 0; i < _arenaOpponetInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _arenaOpponetInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Built anew on each read, so a list returned earlier by GetArenaOpponetInfo keeps its old
        // entries.
        _arenaOpponetInfo = new List<ArenaOpponentInfo>();
        // If the count is zero or negative, the loop is skipped and the list stays empty.
        short arenaOpponetInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < arenaOpponetInfoCount; i++)
        {
            _arenaOpponetInfo.Add(SerializeUtils.ReadBean<ArenaOpponentInfo>(stream));
        }
    }

    public List<ArenaOpponentInfo> GetArenaOpponetInfo()
    {
        return _arenaOpponetInfo;
    }

    public override int GetId()
    {
        return 209144;
    }
}
