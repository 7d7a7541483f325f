using System.IO;

/// <summary>
/// Whether the butterfly event is open (1), the seconds until it opens and the seconds it stays open.
/// Id 902260.
/// </summary>
public class ResIsButterflyOpenMessage : Message {
	private int _isOpen;
	private int _waitSeconds;
	private int _lastSeconds;

	public ResIsButterflyOpenMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _isOpen);
		SerializeUtils.WriteInt(stream, _waitSeconds);
		SerializeUtils.WriteInt(stream, _lastSeconds);
	}

	public override void Deserialize(Stream stream) {
		_isOpen = SerializeUtils.ReadInt(stream);
		_waitSeconds = SerializeUtils.ReadInt(stream);
		_lastSeconds = SerializeUtils.ReadInt(stream);
	}

	public int IsOpen {
		get { return _isOpen; }
		set { _isOpen = value; }
	}
	public int WaitSeconds {
		get { return _waitSeconds; }
		set { _waitSeconds = value; }
	}
	public int LastSeconds {
		get { return _lastSeconds; }
		set { _lastSeconds = value; }
	}
	public override int GetId() {
		return 902260;
	}
}
