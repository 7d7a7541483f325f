/*
 * Sends two independent int lists, character ids then soul resonance ids, each as a short count
 * followed by its entries. Deserialize builds both lists fresh in the same order. The setters keep
 * the caller's list objects, so edits made to those lists before Serialize are what gets sent.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Applies for the guild battle with these characters and soul resonances; answered by
/// ResGangBattleApplyMessage. Id 920160.
/// </summary>
public class ReqGangBattleApplyMessage : Message {
	private List<int> _characterIds = new List<int>();
	private List<int> _soulResonanceIds = new List<int>();

	public ReqGangBattleApplyMessage() {
	}

	public override void Serialize(Stream stream) {
		// Counts above 32767 wrap when cast to short, for example 32768 becomes -32768, and the
		// reading loop then adds nothing; an empty list goes out as a zero count alone.
		SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
		foreach (var element in _characterIds) {
			SerializeUtils.WriteInt(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_soulResonanceIds.Count);
		foreach (var element in _soulResonanceIds) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_characterIds = new List<int>();
		int _characterIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterIdsLength; i++) {
			_characterIds.Add(SerializeUtils.ReadInt(stream));
		}
		_soulResonanceIds = new List<int>();
		int _soulResonanceIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulResonanceIdsLength; i++) {
			_soulResonanceIds.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public void SetCharacterIds(List<int> characterIds) {
		_characterIds = characterIds;
	}
	public void SetSoulResonanceIds(List<int> soulResonanceIds) {
		_soulResonanceIds = soulResonanceIds;
	}
	public override int GetId() {
		return 920160;
	}
}
