/*
 * A message pairing a sender player id with a state, written as a long then an int. Deserialize
 * reads them in that order, and GetId returns its fixed message id.
 */
using System.IO;

public class ResReceiveGiftMessage : Message
{
private long _fromPlayerId;
private int _state;

	public ResReceiveGiftMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _fromPlayerId);
		SerializeUtils.WriteInt(stream, _state);
	}

	public override void Deserialize(Stream stream)
	{
		_fromPlayerId = SerializeUtils.ReadLong(stream);
		_state = SerializeUtils.ReadInt(stream);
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
		return 223113;
	}
}
