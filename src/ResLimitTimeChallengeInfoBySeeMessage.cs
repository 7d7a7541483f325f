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
/// Reply to the view request, carrying the challenge info bean.
/// </summary>
public class ResLimitTimeChallengeInfoBySeeMessage : Message {
	
	private LimitTimeChallengeInfoIns _limitTimeChallengeInfoIns;
    
    public ResLimitTimeChallengeInfoBySeeMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _limitTimeChallengeInfoIns);
				
    }
    /// <summary>
    /// The whole payload is the info bean, read with its own type.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_limitTimeChallengeInfoIns = SerializeUtils.ReadBean<LimitTimeChallengeInfoIns>(stream);
				
    }
	public LimitTimeChallengeInfoIns LimitTimeChallengeInfoIns {
		get{return _limitTimeChallengeInfoIns;}
		set{_limitTimeChallengeInfoIns = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply, in the 3141xx reply range.
        return 314104;
    }
}
