/*
 * A message carrying a player id and a state, written as a long then an int and read back in that
 * same order. GetId returns its fixed message id, distinct from the other messages here.
 */
using System.IO;

public class ResApplyAddRelationshipPlayerResultMessage : Message
{
private long _playerId;
private int _state;

	public ResApplyAddRelationshipPlayerResultMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _state);
	}

	public override void Deserialize(Stream stream)
	{
		_playerId = SerializeUtils.ReadLong(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

public long PlayerId
{
	set
	{
		_playerId = value;
	}
	get
	{
		return _playerId;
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
		return 223103;
	}
}
