/*
 * Carries one recharge commodity as a flat record. Serialize writes eleven ints, two strings, the
 * price and precondition beans, and then three lists, each preceded by a short count. Deserialize
 * reads the same sequence, so any field that is added, removed or moved must change in both
 * methods and on the other end of the stream. Lists and beans are handed out and taken in by
 * reference through the getters and setters, without copies.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One recharge commodity as configured by the server: ids, type, purchase limit (0 = unlimited), price, display data, rewards and purchase precondition.
/// </summary>
public class RechargeBaseInfo : IMessageSerialize {
	private int _commodityId;
	private int _commodityType;
	private int _count;
	private int _commodityDisplayType;
	private int _infoType;
	private int _privilegeType;
	private int _itemID;
	private int _firstMultiple;
	private int _sort;
	private int _displayLabel;
	private int _activityCommodity;
	private string _extProductId1;
	private string _iOSAppProductId;
	/// <summary>
	/// The price and precondition start as empty objects, so a freshly built instance can be
	/// serialized without setting them. Deserialize replaces both with the beans it reads.
	/// </summary>
	private RechargePrice _commodityPrice = new RechargePrice();
	private RechargePreCondition _precondition = new RechargePreCondition();
	/// <summary>
	/// The three lists start empty, so Serialize on a new instance writes a zero count for each and
	/// nothing more.
	/// </summary>
	private List<ItemInfo> _baseReward = new List<ItemInfo>();
	private List<ItemInfo> _extraReward = new List<ItemInfo>();
	private List<int> _labelDescription = new List<int>();

	public RechargeBaseInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
		SerializeUtils.WriteInt(stream, _commodityType);
		SerializeUtils.WriteInt(stream, _count);
		SerializeUtils.WriteInt(stream, _commodityDisplayType);
		SerializeUtils.WriteInt(stream, _infoType);
		SerializeUtils.WriteInt(stream, _privilegeType);
		SerializeUtils.WriteInt(stream, _itemID);
		SerializeUtils.WriteInt(stream, _firstMultiple);
		SerializeUtils.WriteInt(stream, _sort);
		SerializeUtils.WriteInt(stream, _displayLabel);
		SerializeUtils.WriteInt(stream, _activityCommodity);
		SerializeUtils.WriteString(stream, _extProductId1);
		SerializeUtils.WriteString(stream, _iOSAppProductId);
		SerializeUtils.WriteBean(stream, _commodityPrice);
		SerializeUtils.WriteBean(stream, _precondition);
		// Each list is framed by its count as a short. For example, two base rewards, no extra
		// rewards and one label id write 2 and two ItemInfo beans, then 0, then 1 and one int.
		SerializeUtils.WriteShort(stream, (short)_baseReward.Count);
		foreach (var element in _baseReward) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_extraReward.Count);
		foreach (var element in _extraReward) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_labelDescription.Count);
		foreach (var element in _labelDescription) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
		_commodityType = SerializeUtils.ReadInt(stream);
		_count = SerializeUtils.ReadInt(stream);
		_commodityDisplayType = SerializeUtils.ReadInt(stream);
		_infoType = SerializeUtils.ReadInt(stream);
		_privilegeType = SerializeUtils.ReadInt(stream);
		_itemID = SerializeUtils.ReadInt(stream);
		_firstMultiple = SerializeUtils.ReadInt(stream);
		_sort = SerializeUtils.ReadInt(stream);
		_displayLabel = SerializeUtils.ReadInt(stream);
		_activityCommodity = SerializeUtils.ReadInt(stream);
		_extProductId1 = SerializeUtils.ReadString(stream);
		_iOSAppProductId = SerializeUtils.ReadString(stream);
		_commodityPrice = SerializeUtils.ReadBean<RechargePrice>(stream);
		_precondition = SerializeUtils.ReadBean<RechargePreCondition>(stream);
		// Each list is rebuilt from scratch, so lists taken earlier through the getters, or passed
		// to the setters, are not filled or changed by a later Deserialize.
		_baseReward = new List<ItemInfo>();
		// The loop runs once per counted element. A count of zero leaves the list empty, and the
		// read moves straight on to the next field.
		int _baseRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _baseRewardLength; i++) {
			_baseReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_extraReward = new List<ItemInfo>();
		int _extraRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _extraRewardLength; i++) {
			_extraReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_labelDescription = new List<int>();
		int _labelDescriptionLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _labelDescriptionLength; i++) {
			_labelDescription.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}
	public int CommodityType {
		get { return _commodityType; }
		set { _commodityType = value; }
	}
	public int Count {
		get { return _count; }
		set { _count = value; }
	}
	public int CommodityDisplayType {
		get { return _commodityDisplayType; }
		set { _commodityDisplayType = value; }
	}
	public int InfoType {
		get { return _infoType; }
		set { _infoType = value; }
	}
	public int PrivilegeType {
		get { return _privilegeType; }
		set { _privilegeType = value; }
	}
	public int ItemID {
		get { return _itemID; }
		set { _itemID = value; }
	}
	public int FirstMultiple {
		get { return _firstMultiple; }
		set { _firstMultiple = value; }
	}
	public int Sort {
		get { return _sort; }
		set { _sort = value; }
	}
	public int DisplayLabel {
		get { return _displayLabel; }
		set { _displayLabel = value; }
	}
	public int ActivityCommodity {
		get { return _activityCommodity; }
		set { _activityCommodity = value; }
	}
	public string ExtProductId1 {
		get { return _extProductId1; }
		set { _extProductId1 = value; }
	}
	public string IOSAppProductId {
		get { return _iOSAppProductId; }
		set { _iOSAppProductId = value; }
	}
	public RechargePrice CommodityPrice {
		get { return _commodityPrice; }
		set { _commodityPrice = value; }
	}
	public RechargePreCondition Precondition {
		get { return _precondition; }
		set { _precondition = value; }
	}
	/// <summary>
	/// Returns the stored list itself, so adding or removing items changes what the next Serialize
	/// writes.
	/// </summary>
	public List<ItemInfo> GetBaseReward() {
		return _baseReward;
	}
	/// <summary>
	/// Stores the caller's list without copying, so later changes by the caller show up here.
	/// Passing null makes Serialize throw when it reads Count.
	/// </summary>
	public void SetBaseReward(List<ItemInfo> baseReward) {
		_baseReward = baseReward;
	}
	public List<ItemInfo> GetExtraReward() {
		return _extraReward;
	}
	public void SetExtraReward(List<ItemInfo> extraReward) {
		_extraReward = extraReward;
	}
	public List<int> GetLabelDescription() {
		return _labelDescription;
	}
	/// <summary>
	/// Follows the same by-reference rule as the reward setters, and the list must not be null when
	/// Serialize runs.
	/// </summary>
	public void SetLabelDescription(List<int> labelDescription) {
		_labelDescription = labelDescription;
	}
}
