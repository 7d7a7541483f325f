/*
 * Holds six int attributes and writes them to a stream in declaration order; Deserialize reads
 * them back in that same order.
 */
using System.IO;

/// <summary>
/// Attributes of an assist character; Crit is in ten-thousandths.
/// </summary>
public class AttributeInfo : IMessageSerialize {
	private int _hp;
	private int _mp;
	private int _atk;
	private int _def;
	private int _sta;
	/// <summary>
	/// Example: a stored 1500 means 1500 / 10000 = 15% crit.
	/// </summary>
	private int _crit;

	public AttributeInfo() {
	}

	/// <summary>
	/// The write order Hp, Mp, Atk, Def, Sta, Crit is the wire layout; all are ints, so a swapped
	/// pair reads back without error but with the values exchanged.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _mp);
		SerializeUtils.WriteInt(stream, _atk);
		SerializeUtils.WriteInt(stream, _def);
		SerializeUtils.WriteInt(stream, _sta);
		SerializeUtils.WriteInt(stream, _crit);
	}

	public void Deserialize(Stream stream) {
		_hp = SerializeUtils.ReadInt(stream);
		_mp = SerializeUtils.ReadInt(stream);
		_atk = SerializeUtils.ReadInt(stream);
		_def = SerializeUtils.ReadInt(stream);
		_sta = SerializeUtils.ReadInt(stream);
		_crit = SerializeUtils.ReadInt(stream);
	}

	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}

	public int Mp {
		get { return _mp; }
		set { _mp = value; }
	}

	public int Atk {
		get { return _atk; }
		set { _atk = value; }
	}

	public int Def {
		get { return _def; }
		set { _def = value; }
	}

	public int Sta {
		get { return _sta; }
		set { _sta = value; }
	}

	public int Crit {
		get { return _crit; }
		set { _crit = value; }
	}
}
