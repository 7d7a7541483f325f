/*
 * Response message pairing a list of CharacterRankingBean entries with a week comment string. On
 * the wire the list comes first, as a short count plus beans, and the string follows, even though
 * the string field is declared first. Deserialize keeps that same order.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class ResCharacterRankingDataMessage:Message {
        private string _weekComment;
private List<CharacterRankingBean> _characterRankingData = new List<CharacterRankingBean>();


    public ResCharacterRankingDataMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                // The count is written as a short, so a list longer than 32767 entries would not
                // round-trip with its real length.
                SerializeUtils.WriteShort(stream, (short) _characterRankingData.Count);
                foreach(CharacterRankingBean item_characterRankingData in _characterRankingData){
                        SerializeUtils.WriteBean(stream, item_characterRankingData); 
                }		                SerializeUtils.WriteString(stream,_weekComment);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
				// Appends to the current list. The string is read only after the last bean, so a
				// wrong count shifts the point where the comment is read.
				int _characterRankingDataLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _characterRankingDataLength; i ++) {
	                _characterRankingData.Add(SerializeUtils.ReadBean<CharacterRankingBean>(stream));
				}		                _weekComment=SerializeUtils.ReadString(stream); 
				}
    	 
		public List<CharacterRankingBean> GetCharacterRankingData() {
		return _characterRankingData;
	}
	
	public void SetCharacterRankingData(List<CharacterRankingBean> characterRankingData) {
		_characterRankingData = characterRankingData;
	}
		public string WeekComment {
		get { return _weekComment; } 
		set { _weekComment = value; } 
	}
	 
    public override int GetId() {
        return 209103;
    }
}
