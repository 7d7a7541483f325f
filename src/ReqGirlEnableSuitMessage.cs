/*
 * Writes the girl id, then the dress id, as two ints, the same layout as ReqGirlDressMessage. The
 * two messages differ only in their GetId value and in what the second int names.
 */
using System.IO;

/// <summary>
/// Unlocks the dress DressId for the girl GirlId. Id 910164.
/// </summary>
public class ReqGirlEnableSuitMessage : Message {
	private int _girlId;
	private int _dressId;

	public ReqGirlEnableSuitMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
		SerializeUtils.WriteInt(stream, _dressId);
	}

	public override void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
		_dressId = SerializeUtils.ReadInt(stream);
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}
	public int DressId {
		get { return _dressId; }
		set { _dressId = value; }
	}
	public override int GetId() {
		return 910164;
	}
}
