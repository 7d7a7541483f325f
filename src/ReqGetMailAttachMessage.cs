/*
 * A request whose body is one long mail id, written and read by SerializeUtils as a single long
 * with nothing before or after it.
 */
using System.IO;

/// <summary>
/// 请求获取附件
/// </summary>
public class ReqGetMailAttachMessage : Message{
	private long _mailId;
	
	public ReqGetMailAttachMessage(){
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
		return 500202;   
	}
}
