/*
 * A two-int wire record: experience is written and read first, then money, and both methods must
 * keep that order.
 */
using System.IO;

/// <summary>
/// The fixed reward of a level: experience and money.
/// </summary>
public class FixedRewardInfo : IMessageSerialize {
	private int _exp;
	private int _money;

	public FixedRewardInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _exp);
		SerializeUtils.WriteInt(stream, _money);
	}

	public void Deserialize(Stream stream) {
		_exp = SerializeUtils.ReadInt(stream);
		_money = SerializeUtils.ReadInt(stream);
	}

	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}

	public int Money {
		get { return _money; }
		set { _money = value; }
	}
}
