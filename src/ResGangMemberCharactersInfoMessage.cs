/*
 * Carries one member's characters: the member's 64-bit player id, then a 16-bit count and one
 * CharacterSyncInfo bean per character.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One member's characters. Id 909270.
/// </summary>
public class ResGangMemberCharactersInfoMessage : Message {
	private long _playerId;
	private List<CharacterSyncInfo> _characterInfo = new List<CharacterSyncInfo>();

	public ResGangMemberCharactersInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteShort(stream, (short)_characterInfo.Count);
		foreach (var element in _characterInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		// A new list is made on every read, so a list taken from GetCharacterInfo before
		// Deserialize keeps the old characters. The player id is read first because it comes
		// before the list on the wire.
		_characterInfo = new List<CharacterSyncInfo>();
		int _characterInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterInfoLength; i++) {
			_characterInfo.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public List<CharacterSyncInfo> GetCharacterInfo() {
		return _characterInfo;
	}
	public override int GetId() {
		return 909270;
	}
}
