/*
 * A message reporting a result code, a relationship type and a list of player ids. The layout is
 * int, int, short count, then one long per id. Deserialize reads in that order and rebuilds the
 * list from scratch.
 */
using System.Collections.Generic;
using System.IO;

public class ResRemoveRelationshipPlayerMessage : Message
{
private int _result;
private int _relationshipType;
private List<long> _playerId= new List<long>();

	public ResRemoveRelationshipPlayerMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _relationshipType);
		// For example, ids 7 and 8 write count 2 then two longs; an empty list writes just 0.
		SerializeUtils.WriteShort(stream, (short)_playerId.Count);
		for (int i = 0; i < _playerId.Count; i++)
		{
			SerializeUtils.WriteLong(stream, _playerId[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_result = SerializeUtils.ReadInt(stream);
		_relationshipType = SerializeUtils.ReadInt(stream);
		_playerId = new List<long>();
		int _playerIdLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerIdLength; i++)
		{
			_playerId.Add(SerializeUtils.ReadLong(stream));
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

public int RelationshipType
{
	set
	{
		_relationshipType = value;
	}
	get
	{
		return _relationshipType;
	}
}

/// <summary>
/// Returns the list itself, not a copy.
/// </summary>
public List<long> GetPlayerId()
{
	return _playerId;
}

public void SetPlayerId(List<long> playerId)
{
	_playerId = playerId;
}

	public override int GetId() {
		return 223109;
	}
}
