/*
 * Holds a list of int ids sent as a short count followed by that many ints. GetList hands out the
 * live list, so callers fill or read it directly.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Ids of the extended camp activities to remove. Id 903247.
/// </summary>
public class ResDeleteCampExtendMessage : Message
{
    private List<int> _list = new List<int>();

    public ResDeleteCampExtendMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is cast to short, so the list must hold no more than 32767 ids for the written
        // count to match its length.
        SerializeUtils.WriteShort(stream, (short)_list.Count);
        for (int i = 0; i < _list.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _list[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _list = new List<int>();
        short listCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < listCount; i++)
        {
            _list.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetList()
    {
        return _list;
    }

    public override int GetId()
    {
        return 903247;
    }
}
