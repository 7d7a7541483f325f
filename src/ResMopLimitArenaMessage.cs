using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reply to the limited arena auto-clear, with a result and a list of rewards.
/// </summary>
public class ResMopLimitArenaMessage : Message {
	
	private int _result;
	private List<MopReward> _limitArenaMopReward = new List<MopReward>();
    
    public ResMopLimitArenaMessage()
    {
		
    }
    /// <summary>
    /// The int result comes first, then a short count and that many reward beans. The count must
    /// stay within 32767.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteShort(stream, (short)_limitArenaMopReward.Count);
		foreach(MopReward tmp0 in _limitArenaMopReward){
					SerializeUtils.WriteBean(stream, tmp0);
		}
				
    }
    /// <summary>
    /// Rewards are appended to the existing list, so reuse of an instance would mix old and new
    /// entries.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_result = SerializeUtils.ReadInt(stream);
						int  tmp0 = SerializeUtils.ReadShort(stream);
		for (int j = 0; j < tmp0; j++) {
			MopReward  temp = SerializeUtils.ReadBean<MopReward>(stream);
			_limitArenaMopReward.Add(temp);
		}
				
    }
	public int Result {
		get{return _result;}
		set{_result = value;}
	}
	public List<MopReward> GetLimitArenaMopReward() {
		return _limitArenaMopReward;
	}
	public void SetLimitArenaMopReward(List<MopReward> limitArenaMopReward) {
		_limitArenaMopReward = limitArenaMopReward;
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 502107;
    }
}
