using System.IO;

/// <summary>
/// Asks to sweep one unlimit fight stage once; answered by ResMopUnlimitFightBattleMessage. Id 914180.
/// </summary>
public class ReqMopUnlimitFightBattleMessage : Message
{
    private int _unlimitId;

    public ReqMopUnlimitFightBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _unlimitId);
    }

    public override void Deserialize(Stream stream)
    {
        _unlimitId = SerializeUtils.ReadInt(stream);
    }

    public int UnlimitId
    {
        get { return _unlimitId; }
        set { _unlimitId = value; }
    }

    public override int GetId()
    {
        return 914180;
    }
}
