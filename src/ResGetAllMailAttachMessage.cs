/*
 * Carries a claim-all result: an int state code, then a list of long mail ids sent as a short
 * count and each id. Deserialize reads the state, the count and that many ids, in the same order
 * Serialize writes them.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 一键领取所有返回
/// </summary>
public class ResGetAllMailAttachMessage : Message{
	private int _state;
	private List<long> _sucIdList = new List<long>();
	
	public ResGetAllMailAttachMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _state);
		// The count goes out as a short, so the list must stay at or under 32767 ids for the
		// reader to get the same length.
		SerializeUtils.WriteShort(stream, (short)_sucIdList.Count);
		for(int sucIdListI = 0; sucIdListI < _sucIdList.Count; sucIdListI++){
			SerializeUtils.WriteLong(stream, _sucIdList[sucIdListI]);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_state = SerializeUtils.ReadInt(stream);		 
		// Replacing the list before reading means a reused instance holds only the newly decoded
		// ids.
		_sucIdList = new List<long>();
		int _sucIdList_length = SerializeUtils.ReadShort(stream);
		for(int _sucIdListI = 0; _sucIdListI < _sucIdList_length; _sucIdListI++){
			_sucIdList.Add(SerializeUtils.ReadLong(stream));
		}				 
	}
	
	/// <summary>
	/// -1：没有可领取的附件 0：失败 1：成功
	/// </summary>
	public int State{
		get{ return _state; }
		set{ _state = value; }
	}
	/// <summary>
	/// 成功领取附件的邮件id
	/// </summary>
	public List<long> GetSucIdList(){ return _sucIdList; }
	public void SetSucIdList(List<long> sucIdList){ _sucIdList = sucIdList; }
	public override int GetId(){
		return 500103;   
	}
}
