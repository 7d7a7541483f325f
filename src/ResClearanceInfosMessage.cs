using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reply with clearance records plus normal and hard scene reward lists.
/// </summary>
public class ResClearanceInfosMessage : Message {
	
	private List<ClearanceInfo> _clearanceInfo = new List<ClearanceInfo>();
	private List<SceneReward> _normalRewards = new List<SceneReward>();
	private List<SceneReward> _hardRewards = new List<SceneReward>();
    
    public ResClearanceInfosMessage()
    {
		
    }
    /// <summary>
    /// There are three short-prefixed lists in a fixed order: clearance, normal rewards, hard
    /// rewards. Each must stay within 32767 entries.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteShort(stream, (short)_clearanceInfo.Count);
		for (int i = 0; i < _clearanceInfo.Count; i++) {
			SerializeUtils.WriteBean(stream, _clearanceInfo[i]);
		}
				SerializeUtils.WriteShort(stream, (short)_normalRewards.Count);
		for (int i = 0; i < _normalRewards.Count; i++) {
			SerializeUtils.WriteBean(stream, _normalRewards[i]);
		}
				SerializeUtils.WriteShort(stream, (short)_hardRewards.Count);
		for (int i = 0; i < _hardRewards.Count; i++) {
			SerializeUtils.WriteBean(stream, _hardRewards[i]);
		}
				
    }
    /// <summary>
    /// Each list is rebuilt here, so earlier contents are discarded. Two empty lists still cost two
    /// bytes of zero counts.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
						int  tmp0 = SerializeUtils.ReadShort(stream);
		_clearanceInfo = new List<ClearanceInfo>();
		for (int j = 0; j < tmp0; j++) {
			ClearanceInfo  temp = SerializeUtils.ReadBean<ClearanceInfo>(stream);
			_clearanceInfo.Add(temp);
		}
						// The normal rewards list must be read before the hard rewards list. Both
						// use the same bean type, so a swap would still parse without error and go
						// unnoticed.
						int  tmp1 = SerializeUtils.ReadShort(stream);
		_normalRewards = new List<SceneReward>();
		for (int j = 0; j < tmp1; j++) {
			SceneReward  temp = SerializeUtils.ReadBean<SceneReward>(stream);
			_normalRewards.Add(temp);
		}
						int  tmp2 = SerializeUtils.ReadShort(stream);
		_hardRewards = new List<SceneReward>();
		for (int j = 0; j < tmp2; j++) {
			SceneReward  temp = SerializeUtils.ReadBean<SceneReward>(stream);
			_hardRewards.Add(temp);
		}
				
    }
	public List<ClearanceInfo> GetClearanceInfo() {
		return _clearanceInfo;
	}
	public void SetClearanceInfo(List<ClearanceInfo> clearanceInfo) {
		_clearanceInfo = clearanceInfo;
	}
	public List<SceneReward> GetNormalRewards() {
		return _normalRewards;
	}
	public void SetNormalRewards(List<SceneReward> normalRewards) {
		_normalRewards = normalRewards;
	}
	public List<SceneReward> GetHardRewards() {
		return _hardRewards;
	}
	public void SetHardRewards(List<SceneReward> hardRewards) {
		_hardRewards = hardRewards;
	}
	
    public override int GetId() {
        // Message id for this reply.
        return 102300;
    }
}
