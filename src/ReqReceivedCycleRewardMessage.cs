/*
 * A request with an empty body: both serializer methods do nothing, so the GetId value is all that
 * identifies it.
 */
using System.IO;

/// <summary>
/// 领取返回关卡返回通关奖励
/// </summary>
public class ReqReceivedCycleRewardMessage : Message{
	public ReqReceivedCycleRewardMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 220202;   
	}
}
