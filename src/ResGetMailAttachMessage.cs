/*
 * A response carrying a long mail id and then an int state code, which both methods handle in that
 * order. State may be any of the five codes listed on it, from -3 to 1, and nothing here rejects
 * other values.
 */
using System.IO;

/// <summary>
/// 领取附件返回
/// </summary>
public class ResGetMailAttachMessage : Message{
	private long _mailId;
	private int _state;
	
	public ResGetMailAttachMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteLong(stream, _mailId);		
		SerializeUtils.WriteInt(stream, _state);		 
	}
	
	public override void Deserialize(Stream stream){		
		_mailId = SerializeUtils.ReadLong(stream);		
		_state = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// 邮件ID
	/// </summary>
	public long MailId{
		get{ return _mailId; }
		set{ _mailId = value; }
	}
	/// <summary>
	/// -3：未到获取时间 -2：没有附件 -1：没有邮件 0：失败 1：成功
	/// </summary>
	public int State{
		get{ return _state; }
		set{ _state = value; }
	}
	
	public override int GetId(){
		return 500102;   
	}
}
