/*
 * Response message carrying one int point value, written and read as a single int. GetId returns
 * the fixed id for this message type.
 */
using System.IO;

public class ResPlayerRankPointMessage:Message {
        private int _point;


    public ResPlayerRankPointMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_point);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _point=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int Point {
		get { return _point; } 
		set { _point = value; } 
	}
	 
    public override int GetId() {
        return 209107;
    }
}
