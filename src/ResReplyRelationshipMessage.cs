/*
 * A message carrying a sender player id, a state and a result, laid out as one long and two ints.
 * Deserialize must read state before result, as Serialize writes them, because both are ints and a
 * swap would not be noticed at read time.
 */
using System.IO;

public class ResReplyRelationshipMessage : Message
{
private long _fromPlayerId;
private int _state;
private int _result;

	public ResReplyRelationshipMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _fromPlayerId);
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(Stream stream)
	{
		_fromPlayerId = SerializeUtils.ReadLong(stream);
		_state = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadInt(stream);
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

public int Result
{
	set
	{
		_result = value;
	}
	get
	{
		return _result;
	}
}

	public override int GetId() {
		return 223105;
	}
}
