/*
 * Response message holding a one-byte return info, a one-byte type and an ItemInfo bean, encoded
 * as byte, byte, bean in that order.
 */
using System;
using System.IO;

public class ResNuclearFusionMessage:Message {
        private byte _returnInfo;
    private byte _type;
    /// <summary>
    /// Null on a new instance until it is assigned or set by Deserialize from
    /// ReadBean&lt;ItemInfo&gt;.
    /// </summary>
    private ItemInfo _itemInfo;


    public ResNuclearFusionMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // Both byte fields limit their values to the range 0 through 255.
                SerializeUtils.WriteByte(stream,_returnInfo);
                SerializeUtils.WriteByte(stream,_type);
                SerializeUtils.WriteBean(stream,_itemInfo);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _returnInfo=SerializeUtils.ReadByte(stream); 
                _type=SerializeUtils.ReadByte(stream); 
                _itemInfo=SerializeUtils.ReadBean<ItemInfo>(stream);
				}
    	 
	public byte ReturnInfo {
		get { return _returnInfo; } 
		set { _returnInfo = value; } 
	}
	public byte Type {
		get { return _type; } 
		set { _type = value; } 
	}
	public ItemInfo ItemInfo {
		get { return _itemInfo; } 
		set { _itemInfo = value; } 
	}
	 
    public override int GetId() {
        return 110101;
    }
}
