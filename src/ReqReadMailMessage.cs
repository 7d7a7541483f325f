/*
 * A request carrying a single long mail id. Serialize writes it and Deserialize reads it back,
 * with no other fields in the body.
 */
using System.IO;

/// <summary>
/// 请求阅读邮件
/// </summary>
public class ReqReadMailMessage : Message{
	private long _mailId;
	
	public ReqReadMailMessage(){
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
	
	public override int GetId(){
		return 500201;   
	}
}
