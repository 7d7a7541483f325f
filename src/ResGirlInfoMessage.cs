/*
 * Carries a list of GirlInfo beans. Serialize writes a short count followed by each bean, and
 * Deserialize reads them back in the same order into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every girl the player has met. Id 910262.
/// </summary>
public class ResGirlInfoMessage : Message {
	private List<GirlInfo> _infos = new List<GirlInfo>();

	public ResGirlInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		// The count travels as a short, so the list must hold at most 32767 entries to arrive
		// intact.
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach (var element in _infos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_infos = new List<GirlInfo>();
		int _infosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infosLength; i++) {
			_infos.Add(SerializeUtils.ReadBean<GirlInfo>(stream));
		}
	}

	public List<GirlInfo> GetInfos() {
		return _infos;
	}
	public override int GetId() {
		return 910262;
	}
}
