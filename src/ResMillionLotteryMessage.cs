/*
 * A lottery response of three ints (result, type, special position) and a list of MillionReward
 * beans. Serialize writes the three ints in that order, then a short count, then each reward as a
 * bean that carries its own nested item list. Deserialize mirrors this order exactly.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 永恒记忆抽奖返回
/// </summary>
public class ResMillionLotteryMessage : Message{
	private int _result;
	private int _type;
	private int _specialPos;
	private List<MillionReward> _millionReward = new List<MillionReward>();
	
	public ResMillionLotteryMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _result);		
		SerializeUtils.WriteInt(stream, _type);		
		SerializeUtils.WriteInt(stream, _specialPos);		
		// The count is cast to short, so at most 32767 rewards make the trip with their count
		// intact.
		SerializeUtils.WriteShort(stream, (short)_millionReward.Count);
		foreach(MillionReward v in _millionReward)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_result = SerializeUtils.ReadInt(stream);		
		_type = SerializeUtils.ReadInt(stream);		
		_specialPos = SerializeUtils.ReadInt(stream);		 
		// Decoded rewards are appended to the current list rather than replacing it.
		int _millionReward_length = SerializeUtils.ReadShort(stream);
		for(int _millionRewardI = 0; _millionRewardI < _millionReward_length; _millionRewardI++){
			_millionReward.Add(SerializeUtils.ReadBean<MillionReward>(stream));
		}				 
	}
	
	public int Result{
		get{ return _result; }
		set{ _result = value; }
	}
	public int Type{
		get{ return _type; }
		set{ _type = value; }
	}
	public int SpecialPos{
		get{ return _specialPos; }
		set{ _specialPos = value; }
	}
	public List<MillionReward> GetMillionReward(){ return _millionReward; }
	public void SetMillionReward(List<MillionReward> millionReward){ _millionReward = millionReward; }
	public override int GetId(){
		return 316101;   
	}
}
