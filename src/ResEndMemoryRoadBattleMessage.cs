/*
 * A response holding one int result code. The whole body is that int, written and read through
 * SerializeUtils, and values outside the documented ones pass through unchanged.
 */
using System.IO;

/// <summary>
/// 回忆之路战斗结束
/// </summary>
public class ResEndMemoryRoadBattleMessage : Message{
	private int _result;
	
	public ResEndMemoryRoadBattleMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _result);		 
	}
	
	public override void Deserialize(Stream stream){		
		_result = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// 0：失败 1：成功
	/// </summary>
	public int Result{
		get{ return _result; }
		set{ _result = value; }
	}
	
	public override int GetId(){
		return 220104;   
	}
}
