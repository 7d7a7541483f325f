/*
 * Carries one character id and a short-counted list of SoulAbilityInfo beans, written and read in
 * that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The soul abilities of one character.
/// </summary>
public class CharacterSoulAbilityInfo : IMessageSerialize {
	private int _characterId;
	private List<SoulAbilityInfo> _soulAbilityInfoList = new List<SoulAbilityInfo>();

	public CharacterSoulAbilityInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		// The count is cast to short, so more than 32767 abilities would not round-trip.
		SerializeUtils.WriteShort(stream, (short)_soulAbilityInfoList.Count);
		for (int i = 0; i < _soulAbilityInfoList.Count; i++) {
			SerializeUtils.WriteBean(stream, _soulAbilityInfoList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		// Deserialize swaps in a new list, so a list fetched earlier from GetSoulAbilityInfoList
		// keeps its old contents. The list returned after this call is live and feeds the next
		// Serialize.
		_soulAbilityInfoList = new List<SoulAbilityInfo>();
		int _soulAbilityInfoListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulAbilityInfoListLength; i++) {
			_soulAbilityInfoList.Add(SerializeUtils.ReadBean<SoulAbilityInfo>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public List<SoulAbilityInfo> GetSoulAbilityInfoList() {
		return _soulAbilityInfoList;
	}
}
