/*
 * Response message holding a list of CharacterFightingRankBean entries, encoded as a short count
 * and then each bean in order. Deserialize reads back in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResCharacterFightingRankDataMessage:Message {
private List<CharacterFightingRankBean> _characterFightingRankBean = new List<CharacterFightingRankBean>();


    public ResCharacterFightingRankDataMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // The short cast keeps a faithful count only up to 32767 entries. With three
                // entries, the stream holds the count 3 and then three beans.
                SerializeUtils.WriteShort(stream, (short) _characterFightingRankBean.Count);
                foreach(CharacterFightingRankBean item_characterFightingRankBean in _characterFightingRankBean){
                        SerializeUtils.WriteBean(stream, item_characterFightingRankBean); 
                }	}

    public override void  Deserialize(System.IO.Stream stream){
         
				// Decoded beans are added to the list already in the field, which a new instance
				// initializes as empty.
				int _characterFightingRankBeanLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _characterFightingRankBeanLength; i ++) {
	                _characterFightingRankBean.Add(SerializeUtils.ReadBean<CharacterFightingRankBean>(stream));
				}	}
    	 
		/// <summary>
		/// Hands out the live list, so callers who fill it before Serialize change what gets
		/// written.
		/// </summary>
		public List<CharacterFightingRankBean> GetCharacterFightingRankBean() {
		return _characterFightingRankBean;
	}
	
	public void SetCharacterFightingRankBean(List<CharacterFightingRankBean> characterFightingRankBean) {
		_characterFightingRankBean = characterFightingRankBean;
	}
	 
    public override int GetId() {
        return 209104;
    }
}
