/*
 * Carries one changed value of a member: the 64-bit player id, then a type int naming which value
 * changed, then the new value. Type is kept as a raw int to be read as a
 * GangMemberBaseInfoChangeType, and Value means whatever that type says.
 */
using System.IO;

/// <summary>
/// One changed value of a member (Type is a GangMemberBaseInfoChangeType). Id 909268.
/// </summary>
public class ResGangMemberBaseInfoUpdateMessage : Message {
	private long _playerId;
	private int _type;
	private int _value;

	public ResGangMemberBaseInfoUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _value);
	}

	public override void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
	public override int GetId() {
		return 909268;
	}
}
