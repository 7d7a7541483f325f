using System.IO;

/// <summary>
/// Request to claim every star reward for one difficulty at once.
/// </summary>
public class ReqReceiveAllLevelStarRewardMessage : Message {
	
	private int _difficulty;
    
    public ReqReceiveAllLevelStarRewardMessage()
    {
		
    }
    /// <summary>
    /// The payload is a single int difficulty, four bytes.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
				
    }
	public int Difficulty {
		get{return _difficulty;}
		set{_difficulty = value;}
	}
	
    public override int GetId()
    {
        // Message id. The matching reply shares the last digits under the 1021xx range.
        return 102206;
    }
}
