using System.IO;
using s2ctypes.rank;
using s2ctypes.group;
using s2ctypes.scene;
using s2ctypes.bulletin;
using s2ctypes.reddot;
using s2ctypes.question;
using s2ctypes.login;
using s2ctypes.character;
using s2ctypes.weaponab;
using s2ctypes.group.callback;
using s2ctypes.member.callback;
using s2ctypes.rank.callback;
using s2ctypes.alteration.callback;
using s2ctypes.character.callback;
using s2ctypes.alteration;
using s2ctypes.dungeon;
using s2ctypes.dungeon.callback;
using s2ctypes.limittimechallenge.callback;
using s2ctypes.limittimechallenge;

/// <summary>
/// Request to claim the reward of a limited-time challenge by its id.
/// </summary>
public class ReqLimitTimeChallengeRewardMessage : Message {
	
	private int _limitTimeChallengeId;
    
    public ReqLimitTimeChallengeRewardMessage()
    {
		
    }
    /// <summary>
    /// The payload is one int challenge id, four bytes.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _limitTimeChallengeId);
				
    }
    public override void Deserialize(Stream stream)
    {
				_limitTimeChallengeId = SerializeUtils.ReadInt(stream);
				
    }
	public int LimitTimeChallengeId {
		get{return _limitTimeChallengeId;}
		set{_limitTimeChallengeId = value;}
	}
	
    public override int GetId()
    {
        // Message id. It sits in the 3142xx request range next to the view request.
        return 314201;
    }
}
