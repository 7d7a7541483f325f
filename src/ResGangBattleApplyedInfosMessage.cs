/*
 * Carries a guild's applied fighters as a 16-bit count followed by one GangBattleFighterInfo bean
 * per fighter. Serialize and Deserialize use the same order, so the two must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guild's applied fighters. Id 920261.
/// </summary>
public class ResGangBattleApplyedInfosMessage : Message {
	private List<GangBattleFighterInfo> _fighterInfos = new List<GangBattleFighterInfo>();

	public ResGangBattleApplyedInfosMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_fighterInfos.Count);
		foreach (var element in _fighterInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// A fresh list is made on each read, so a list taken earlier from GetFighterInfos keeps
		// its old contents.
		_fighterInfos = new List<GangBattleFighterInfo>();
		int _fighterInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fighterInfosLength; i++) {
			_fighterInfos.Add(SerializeUtils.ReadBean<GangBattleFighterInfo>(stream));
		}
	}

	public List<GangBattleFighterInfo> GetFighterInfos() {
		return _fighterInfos;
	}
	public override int GetId() {
		return 920261;
	}
}
