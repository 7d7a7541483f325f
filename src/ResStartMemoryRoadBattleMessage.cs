/*
 * A response with a single int status as its body, written and read through SerializeUtils. The
 * negative refusal codes listed on Status are passed through without checks.
 */
using System.IO;

/// <summary>
/// 开始回忆之路战斗返回
/// </summary>
public class ResStartMemoryRoadBattleMessage : Message{
	private int _status;
	
	public ResStartMemoryRoadBattleMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _status);		 
	}
	
	public override void Deserialize(Stream stream){		
		_status = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// -1：扫荡中 -2：当日次数已达上限 0：失败 1：成功
	/// </summary>
	public int Status{
		get{ return _status; }
		set{ _status = value; }
	}
	
	public override int GetId(){
		return 220101;   
	}
}
