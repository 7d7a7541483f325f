/*
 * Sends a list of GangBagGiveInfo beans as a short count followed by each bean. Deserialize builds
 * a new list from the same layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The red packets the player can still give. Id 922260.
/// </summary>
public class ResGangBagGiveInfosMessage : Message {
	private List<GangBagGiveInfo> _gangBagGiveInfos = new List<GangBagGiveInfo>();

	public ResGangBagGiveInfosMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_gangBagGiveInfos.Count);
		foreach (var element in _gangBagGiveInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_gangBagGiveInfos = new List<GangBagGiveInfo>();
		int _gangBagGiveInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangBagGiveInfosLength; i++) {
			_gangBagGiveInfos.Add(SerializeUtils.ReadBean<GangBagGiveInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, so entries added to it are what Serialize writes. A later Deserialize
	/// replaces the list instead of clearing it.
	/// </summary>
	public List<GangBagGiveInfo> GetGangBagGiveInfos() {
		return _gangBagGiveInfos;
	}
	public override int GetId() {
		return 922260;
	}
}
