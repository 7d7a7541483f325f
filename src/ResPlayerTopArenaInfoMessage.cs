/*
 * Wraps one TopArenaInfo bean, the same bean type ResPlayerPeerlessInfoMessage sends, here with no
 * count beside it.
 */
using System.IO;

/// <summary>
/// The player's top arena data. Id 916292.
/// </summary>
public class ResPlayerTopArenaInfoMessage : Message
{
    private TopArenaInfo _topArenaInfo = new TopArenaInfo();

    public ResPlayerTopArenaInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _topArenaInfo);
    }

    public override void Deserialize(Stream stream)
    {
        // The read bean replaces the empty one from the field initializer.
        _topArenaInfo = SerializeUtils.ReadBean<TopArenaInfo>(stream);
    }

    public TopArenaInfo TopArenaInfo
    {
        get { return _topArenaInfo; }
        set { _topArenaInfo = value; }
    }

    public override int GetId()
    {
        return 916292;
    }
}
