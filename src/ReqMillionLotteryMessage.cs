/*
 * A request whose body is one int type code, written by Serialize and read back by Deserialize.
 * Nothing here rejects values outside the four listed on Type.
 */
using System.IO;

/// <summary>
/// 领取永恒记忆
/// </summary>
public class ReqMillionLotteryMessage : Message{
	private int _type;
	
	public ReqMillionLotteryMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _type);		 
	}
	
	public override void Deserialize(Stream stream){		
		_type = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// 1-50次 2-100次 3-300次 4-1000次
	/// </summary>
	public int Type{
		get{ return _type; }
		set{ _type = value; }
	}
	
	public override int GetId(){
		return 316201;   
	}
}
