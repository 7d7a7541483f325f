/*
 * A message pairing a receiver player id with a state, written as a long followed by an int and
 * read back in that order. GetId returns its fixed id.
 */
using System.IO;

public class ResSendGiftResultMessage : Message
{
private long _toPlayerId;
private int _state;

	public ResSendGiftResultMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _toPlayerId);
		SerializeUtils.WriteInt(stream, _state);
	}

	public override void Deserialize(Stream stream)
	{
		_toPlayerId = SerializeUtils.ReadLong(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

public long ToPlayerId
{
	set
	{
		_toPlayerId = value;
	}
	get
	{
		return _toPlayerId;
	}
}

public int State
{
	set
	{
		_state = value;
	}
	get
	{
		return _state;
	}
}

	public override int GetId() {
		return 223110;
	}
}
