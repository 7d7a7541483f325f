/*
 * A response whose body is a single int id, written by Serialize and read by Deserialize, with no
 * other fields and no range check.
 */
using System.IO;

/// <summary>
/// 返回经脉信息
/// </summary>
public class ResMeridiansInfoMessage : Message{
	private int _curId;
	
	public ResMeridiansInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _curId);		 
	}
	
	public override void Deserialize(Stream stream){		
		_curId = SerializeUtils.ReadInt(stream);		 
	}
	
	/// <summary>
	/// 当前点的Id:0-没有激活
	/// </summary>
	public int curId{
		get{ return _curId; }
		set{ _curId = value; }
	}
	
	public override int GetId(){
		return 832201;   
	}
}
