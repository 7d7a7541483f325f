/*
 * Request message holding one player id, encoded as a single long. GetId returns the fixed id
 * reported for this message type.
 */
using System.IO;

public class ReqRankPlayerInfoMessage:Message {
        private long _playerId;


    public ReqRankPlayerInfoMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteLong(stream,_playerId);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _playerId=SerializeUtils.ReadLong(stream); 
				}
    	 
	public long PlayerId {
		get { return _playerId; } 
		set { _playerId = value; } 
	}
	 
    public override int GetId() {
        return 209203;
    }
}
