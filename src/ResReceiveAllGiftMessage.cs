/*
 * A message listing sender player ids, encoded as a short count and then one long per id.
 * Deserialize replaces the list with a new one; for example, ids 5 and 9 go out as 2, 5, 9.
 */
using System.Collections.Generic;
using System.IO;

public class ResReceiveAllGiftMessage : Message
{
private List<long> _sucFromPlayerIds= new List<long>();

	public ResReceiveAllGiftMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteShort(stream, (short)_sucFromPlayerIds.Count);
		for (int i = 0; i < _sucFromPlayerIds.Count; i++)
		{
			SerializeUtils.WriteLong(stream, _sucFromPlayerIds[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_sucFromPlayerIds = new List<long>();
		int _sucFromPlayerIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _sucFromPlayerIdsLength; i++)
		{
			_sucFromPlayerIds.Add(SerializeUtils.ReadLong(stream));
		}
	}

/// <summary>
/// Returns the live list, not a copy.
/// </summary>
public List<long> GetSucFromPlayerIds()
{
	return _sucFromPlayerIds;
}

public void SetSucFromPlayerIds(List<long> sucFromPlayerIds)
{
	_sucFromPlayerIds = sucFromPlayerIds;
}

	public override int GetId() {
		return 223114;
	}
}
