/*
 * A message holding a list of relationship players, encoded as a short count followed by that many
 * beans. Deserialize starts from a fresh list, so reading a message replaces any entries held
 * before.
 */
using System.Collections.Generic;
using System.IO;

public class ResNewFriendsMessage : Message
{
private List<RelationshipPlayer> _newFriendList= new List<RelationshipPlayer>();

	public ResNewFriendsMessage() {
	}

	public override void Serialize(Stream stream)
	{
		// The count is cast to short, so only counts up to 32767 are written as-is; an empty list
		// writes just the count 0.
		SerializeUtils.WriteShort(stream, (short)_newFriendList.Count);
		for (int i = 0; i < _newFriendList.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _newFriendList[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_newFriendList = new List<RelationshipPlayer>();
		int _newFriendListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _newFriendListLength; i++)
		{
			_newFriendList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
	}

public List<RelationshipPlayer> GetNewFriendList()
{
	return _newFriendList;
}

public void SetNewFriendList(List<RelationshipPlayer> newFriendList)
{
	_newFriendList = newFriendList;
}

	public override int GetId() {
		return 223102;
	}
}
