/*
 * Wraps a single TopArenaFightersInfo bean; writing and reading both hand the entire body to
 * SerializeUtils, and the message has no other field.
 */
using System.IO;

/// <summary>
/// Reply to ReqPeerlessOpponentMessage: the opponent and his teams. Id 916285.
/// </summary>
public class ResPeerlessOpponentMessage : Message
{
    private TopArenaFightersInfo _opponent = new TopArenaFightersInfo();

    public ResPeerlessOpponentMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _opponent);
    }

    public override void Deserialize(Stream stream)
    {
        _opponent = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
    }

    /// <summary>
    /// The setter stores the given reference, so Serialize later writes whatever that bean holds at
    /// that time.
    /// </summary>
    public TopArenaFightersInfo Opponent
    {
        get { return _opponent; }
        set { _opponent = value; }
    }

    public override int GetId()
    {
        return 916285;
    }
}
