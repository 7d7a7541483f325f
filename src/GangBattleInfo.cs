/*
 * Holds the player's battle status and sends it as ints around two counted id lists: apply value
 * and fight count first, then a short count and that many int hero ids, then a short count and
 * that many int resonance ids, then four trailing ints. Unlike GangBattleFighterInfo, these lists
 * carry bare ids rather than nested records. Serialize and Deserialize must keep this exact order,
 * since nothing in the stream marks where a field begins.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's guild battle state; PlayerApply, GangApply and IsLucky are 0 or 1, GangBattleResult
/// is a GangBattleResult value.
/// </summary>
public class GangBattleInfo : IMessageSerialize {
	private int _playerApply;
	private int _fightTimes;
	private List<int> _fightCharacterIds = new List<int>();
	private List<int> _soulResonanceIds = new List<int>();
	private int _gangApply;
	private int _isLucky;
	private int _gangBattleResult;
	private int _gangBattleScore;

	public GangBattleInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _playerApply);
		SerializeUtils.WriteInt(stream, _fightTimes);
		// Each list goes out as its count cast to short and then its ids; for example the ids 5
		// and 9 are written as count 2, then 5, then 9, and a list longer than 32767 would not fit
		// the prefix.
		SerializeUtils.WriteShort(stream, (short)_fightCharacterIds.Count);
		for (int i = 0; i < _fightCharacterIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _fightCharacterIds[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_soulResonanceIds.Count);
		for (int i = 0; i < _soulResonanceIds.Count; i++) {
			SerializeUtils.WriteInt(stream, _soulResonanceIds[i]);
		}
		SerializeUtils.WriteInt(stream, _gangApply);
		SerializeUtils.WriteInt(stream, _isLucky);
		SerializeUtils.WriteInt(stream, _gangBattleResult);
		SerializeUtils.WriteInt(stream, _gangBattleScore);
	}

	public void Deserialize(Stream stream) {
		_playerApply = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		// New lists are built rather than clearing the old ones, so lists taken earlier from
		// GetFightCharacterIds or GetSoulResonanceIds stay detached with their old ids.
		_fightCharacterIds = new List<int>();
		int _fightCharacterIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharacterIdsLength; i++) {
			_fightCharacterIds.Add(SerializeUtils.ReadInt(stream));
		}
		_soulResonanceIds = new List<int>();
		int _soulResonanceIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulResonanceIdsLength; i++) {
			_soulResonanceIds.Add(SerializeUtils.ReadInt(stream));
		}
		_gangApply = SerializeUtils.ReadInt(stream);
		_isLucky = SerializeUtils.ReadInt(stream);
		_gangBattleResult = SerializeUtils.ReadInt(stream);
		_gangBattleScore = SerializeUtils.ReadInt(stream);
	}

	public int PlayerApply {
		get { return _playerApply; }
		set { _playerApply = value; }
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}

	/// <summary>
	/// Returns the live list; there is no setter, so callers change the ids by editing this list in
	/// place.
	/// </summary>
	public List<int> GetFightCharacterIds() {
		return _fightCharacterIds;
	}

	public List<int> GetSoulResonanceIds() {
		return _soulResonanceIds;
	}

	public int GangApply {
		get { return _gangApply; }
		set { _gangApply = value; }
	}

	public int IsLucky {
		get { return _isLucky; }
		set { _isLucky = value; }
	}

	public int GangBattleResult {
		get { return _gangBattleResult; }
		set { _gangBattleResult = value; }
	}

	public int GangBattleScore {
		get { return _gangBattleScore; }
		set { _gangBattleScore = value; }
	}
}
