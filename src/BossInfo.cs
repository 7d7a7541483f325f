/*
 * Holds a world boss's id, name, HP and level and copies them to or from a stream as int, string,
 * int, int.
 */
using System.IO;

/// <summary>
/// The world boss of ResWorldBossInfoMessage: its id, name, HP and level.
/// </summary>
public class BossInfo : IMessageSerialize {

    private int _iD;
    private string _name;
    private int _hp;
    private int _level;

    public BossInfo()
    {
    }

    /// <summary>
    /// The name string sits between two ints, so the reader must take the string at the same point,
    /// or the HP and level reads land on the wrong bytes.
    /// </summary>
    public void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _iD);
        SerializeUtils.WriteString(stream, _name);
        SerializeUtils.WriteInt(stream, _hp);
        SerializeUtils.WriteInt(stream, _level);
    }

    /// <summary>
    /// Overwrites every field; nothing is kept from before the read.
    /// </summary>
    public void Deserialize(Stream stream) {
        _iD = SerializeUtils.ReadInt(stream);
        _name = SerializeUtils.ReadString(stream);
        _hp = SerializeUtils.ReadInt(stream);
        _level = SerializeUtils.ReadInt(stream);
    }

    public int ID {
        get {
            return this._iD;
        }
        set {
            this._iD = value;
        }
    }

    public string Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }

    public int Hp {
        get {
            return this._hp;
        }
        set {
            this._hp = value;
        }
    }

    public int Level {
        get {
            return this._level;
        }
        set {
            this._level = value;
        }
    }
}
