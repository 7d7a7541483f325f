/*
 * Writes three ints (step count, score and step price ratio), then a short count and that many int
 * map cells, and Deserialize reads the same sequence. The cells are plain ints rather than beans,
 * and the list carries only its length, with no width or height.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The crush (pop) board: steps left, score, the step price ratio and the map cells. Id 941282.
/// </summary>
public class ResPopInfoMessage : Message
{
    private int _stepNum;

    private int _score;

    private int _payStepRatio;

    private List<int> _mapInfo = new List<int>();

    public ResPopInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _stepNum);
        SerializeUtils.WriteInt(stream, _score);
        SerializeUtils.WriteInt(stream, _payStepRatio);
        SerializeUtils.WriteShort(stream, (short)_mapInfo.Count);
        for (int i = 0; i < _mapInfo.Count; i++)
        {
            // For example, a map [4, 0, 7] is written as the count 3 followed by the ints 4, 0 and
            // 7.
            SerializeUtils.WriteInt(stream, _mapInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _stepNum = SerializeUtils.ReadInt(stream);
        _score = SerializeUtils.ReadInt(stream);
        _payStepRatio = SerializeUtils.ReadInt(stream);
        // The list is rebuilt before the count is read, so cells from an earlier read never
        // remain.
        _mapInfo = new List<int>();
        short mapInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < mapInfoCount; i++)
        {
            _mapInfo.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int StepNum
    {
        get { return _stepNum; }
        set { _stepNum = value; }
    }

    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    public int PayStepRatio
    {
        get { return _payStepRatio; }
        set { _payStepRatio = value; }
    }

    public List<int> GetMapInfo()
    {
        return _mapInfo;
    }

    public override int GetId()
    {
        return 941282;
    }
}
