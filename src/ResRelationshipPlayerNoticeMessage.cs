/*
 * A message that pairs two int codes, a relation type and a control type, with one relationship
 * player bean. Serialize writes the two ints and then the bean, and Deserialize reads them in that
 * same sequence.
 */
using System.IO;

public class ResRelationshipPlayerNoticeMessage : Message
{
private int _relationType;
private int _relationControlType;
private RelationshipPlayer _relationship;

	public ResRelationshipPlayerNoticeMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteInt(stream, _relationType);
		SerializeUtils.WriteInt(stream, _relationControlType);
		// The bean goes last, after both ints, matching the read order.
		SerializeUtils.WriteBean(stream, _relationship);
	}

	public override void Deserialize(Stream stream)
	{
		_relationType = SerializeUtils.ReadInt(stream);
		_relationControlType = SerializeUtils.ReadInt(stream);
		_relationship = SerializeUtils.ReadBean<RelationshipPlayer>(stream);
	}

public int RelationType
{
	set
	{
		_relationType = value;
	}
	get
	{
		return _relationType;
	}
}

public int RelationControlType
{
	set
	{
		_relationControlType = value;
	}
	get
	{
		return _relationControlType;
	}
}

public RelationshipPlayer Relationship
{
	set
	{
		_relationship = value;
	}
	get
	{
		return _relationship;
	}
}

	public override int GetId() {
		return 223107;
	}
}
