/*
 * Sends one int, the unlimit id, as the full body; Deserialize reads that same int back into the
 * same field, so the message body is exactly one WriteInt.
 */
using System.IO;

/// <summary>
/// Sweeps an unlimit fight at once; answered by ResFastMopUnlimitFightBattleMessage. Id 914141.
/// </summary>
public class ReqFastMopUnlimitFightBattleMessage : Message
{
    private int _unlimitId;

    public ReqFastMopUnlimitFightBattleMessage() { }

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
        return 914141;
    }
}
