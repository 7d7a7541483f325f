/*
 * Carries activity state: an int flag, two longs (remaining seconds and a total) and an int id
 * list. Serialize writes the int, both longs, a short count and then each id; Deserialize reads
 * them in the same order. The field sequence must therefore stay identical in both methods.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 返回永恒记忆信息
/// </summary>
public class ResMillionInfoMessage : Message{
	private int _open;
	private long _closeSeconds;
	private long _soul;
	private List<int> _sellingList = new List<int>();
	
	public ResMillionInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _open);		
		SerializeUtils.WriteLong(stream, _closeSeconds);		
		SerializeUtils.WriteLong(stream, _soul);		
		// The short cast limits the list to 32767 ids if the reader is to see the right count.
		SerializeUtils.WriteShort(stream, (short)_sellingList.Count);
		foreach(int v in _sellingList)
		{
			SerializeUtils.WriteInt(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_open = SerializeUtils.ReadInt(stream);		
		_closeSeconds = SerializeUtils.ReadLong(stream);		
		_soul = SerializeUtils.ReadLong(stream);		 
		// Ids are appended to the existing list, so decode into a new instance to avoid mixing in
		// old entries.
		int _sellingList_length = SerializeUtils.ReadShort(stream);
		for(int _sellingListI = 0; _sellingListI < _sellingList_length; _sellingListI++){
			_sellingList.Add(SerializeUtils.ReadInt(stream));
		}				 
	}
	
	/// <summary>
	/// 活动是否开启 0-未开启 1-开启
	/// </summary>
	public int Open{
		get{ return _open; }
		set{ _open = value; }
	}
	/// <summary>
	/// 距离活动结束时间
	/// </summary>
	public long CloseSeconds{
		get{ return _closeSeconds; }
		set{ _closeSeconds = value; }
	}
	/// <summary>
	/// 玩家信仰
	/// </summary>
	public long Soul{
		get{ return _soul; }
		set{ _soul = value; }
	}
	/// <summary>
	/// 可兑换物品id列表
	/// </summary>
	public List<int> GetSellingList(){ return _sellingList; }
	public void SetSellingList(List<int> sellingList){ _sellingList = sellingList; }
	public override int GetId(){
		return 316104;   
	}
}
