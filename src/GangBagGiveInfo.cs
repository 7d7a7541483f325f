/*
 * Carries a type and a last number as two ints. Serialize writes type then lastNum and Deserialize
 * reads them back in that same order, so reordering either side breaks the other.
 */
using System.IO;


public class GangBagGiveInfo : IMessageSerialize {

	private int _type;
	private int _lastNum;

	public GangBagGiveInfo(){
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _lastNum);
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_lastNum = SerializeUtils.ReadInt(stream);
	}

public int Type
{
	set {
		_type = value;
	}
	get {
		return _type;
	}
}
public int LastNum
{
	set {
		_lastNum = value;
	}
	get {
		return _lastNum;
	}
}

}
