/*
 * Sends seven ints in a fixed order: character id, boss damage and remaining hp, then attack,
 * defense, Sta and crit. Deserialize reads them in exactly that order. The fields carry no tags,
 * so inserting or moving one shifts every later value on the receiving side.
 */
using System.IO;

/// <summary>
/// Reports a character's damage to the world boss and its stats. Id 915140.
/// </summary>
public class ReqCharatorDamageMessage : Message
{
    private int _charatorId;

    /// <summary>
    /// BossHurt and HpLeft are plain ints set by the caller. This class neither totals nor clamps
    /// them, so a negative or zero value is sent as it is.
    /// </summary>
    private int _bossHurt;

    private int _hpLeft;

    private int _atk;

    private int _def;

    private int _sta;

    private int _crit;

    public ReqCharatorDamageMessage() { }

    /// <summary>
    /// The write order here and the read order in Deserialize must stay identical field for field.
    /// </summary>
    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _charatorId);
        SerializeUtils.WriteInt(stream, _bossHurt);
        SerializeUtils.WriteInt(stream, _hpLeft);
        SerializeUtils.WriteInt(stream, _atk);
        SerializeUtils.WriteInt(stream, _def);
        SerializeUtils.WriteInt(stream, _sta);
        SerializeUtils.WriteInt(stream, _crit);
    }

    public override void Deserialize(Stream stream)
    {
        _charatorId = SerializeUtils.ReadInt(stream);
        _bossHurt = SerializeUtils.ReadInt(stream);
        _hpLeft = SerializeUtils.ReadInt(stream);
        _atk = SerializeUtils.ReadInt(stream);
        _def = SerializeUtils.ReadInt(stream);
        _sta = SerializeUtils.ReadInt(stream);
        _crit = SerializeUtils.ReadInt(stream);
    }

    public int CharatorId
    {
        get { return _charatorId; }
        set { _charatorId = value; }
    }

    public int BossHurt
    {
        get { return _bossHurt; }
        set { _bossHurt = value; }
    }

    public int HpLeft
    {
        get { return _hpLeft; }
        set { _hpLeft = value; }
    }

    public int Atk
    {
        get { return _atk; }
        set { _atk = value; }
    }

    public int Def
    {
        get { return _def; }
        set { _def = value; }
    }

    public int Sta
    {
        get { return _sta; }
        set { _sta = value; }
    }

    public int Crit
    {
        get { return _crit; }
        set { _crit = value; }
    }

    /// <summary>
    /// Returns a constant id, the same for every instance.
    /// </summary>
    public override int GetId()
    {
        return 915140;
    }
}
