/*
 * Writes the girl id and then the dress id as two ints and reads them back in that order; swapping
 * the two writes would make the receiver read the dress id as the girl id.
 */
using System.IO;

/// <summary>
/// Dresses the girl GirlId in NowDress. Id 910162.
/// </summary>
public class ReqGirlDressMessage : Message {
	private int _girlId;
	private int _nowDress;

	public ReqGirlDressMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
		SerializeUtils.WriteInt(stream, _nowDress);
	}

	public override void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
		_nowDress = SerializeUtils.ReadInt(stream);
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}
	public int NowDress {
		get { return _nowDress; }
		set { _nowDress = value; }
	}
	public override int GetId() {
		return 910162;
	}
}
