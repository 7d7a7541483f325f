/*
 * Carries the player's own guild activity between client and server as a flat binary record.
 * Serialize writes the four ints first and then four lists, each as a short count followed by its
 * elements. Deserialize reads the same fields in the same order, so a field added, removed or
 * moved must change both methods alike, or every later value is read from the wrong bytes. The
 * lists are exposed as live references through Get/Set pairs, not as copies.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's own guild activity: support time and count, worship state, players worshipped and supported, bags given, instance state and whether a bag can still be received after leaving.
/// </summary>
public class GangMemberSelfInfo : IMessageSerialize {
	private int _supportTime;
	private int _supportTimes;
	private int _hasWorshipedReward;
	private int _exitGangCanReceiveGangBag;
	/// <summary>
	/// The four list fields start empty rather than null, so a freshly built object serializes four
	/// zero counts without any setter being called.
	/// </summary>
	private List<long> _worshipPlayers = new List<long>();
	private List<long> _supportPlayers = new List<long>();
	private List<GangBagGiveInfo> _gangBagGiveInfos = new List<GangBagGiveInfo>();
	private List<GangInstanceSelfInfo> _instanceInfo = new List<GangInstanceSelfInfo>();

	public GangMemberSelfInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _supportTime);
		SerializeUtils.WriteInt(stream, _supportTimes);
		SerializeUtils.WriteInt(stream, _hasWorshipedReward);
		SerializeUtils.WriteInt(stream, _exitGangCanReceiveGangBag);
		// Counts travel as 16-bit shorts, so a list reaches the reader whole only while it holds
		// at most 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_worshipPlayers.Count);
		foreach (var element in _worshipPlayers) {
			SerializeUtils.WriteLong(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_supportPlayers.Count);
		foreach (var element in _supportPlayers) {
			SerializeUtils.WriteLong(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_gangBagGiveInfos.Count);
		foreach (var element in _gangBagGiveInfos) {
			// Each bean is written inline and decoded by ReadBean with the same type, so the
			// element types on both sides must match.
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_instanceInfo.Count);
		foreach (var element in _instanceInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	/// <summary>
	/// Every list is replaced with a new one instead of being cleared, so a list taken earlier
	/// through a getter keeps its old contents and is no longer the one this object serializes.
	/// </summary>
	public void Deserialize(Stream stream) {
		_supportTime = SerializeUtils.ReadInt(stream);
		_supportTimes = SerializeUtils.ReadInt(stream);
		_hasWorshipedReward = SerializeUtils.ReadInt(stream);
		_exitGangCanReceiveGangBag = SerializeUtils.ReadInt(stream);
		_worshipPlayers = new List<long>();
		// A count read as zero or negative leaves the list empty, because the loop never runs.
		int _worshipPlayersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _worshipPlayersLength; i++) {
			_worshipPlayers.Add(SerializeUtils.ReadLong(stream));
		}
		_supportPlayers = new List<long>();
		int _supportPlayersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _supportPlayersLength; i++) {
			_supportPlayers.Add(SerializeUtils.ReadLong(stream));
		}
		_gangBagGiveInfos = new List<GangBagGiveInfo>();
		int _gangBagGiveInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangBagGiveInfosLength; i++) {
			_gangBagGiveInfos.Add(SerializeUtils.ReadBean<GangBagGiveInfo>(stream));
		}
		_instanceInfo = new List<GangInstanceSelfInfo>();
		int _instanceInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _instanceInfoLength; i++) {
			_instanceInfo.Add(SerializeUtils.ReadBean<GangInstanceSelfInfo>(stream));
		}
	}

	public int SupportTime {
		get { return _supportTime; }
		set { _supportTime = value; }
	}
	public int SupportTimes {
		get { return _supportTimes; }
		set { _supportTimes = value; }
	}
	public int HasWorshipedReward {
		get { return _hasWorshipedReward; }
		set { _hasWorshipedReward = value; }
	}
	public int ExitGangCanReceiveGangBag {
		get { return _exitGangCanReceiveGangBag; }
		set { _exitGangCanReceiveGangBag = value; }
	}
	/// <summary>
	/// Returns the stored list itself; adding to it changes what the next Serialize writes.
	/// </summary>
	public List<long> GetWorshipPlayers() {
		return _worshipPlayers;
	}
	/// <summary>
	/// Stores the given reference without copying it; a null list would make Serialize throw at
	/// Count.
	/// </summary>
	public void SetWorshipPlayers(List<long> worshipPlayers) {
		_worshipPlayers = worshipPlayers;
	}
	public List<long> GetSupportPlayers() {
		return _supportPlayers;
	}
	public void SetSupportPlayers(List<long> supportPlayers) {
		_supportPlayers = supportPlayers;
	}
	public List<GangBagGiveInfo> GetGangBagGiveInfos() {
		return _gangBagGiveInfos;
	}
	public void SetGangBagGiveInfos(List<GangBagGiveInfo> gangBagGiveInfos) {
		_gangBagGiveInfos = gangBagGiveInfos;
	}
	public List<GangInstanceSelfInfo> GetInstanceInfo() {
		return _instanceInfo;
	}
	public void SetInstanceInfo(List<GangInstanceSelfInfo> instanceInfo) {
		_instanceInfo = instanceInfo;
	}
}
