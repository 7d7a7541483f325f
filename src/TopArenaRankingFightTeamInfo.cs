/*
 * Encodes one ranking team: two ints, then its fighters as a short count followed by one bean per
 * fighter. Deserialize reads the same order back into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One team of a top-arena ranking entry: team type, fighting power and its heroes.
/// </summary>
public class TopArenaRankingFightTeamInfo : IMessageSerialize {
	private int _type;
	private int _fighting;
	private List<TopArenaRankingFightersInfo> _fightCharacters = new List<TopArenaRankingFightersInfo>();

	public TopArenaRankingFightTeamInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _fighting);
		// The short count limits the list to 32767 fighters. A count of zero is written for an
		// empty list and reads back as an empty list.
		SerializeUtils.WriteShort(stream, (short)_fightCharacters.Count);
		foreach (var element in _fightCharacters) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_fightCharacters = new List<TopArenaRankingFightersInfo>();
		int _fightCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharactersLength; i++) {
			_fightCharacters.Add(SerializeUtils.ReadBean<TopArenaRankingFightersInfo>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}
	/// <summary>
	/// Returns the live list. The setter keeps the reference it is given, so the caller and this
	/// object share the list.
	/// </summary>
	public List<TopArenaRankingFightersInfo> GetFightCharacters() {
		return _fightCharacters;
	}
	public void SetFightCharacters(List<TopArenaRankingFightersInfo> fightCharacters) {
		_fightCharacters = fightCharacters;
	}
}
