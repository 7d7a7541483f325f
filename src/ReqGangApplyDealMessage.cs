/*
 * Writes the applicant's player id as a long followed by the decision as a single byte, and reads
 * them back in the same order. Type is a byte, so only 0 to 255 fit, and any value in that range
 * serializes unchanged.
 */
using System.IO;

/// <summary>
/// The captain's answer to one applicant: Type 1 approves, 2 rejects. Id 909160.
/// </summary>
public class ReqGangApplyDealMessage : Message {
	private long _playerId;
	private byte _type;

	public ReqGangApplyDealMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteByte(stream, _type);
	}

	public override void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadByte(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public byte Type {
		get { return _type; }
		set { _type = value; }
	}
	public override int GetId() {
		return 909160;
	}
}
