using System.IO;
using o.scene;
using o.character;
using s2ctypes.group;
using s2ctypes.character;
using s2ctypes.level;
using s2ctypes.levelreward;
using s2ctypes.playerInforouting;
using s2ctypes.clearanceinfo;
using s2ctypes.scene;
using s2ctypes.group.callback;
using s2ctypes.level.callback;

/// <summary>
/// Reply carrying one level star info bean.
/// </summary>
public class ResLevelStarInfoMessage : Message {
	
	private LevelStarInfo _levelStarInfo;
    
    public ResLevelStarInfoMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _levelStarInfo);
				
    }
    /// <summary>
    /// The whole payload is the bean. Nothing precedes it.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_levelStarInfo = SerializeUtils.ReadBean<LevelStarInfo>(stream);
				
    }
	public LevelStarInfo LevelStarInfo {
		get{return _levelStarInfo;}
		set{_levelStarInfo = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102104;
    }
}
