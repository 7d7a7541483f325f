/*
 * A request carrying one int index as its whole body. Serialize writes it as a single int and
 * Deserialize reads it back, with nothing before or after it.
 */
using System.IO;

/// <summary>
/// 领取永恒记忆物品
/// </summary>
public class ReqExchangeMillionItemMessage : Message{
	private int _index;
	
	public ReqExchangeMillionItemMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _index);		 
	}
	
	public override void Deserialize(Stream stream){		
		_index = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// 领取第几个
	/// </summary>
	public int Index{
		get{ return _index; }
		set{ _index = value; }
	}
	
	public override int GetId(){
		return 316202;   
	}
}
