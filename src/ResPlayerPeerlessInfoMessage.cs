/*
 * Writes a TopArenaInfo bean followed by an int daily count, and reads them back in that order.
 */
using System.IO;

/// <summary>
/// The player's peerless data and the count of fights he had today. Id 916288.
/// </summary>
public class ResPlayerPeerlessInfoMessage : Message
{
    private TopArenaInfo _peerlessInfo = new TopArenaInfo();

    /// <summary>
    /// A plain int with no bounds check; any value read from the stream is kept.
    /// </summary>
    private int _dailyCount;

    public ResPlayerPeerlessInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _peerlessInfo);
        // The int comes after the bean, so the reader reaches it only once ReadBean has consumed
        // the bean's full length.
        SerializeUtils.WriteInt(stream, _dailyCount);
    }

    public override void Deserialize(Stream stream)
    {
        _peerlessInfo = SerializeUtils.ReadBean<TopArenaInfo>(stream);
        _dailyCount = SerializeUtils.ReadInt(stream);
    }

    public TopArenaInfo PeerlessInfo
    {
        get { return _peerlessInfo; }
        set { _peerlessInfo = value; }
    }

    public int DailyCount
    {
        get { return _dailyCount; }
        set { _dailyCount = value; }
    }

    public override int GetId()
    {
        return 916288;
    }
}
