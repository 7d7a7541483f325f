/*
 * A response carrying a long total and a list of MillionPoolRewardInfo beans. Serialize writes the
 * long first, then a short count and each bean; Deserialize reads the long, then the count and
 * that many beans. Both methods must keep this order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 奖池奖励个人信息
/// </summary>
public class ResMillionPoolRewardSelfInfosMessage : Message{
	private long _soul;
	private List<MillionPoolRewardInfo> _millionPoolRewardInfos = new List<MillionPoolRewardInfo>();
	
	public ResMillionPoolRewardSelfInfosMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteLong(stream, _soul);		
		// Because of the short cast, the list must stay at or under 32767 beans.
		SerializeUtils.WriteShort(stream, (short)_millionPoolRewardInfos.Count);
		foreach(MillionPoolRewardInfo v in _millionPoolRewardInfos)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_soul = SerializeUtils.ReadLong(stream);		 
		// New beans are appended to the existing list instead of replacing it.
		int _millionPoolRewardInfos_length = SerializeUtils.ReadShort(stream);
		for(int _millionPoolRewardInfosI = 0; _millionPoolRewardInfosI < _millionPoolRewardInfos_length; _millionPoolRewardInfosI++){
			_millionPoolRewardInfos.Add(SerializeUtils.ReadBean<MillionPoolRewardInfo>(stream));
		}				 
	}
	
	/// <summary>
	/// 个人当前累计信仰数
	/// </summary>
	public long Soul{
		get{ return _soul; }
		set{ _soul = value; }
	}
	/// <summary>
	/// 领取奖励的具体信息
	/// </summary>
	public List<MillionPoolRewardInfo> GetMillionPoolRewardInfos(){ return _millionPoolRewardInfos; }
	public void SetMillionPoolRewardInfos(List<MillionPoolRewardInfo> millionPoolRewardInfos){ _millionPoolRewardInfos = millionPoolRewardInfos; }
	public override int GetId(){
		return 316107;   
	}
}
