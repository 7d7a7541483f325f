using System.IO;

/// <summary>
/// A player who took part of a red packet: id, name, amount and whether it was the best take (1).
/// </summary>
public class CollectorInfo : IMessageSerialize {
	private long _id;
	private string _name;
	private int _gold;
	private int _isBest;

	public CollectorInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _id);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _gold);
		SerializeUtils.WriteInt(stream, _isBest);
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_gold = SerializeUtils.ReadInt(stream);
		_isBest = SerializeUtils.ReadInt(stream);
	}

	public long Id {
		get { return _id; }
		set { _id = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public int Gold {
		get { return _gold; }
		set { _gold = value; }
	}
	public int IsBest {
		get { return _isBest; }
		set { _isBest = value; }
	}
}
