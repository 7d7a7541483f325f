/*
 * Carries the newcomer rewards as LoginNewcomerRewardsInfo beans. Serialize writes a short count
 * and then each bean in list order, and Deserialize reads them back.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The newcomer login rewards, one per day. Id 926260.
/// </summary>
public class ResLoginNewcomerRewardsInfoMessage : Message {
	private List<LoginNewcomerRewardsInfo> _infos = new List<LoginNewcomerRewardsInfo>();

	public ResLoginNewcomerRewardsInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach (var element in _infos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// A new list is created here, so lists fetched earlier through GetInfos are not refilled.
		_infos = new List<LoginNewcomerRewardsInfo>();
		int _infosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infosLength; i++) {
			_infos.Add(SerializeUtils.ReadBean<LoginNewcomerRewardsInfo>(stream));
		}
	}

	public List<LoginNewcomerRewardsInfo> GetInfos() {
		return _infos;
	}
	public override int GetId() {
		return 926260;
	}
}
