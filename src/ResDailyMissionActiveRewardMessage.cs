/*
 * Writes two ints, state then active id, and reads them in that order, so the box id comes back
 * with every state.
 */
using System.IO;

/// <summary>
/// Reply to ReqDailyMissionActiveRewardMessage: State is an ErrorCode, then the box id. Id 904241.
/// </summary>
public class ResDailyMissionActiveRewardMessage : Message
{
    private int _state;

    private int _activeId;

    public ResDailyMissionActiveRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _state);
        SerializeUtils.WriteInt(stream, _activeId);
    }

    public override void Deserialize(Stream stream)
    {
        // State is read first because Serialize wrote it first. A mismatch in order would report
        // the box id as the error code.
        _state = SerializeUtils.ReadInt(stream);
        _activeId = SerializeUtils.ReadInt(stream);
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public int ActiveId
    {
        get { return _activeId; }
        set { _activeId = value; }
    }

    public override int GetId()
    {
        return 904241;
    }
}
