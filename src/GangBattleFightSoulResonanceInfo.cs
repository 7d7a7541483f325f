/*
 * Packs one resonance as two ints, id then level, in the same order for writing and reading;
 * GangBattleFighterInfo writes a counted list of these after its fighters, so a change here shifts
 * everything after it in the parent.
 */
using System.IO;

/// <summary>
/// One soul resonance of a guild battle applicant.
/// </summary>
public class GangBattleFightSoulResonanceInfo : IMessageSerialize {
	private int _resonanceId;
	private int _resonanceLevel;

	public GangBattleFightSoulResonanceInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _resonanceId);
		SerializeUtils.WriteInt(stream, _resonanceLevel);
	}

	public void Deserialize(Stream stream) {
		_resonanceId = SerializeUtils.ReadInt(stream);
		_resonanceLevel = SerializeUtils.ReadInt(stream);
	}

	public int ResonanceId {
		get { return _resonanceId; }
		set { _resonanceId = value; }
	}

	public int ResonanceLevel {
		get { return _resonanceLevel; }
		set { _resonanceLevel = value; }
	}
}
