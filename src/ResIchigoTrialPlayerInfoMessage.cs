/*
 * Carries three int counters in a fixed order: runs bought, exchanges left, runs left. Deserialize
 * reads them in that order, so swapping two writes would silently swap the values the other side
 * sees.
 */
using System.IO;

/// <summary>
/// The player's Ichigo trial counts: runs bought, exchanges left and runs left. Id 913263.
/// </summary>
public class ResIchigoTrialPlayerInfoMessage : Message {
	/// <summary>
	/// Each counter is a plain int with no range check here, and values are kept exactly as
	/// received.
	/// </summary>
	private int _buyTimes;
	private int _leftExchangeTimes;
	private int _leftTimes;

	public ResIchigoTrialPlayerInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _buyTimes);
		SerializeUtils.WriteInt(stream, _leftExchangeTimes);
		SerializeUtils.WriteInt(stream, _leftTimes);
	}

	public override void Deserialize(Stream stream) {
		_buyTimes = SerializeUtils.ReadInt(stream);
		_leftExchangeTimes = SerializeUtils.ReadInt(stream);
		_leftTimes = SerializeUtils.ReadInt(stream);
	}

	public int BuyTimes {
		get { return _buyTimes; }
		set { _buyTimes = value; }
	}
	public int LeftExchangeTimes {
		get { return _leftExchangeTimes; }
		set { _leftExchangeTimes = value; }
	}
	public int LeftTimes {
		get { return _leftTimes; }
		set { _leftTimes = value; }
	}
	public override int GetId() {
		return 913263;
	}
}
