/*
 * Carries the login reward state as LoginRewardInfo beans. Serialize writes a short count followed
 * by each bean, and Deserialize reads them back in order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's login reward state. Id 926261.
/// </summary>
public class ResLoginRewardInfoMessage : Message {
	private List<LoginRewardInfo> _rewardInfos = new List<LoginRewardInfo>();

	public ResLoginRewardInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rewardInfos.Count);
		foreach (var element in _rewardInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_rewardInfos = new List<LoginRewardInfo>();
		int _rewardInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardInfosLength; i++) {
			_rewardInfos.Add(SerializeUtils.ReadBean<LoginRewardInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, so callers fill it before Serialize. After Deserialize it is a new
	/// list object.
	/// </summary>
	public List<LoginRewardInfo> GetRewardInfos() {
		return _rewardInfos;
	}
	public override int GetId() {
		return 926261;
	}
}
