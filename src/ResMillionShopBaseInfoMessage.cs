/*
 * A response made only of a list of ShopBaseInfo beans, written as a short count and then each
 * bean, and decoded in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 永恒记忆兑换ufi
/// </summary>
public class ResMillionShopBaseInfoMessage : Message{
	private List<ShopBaseInfo> _infos = new List<ShopBaseInfo>();
	
	public ResMillionShopBaseInfoMessage(){
	}
	 
	public override void Serialize(Stream stream){	
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach(ShopBaseInfo v in _infos)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		// Decoded beans are appended to the current list, and the writer's short cast keeps a
		// correct count only up to 32767 entries.
		int _infos_length = SerializeUtils.ReadShort(stream);
		for(int _infosI = 0; _infosI < _infos_length; _infosI++){
			_infos.Add(SerializeUtils.ReadBean<ShopBaseInfo>(stream));
		}				 
	}
	
	/// <summary>
	/// 永恒记忆商店信息
	/// </summary>
	public List<ShopBaseInfo> GetInfos(){ return _infos; }
	public void SetInfos(List<ShopBaseInfo> infos){ _infos = infos; }
	public override int GetId(){
		return 316206;   
	}
}
