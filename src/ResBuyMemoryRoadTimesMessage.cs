/*
 * A response whose body is one int status code, written and read as a single int. The codes listed
 * on Status are passed through without any range check.
 */
using System.IO;

/// <summary>
/// 购买回忆之路次数返回
/// </summary>
public class ResBuyMemoryRoadTimesMessage : Message{
	private int _status;
	
	public ResBuyMemoryRoadTimesMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _status);		 
	}
	
	public override void Deserialize(Stream stream){		
		_status = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// -1：今日购买次数已上限 0：失败 1：成功
	/// </summary>
	public int Status{
		get{ return _status; }
		set{ _status = value; }
	}
	
	public override int GetId(){
		return 220102;   
	}
}
