/*
 * Wraps one PlayerBaseInfo bean, written and read as a whole through SerializeUtils with no other
 * fields.
 */
using System.IO;

/// <summary>
/// The player's base data, pushed at login. Id 917284.
/// </summary>
public class ResPlayerBaseInfoMessage : Message
{
    private PlayerBaseInfo _baseInfo = new PlayerBaseInfo();

    public ResPlayerBaseInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _baseInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _baseInfo = SerializeUtils.ReadBean<PlayerBaseInfo>(stream);
    }

    /// <summary>
    /// Get and set expose the live bean, so changes made through it show up in the next Serialize.
    /// </summary>
    public PlayerBaseInfo BaseInfo
    {
        get { return _baseInfo; }
        set { _baseInfo = value; }
    }

    public override int GetId()
    {
        return 917284;
    }
}
