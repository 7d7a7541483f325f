/*
 * Response message holding a single int point value, encoded as one int. GetId gives this message
 * type's constant id.
 */
using System.IO;

public class ResRankRewardMessage:Message {
        private int _point;


    public ResRankRewardMessage() {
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
        return 209108;
    }
}
