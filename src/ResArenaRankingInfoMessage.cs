/*
 * Response message whose whole body is a list of ArenaRankingBean entries, encoded as a short
 * count followed by each bean in list order.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResArenaRankingInfoMessage:Message {
private List<ArenaRankingBean> _arenaRankingData = new List<ArenaRankingBean>();


    public ResArenaRankingInfoMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // The count is cast to short, so more than 32767 entries would not be encoded with
                // their real length.
                SerializeUtils.WriteShort(stream, (short) _arenaRankingData.Count);
                foreach(ArenaRankingBean item_arenaRankingData in _arenaRankingData){
                        SerializeUtils.WriteBean(stream, item_arenaRankingData); 
                }	}

    public override void  Deserialize(System.IO.Stream stream){
         
				// Entries are appended to the list already in the field, so decoding into a
				// freshly constructed message yields only the decoded entries.
				int _arenaRankingDataLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _arenaRankingDataLength; i ++) {
	                _arenaRankingData.Add(SerializeUtils.ReadBean<ArenaRankingBean>(stream));
				}	}
    	 
		public List<ArenaRankingBean> GetArenaRankingData() {
		return _arenaRankingData;
	}
	
	public void SetArenaRankingData(List<ArenaRankingBean> arenaRankingData) {
		_arenaRankingData = arenaRankingData;
	}
	 
    public override int GetId() {
        return 209101;
    }
}
