/*
 * A response that is just a list of MillionBaseInfo beans, sent as a short count followed by each
 * bean and read back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 永恒记忆 奖池 异兽ufi信息
/// </summary>
public class ResMillionRewardBaseInfoMessage : Message{
	private List<MillionBaseInfo> _infos = new List<MillionBaseInfo>();
	
	public ResMillionRewardBaseInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){	
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach(MillionBaseInfo v in _infos)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		// Entries are appended to the list already held. A count above 32767 cannot be sent intact
		// because of the short cast.
		int _infos_length = SerializeUtils.ReadShort(stream);
		for(int _infosI = 0; _infosI < _infos_length; _infosI++){
			_infos.Add(SerializeUtils.ReadBean<MillionBaseInfo>(stream));
		}				 
	}
	
	/// <summary>
	/// 永恒记忆池子信息
	/// </summary>
	public List<MillionBaseInfo> GetInfos(){ return _infos; }
	public void SetInfos(List<MillionBaseInfo> infos){ _infos = infos; }
	public override int GetId(){
		return 316207;   
	}
}
