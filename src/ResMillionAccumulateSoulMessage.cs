/*
 * A response whose whole body is one long total. Serialize writes it with WriteLong and
 * Deserialize reads it back with ReadLong, with no other field.
 */
using System.IO;

/// <summary>
/// 永恒记忆累积信仰奖池信息
/// </summary>
public class ResMillionAccumulateSoulMessage : Message{
	private long _soul;
	
	public ResMillionAccumulateSoulMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteLong(stream, _soul);		 
	}
	
	public override void Deserialize(Stream stream){		
		_soul = SerializeUtils.ReadLong(stream);		 
	}
	
	/// <summary>
	/// 已记录的奖池累积信仰
	/// </summary>
	public long Soul{
		get{ return _soul; }
		set{ _soul = value; }
	}
	
	public override int GetId(){
		return 316105;   
	}
}
