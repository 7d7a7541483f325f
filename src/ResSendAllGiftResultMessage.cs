/*
 * A message listing receiver player ids, sent as a short count followed by one long per id.
 * Deserialize replaces the list with a new one filled from the stream.
 */
using System.Collections.Generic;
using System.IO;

public class ResSendAllGiftResultMessage : Message
{
private List<long> _sucToPlayerIds= new List<long>();

	public ResSendAllGiftResultMessage() {
	}

	public override void Serialize(Stream stream)
	{
		// With ids 4, 6 and 11 this writes 3, then the three longs in list order.
		SerializeUtils.WriteShort(stream, (short)_sucToPlayerIds.Count);
		for (int i = 0; i < _sucToPlayerIds.Count; i++)
		{
			SerializeUtils.WriteLong(stream, _sucToPlayerIds[i]);
		}
	}

	public override void Deserialize(Stream stream)
	{
		_sucToPlayerIds = new List<long>();
		int _sucToPlayerIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _sucToPlayerIdsLength; i++)
		{
			_sucToPlayerIds.Add(SerializeUtils.ReadLong(stream));
		}
	}

public List<long> GetSucToPlayerIds()
{
	return _sucToPlayerIds;
}

public void SetSucToPlayerIds(List<long> sucToPlayerIds)
{
	_sucToPlayerIds = sucToPlayerIds;
}

	public override int GetId() {
		return 223112;
	}
}
