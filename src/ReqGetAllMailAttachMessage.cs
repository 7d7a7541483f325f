/*
 * An empty-bodied request: neither serializer method reads or writes bytes, which leaves GetId's
 * value as its only content.
 */
using System.IO;

/// <summary>
/// 请求一键领取所有附件
/// </summary>
public class ReqGetAllMailAttachMessage : Message{
	public ReqGetAllMailAttachMessage(){
	}
	 
	public override void Serialize(Stream stream){
	}
	
	public override void Deserialize(Stream stream){
	}
	
	public override int GetId(){
		return 500203;   
	}
}
