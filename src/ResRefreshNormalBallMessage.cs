/*
 * Carries a list of RoadBall beans followed by two int flags and a uid string. On the wire the
 * order is the ball count, the balls, the two ints, then the string. Deserialize reads them back
 * in exactly that order, so a new field must go in the same place in both methods or every later
 * field is misread.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The new balls of the Ichigo trial roads; IsRefreshTimeBall 1 when the timed ball (uid TimeBallUid)
/// comes too, LeftOrRight 1 for its side. Id 913281.
/// </summary>
public class ResRefreshNormalBallMessage : Message
{
    private List<RoadBall> _roadBallList = new List<RoadBall>();

    private int _isRefreshTimeBall;

    private int _leftOrRight;

    /// <summary>
    /// Stays null until the setter or Deserialize assigns it, and Serialize passes whatever it
    /// holds straight to WriteString.
    /// </summary>
    private string _timeBallUid;

    public ResRefreshNormalBallMessage() { }

    public override void Serialize(Stream stream)
    {
        // The ball count is cast to short, so the list must stay within 32767 entries.
        SerializeUtils.WriteShort(stream, (short)_roadBallList.Count);
        for (int i = 0; i < _roadBallList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _roadBallList[i]);
        }
        // The flags come after the whole ball list, so the reader must consume every RoadBall
        // before it can reach them.
        SerializeUtils.WriteInt(stream, _isRefreshTimeBall);
        SerializeUtils.WriteInt(stream, _leftOrRight);
        SerializeUtils.WriteString(stream, _timeBallUid);
    }

    public override void Deserialize(Stream stream)
    {
        // A new list replaces the old one, so a list taken earlier from GetRoadBallList is not
        // updated by this read.
        _roadBallList = new List<RoadBall>();
        short roadBallListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < roadBallListCount; i++)
        {
            _roadBallList.Add(SerializeUtils.ReadBean<RoadBall>(stream));
        }
        _isRefreshTimeBall = SerializeUtils.ReadInt(stream);
        _leftOrRight = SerializeUtils.ReadInt(stream);
        _timeBallUid = SerializeUtils.ReadString(stream);
    }

    public List<RoadBall> GetRoadBallList()
    {
        return _roadBallList;
    }

    public int IsRefreshTimeBall
    {
        get { return _isRefreshTimeBall; }
        set { _isRefreshTimeBall = value; }
    }

    public int LeftOrRight
    {
        get { return _leftOrRight; }
        set { _leftOrRight = value; }
    }

    public string TimeBallUid
    {
        get { return _timeBallUid; }
        set { _timeBallUid = value; }
    }

    public override int GetId()
    {
        return 913281;
    }
}
