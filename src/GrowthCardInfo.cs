/*
 * Holds a commodity id and a used value as two ints. Serialize writes the commodity id first and
 * Deserialize reads in that same order, so each method mirrors the other.
 */
using System.IO;

public class GrowthCardInfo:IMessageSerialize {
        private int _commodityId;
    private int _usedValue;


    public GrowthCardInfo() {
    }

    public  void Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_commodityId);
                SerializeUtils.WriteInt(stream,_usedValue);
	}

    public  void Deserialize(System.IO.Stream stream){
         
                _commodityId=SerializeUtils.ReadInt(stream); 
                _usedValue=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int CommodityId {
		get { return _commodityId; } 
		set { _commodityId = value; } 
	}
	public int UsedValue {
		get { return _usedValue; } 
		set { _usedValue = value; } 
	}
}
