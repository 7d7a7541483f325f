using System.IO;

/// <summary>
/// One opened box of a special training: Type is a TrainingBoxType, Val the value of a Level box.
/// </summary>
public class BoxInfo : IMessageSerialize {
	private int _index;
	private int _type;
	private int _val;

	public BoxInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _val);
	}

	public void Deserialize(Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
		_val = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int Val {
		get { return _val; }
		set { _val = value; }
	}
}
