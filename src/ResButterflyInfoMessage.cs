/*
 * Wraps one ButterflyInfo bean as the whole body. The field starts as a new object and is
 * replaced, not filled, when Deserialize reads a bean.
 */
using System.IO;

/// <summary>
/// The player's butterfly state. Id 902243.
/// </summary>
public class ResButterflyInfoMessage : Message
{
    private ButterflyInfo _butterflyInfo = new ButterflyInfo();

    public ResButterflyInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _butterflyInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _butterflyInfo = SerializeUtils.ReadBean<ButterflyInfo>(stream);
    }

    public ButterflyInfo ButterflyInfo
    {
        get { return _butterflyInfo; }
        set { _butterflyInfo = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever the butterfly state holds.
        return 902243;
    }
}
