using System.IO;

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
