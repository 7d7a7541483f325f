/*
 * Sends a list of camp ids as a short count followed by one int per id; Deserialize builds a new
 * list of that many ints. SetCampIdList keeps the caller's list itself, so later edits to it are
 * what Serialize sends.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Asks for the rewards of several special camp activities at once, by camp id. Id 903180.
/// </summary>
public class ReqMultiCampRewardExtendMessage : Message
{
    private List<int> _campIdList = new List<int>();

    public ReqMultiCampRewardExtendMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is cast to short, so more than 32767 ids would wrap to a negative count and
        // read back as an empty list; an empty list is sent as just a zero count.
        SerializeUtils.WriteShort(stream, (short)_campIdList.Count);
        for (int i = 0; i < _campIdList.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _campIdList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _campIdList = new List<int>();
        short campIdListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < campIdListCount; i++)
        {
            _campIdList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public void SetCampIdList(List<int> campIdList)
    {
        _campIdList = campIdList;
    }

    public override int GetId()
    {
        return 903180;
    }
}
