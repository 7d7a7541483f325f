/*
 * Uses the same two-field layout as the other mail responses: a long mail id followed by an int
 * state code. Serialize and Deserialize handle them in that order, and the state value is not
 * range-checked.
 */
using System.IO;

/// <summary>
/// 阅读邮件返回
/// </summary>
public class ResReadMailMessage : Message{
	private long _mailId;
	private int _state;
	
	public ResReadMailMessage(){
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
	/// -1：没有这封邮件 0：失败 1：成功
	/// </summary>
	public int State{
		get{ return _state; }
		set{ _state = value; }
	}
	
	public override int GetId(){
		return 500101;   
	}
}
