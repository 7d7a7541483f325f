/*
 * Carries the outcome of a one-key training. It writes four ints (result, character, buff, final
 * buff level), then a short count and BoxInfo beans, then a short count and int positions.
 * Deserialize mirrors this order field for field into new lists. Each list has its own count, so
 * either can be empty on its own. The getters return the live lists, which callers fill before
 * Serialize.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqOneKeySpecialTrainingMessage: Result 0 is success, with the boxes opened, the bomb
/// positions opened last and the buff level reached. Id 917280.
/// </summary>
public class ResOneKeySpecialTrainingMessage : Message
{
    private int _result;

    private int _characterId;

    private int _buffId;

    /// <summary>
    /// The buff level reached when training ended; it is sent after BuffId and before both lists.
    /// </summary>
    private int _endBuffLevel;

    private List<BoxInfo> _boxInfos = new List<BoxInfo>();

    private List<int> _lastOpendPositions = new List<int>();

    public ResOneKeySpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        SerializeUtils.WriteInt(stream, _endBuffLevel);
        SerializeUtils.WriteShort(stream, (short)_boxInfos.Count);
        for (int i = 0; i < _boxInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _boxInfos[i]);
        }
        // The second list starts right after the last box. For example, two boxes and positions
        // [3, 7] go out as 2, box, box, 2, 3, 7.
        SerializeUtils.WriteShort(stream, (short)_lastOpendPositions.Count);
        for (int i = 0; i < _lastOpendPositions.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _lastOpendPositions[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        _endBuffLevel = SerializeUtils.ReadInt(stream);
        _boxInfos = new List<BoxInfo>();
        short boxInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < boxInfosCount; i++)
        {
            _boxInfos.Add(SerializeUtils.ReadBean<BoxInfo>(stream));
        }
        // Built fresh like the box list, so lists fetched before reading are left holding old
        // data.
        _lastOpendPositions = new List<int>();
        short lastOpendPositionsCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < lastOpendPositionsCount; i++)
        {
            _lastOpendPositions.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int BuffId
    {
        get { return _buffId; }
        set { _buffId = value; }
    }

    public int EndBuffLevel
    {
        get { return _endBuffLevel; }
        set { _endBuffLevel = value; }
    }

    public List<BoxInfo> GetBoxInfos()
    {
        return _boxInfos;
    }

    public List<int> GetLastOpendPositions()
    {
        return _lastOpendPositions;
    }

    public override int GetId()
    {
        return 917280;
    }
}
