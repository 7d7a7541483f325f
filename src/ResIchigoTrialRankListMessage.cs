/*
 * Carries the ranking as TrialRankBean entries. Serialize writes a short count and then each bean
 * in list order, and Deserialize reads them back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The Ichigo trial ranking. Id 913264.
/// </summary>
public class ResIchigoTrialRankListMessage : Message {
	private List<TrialRankBean> _ichigoTrialRankList = new List<TrialRankBean>();

	public ResIchigoTrialRankListMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_ichigoTrialRankList.Count);
		foreach (var element in _ichigoTrialRankList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_ichigoTrialRankList = new List<TrialRankBean>();
		int _ichigoTrialRankListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _ichigoTrialRankListLength; i++) {
			_ichigoTrialRankList.Add(SerializeUtils.ReadBean<TrialRankBean>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, so list order is the order written. A list taken before Deserialize
	/// is not refreshed.
	/// </summary>
	public List<TrialRankBean> GetIchigoTrialRankList() {
		return _ichigoTrialRankList;
	}
	public override int GetId() {
		return 913264;
	}
}
