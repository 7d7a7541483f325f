/*
 * Carries a batch delete result: an int state code followed by a list of long mail ids, sent as a
 * short count and then each id. Deserialize reads them back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 批量删除邮件返回
/// </summary>
public class ResBatchDeleteMailMessage : Message{
	private int _state;
	private List<long> _sucIdList = new List<long>();
	
	public ResBatchDeleteMailMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _state);
		// Because the count is cast to short, the list must stay at 32767 ids or fewer for the
		// reader to see the same count.
		SerializeUtils.WriteShort(stream, (short)_sucIdList.Count);
		for(int sucIdListI = 0; sucIdListI < _sucIdList.Count; sucIdListI++){
			SerializeUtils.WriteLong(stream, _sucIdList[sucIdListI]);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_state = SerializeUtils.ReadInt(stream);		 
		// A fresh list is made, so ids left in a reused instance are dropped.
		_sucIdList = new List<long>();
		int _sucIdList_length = SerializeUtils.ReadShort(stream);
		for(int _sucIdListI = 0; _sucIdListI < _sucIdList_length; _sucIdListI++){
			_sucIdList.Add(SerializeUtils.ReadLong(stream));
		}				 
	}
	
	/// <summary>
	/// -1:没有这些邮件  0：失败  1：成功
	/// </summary>
	public int State{
		get{ return _state; }
		set{ _state = value; }
	}
	/// <summary>
	/// 删除成功的邮件id列表
	/// </summary>
	public List<long> GetSucIdList(){ return _sucIdList; }
	public void SetSucIdList(List<long> sucIdList){ _sucIdList = sucIdList; }
	public override int GetId(){
		return 500105;   
	}
}
