/*
 * Request message whose only content is an int type value, encoded as one int. GetId gives the
 * fixed id for this message type.
 */
using System;
using System.IO;

public class ReqRankingDataMessage:Message {
        private int _type;


    public ReqRankingDataMessage() {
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
        return 209201;
    }
}
