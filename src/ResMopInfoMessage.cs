using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reply to auto-clear, with a result int and one reward entry per clear.
/// </summary>
public class ResMopInfoMessage : Message {
	
	private int _msg;
	private List<LevelRewardInfo> _levelRewardInfos = new List<LevelRewardInfo>();
    
    public ResMopInfoMessage()
    {
		
    }
    /// <summary>
    /// The int result comes first, then a short count and that many reward beans. The count must
    /// stay within 32767.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _msg);
		SerializeUtils.WriteShort(stream, (short)_levelRewardInfos.Count);
		foreach(LevelRewardInfo tmp0 in _levelRewardInfos){
					SerializeUtils.WriteBean(stream, tmp0);
		}
				
    }
    /// <summary>
    /// Entries are appended to the existing list rather than replacing it, so use a fresh instance.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_msg = SerializeUtils.ReadInt(stream);
						// The short count is widened to int before the loop. A zero count means no
						// rewards follow.
						int  tmp0 = SerializeUtils.ReadShort(stream);
		for (int j = 0; j < tmp0; j++) {
			LevelRewardInfo  temp = SerializeUtils.ReadBean<LevelRewardInfo>(stream);
			_levelRewardInfos.Add(temp);
		}
				
    }
	public int Msg {
		get{return _msg;}
		set{_msg = value;}
	}
	public List<LevelRewardInfo> GetLevelRewardInfos() {
		return _levelRewardInfos;
	}
	public void SetLevelRewardInfos(List<LevelRewardInfo> levelRewardInfos) {
		_levelRewardInfos = levelRewardInfos;
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102102;
    }
}
