/*
 * Holds a card id and a last-time value, encoded as two ints with the card id first. Deserialize
 * reads them back in exactly the order Serialize writes them.
 */
using System.IO;

public class MonthCardInfo:IMessageSerialize {
        private int _cardId;
    private int _lastTime;


    public MonthCardInfo() {
    }

    public  void Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_cardId);
                SerializeUtils.WriteInt(stream,_lastTime);
	}

    public  void Deserialize(System.IO.Stream stream){
         
                _cardId=SerializeUtils.ReadInt(stream); 
                _lastTime=SerializeUtils.ReadInt(stream); 
				}
    	 
	public int CardId {
		get { return _cardId; } 
		set { _cardId = value; } 
	}
	public int LastTime {
		get { return _lastTime; } 
		set { _lastTime = value; } 
	}
}
