/*
 * Packs the entry request as instance id and character id as ints, then the support character ids
 * as ints and the support player ids as longs, each list led by a short count. Deserialize reads
 * the same values in the same order, so the two methods must change together, since the stream
 * holds no field markers.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Enters the guild instance with one character and the assist characters (own ones and guild
/// members'); answered by ResEnterGangInstanceMessage. Id 923161.
/// </summary>
public class ReqGangInstanceEnterMessage : Message {
	private int _instanceId;
	private int _characterId;
	private List<int> _supportCharacterId = new List<int>();
	private List<long> _supportPlayerId = new List<long>();

	public ReqGangInstanceEnterMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _characterId);
		// Casting the count to short caps each list at 32767 entries; 40000 would wrap to -25536
		// and read back as an empty list.
		SerializeUtils.WriteShort(stream, (short)_supportCharacterId.Count);
		foreach (var element in _supportCharacterId) {
			SerializeUtils.WriteInt(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_supportPlayerId.Count);
		foreach (var element in _supportPlayerId) {
			SerializeUtils.WriteLong(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		// A new list is made before reading, so a reused message holds only what this stream
		// carried.
		_supportCharacterId = new List<int>();
		int _supportCharacterIdLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _supportCharacterIdLength; i++) {
			_supportCharacterId.Add(SerializeUtils.ReadInt(stream));
		}
		_supportPlayerId = new List<long>();
		int _supportPlayerIdLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _supportPlayerIdLength; i++) {
			_supportPlayerId.Add(SerializeUtils.ReadLong(stream));
		}
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}
	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}
	/// <summary>
	/// Stores the given list by reference, not as a copy; later edits to it reach Serialize, and a
	/// null list would make Serialize fail on Count.
	/// </summary>
	public void SetSupportCharacterId(List<int> supportCharacterId) {
		_supportCharacterId = supportCharacterId;
	}
	public void SetSupportPlayerId(List<long> supportPlayerId) {
		_supportPlayerId = supportPlayerId;
	}
	public override int GetId() {
		return 923161;
	}
}
