/*
 * Assembles the whole guild view out of the other records in this group and sends it as one
 * stream. Serialize writes the nested GangInfo bean, three ints, then the member and event lists,
 * the nested GangInstanceDetail, then the bag and applicant lists, each list as a short count
 * followed by its beans; Deserialize reads them back in that order. Each nested record writes its
 * own fields, so a layout change in GangMemberInfo, GangEventInfo, GangInstanceDetail, GangBagInfo
 * or GangApplyerInfo changes this stream too.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's own guild in full: its public info, building points, experience and level, then its members, log events, instance state, red-packet bags and applicants.
/// </summary>
public class GangDetailInfo : IMessageSerialize {
	/// <summary>
	/// Info and Instance start as empty objects so they are never null before the first
	/// Deserialize, which then replaces them with the objects it reads.
	/// </summary>
	private GangInfo _info = new GangInfo();
	private int _gangBuildPoint;
	private int _gangExp;
	private int _level;
	private List<GangMemberInfo> _members = new List<GangMemberInfo>();
	private List<GangEventInfo> _events = new List<GangEventInfo>();
	private GangInstanceDetail _instance = new GangInstanceDetail();
	private List<GangBagInfo> _bags = new List<GangBagInfo>();
	private List<GangApplyerInfo> _applyers = new List<GangApplyerInfo>();

	public GangDetailInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
		SerializeUtils.WriteInt(stream, _gangBuildPoint);
		SerializeUtils.WriteInt(stream, _gangExp);
		SerializeUtils.WriteInt(stream, _level);
		// Counts are cast to short, so each list must hold at most 32767 entries for its count to
		// match the beans that follow.
		SerializeUtils.WriteShort(stream, (short)_members.Count);
		foreach (var element in _members) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_events.Count);
		foreach (var element in _events) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteBean(stream, _instance);
		SerializeUtils.WriteShort(stream, (short)_bags.Count);
		foreach (var element in _bags) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_applyers.Count);
		foreach (var element in _applyers) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_info = SerializeUtils.ReadBean<GangInfo>(stream);
		_gangBuildPoint = SerializeUtils.ReadInt(stream);
		_gangExp = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		// Each list is replaced by a new one before reading, so lists previously returned by the
		// getters stop reflecting this object.
		_members = new List<GangMemberInfo>();
		int _membersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _membersLength; i++) {
			_members.Add(SerializeUtils.ReadBean<GangMemberInfo>(stream));
		}
		_events = new List<GangEventInfo>();
		int _eventsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _eventsLength; i++) {
			_events.Add(SerializeUtils.ReadBean<GangEventInfo>(stream));
		}
		_instance = SerializeUtils.ReadBean<GangInstanceDetail>(stream);
		_bags = new List<GangBagInfo>();
		int _bagsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _bagsLength; i++) {
			_bags.Add(SerializeUtils.ReadBean<GangBagInfo>(stream));
		}
		_applyers = new List<GangApplyerInfo>();
		int _applyersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _applyersLength; i++) {
			_applyers.Add(SerializeUtils.ReadBean<GangApplyerInfo>(stream));
		}
	}

	public GangInfo Info {
		get { return _info; }
		set { _info = value; }
	}
	public int GangBuildPoint {
		get { return _gangBuildPoint; }
		set { _gangBuildPoint = value; }
	}
	public int GangExp {
		get { return _gangExp; }
		set { _gangExp = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public List<GangMemberInfo> GetMembers() {
		return _members;
	}
	/// <summary>
	/// The setters store the given list itself, not a copy, and Serialize reads its Count, so a
	/// list passed here must not be null.
	/// </summary>
	public void SetMembers(List<GangMemberInfo> members) {
		_members = members;
	}
	public List<GangEventInfo> GetEvents() {
		return _events;
	}
	public void SetEvents(List<GangEventInfo> events) {
		_events = events;
	}
	public GangInstanceDetail Instance {
		get { return _instance; }
		set { _instance = value; }
	}
	public List<GangBagInfo> GetBags() {
		return _bags;
	}
	public void SetBags(List<GangBagInfo> bags) {
		_bags = bags;
	}
	public List<GangApplyerInfo> GetApplyers() {
		return _applyers;
	}
	public void SetApplyers(List<GangApplyerInfo> applyers) {
		_applyers = applyers;
	}
}
