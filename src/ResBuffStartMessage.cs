/*
 * Wraps a single BuffInfo bean as the whole body. The field starts as a new object, so Serialize
 * has a bean to write before Info is set.
 */
using System.IO;

/// <summary>
/// One global buff that started. Id 911241.
/// </summary>
public class ResBuffStartMessage : Message
{
    private BuffInfo _info = new BuffInfo();

    public ResBuffStartMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _info);
    }

    public override void Deserialize(Stream stream)
    {
        _info = SerializeUtils.ReadBean<BuffInfo>(stream);
    }

    public BuffInfo Info
    {
        get { return _info; }
        set { _info = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever Info holds.
        return 911241;
    }
}
