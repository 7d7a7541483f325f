/*
 * Request message carrying a particle id, a one-byte operate type and a count, encoded as int,
 * byte, int in that order. GetId supplies this message type's constant id.
 */
using System.IO;

public class ReqNuclearFusionMessage:Message {
        private int _particleId;
    private byte _operateType;
    private int _num;


    public ReqNuclearFusionMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_particleId);
                // Written as a single byte, so the operate type is limited to values 0 through
                // 255.
                SerializeUtils.WriteByte(stream,_operateType);
                SerializeUtils.WriteInt(stream,_num);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _particleId=SerializeUtils.ReadInt(stream); 
                _operateType=SerializeUtils.ReadByte(stream); 
                _num=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int ParticleId {
		get { return _particleId; } 
		set { _particleId = value; } 
	}
	public byte OperateType {
		get { return _operateType; } 
		set { _operateType = value; } 
	}
	public int Num {
		get { return _num; } 
		set { _num = value; } 
	}
	 
    public override int GetId() {
        return 110201;
    }
}
