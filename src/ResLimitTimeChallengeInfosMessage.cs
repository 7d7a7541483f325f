/*
 * Carries every challenge as a list of LimitTimeChallengeInfoIns beans. Serialize writes a short
 * count and then each bean, and Deserialize reads them into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every time-limited challenge. Id 314161.
/// </summary>
public class ResLimitTimeChallengeInfosMessage : Message {
	private List<LimitTimeChallengeInfoIns> _limitTimeChallengeInfoIns = new List<LimitTimeChallengeInfoIns>();

	public ResLimitTimeChallengeInfosMessage() {
	}

	public override void Serialize(Stream stream) {
		// For example, three challenges write the short 3 and then three beans, and the reader
		// loops exactly that many times. A count above 32767 cannot be sent intact through the
		// short.
		SerializeUtils.WriteShort(stream, (short)_limitTimeChallengeInfoIns.Count);
		foreach (var element in _limitTimeChallengeInfoIns) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_limitTimeChallengeInfoIns = new List<LimitTimeChallengeInfoIns>();
		int _limitTimeChallengeInfoInsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _limitTimeChallengeInfoInsLength; i++) {
			_limitTimeChallengeInfoIns.Add(SerializeUtils.ReadBean<LimitTimeChallengeInfoIns>(stream));
		}
	}

	public List<LimitTimeChallengeInfoIns> GetLimitTimeChallengeInfoIns() {
		return _limitTimeChallengeInfoIns;
	}
	public override int GetId() {
		return 314161;
	}
}
