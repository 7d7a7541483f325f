/*
 * Request message with a single int type field, written and read as one int. GetId returns this
 * message type's constant id.
 */
using System;
using System.IO;

public class ReqRankRewardMessage:Message {
        private int _type;


    public ReqRankRewardMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_type);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _type=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int Type {
		get { return _type; } 
		set { _type = value; } 
	}
	 
    public override int GetId() {
        return 209202;
    }
}
