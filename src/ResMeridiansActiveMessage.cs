/*
 * A response whose body is one int state code, written and read as a single int by SerializeUtils.
 * The negative refusal codes listed on state are passed through unchecked.
 */
using System.IO;

/// <summary>
/// 打开一个穴位返回
/// </summary>
public class ResMeridiansActiveMessage : Message{
	private int _state;
	
	public ResMeridiansActiveMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _state);		 
	}
	
	public override void Deserialize(Stream stream){		
		_state = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// -1：当前没有开启的穴位 -2：アイテムの数が足りない -3亲の等级不足 0：失败 1：成功
	/// </summary>
	public int state{
		get{ return _state; }
		set{ _state = value; }
	}
	
	public override int GetId(){
		return 832200;   
	}
}
