/*
 * Wraps one ArenaInfo bean, written and read whole through SerializeUtils; the property exposes
 * the same instance the message serializes.
 */
using System.IO;

/// <summary>
/// The player's arena data: rank, best rank, fights left. Id 209180.
/// </summary>
public class ResPlayerArenaInfoMessage : Message
{
    private ArenaInfo _arenaInfo = new ArenaInfo();

    public ResPlayerArenaInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _arenaInfo);
    }

    public override void Deserialize(Stream stream)
    {
        // Replaces the initializer's empty bean with the one read from the stream.
        _arenaInfo = SerializeUtils.ReadBean<ArenaInfo>(stream);
    }

    public ArenaInfo ArenaInfo
    {
        get { return _arenaInfo; }
        set { _arenaInfo = value; }
    }

    public override int GetId()
    {
        return 209180;
    }
}
