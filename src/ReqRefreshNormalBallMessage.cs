/*
 * Writes the road list as a short count followed by one int per entry, and Deserialize reads that
 * layout back into a new list. For example, roads [3, 7] go out as the short 2, then the int 3,
 * then the int 7.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Asks for new balls on the Ichigo trial roads listed by index; answered by
/// ResRefreshNormalBallMessage. Id 913183.
/// </summary>
public class ReqRefreshNormalBallMessage : Message
{
    private List<int> _roadList = new List<int>();

    public ReqRefreshNormalBallMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_roadList.Count);
        for (int i = 0; i < _roadList.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _roadList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A new list is built here, so a list handed in through SetRoadList is never changed by
        // reading.
        _roadList = new List<int>();
        short roadListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < roadListCount; i++)
        {
            _roadList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    /// <summary>
    /// Keeps the caller's list itself rather than a copy, so later edits to it still go out; a null
    /// list makes Serialize throw on Count.
    /// </summary>
    public void SetRoadList(List<int> roadList)
    {
        _roadList = roadList;
    }

    public override int GetId()
    {
        return 913183;
    }
}
