/*
 * Carries a single integer commodity id and writes or reads it as one int through SerializeUtils,
 * so the encoded form holds just that value.
 */
using System.IO;

public class FirstChargeCommodityInfo:IMessageSerialize {
        private int _commodityId;


    public FirstChargeCommodityInfo() {
    }

    public  void Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_commodityId);
	}

    public  void Deserialize(System.IO.Stream stream){
         
                _commodityId=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int CommodityId {
		get { return _commodityId; } 
		set { _commodityId = value; } 
	}
}
