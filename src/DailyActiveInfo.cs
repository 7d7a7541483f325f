/*
 * Round-trips an active reward id and its state as two ints, in that order. State is a raw int, so
 * any value passes through unchecked, even one with no ActiveState name.
 */
using System.IO;

/// <summary>
/// State (an ActiveState value) of one daily active reward.
/// </summary>
public class DailyActiveInfo : IMessageSerialize {
	private int _activeId;
	private int _state;

	public DailyActiveInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _activeId);
		SerializeUtils.WriteInt(stream, _state);
	}

	public void Deserialize(Stream stream) {
		_activeId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

	public int ActiveId {
		get { return _activeId; }
		set { _activeId = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}
}
