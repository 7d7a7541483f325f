/*
 * Carries a list of MailInfo beans. Serialize writes a short count and then each bean by index;
 * Deserialize reads the count and that many beans.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 返回邮件列表
/// </summary>
public class ResAllMailInfoMessage : Message{
	private List<MailInfo> _mailInfos = new List<MailInfo>();
	
	public ResAllMailInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){	
		SerializeUtils.WriteShort(stream, (short)_mailInfos.Count);
		for(int mailInfosI = 0; mailInfosI < _mailInfos.Count; mailInfosI++){
			SerializeUtils.WriteBean(stream, _mailInfos[mailInfosI]);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		// A new list is made before reading, so decoding into a reused instance replaces the
		// earlier mails instead of extending them.
		_mailInfos = new List<MailInfo>();
		int _mailInfos_length = SerializeUtils.ReadShort(stream);
		for(int _mailInfosI = 0; _mailInfosI < _mailInfos_length; _mailInfosI++){
			_mailInfos.Add(SerializeUtils.ReadBean<MailInfo>(stream));
		}				 
	}
	
	public List<MailInfo> GetMailInfos(){ return _mailInfos; }
	public void SetMailInfos(List<MailInfo> mailInfos){ _mailInfos = mailInfos; }
	public override int GetId(){
		return 500106;   
	}
}
