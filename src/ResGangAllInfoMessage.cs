/*
 * Sends a list of GangInfo beans as a short count followed by each bean, written in a foreach
 * loop. Deserialize reads the count into an int before building a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guilds that can be joined. Id 909261.
/// </summary>
public class ResGangAllInfoMessage : Message {
	private List<GangInfo> _infos = new List<GangInfo>();

	public ResGangAllInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach (var element in _infos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_infos = new List<GangInfo>();
		// The short widens to int, so a negative count read from the stream leaves the loop empty.
		int _infosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infosLength; i++) {
			_infos.Add(SerializeUtils.ReadBean<GangInfo>(stream));
		}
	}

	public List<GangInfo> GetInfos() {
		return _infos;
	}
	public override int GetId() {
		return 909261;
	}
}
