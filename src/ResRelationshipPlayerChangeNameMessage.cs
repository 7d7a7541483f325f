/*
 * A message that carries a player id and a player name, written as a long then a string.
 * Deserialize reads them back in the same order, so the two methods must change together.
 */
using System.IO;

public class ResRelationshipPlayerChangeNameMessage : Message
{
private long _playerId;
private string _playerName;

	public ResRelationshipPlayerChangeNameMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
	}

	public override void Deserialize(Stream stream)
	{
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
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

public string PlayerName
{
	set
	{
		_playerName = value;
	}
	get
	{
		return _playerName;
	}
}

	public override int GetId() {
		return 223116;
	}
}
