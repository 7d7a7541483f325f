/*
 * Sends the mail ids as a short count followed by one long per id. Deserialize reads the count and
 * then that many longs into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 请求批量删除邮件
/// </summary>
public class ReqBatchDeleteMailMessage : Message{
	private List<long> _mailIdList = new List<long>();
	
	public ReqBatchDeleteMailMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		// An empty list sends only the zero count, and the reader then adds nothing.
		SerializeUtils.WriteShort(stream, (short)_mailIdList.Count);
		for(int mailIdListI = 0; mailIdListI < _mailIdList.Count; mailIdListI++){
			SerializeUtils.WriteLong(stream, _mailIdList[mailIdListI]);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_mailIdList = new List<long>();
		int _mailIdList_length = SerializeUtils.ReadShort(stream);
		for(int _mailIdListI = 0; _mailIdListI < _mailIdList_length; _mailIdListI++){
			_mailIdList.Add(SerializeUtils.ReadLong(stream));
		}				 
	}
	
	/// <summary>
	/// 要删除的邮件id列表
	/// </summary>
	public List<long> GetMailIdList(){ return _mailIdList; }
	/// <summary>
	/// Keeps the caller's list by reference. It must not be null when Serialize runs, because its
	/// Count is read first.
	/// </summary>
	public void SetMailIdList(List<long> mailIdList){ _mailIdList = mailIdList; }
	/// <summary>
	/// Request id 500205 pairs with the reply ResBatchDeleteMailMessage, id 500105.
	/// </summary>
	public override int GetId(){
		return 500205;   
	}
}
