/*
 * A response whose whole body is one MailInfo bean, written by WriteBean and replaced by
 * ReadBean's result on decode, with no count or other field before it.
 */
using System.IO;

/// <summary>
/// 推送邮件
/// </summary>
public class ResNewMailMessage : Message{
	private MailInfo _mailInfo;
	
	public ResNewMailMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteBean(stream, _mailInfo);		 
	}
	
	public override void Deserialize(Stream stream){		
		_mailInfo = SerializeUtils.ReadBean<MailInfo>(stream);		 
	}
	
	/// <summary>
	/// 新邮件信息
	/// </summary>
	public MailInfo MailInfo{
		get{ return _mailInfo; }
		set{ _mailInfo = value; }
	}
	
	public override int GetId(){
		return 500107;   
	}
}
