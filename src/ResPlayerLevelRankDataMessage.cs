/*
 * Response message holding a list of PlayerLevelRankBean entries plus an int rank. Serialize
 * writes a short count, each bean, then the rank, and Deserialize reads them back in that order.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResPlayerLevelRankDataMessage:Message {
        private int _rank;
private List<PlayerLevelRankBean> _playerLevelRankBean = new List<PlayerLevelRankBean>();


    public ResPlayerLevelRankDataMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // The count is cast to short, so more than 32767 entries would not keep their real
                // count. With four entries, the stream holds 4, four beans, then the rank.
                SerializeUtils.WriteShort(stream, (short) _playerLevelRankBean.Count);
                foreach(PlayerLevelRankBean item_playerLevelRankBean in _playerLevelRankBean){
                        SerializeUtils.WriteBean(stream, item_playerLevelRankBean); 
                }	                SerializeUtils.WriteInt(stream,_rank);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
				// Adds to the list already in the field, which a new instance starts empty.
				int _playerLevelRankBeanLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _playerLevelRankBeanLength; i ++) {
	                _playerLevelRankBean.Add(SerializeUtils.ReadBean<PlayerLevelRankBean>(stream));
				}	                _rank=SerializeUtils.ReadInt(stream); 
				}
    	 
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<PlayerLevelRankBean> GetPlayerLevelRankBean() {
		return _playerLevelRankBean;
	}
	
	public void SetPlayerLevelRankBean(List<PlayerLevelRankBean> playerLevelRankBean) {
		_playerLevelRankBean = playerLevelRankBean;
	}
	public int Rank {
		get { return _rank; } 
		set { _rank = value; } 
	}
	 
    public override int GetId() {
        return 209106;
    }
}
