/*
 * Wraps one DiscoveryInfo bean and leaves its layout on the wire to the bean helpers.
 */
using System.IO;

/// <summary>
/// The player's discovery state. Id 907242.
/// </summary>
public class ResDiscoveryInfoMessage : Message
{
    private DiscoveryInfo _discoveryInfo = new DiscoveryInfo();

    public ResDiscoveryInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _discoveryInfo);
    }

    public override void Deserialize(Stream stream)
    {
        // Replaces the field with the bean read from the stream instead of filling the instance
        // created at construction.
        _discoveryInfo = SerializeUtils.ReadBean<DiscoveryInfo>(stream);
    }

    public DiscoveryInfo DiscoveryInfo
    {
        get { return _discoveryInfo; }
        set { _discoveryInfo = value; }
    }

    public override int GetId()
    {
        return 907242;
    }
}
