/*
 * A response holding an int id list, sent as a short count followed by each id and read back the
 * same way.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 已兑换的列表详情
/// </summary>
public class ResMillionListMessage : Message{
	private List<int> _idList = new List<int>();
	
	public ResMillionListMessage(){
	}
	 
	public override void Serialize(Stream stream){	
		SerializeUtils.WriteShort(stream, (short)_idList.Count);
		foreach(int v in _idList)
		{
			SerializeUtils.WriteInt(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		// Read ids are added after any already in the list, so a reused instance keeps its earlier
		// ids.
		int _idList_length = SerializeUtils.ReadShort(stream);
		for(int _idListI = 0; _idListI < _idList_length; _idListI++){
			_idList.Add(SerializeUtils.ReadInt(stream));
		}				 
	}
	
	public List<int> GetIdList(){ return _idList; }
	public void SetIdList(List<int> idList){ _idList = idList; }
	public override int GetId(){
		return 316106;   
	}
}
