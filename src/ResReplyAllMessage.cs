/*
 * A message with a result code and a list of sender player ids, laid out as an int, a short count
 * and then one long per id. Deserialize reads the same sequence into a newly made list, so the two
 * methods must be edited together.
 */
using System.Collections.Generic;
using System.IO;

public class ResReplyAllMessage : Message
{
private int _result;
private List<long> _sucFromPlayerIds= new List<long>();

	public ResReplyAllMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteShort(stream, (short)_sucFromPlayerIds.Count);
		for (int i = 0; i < _sucFromPlayerIds.Count; i++)
		{
			SerializeUtils.WriteLong(stream, _sucFromPlayerIds[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_result = SerializeUtils.ReadInt(stream);
		_sucFromPlayerIds = new List<long>();
		int _sucFromPlayerIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _sucFromPlayerIdsLength; i++)
		{
			_sucFromPlayerIds.Add(SerializeUtils.ReadLong(stream));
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

public List<long> GetSucFromPlayerIds()
{
	return _sucFromPlayerIds;
}

/// <summary>
/// Keeps the caller's list by reference.
/// </summary>
public void SetSucFromPlayerIds(List<long> sucFromPlayerIds)
{
	_sucFromPlayerIds = sucFromPlayerIds;
}

	public override int GetId() {
		return 223106;
	}
}
