/*
 * Carries a single girl id as an int; Serialize writes it and Deserialize reads it back into the
 * same field.
 */
using System.IO;

/// <summary>
/// Meets the girl GirlId. Id 910165.
/// </summary>
public class ReqGirlGetGirlMessage : Message {
	private int _girlId;

	public ReqGirlGetGirlMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
	}

	public override void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}
	public override int GetId() {
		return 910165;
	}
}
