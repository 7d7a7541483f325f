/*
 * Three ints travel in a fixed order, result, time and level id, and Deserialize reads them back
 * the same way.
 */
using System.IO;

/// <summary>
/// Reply to ReqEnterIchigoTrialMapMessage: Result 0 is success, then the seconds the trial stays
/// open and the level id. Id 913241.
/// </summary>
public class ResEnterIchigoTrialMapMessage : Message
{
    private int _result;

    /// <summary>
    /// This is written even when Result is not 0. The code keeps no link between the two, so a
    /// failing reply still carries whatever value was set.
    /// </summary>
    private int _time;

    private int _levelId;

    public ResEnterIchigoTrialMapMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _time);
        SerializeUtils.WriteInt(stream, _levelId);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _time = SerializeUtils.ReadInt(stream);
        _levelId = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int Time
    {
        get { return _time; }
        set { _time = value; }
    }

    public int LevelId
    {
        get { return _levelId; }
        set { _levelId = value; }
    }

    public override int GetId()
    {
        return 913241;
    }
}
