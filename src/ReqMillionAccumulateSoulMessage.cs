/*
 * A request with no payload: Serialize writes nothing and Deserialize reads nothing, so only its
 * GetId value distinguishes it.
 */
using System.IO;

/// <summary>
/// 领取永恒记忆累积信仰奖励
/// </summary>
public class ReqMillionAccumulateSoulMessage : Message{
	public ReqMillionAccumulateSoulMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 316205;   
	}
}
