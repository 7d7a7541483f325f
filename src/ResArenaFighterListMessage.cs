/*
 * Carries a list of plain ints rather than beans: a short count, then one int per character id.
 * Deserialize rebuilds the list in the order the ids were written.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The character ids of a fighter line-up (arena and butterfly both read it). Id 209143.
/// </summary>
public class ResArenaFighterListMessage : Message
{
    private List<int> _fighterList = new List<int>();

    public ResArenaFighterListMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_fighterList.Count);
        // Each id is written with WriteInt. For example, the list [3, 7] becomes the short 2, the
        // int 3 and the int 7.
        for (int i = 0; i < _fighterList.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _fighterList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _fighterList = new List<int>();
        // A zero or negative count leaves the list empty.
        short fighterListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < fighterListCount; i++)
        {
            _fighterList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    /// <summary>
    /// Returns the live list, so ids added through it are written by Serialize.
    /// </summary>
    public List<int> GetFighterList()
    {
        return _fighterList;
    }

    public override int GetId()
    {
        return 209143;
    }
}
