/*
 * Response message holding a list of PlayerFightingRankBean entries and an int rank, encoded as a
 * short count, the beans, then the rank. Each bean carries its own nested character list, so one
 * message holds lists two levels deep.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResPlayerFightingRankDataMessage:Message {
        private int _rank;
private List<PlayerFightingRankBean> _playerFightingRankBean = new List<PlayerFightingRankBean>();


    public ResPlayerFightingRankDataMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // The short cast keeps a faithful count only up to 32767 entries.
                SerializeUtils.WriteShort(stream, (short) _playerFightingRankBean.Count);
                foreach(PlayerFightingRankBean item_playerFightingRankBean in _playerFightingRankBean){
                        SerializeUtils.WriteBean(stream, item_playerFightingRankBean); 
                }	                SerializeUtils.WriteInt(stream,_rank);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
				// Appends decoded beans to the current list. The rank int is read only after every
				// bean, including its nested list, has been consumed.
				int _playerFightingRankBeanLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _playerFightingRankBeanLength; i ++) {
	                _playerFightingRankBean.Add(SerializeUtils.ReadBean<PlayerFightingRankBean>(stream));
				}	                _rank=SerializeUtils.ReadInt(stream); 
				}
    	 
		public List<PlayerFightingRankBean> GetPlayerFightingRankBean() {
		return _playerFightingRankBean;
	}
	
	public void SetPlayerFightingRankBean(List<PlayerFightingRankBean> playerFightingRankBean) {
		_playerFightingRankBean = playerFightingRankBean;
	}
	public int Rank {
		get { return _rank; } 
		set { _rank = value; } 
	}
	 
    public override int GetId() {
        return 209105;
    }
}
