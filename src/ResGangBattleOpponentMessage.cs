/*
 * Carries the opponents to fight as a 16-bit count followed by one ArenaOpponentInfo bean per
 * opponent, and a new list is built on every read.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The opponents to fight. Id 920269.
/// </summary>
public class ResGangBattleOpponentMessage : Message {
	private List<ArenaOpponentInfo> _opponentInfos = new List<ArenaOpponentInfo>();

	public ResGangBattleOpponentMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_opponentInfos.Count);
		foreach (var element in _opponentInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_opponentInfos = new List<ArenaOpponentInfo>();
		int _opponentInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _opponentInfosLength; i++) {
			_opponentInfos.Add(SerializeUtils.ReadBean<ArenaOpponentInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, so entries added here are what Serialize later writes.
	/// </summary>
	public List<ArenaOpponentInfo> GetOpponentInfos() {
		return _opponentInfos;
	}
	public override int GetId() {
		return 920269;
	}
}
