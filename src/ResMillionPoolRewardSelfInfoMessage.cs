/*
 * A response wrapping one MillionPoolRewardInfo bean. Serialize hands it to WriteBean and
 * Deserialize replaces the field with ReadBean's result, so the body is that single bean.
 */
using System.IO;

/// <summary>
/// 奖池奖励个人信息
/// </summary>
public class ResMillionPoolRewardSelfInfoMessage : Message{
	private MillionPoolRewardInfo _millionPoolRewardInfo;
	
	public ResMillionPoolRewardSelfInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteBean(stream, _millionPoolRewardInfo);		 
	}
	
	public override void Deserialize(Stream stream){		
		_millionPoolRewardInfo = SerializeUtils.ReadBean<MillionPoolRewardInfo>(stream);		 
	}
	
	public MillionPoolRewardInfo MillionPoolRewardInfo{
		get{ return _millionPoolRewardInfo; }
		set{ _millionPoolRewardInfo = value; }
	}
	
	public override int GetId(){
		return 316108;   
	}
}
