/*
 * A message carrying a list of relationship players as a short count followed by each bean in list
 * order. Deserialize builds a new list before reading, so old contents are dropped.
 */
using System.Collections.Generic;
using System.IO;

public class ResPlayerSimpleInfoMessage : Message
{
private List<RelationshipPlayer> _playerInfos= new List<RelationshipPlayer>();

	public ResPlayerSimpleInfoMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteShort(stream, (short)_playerInfos.Count);
		for (int i = 0; i < _playerInfos.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _playerInfos[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_playerInfos = new List<RelationshipPlayer>();
		int _playerInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerInfosLength; i++)
		{
			_playerInfos.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
	}

public List<RelationshipPlayer> GetPlayerInfos()
{
	return _playerInfos;
}

/// <summary>
/// Stores the given list reference itself; later edits by the caller show up in the next Serialize.
/// </summary>
public void SetPlayerInfos(List<RelationshipPlayer> playerInfos)
{
	_playerInfos = playerInfos;
}

	public override int GetId() {
		return 223119;
	}
}
