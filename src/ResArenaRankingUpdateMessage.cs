/*
 * Response message carrying a single ArenaRankingBean, written and read whole through WriteBean
 * and ReadBean<ArenaRankingBean>.
 */
using System.IO;

public class ResArenaRankingUpdateMessage:Message {
    /// <summary>
    /// No instance is created here, so the field is null until it is assigned or decoded.
    /// </summary>
    private ArenaRankingBean _arenaRankingData;


    public ResArenaRankingUpdateMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteBean(stream,_arenaRankingData);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _arenaRankingData=SerializeUtils.ReadBean<ArenaRankingBean>(stream);
				}
    	 
	public ArenaRankingBean ArenaRankingData {
		get { return _arenaRankingData; } 
		set { _arenaRankingData = value; } 
	}
	 
    public override int GetId() {
        return 209102;
    }
}
