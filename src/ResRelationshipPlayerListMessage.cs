/*
 * A message carrying a daily received count and four lists of relationship players: friends,
 * blacklisted players, applications and new friends. Serialize writes the int first, then each
 * list as a short count followed by its beans, in that fixed order. Deserialize reads the same
 * sequence and builds four new lists. Adding or moving a list means editing both methods at the
 * same place in the order.
 */
using System.Collections.Generic;
using System.IO;

public class ResRelationshipPlayerListMessage : Message
{
private int _dailyReceivedCount;
private List<RelationshipPlayer> _friendList= new List<RelationshipPlayer>();
private List<RelationshipPlayer> _blackPlayerList= new List<RelationshipPlayer>();
private List<RelationshipPlayer> _applyList= new List<RelationshipPlayer>();
private List<RelationshipPlayer> _newFriendList= new List<RelationshipPlayer>();

	public ResRelationshipPlayerListMessage() {
	}

	public override void Serialize(Stream stream)
	{
		// The int comes first; a reader that skipped it would take its bytes as the first list
		// count and misread every list after it.
		SerializeUtils.WriteInt(stream, _dailyReceivedCount);
		// Each list writes its own count right before its beans. For example, 2 friends and 0
		// blacklisted players give count 2, two beans, then count 0 with no beans.
		SerializeUtils.WriteShort(stream, (short)_friendList.Count);
		for (int i = 0; i < _friendList.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _friendList[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_blackPlayerList.Count);
		for (int i = 0; i < _blackPlayerList.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _blackPlayerList[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_applyList.Count);
		for (int i = 0; i < _applyList.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _applyList[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_newFriendList.Count);
		for (int i = 0; i < _newFriendList.Count; i++)
		{
			SerializeUtils.WriteBean(stream, _newFriendList[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_dailyReceivedCount = SerializeUtils.ReadInt(stream);
		// Fresh lists are made before each read, so a reused message keeps none of its prior
		// entries.
		_friendList = new List<RelationshipPlayer>();
		int _friendListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _friendListLength; i++)
		{
			_friendList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
		_blackPlayerList = new List<RelationshipPlayer>();
		int _blackPlayerListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _blackPlayerListLength; i++)
		{
			_blackPlayerList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
		_applyList = new List<RelationshipPlayer>();
		int _applyListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _applyListLength; i++)
		{
			_applyList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
		_newFriendList = new List<RelationshipPlayer>();
		int _newFriendListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _newFriendListLength; i++)
		{
			_newFriendList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
	}

public int DailyReceivedCount
{
	set
	{
		_dailyReceivedCount = value;
	}
	get
	{
		return _dailyReceivedCount;
	}
}

/// <summary>
/// The getters below hand out the live lists, and the setters store the given reference without
/// copying it.
/// </summary>
public List<RelationshipPlayer> GetFriendList()
{
	return _friendList;
}

public void SetFriendList(List<RelationshipPlayer> friendList)
{
	_friendList = friendList;
}

public List<RelationshipPlayer> GetBlackPlayerList()
{
	return _blackPlayerList;
}

public void SetBlackPlayerList(List<RelationshipPlayer> blackPlayerList)
{
	_blackPlayerList = blackPlayerList;
}

public List<RelationshipPlayer> GetApplyList()
{
	return _applyList;
}

public void SetApplyList(List<RelationshipPlayer> applyList)
{
	_applyList = applyList;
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
		return 223117;
	}
}
