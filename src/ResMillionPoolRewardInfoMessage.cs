/*
 * A response that is only a list of MillionPoolRewardInfo beans: a short count, then each bean,
 * read back by Deserialize in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 返回奖池奖励信息
/// </summary>
public class ResMillionPoolRewardInfoMessage : Message{
	private List<MillionPoolRewardInfo> _millionPoolRewardInfo = new List<MillionPoolRewardInfo>();
	
	public ResMillionPoolRewardInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){	
		// Keep the list to 32767 entries or fewer, since its count is cast to short before
		// writing.
		SerializeUtils.WriteShort(stream, (short)_millionPoolRewardInfo.Count);
		foreach(MillionPoolRewardInfo v in _millionPoolRewardInfo)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		// Beans are added to whatever the list already holds, so use a fresh instance for each
		// decode.
		int _millionPoolRewardInfo_length = SerializeUtils.ReadShort(stream);
		for(int _millionPoolRewardInfoI = 0; _millionPoolRewardInfoI < _millionPoolRewardInfo_length; _millionPoolRewardInfoI++){
			_millionPoolRewardInfo.Add(SerializeUtils.ReadBean<MillionPoolRewardInfo>(stream));
		}				 
	}
	
	public List<MillionPoolRewardInfo> GetMillionPoolRewardInfo(){ return _millionPoolRewardInfo; }
	public void SetMillionPoolRewardInfo(List<MillionPoolRewardInfo> millionPoolRewardInfo){ _millionPoolRewardInfo = millionPoolRewardInfo; }
	public override int GetId(){
		return 316103;   
	}
}
