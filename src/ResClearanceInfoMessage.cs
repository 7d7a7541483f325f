using System.IO;

/// <summary>
/// Reply carrying clearance data and reward data for a level.
/// </summary>
public class ResClearanceInfoMessage : Message {
	
	private ClearanceInfo _clearanceInfo;
	private LevelRewardInfo _levelRewardInfo;
    
    public ResClearanceInfoMessage()
    {
		
    }
    /// <summary>
    /// The clearance bean is written first and the reward bean second. Deserialize reads them back
    /// in that same order.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _clearanceInfo);
		SerializeUtils.WriteBean(stream, _levelRewardInfo);
				
    }
    public override void Deserialize(Stream stream)
    {
				// Each bean is read with its own type. Reordering these two reads would misread
				// the stream.
				_clearanceInfo = SerializeUtils.ReadBean<ClearanceInfo>(stream);
		_levelRewardInfo = SerializeUtils.ReadBean<LevelRewardInfo>(stream);
				
    }
	public ClearanceInfo ClearanceInfo {
		get{return _clearanceInfo;}
		set{_clearanceInfo = value;}
	}
	public LevelRewardInfo LevelRewardInfo {
		get{return _levelRewardInfo;}
		set{_levelRewardInfo = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102101;
    }
}
