using System.IO;

/// <summary>
/// 请求删除邮件
/// </summary>
public class ReqDeleteMailMessage : Message{
	private long _mailId;
	
	public ReqDeleteMailMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteLong(stream, _mailId);		 
	}
	
	public override void Deserialize(Stream stream){		
		_mailId = SerializeUtils.ReadLong(stream);		 
	}
	
	/// <summary>
	/// 邮件ID
	/// </summary>
	public long MailId{
		get{ return _mailId; }
		set{ _mailId = value; }
	}
	
	/// <summary>
	/// Request id 500204 pairs with the reply ResDeleteMailMessage, id 500104.
	/// </summary>
	public override int GetId(){
		return 500204;   
	}
}
