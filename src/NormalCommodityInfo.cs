/*
 * Pairs a commodity id with a buy-time value and encodes both as ints, commodity id before buy
 * time. Any added field must be written and read at the same position in both methods.
 */
using System.IO;

public class NormalCommodityInfo:IMessageSerialize {
        private int _commodityId;
    private int _buyTime;


    public NormalCommodityInfo() {
    }

    public  void Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_commodityId);
                SerializeUtils.WriteInt(stream,_buyTime);
	}

    public  void Deserialize(System.IO.Stream stream){
         
                _commodityId=SerializeUtils.ReadInt(stream); 
                _buyTime=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int CommodityId {
		get { return _commodityId; } 
		set { _commodityId = value; } 
	}
	public int BuyTime {
		get { return _buyTime; } 
		set { _buyTime = value; } 
	}
}
