/*
 * A payload-free request whose serializer methods are both empty, leaving the GetId value as the
 * only thing that sets it apart.
 */
using System.IO;

/// <summary>
/// 请求奖池奖励信息
/// </summary>
public class ReqMillionPoolRewardInfoMessage : Message{
	public ReqMillionPoolRewardInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 316203;   
	}
}
