/*
 * Holds one reward entry: an int id plus a list of ItemInfo beans, converted to and from a stream
 * through SerializeUtils. Deserialize reads in exactly the order Serialize writes: the int, a
 * short count, then each bean.
 */
using System.Collections.Generic;
using System.IO;

public class MillionReward : IMessageSerialize{
	private int _millionId;
	private List<ItemInfo> _lotteryReward = new List<ItemInfo>();
	
	public MillionReward(){
	}
	
	public void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _millionId);		
		// The count is cast to short, so the list must hold at most 32767 items for the reader to
		// see the same length.
		SerializeUtils.WriteShort(stream, (short)_lotteryReward.Count);
		foreach(ItemInfo v in _lotteryReward)
		{
			SerializeUtils.WriteBean(stream, v);
		}					 
	}
	
	public void Deserialize(Stream stream){		
		_millionId = SerializeUtils.ReadInt(stream);		 
		int _lotteryReward_length = SerializeUtils.ReadShort(stream);
		for(int _lotteryRewardI = 0; _lotteryRewardI < _lotteryReward_length; _lotteryRewardI++){
			// Items are appended to the current list, so reading into a used instance keeps its
			// old items.
			_lotteryReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}				 
	}
	
	public int MillionId{
		get{ return _millionId; }
		set{ _millionId = value; }
	}
	public List<ItemInfo> GetLotteryReward(){ return _lotteryReward; }
	public void SetLotteryReward(List<ItemInfo> lotteryReward){ _lotteryReward = lotteryReward; }
}
