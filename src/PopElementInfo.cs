using System.IO;

/// <summary>
/// One element of the crush board: its index and its kind.
/// </summary>
public class PopElementInfo : IMessageSerialize {
	private int _index;
	private int _value;

	public PopElementInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
		SerializeUtils.WriteInt(stream, _value);
	}

	public void Deserialize(Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
