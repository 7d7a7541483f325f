/*
 * A message with one field, the sender's player id, written and read as a single long. GetId
 * returns its fixed message id.
 */
using System.IO;

public class ResNewGiftNoticeMessage : Message
{
private long _fromPlayerId;

	public ResNewGiftNoticeMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _fromPlayerId);
	}

	public override void Deserialize(Stream stream)
	{
		_fromPlayerId = SerializeUtils.ReadLong(stream);
	}

public long FromPlayerId
{
	set
	{
		_fromPlayerId = value;
	}
	get
	{
		return _fromPlayerId;
	}
}

	public override int GetId() {
		return 223111;
	}
}
