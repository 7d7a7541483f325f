/*
 * Carries every guild building plus the reward timer. The body is a 16-bit count with one
 * BuildInfo bean per building, then the seconds to the next refresh and the reward flag as ints.
 * The list comes first on the wire, so Deserialize must finish the loop before it reads the two
 * ints.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every guild building, the seconds to the next reward refresh and whether the reward can be taken
/// (1). Id 921260.
/// </summary>
public class ResGangBuildInfoMessage : Message {
	private List<BuildInfo> _buildInfoList = new List<BuildInfo>();
	private int _nexRefreshTimeSeconds;
	private int _canReward;

	public ResGangBuildInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_buildInfoList.Count);
		foreach (var element in _buildInfoList) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteInt(stream, _nexRefreshTimeSeconds);
		SerializeUtils.WriteInt(stream, _canReward);
	}

	public override void Deserialize(Stream stream) {
		// A new list is made on each read; a count of zero or below leaves it empty and moves
		// straight on to the two ints.
		_buildInfoList = new List<BuildInfo>();
		int _buildInfoListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _buildInfoListLength; i++) {
			_buildInfoList.Add(SerializeUtils.ReadBean<BuildInfo>(stream));
		}
		_nexRefreshTimeSeconds = SerializeUtils.ReadInt(stream);
		_canReward = SerializeUtils.ReadInt(stream);
	}

	public List<BuildInfo> GetBuildInfoList() {
		return _buildInfoList;
	}
	public int NexRefreshTimeSeconds {
		get { return _nexRefreshTimeSeconds; }
		set { _nexRefreshTimeSeconds = value; }
	}
	public int CanReward {
		get { return _canReward; }
		set { _canReward = value; }
	}
	public override int GetId() {
		return 921260;
	}
}
