/*
 * Defines request and response messages for the escort and transport, character growth, exchange
 * and exploration features. Each class deriving from Message keeps a few private fields and writes
 * them to a Stream through SerializeUtils in a fixed order in Serialize. Deserialize reads them
 * back in that same order, and GetId returns the number that identifies the message type in
 * transmission. ExplorationMissionInfo is not a message but an IMessageSerialize bean, which the
 * exploration responses embed through WriteBean and ReadBean. Every list travels as a short
 * element count followed by its elements. A sender fills an instance through its properties or Set
 * methods before calling Serialize, while a receiver constructs an empty instance and calls
 * Deserialize to populate it.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 发车请求
/// </summary>
public class ReqSpeedUpMessage : Message
{
	
	
	/// <summary>
	/// This message has no fields, so Serialize and Deserialize write and read nothing, and the
	/// receiver can tell it apart only by the id 810100.
	/// </summary>
	public ReqSpeedUpMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		// The number returned here is what the other side uses to recognise this message type, so
		// changing it on one side alone breaks agreement with the peer.
		return 810100;
	}
}





/// <summary>
/// 发起押送战斗
/// </summary>
public class ReqStartEscortFightMessage : Message
{
	/// <summary>
	/// Written first as a long, ahead of the character list, and read back from the same position.
	/// </summary>
	private long _enemyPlayerId;
	/// <summary>
	/// Starts empty, so a freshly constructed request serializes a zero count and no ids.
	/// </summary>
	private List<int> _characterIds = new List<int>();
	
	public ReqStartEscortFightMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// This order is the wire layout: one long, a short count, then one int per id. For
		// example, two ids give a long, the short 2, an int and an int, and Deserialize must read
		// them in exactly this order.
		SerializeUtils.WriteLong(stream, _enemyPlayerId);
		// The count is sent as a short, so the list can hold at most 32767 ids to be described by
		// its prefix.
		SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
		foreach (int val in _characterIds)
		{
			SerializeUtils.WriteInt(stream, val);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_enemyPlayerId = SerializeUtils.ReadLong(stream);
		// ReadShort's value is widened to int, and a zero or negative count makes the loop run
		// zero times, leaving the list unchanged.
		int characterIdsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < characterIdsCount; _i++)
		{
			// Ids are appended to the existing list rather than to a new one, so Deserialize
			// expects a freshly constructed instance. Calling it twice on the same object
			// accumulates both sets.
			_characterIds.Add(SerializeUtils.ReadInt(stream));
		}
	}
	
	public long EnemyPlayerId
	{	
		get
		{
			return _enemyPlayerId;
		}
		
		set
		{
			_enemyPlayerId = value;
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy, so anything the caller adds appears in the next
	/// Serialize.
	/// </summary>
	public List<int> GetCharacterIds()
	{
		return _characterIds;
	}
	
	/// <summary>
	/// Keeps the caller's list by reference. Passing null leaves the field null, and Serialize then
	/// throws when it reads Count.
	/// </summary>
	public void SetCharacterIds(List<int> characterIds)
	{
		_characterIds = characterIds;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810121;
	}
}





/// <summary>
/// 发起护送
/// </summary>
public class ReqStartTransportMessage : Message
{
	/// <summary>
	/// Sent as an int before both lists and read back first.
	/// </summary>
	private int _modelID;
	private List<int> _roles = new List<int>();
	private List<int> _soulResonanceIds = new List<int>();
	
	public ReqStartTransportMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Layout: the model id as an int, a short role count, the role ints, a short resonance
		// count, then the resonance ints. For example, three roles and no resonance ids give an
		// int, 3, three ints and 0.
		SerializeUtils.WriteInt(stream, _modelID);
		SerializeUtils.WriteShort(stream, (short)_roles.Count);
		foreach (int val in _roles)
		{
			SerializeUtils.WriteInt(stream, val);
		}
		SerializeUtils.WriteShort(stream, (short)_soulResonanceIds.Count);
		foreach (int val in _soulResonanceIds)
		{
			SerializeUtils.WriteInt(stream, val);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// Both loops below append to the lists created by the field initializers, so this expects
		// a new instance whose lists are still empty.
		_modelID = SerializeUtils.ReadInt(stream);
		int rolesCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < rolesCount; _i++)
		{
			_roles.Add(SerializeUtils.ReadInt(stream));
		}
		// The second count is read only after every role int has been consumed. Reading it earlier
		// would take a role value as the count and shift everything after it.
		int soulResonanceIdsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < soulResonanceIdsCount; _i++)
		{
			_soulResonanceIds.Add(SerializeUtils.ReadInt(stream));
		}
	}
	
	public int ModelID
	{	
		get
		{
			return _modelID;
		}
		
		set
		{
			_modelID = value;
		}
	}
	
	/// <summary>
	/// The getters here hand out the live lists, and the setters keep the caller's reference
	/// without copying.
	/// </summary>
	public List<int> GetRoles()
	{
		return _roles;
	}
	
	public void SetRoles(List<int> roles)
	{
		_roles = roles;
	}
	
	public List<int> GetSoulResonanceIds()
	{
		return _soulResonanceIds;
	}
	
	public void SetSoulResonanceIds(List<int> soulResonanceIds)
	{
		_soulResonanceIds = soulResonanceIds;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810117;
	}
}





/// <summary>
/// 清除CD时间响应
/// </summary>
public class ResClearChageTimeMessage : Message
{
	private int _type;
	private int _result;
	
	public ResClearChageTimeMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Type is written before result and read back in the same order. Swapping either side
		// alone would silently exchange the two values.
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _result);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_type = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadInt(stream);
	}
	
	public int Type
	{	
		get
		{
			return _type;
		}
		
		set
		{
			_type = value;
		}
	}
	
	public int Result
	{	
		get
		{
			return _result;
		}
		
		set
		{
			_result = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810105;
	}
}





/// <summary>
/// 结束护送
/// </summary>
public class ResEndEscortMessage : Message
{
	private int _result;
	
	public ResEndEscortMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The entire payload is this single int.
		SerializeUtils.WriteInt(stream, _result);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_result = SerializeUtils.ReadInt(stream);
	}
	
	public int Result
	{	
		get
		{
			return _result;
		}
		
		set
		{
			_result = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810120;
	}
}





/// <summary>
/// 押送信息
/// </summary>
public class ResEscortDetailMessage : Message
{
	/// <summary>
	/// Stays null until it is set or filled by Deserialize, and the bean's own encoding is left to
	/// WriteBean and ReadBean.
	/// </summary>
	private EscortMainDetailInfo _escortInfo;
	
	public ResEscortDetailMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The message adds nothing before or after the nested bean.
		SerializeUtils.WriteBean(stream, _escortInfo);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// Replaces the field with the object ReadBean returns, so any previous EscortInfo instance
		// is dropped rather than updated in place.
		_escortInfo = SerializeUtils.ReadBean<EscortMainDetailInfo>(stream);
	}
	
	public EscortMainDetailInfo EscortInfo
	{	
		get
		{
			return _escortInfo;
		}
		
		set
		{
			_escortInfo = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810111;
	}
}





/// <summary>
/// 护送剩余血量
/// </summary>
public class ResEscortHealthRecoverMessage : Message
{
	private int _cdTime;
	private int _health;
	
	public ResEscortHealthRecoverMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The cooldown time goes before the health value. Both are plain ints, and no units are
		// converted here.
		SerializeUtils.WriteInt(stream, _cdTime);
		SerializeUtils.WriteInt(stream, _health);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_cdTime = SerializeUtils.ReadInt(stream);
		_health = SerializeUtils.ReadInt(stream);
	}
	
	public int CdTime
	{	
		get
		{
			return _cdTime;
		}
		
		set
		{
			_cdTime = value;
		}
	}
	
	public int Health
	{	
		get
		{
			return _health;
		}
		
		set
		{
			_health = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810114;
	}
}





/// <summary>
/// 押送记录返回
/// </summary>
public class ResEscortRecordMessage : Message
{
	/// <summary>
	/// Each entry is written with WriteString, after a short count of entries.
	/// </summary>
	private List<string> _record = new List<string>();
	
	public ResEscortRecordMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteShort(stream, (short)_record.Count);
		foreach (string val in _record)
		{
			SerializeUtils.WriteString(stream, val);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// Entries are appended to the current list, so reusing an instance keeps its old records
		// in front of the new ones.
		int recordCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < recordCount; _i++)
		{
			_record.Add(SerializeUtils.ReadString(stream));
		}
	}
	
	/// <summary>
	/// Returns the live list, and SetRecord stores the caller's list without copying.
	/// </summary>
	public List<string> GetRecord()
	{
		return _record;
	}
	
	public void SetRecord(List<string> record)
	{
		_record = record;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810107;
	}
}





/// <summary>
/// 发车请求结果
/// </summary>
public class ResSpeedUpMessage : Message
{
	/// <summary>
	/// The outcome travels as an int rather than a bool, and this class gives no meaning to
	/// particular values.
	/// </summary>
	private int _success;
	
	public ResSpeedUpMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteInt(stream, _success);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_success = SerializeUtils.ReadInt(stream);
	}
	
	public int Success
	{	
		get
		{
			return _success;
		}
		
		set
		{
			_success = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810101;
	}
}





/// <summary>
/// 开始押送结果
/// </summary>
public class ResStartEscortMessage : Message
{
	private int _result;
	
	public ResStartEscortMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The entire payload is one int. Its layout matches ResEndEscortMessage, and GetId is what
		// separates the two.
		SerializeUtils.WriteInt(stream, _result);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_result = SerializeUtils.ReadInt(stream);
	}
	
	public int Result
	{	
		get
		{
			return _result;
		}
		
		set
		{
			_result = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810119;
	}
}





/// <summary>
/// 开始护送请求返回
/// </summary>
public class ResStartTransportMessage : Message
{
	/// <summary>
	/// Written before _result, so a reader must consume the whole nested bean before it can reach
	/// the result int.
	/// </summary>
	private EscortPlayerDetailInfo _myselfShipInfo;
	private int _result;
	
	public ResStartTransportMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteBean(stream, _myselfShipInfo);
		SerializeUtils.WriteInt(stream, _result);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// The bean is read first and the int second, mirroring Serialize. Reversing either side
		// would misread both values.
		_myselfShipInfo = SerializeUtils.ReadBean<EscortPlayerDetailInfo>(stream);
		_result = SerializeUtils.ReadInt(stream);
	}
	
	public EscortPlayerDetailInfo MyselfShipInfo
	{	
		get
		{
			return _myselfShipInfo;
		}
		
		set
		{
			_myselfShipInfo = value;
		}
	}
	
	public int Result
	{	
		get
		{
			return _result;
		}
		
		set
		{
			_result = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 810118;
	}
}





/// <summary>
/// 角色成长升级
/// </summary>
public class ReqUpCharacterGrowthLevelMessage : Message
{
	private int _characterId;
	
	public ReqUpCharacterGrowthLevelMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The payload is one int character id, with no count or list.
		SerializeUtils.WriteInt(stream, _characterId);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_characterId = SerializeUtils.ReadInt(stream);
	}
	
	public int CharacterId
	{	
		get
		{
			return _characterId;
		}
		
		set
		{
			_characterId = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 222201;
	}
}





/// <summary>
/// 将军令兑换
/// </summary>
public class ReqSoulExchangeMessage : Message
{
	private int _type;
	
	public ReqSoulExchangeMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The payload is one int, written and read in the same position.
		SerializeUtils.WriteInt(stream, _type);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_type = SerializeUtils.ReadInt(stream);
	}
	
	public int Type
	{	
		get
		{
			return _type;
		}
		
		set
		{
			_type = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 207201;
	}
}





/// <summary>
/// 将军令交换信息返回
/// </summary>
public class ResExchangeInfoMessage : Message
{
	private ExchangeInfo _exchangeInfo;
	
	public ResExchangeInfoMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteBean(stream, _exchangeInfo);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// Replaces the field with a new object from ReadBean instead of updating the existing
		// ExchangeInfo.
		_exchangeInfo = SerializeUtils.ReadBean<ExchangeInfo>(stream);
	}
	
	public ExchangeInfo ExchangeInfo
	{	
		get
		{
			return _exchangeInfo;
		}
		
		set
		{
			_exchangeInfo = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 207101;
	}
}





/// <summary>
/// 探险任务项
/// </summary>
public class ExplorationMissionInfo : IMessageSerialize
{
	/// <summary>
	/// Implements IMessageSerialize instead of deriving from Message, so it has no id of its own.
	/// It reaches the wire only inside exploration responses, through WriteBean and ReadBean.
	/// </summary>
	private int _missionId;
	private int _state;
	private int _countDown;
	private List<int> _teamIds = new List<int>();
	
	public ExplorationMissionInfo()
	{
	}
	
	public void Serialize(Stream stream)
	{
		// Layout: three ints (mission id, state, countdown), then a short count and the team ids.
		// For example, a mission with teams 4 and 9 writes three ints, 2, 4 and 9.
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteInt(stream, _countDown);
		SerializeUtils.WriteShort(stream, (short)_teamIds.Count);
		for (int _i = 0; _i < _teamIds.Count; _i++)
		{
			SerializeUtils.WriteInt(stream, _teamIds[_i]);
		}
	}
	
	public void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
		_countDown = SerializeUtils.ReadInt(stream);
		// Unlike the escort messages, this reader starts from a new list. A reused object
		// therefore drops its previous team ids instead of appending to them.
		_teamIds = new List<int>();
		int teamIdsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < teamIdsCount; _i++)
		{
			_teamIds.Add(SerializeUtils.ReadInt(stream));
		}
	}
	
	public int missionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	public int state
	{	
		get
		{
			return _state;
		}
		
		set
		{
			_state = value;
		}
	}
	
	public int countDown
	{	
		get
		{
			return _countDown;
		}
		
		set
		{
			_countDown = value;
		}
	}
	
	/// <summary>
	/// Hands out the live list. SetTeamIds stores the caller's reference, and null would make
	/// Serialize throw on Count.
	/// </summary>
	public List<int> GetTeamIds()
	{
		return _teamIds;
	}
	
	public void SetTeamIds(List<int> teamIds)
	{
		_teamIds = teamIds;
	}
}





/// <summary>
/// 接受探险任务申请
/// </summary>
public class ReqAcceptExplorationMissionsMessage : Message
{
	private int _missionId;
	private List<int> _teamIds = new List<int>();
	
	public ReqAcceptExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The mission id comes before the team list. This matches the tail of
		// ExplorationMissionInfo but has no state or countdown.
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteShort(stream, (short)_teamIds.Count);
		for (int _i = 0; _i < _teamIds.Count; _i++)
		{
			SerializeUtils.WriteInt(stream, _teamIds[_i]);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
		// A new list is created before reading, so repeated Deserialize calls do not accumulate
		// team ids.
		_teamIds = new List<int>();
		int teamIdsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < teamIdsCount; _i++)
		{
			_teamIds.Add(SerializeUtils.ReadInt(stream));
		}
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	public List<int> GetTeamIds()
	{
		return _teamIds;
	}
	
	public void SetTeamIds(List<int> teamIds)
	{
		_teamIds = teamIds;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830100;
	}
}





/// <summary>
/// 探险加速
/// </summary>
public class ReqExplorationMissionSpeedUpMessage : Message
{
	private int _missionId;
	
	public ReqExplorationMissionSpeedUpMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The payload is one int mission id.
		SerializeUtils.WriteInt(stream, _missionId);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830102;
	}
}





/// <summary>
/// 获取探险任务领取奖励申请
/// </summary>
public class ReqGetExplorationMissionRewardsMessage : Message
{
	private int _missionId;
	
	public ReqGetExplorationMissionRewardsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Same one-int layout as ReqExplorationMissionSpeedUpMessage, so only the id returned by
		// GetId tells the receiver which request this is.
		SerializeUtils.WriteInt(stream, _missionId);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830101;
	}
}





/// <summary>
/// 刷新正在做的任务
/// </summary>
public class ReqRefreshDoingExplorationMissionsMessage : Message
{
	
	
	/// <summary>
	/// No payload in either direction. This request and ReqRefreshExplorationMissionsMessage differ
	/// only in their ids, 830104 and 830103.
	/// </summary>
	public ReqRefreshDoingExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830104;
	}
}





/// <summary>
/// 刷新探险申请
/// </summary>
public class ReqRefreshExplorationMissionsMessage : Message
{
	
	
	/// <summary>
	/// Also empty, so the id from GetId is the whole content of the message.
	/// </summary>
	public ReqRefreshExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830103;
	}
}





/// <summary>
/// 接受探险任务返回
/// </summary>
public class ResAcceptExplorationMissionsMessage : Message
{
	private int _missionId;
	private int _state;
	private List<ExplorationMissionInfo> _missions = new List<ExplorationMissionInfo>();
	
	public ResAcceptExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Two ints, then a short count, then each mission through WriteBean. With one mission, the
		// stream holds two ints, the short 1, then that bean's own layout.
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteShort(stream, (short)_missions.Count);
		for (int _i = 0; _i < _missions.Count; _i++)
		{
			SerializeUtils.WriteBean(stream, _missions[_i]);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
		// Starts a new list on each call, so old missions are never mixed with newly read ones.
		_missions = new List<ExplorationMissionInfo>();
		int missionsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < missionsCount; _i++)
		{
			// Each iteration relies on ReadBean consuming exactly one mission, so the next read
			// begins at the following one.
			_missions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream));
		}
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	public int State
	{	
		get
		{
			return _state;
		}
		
		set
		{
			_state = value;
		}
	}
	
	public List<ExplorationMissionInfo> GetMissions()
	{
		return _missions;
	}
	
	public void SetMissions(List<ExplorationMissionInfo> missions)
	{
		_missions = missions;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830200;
	}
}





/// <summary>
/// 每日刷新和接取探险次数重置通知
/// </summary>
public class ResetAcceptAndRefreshCountMessage : Message
{
	private int _dailyAcceptCount;
	private int _dailyRefreshCount;
	
	public ResetAcceptAndRefreshCountMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The accept count goes before the refresh count. These are the same two leading ints that
		// ResExplorationMissionsMessage sends before its other fields.
		SerializeUtils.WriteInt(stream, _dailyAcceptCount);
		SerializeUtils.WriteInt(stream, _dailyRefreshCount);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_dailyAcceptCount = SerializeUtils.ReadInt(stream);
		_dailyRefreshCount = SerializeUtils.ReadInt(stream);
	}
	
	public int DailyAcceptCount
	{	
		get
		{
			return _dailyAcceptCount;
		}
		
		set
		{
			_dailyAcceptCount = value;
		}
	}
	
	public int DailyRefreshCount
	{	
		get
		{
			return _dailyRefreshCount;
		}
		
		set
		{
			_dailyRefreshCount = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830206;
	}
}





/// <summary>
/// 探险任务列表
/// </summary>
public class ResExplorationMissionsMessage : Message
{
	private int _dailyAcceptCount;
	private int _dailyRefreshCount;
	private int _freeFreshTime;
	private List<ExplorationMissionInfo> _missions = new List<ExplorationMissionInfo>();
	private List<ExplorationMissionInfo> _curMissions = new List<ExplorationMissionInfo>();
	private List<int> _usedCharacters = new List<int>();
	private List<string> _scoreConfigs = new List<string>();
	
	public ResExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Fixed layout: three ints, then four length-prefixed lists in field order (missions,
		// current missions, used character ids, score strings). For example, 2 missions, 1 current
		// mission, 3 characters and no scores write three ints, 2, two beans, 1, one bean, 3,
		// three ints and 0.
		SerializeUtils.WriteInt(stream, _dailyAcceptCount);
		SerializeUtils.WriteInt(stream, _dailyRefreshCount);
		SerializeUtils.WriteInt(stream, _freeFreshTime);
		// Each of the four counts is a short, which limits every list to 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_missions.Count);
		for (int _i = 0; _i < _missions.Count; _i++)
		{
			SerializeUtils.WriteBean(stream, _missions[_i]);
		}
		SerializeUtils.WriteShort(stream, (short)_curMissions.Count);
		for (int _i = 0; _i < _curMissions.Count; _i++)
		{
			SerializeUtils.WriteBean(stream, _curMissions[_i]);
		}
		SerializeUtils.WriteShort(stream, (short)_usedCharacters.Count);
		for (int _i = 0; _i < _usedCharacters.Count; _i++)
		{
			SerializeUtils.WriteInt(stream, _usedCharacters[_i]);
		}
		SerializeUtils.WriteShort(stream, (short)_scoreConfigs.Count);
		for (int _i = 0; _i < _scoreConfigs.Count; _i++)
		{
			SerializeUtils.WriteString(stream, _scoreConfigs[_i]);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// Fields are assigned as they are read, so if a read throws partway through, the fields
		// before it already hold new values.
		_dailyAcceptCount = SerializeUtils.ReadInt(stream);
		_dailyRefreshCount = SerializeUtils.ReadInt(stream);
		_freeFreshTime = SerializeUtils.ReadInt(stream);
		// Every list is replaced with a new one before it is filled, so deserializing the same
		// instance again does not mix old and new entries.
		_missions = new List<ExplorationMissionInfo>();
		int missionsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < missionsCount; _i++)
		{
			_missions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream));
		}
		_curMissions = new List<ExplorationMissionInfo>();
		int curMissionsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < curMissionsCount; _i++)
		{
			_curMissions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream));
		}
		_usedCharacters = new List<int>();
		int usedCharactersCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < usedCharactersCount; _i++)
		{
			_usedCharacters.Add(SerializeUtils.ReadInt(stream));
		}
		// Score configs come last and are read with ReadString, matching the WriteString calls at
		// the end of Serialize.
		_scoreConfigs = new List<string>();
		int scoreConfigsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < scoreConfigsCount; _i++)
		{
			_scoreConfigs.Add(SerializeUtils.ReadString(stream));
		}
	}
	
	public int DailyAcceptCount
	{	
		get
		{
			return _dailyAcceptCount;
		}
		
		set
		{
			_dailyAcceptCount = value;
		}
	}
	
	public int DailyRefreshCount
	{	
		get
		{
			return _dailyRefreshCount;
		}
		
		set
		{
			_dailyRefreshCount = value;
		}
	}
	
	public int FreeFreshTime
	{	
		get
		{
			return _freeFreshTime;
		}
		
		set
		{
			_freeFreshTime = value;
		}
	}
	
	/// <summary>
	/// Each getter here returns the live list, and each setter stores the caller's reference as is.
	/// </summary>
	public List<ExplorationMissionInfo> GetMissions()
	{
		return _missions;
	}
	
	public void SetMissions(List<ExplorationMissionInfo> missions)
	{
		_missions = missions;
	}
	
	public List<ExplorationMissionInfo> GetCurMissions()
	{
		return _curMissions;
	}
	
	public void SetCurMissions(List<ExplorationMissionInfo> curMissions)
	{
		_curMissions = curMissions;
	}
	
	public List<int> GetUsedCharacters()
	{
		return _usedCharacters;
	}
	
	public void SetUsedCharacters(List<int> usedCharacters)
	{
		_usedCharacters = usedCharacters;
	}
	
	public List<string> GetScoreConfigs()
	{
		return _scoreConfigs;
	}
	
	public void SetScoreConfigs(List<string> scoreConfigs)
	{
		_scoreConfigs = scoreConfigs;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830207;
	}
}





/// <summary>
/// 探险加速返回
/// </summary>
public class ResExplorationMissionSpeedUpMessage : Message
{
	private int _missionId;
	private int _state;
	
	public ResExplorationMissionSpeedUpMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Same two-int layout as ResGetExplorationMissionRewardsMessage, and GetId is what tells
		// the two responses apart.
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _state);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	public int State
	{	
		get
		{
			return _state;
		}
		
		set
		{
			_state = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830202;
	}
}





/// <summary>
/// 领取已完成的探险任务的奖励返回
/// </summary>
public class ResGetExplorationMissionRewardsMessage : Message
{
	private int _missionId;
	private int _state;
	
	public ResGetExplorationMissionRewardsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// The mission id is written before the state, and Deserialize reads them in that order.
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _state);
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		_missionId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}
	
	public int MissionId
	{	
		get
		{
			return _missionId;
		}
		
		set
		{
			_missionId = value;
		}
	}
	
	public int State
	{	
		get
		{
			return _state;
		}
		
		set
		{
			_state = value;
		}
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830201;
	}
}





/// <summary>
/// 刷新返回
/// </summary>
public class ResRefreshDoingExplorationMissionsMessage : Message
{
	private List<ExplorationMissionInfo> _missions = new List<ExplorationMissionInfo>();
	
	public ResRefreshDoingExplorationMissionsMessage()
	{
	}
	
	/// <summary>
	/// 消息序列化
	/// </summary>
	public override void Serialize(Stream stream)
	{
		// Only a short count and the beans follow, with no other fields. An empty list writes just
		// a zero count.
		SerializeUtils.WriteShort(stream, (short)_missions.Count);
		for (int _i = 0; _i < _missions.Count; _i++)
		{
			SerializeUtils.WriteBean(stream, _missions[_i]);
		}
	}
	
	/// <summary>
	/// 消息反序列化
	/// </summary>
	public override void Deserialize(Stream stream)
	{
		// A new list is built on every call, so the result holds only the missions from this
		// stream.
		_missions = new List<ExplorationMissionInfo>();
		int missionsCount = SerializeUtils.ReadShort(stream);
		for (int _i = 0; _i < missionsCount; _i++)
		{
			_missions.Add(SerializeUtils.ReadBean<ExplorationMissionInfo>(stream));
		}
	}
	
	public List<ExplorationMissionInfo> GetMissions()
	{
		return _missions;
	}
	
	public void SetMissions(List<ExplorationMissionInfo> missions)
	{
		_missions = missions;
	}
	
	/// <summary>
	/// 获取消息编号，用于网络传输
	/// </summary>
	public override int GetId()
	{
		return 830205;
	}
}
