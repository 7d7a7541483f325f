/*
 * Carries the guild battle period as an int followed by the remaining time as a long, in that
 * order on the wire.
 */
using System.IO;

/// <summary>
/// The battle period and the time it has left, in milliseconds. Id 920270.
/// </summary>
public class ResGangBattlePeriodInfoMessage : Message {
	private int _period;
	/// <summary>
	/// A long, since millisecond counts can outgrow an int; both methods use the long helpers.
	/// </summary>
	private long _lastTime;

	public ResGangBattlePeriodInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _period);
		SerializeUtils.WriteLong(stream, _lastTime);
	}

	public override void Deserialize(Stream stream) {
		_period = SerializeUtils.ReadInt(stream);
		_lastTime = SerializeUtils.ReadLong(stream);
	}

	public int Period {
		get { return _period; }
		set { _period = value; }
	}
	public long LastTime {
		get { return _lastTime; }
		set { _lastTime = value; }
	}
	public override int GetId() {
		return 920270;
	}
}
