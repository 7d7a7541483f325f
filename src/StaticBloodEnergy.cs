using System.IO;

/// <summary>
/// One step of a static blood energy table: from Key (a count reached) on, Value energy.
/// </summary>
public class StaticBloodEnergy : IMessageSerialize {
	private int _key;
	private int _value;

	public StaticBloodEnergy() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _key);
		SerializeUtils.WriteInt(stream, _value);
	}

	public void Deserialize(Stream stream) {
		_key = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int Key {
		get { return _key; }
		set { _key = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
