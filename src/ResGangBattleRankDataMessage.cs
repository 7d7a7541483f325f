/*
 * Response message with a lucky gang bean, a list of GangBattleRankBean entries, and two ints for
 * rank and score. Serialize writes lucky gang, short count, the list beans, rank, then score.
 * Deserialize reads in that same order, so the two methods must change together.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResGangBattleRankDataMessage:Message {
        /// <summary>
        /// Not initialized here, so it is null until it is assigned or decoded.
        /// </summary>
        private GangBattleRankBean _luckyGang;
    private int _rank;
    private int _score;
private List<GangBattleRankBean> _gangBattleRankBean = new List<GangBattleRankBean>();


    public ResGangBattleRankDataMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteBean(stream,_luckyGang);
                // Cast to short, so at most 32767 entries keep their real count. For example, five
                // entries give the count 5, then five beans, then the rank int.
                SerializeUtils.WriteShort(stream, (short) _gangBattleRankBean.Count);
                foreach(GangBattleRankBean item_gangBattleRankBean in _gangBattleRankBean){
                        SerializeUtils.WriteBean(stream, item_gangBattleRankBean); 
                }	                SerializeUtils.WriteInt(stream,_rank);
                SerializeUtils.WriteInt(stream,_score);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _luckyGang=SerializeUtils.ReadBean<GangBattleRankBean>(stream);
				// Beans are appended to the existing list. Rank and score are read only after the
				// last bean has been consumed.
				int _gangBattleRankBeanLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _gangBattleRankBeanLength; i ++) {
	                _gangBattleRankBean.Add(SerializeUtils.ReadBean<GangBattleRankBean>(stream));
				}	                _rank=SerializeUtils.ReadInt(stream); 
                _score=SerializeUtils.ReadInt(stream); 
				}
    	 
	public GangBattleRankBean LuckyGang {
		get { return _luckyGang; } 
		set { _luckyGang = value; } 
	}
		public List<GangBattleRankBean> GetGangBattleRankBean() {
		return _gangBattleRankBean;
	}
	
	public void SetGangBattleRankBean(List<GangBattleRankBean> gangBattleRankBean) {
		_gangBattleRankBean = gangBattleRankBean;
	}
	public int Rank {
		get { return _rank; } 
		set { _rank = value; } 
	}
	public int Score {
		get { return _score; } 
		set { _score = value; } 
	}
	 
    public override int GetId() {
        return 209109;
    }
}
