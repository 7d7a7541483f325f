/*
 * Serializes one spring's combination: the spring id, combination id and refresh count as ints,
 * then a short count and each met character id as an int, all read back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The lucky combination of one hot spring: the characters already met and the refreshes used.
/// </summary>
public class SpringCombination : IMessageSerialize {
	private int _springId;
	private int _combinationId;
	private int _refreshNum;
	/// <summary>
	/// Has a getter but no setter, so callers change it through the list that GetMeetCharacters
	/// returns, and Serialize then writes those changes.
	/// </summary>
	private List<int> _meetCharacters = new List<int>();

	public SpringCombination() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _springId);
		SerializeUtils.WriteInt(stream, _combinationId);
		SerializeUtils.WriteInt(stream, _refreshNum);
		SerializeUtils.WriteShort(stream, (short)_meetCharacters.Count);
		for (int i = 0; i < _meetCharacters.Count; i++) {
			SerializeUtils.WriteInt(stream, _meetCharacters[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_springId = SerializeUtils.ReadInt(stream);
		_combinationId = SerializeUtils.ReadInt(stream);
		_refreshNum = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a list taken earlier from GetMeetCharacters no
		// longer reflects this object.
		_meetCharacters = new List<int>();
		int _meetCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _meetCharactersLength; i++) {
			_meetCharacters.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int SpringId {
		get { return _springId; }
		set { _springId = value; }
	}

	public int CombinationId {
		get { return _combinationId; }
		set { _combinationId = value; }
	}

	public int RefreshNum {
		get { return _refreshNum; }
		set { _refreshNum = value; }
	}

	public List<int> GetMeetCharacters() {
		return _meetCharacters;
	}
}
