/*
 * A request with an empty body: Serialize and Deserialize touch no bytes, so the value from GetId
 * alone identifies it.
 */
using System.IO;

/// <summary>
/// 购买回忆之路次数
/// </summary>
public class ReqBuyMemoryRoadTimesMessage : Message{
	public ReqBuyMemoryRoadTimesMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 220203;   
	}
}
