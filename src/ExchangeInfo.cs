/*
 * A wire record of four counters, written and read as ints in one fixed order: gold used, gold
 * allowed, health used, health allowed.
 */
using System.IO;

/// <summary>
/// Today's gold and health exchanges: times used and times allowed for each.
/// </summary>
public class ExchangeInfo : IMessageSerialize {
	private int _goldTimes;
	private int _goldTotalTimes;
	private int _healthTimes;
	private int _healthTotalTimes;

	public ExchangeInfo() {
	}

	/// <summary>
	/// This order is the wire layout and must match Deserialize field for field.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _goldTimes);
		SerializeUtils.WriteInt(stream, _goldTotalTimes);
		SerializeUtils.WriteInt(stream, _healthTimes);
		SerializeUtils.WriteInt(stream, _healthTotalTimes);
	}

	public void Deserialize(Stream stream) {
		_goldTimes = SerializeUtils.ReadInt(stream);
		_goldTotalTimes = SerializeUtils.ReadInt(stream);
		_healthTimes = SerializeUtils.ReadInt(stream);
		_healthTotalTimes = SerializeUtils.ReadInt(stream);
	}

	public int GoldTimes {
		get { return _goldTimes; }
		set { _goldTimes = value; }
	}

	public int GoldTotalTimes {
		get { return _goldTotalTimes; }
		set { _goldTotalTimes = value; }
	}

	public int HealthTimes {
		get { return _healthTimes; }
		set { _healthTimes = value; }
	}

	public int HealthTotalTimes {
		get { return _healthTotalTimes; }
		set { _healthTotalTimes = value; }
	}
}
