/*
 * An empty-bodied request. Both serializer methods do nothing, so only the id returned by GetId
 * tells it apart.
 */
using System.IO;

/// <summary>
/// 请求打开一个穴位
/// </summary>
public class ReqMeridiansActiveMessage : Message{
	public ReqMeridiansActiveMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 832100;   
	}
}
