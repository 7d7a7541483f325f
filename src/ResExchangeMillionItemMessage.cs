/*
 * A response of two ints, result and then index. Serialize writes and Deserialize reads them in
 * that fixed order; swapping either pair of lines would swap the two values on the other side.
 * Neither value is range-checked.
 */
using System.IO;

/// <summary>
/// 兑换永恒记忆物品返回
/// </summary>
public class ResExchangeMillionItemMessage : Message{
	private int _result;
	private int _index;
	
	public ResExchangeMillionItemMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _result);		
		SerializeUtils.WriteInt(stream, _index);		 
	}
	
	public override void Deserialize(Stream stream){		
		_result = SerializeUtils.ReadInt(stream);		
		_index = SerializeUtils.ReadInt(stream);		 
	}
	
	public int Result{
		get{ return _result; }
		set{ _result = value; }
	}
	/// <summary>
	/// 领取第几个
	/// </summary>
	public int Index{
		get{ return _index; }
		set{ _index = value; }
	}
	
	public override int GetId(){
		return 316102;   
	}
}
