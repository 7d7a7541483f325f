/*
 * Writes the flag as an int and then the name as a string, and reads them back in that order. The
 * name has no initializer, so it starts null until Name is set.
 */
using System.IO;

/// <summary>
/// Creates a guild with the flag and name chosen. Id 909163.
/// </summary>
public class ReqGangCreateMessage : Message {
	private int _flag;
	private string _name;

	public ReqGangCreateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _flag);
		SerializeUtils.WriteString(stream, _name);
	}

	public override void Deserialize(Stream stream) {
		_flag = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
	}

	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public override int GetId() {
		return 909163;
	}
}
