/*
 * Holds two integers and writes or reads them through SerializeUtils as two ints, id first then
 * level. Deserialize must read in the same order Serialize writes.
 */
using System.IO;


public class BuildInfo : IMessageSerialize {

	private int _id;
	private int _level;

	public BuildInfo(){
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _level);
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
	}

public int Id
{
	set {
		_id = value;
	}
	get {
		return _id;
	}
}
public int Level
{
	set {
		_level = value;
	}
	get {
		return _level;
	}
}

}
