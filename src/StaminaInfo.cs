/*
 * Carries the gift's Sid and its state as two ints, written and read in that order.
 */
using System.IO;

/// <summary>
/// One stamina gift: State is a StaminaState value.
/// </summary>
public class StaminaInfo : IMessageSerialize {
	private int _sid;
	private int _state;

	public StaminaInfo() {
	}

	public void Serialize(Stream stream) {
		// Sid goes first, and Deserialize reads in the same order.
		SerializeUtils.WriteInt(stream, _sid);
		SerializeUtils.WriteInt(stream, _state);
	}

	public void Deserialize(Stream stream) {
		_sid = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

	public int Sid {
		get { return _sid; }
		set { _sid = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}
}
