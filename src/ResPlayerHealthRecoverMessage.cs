using System.IO;

/// <summary>
/// The player's health and the seconds until it recovers again (0 or less: no countdown). Id 917282.
/// </summary>
public class ResPlayerHealthRecoverMessage : Message
{
    private int _cdTime;

    private int _health;

    public ResPlayerHealthRecoverMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _cdTime);
        SerializeUtils.WriteInt(stream, _health);
    }

    public override void Deserialize(Stream stream)
    {
        _cdTime = SerializeUtils.ReadInt(stream);
        _health = SerializeUtils.ReadInt(stream);
    }

    public int CdTime
    {
        get { return _cdTime; }
        set { _cdTime = value; }
    }

    public int Health
    {
        get { return _health; }
        set { _health = value; }
    }

    public override int GetId()
    {
        return 917282;
    }
}
