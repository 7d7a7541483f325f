/*
 * A response wrapping one MemoryRoadBaseInfo bean. Serialize passes it to WriteBean and
 * Deserialize replaces the field with the bean that ReadBean returns, so the whole body is that
 * one bean's encoding.
 */
using System.IO;

/// <summary>
/// 返回回忆之路信息
/// </summary>
public class ResMemoryRoadInfosMessage : Message{
	private MemoryRoadBaseInfo _memoryRoadBaseInfo;
	
	public ResMemoryRoadInfosMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteBean(stream, _memoryRoadBaseInfo);		 
	}
	
	public override void Deserialize(Stream stream){		
		_memoryRoadBaseInfo = SerializeUtils.ReadBean<MemoryRoadBaseInfo>(stream);		 
	}
	
	/// <summary>
	/// 回忆之路基本信息
	/// </summary>
	public MemoryRoadBaseInfo MemoryRoadBaseInfo{
		get{ return _memoryRoadBaseInfo; }
		set{ _memoryRoadBaseInfo = value; }
	}
	
	public override int GetId(){
		return 220103;   
	}
}
