/*
 * Carries the player's guild battle state as one GangBattleInfo bean. Deserialize replaces the
 * field with a newly read bean rather than filling in the one made at construction.
 */
using System.IO;

/// <summary>
/// The player's guild battle state. Id 920265.
/// </summary>
public class ResGangBattleInfoMessage : Message {
	private GangBattleInfo _gangBattleInfo = new GangBattleInfo();

	public ResGangBattleInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _gangBattleInfo);
	}

	public override void Deserialize(Stream stream) {
		_gangBattleInfo = SerializeUtils.ReadBean<GangBattleInfo>(stream);
	}

	public GangBattleInfo GangBattleInfo {
		get { return _gangBattleInfo; }
		set { _gangBattleInfo = value; }
	}
	public override int GetId() {
		return 920265;
	}
}
