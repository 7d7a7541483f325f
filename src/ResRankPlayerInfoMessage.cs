/*
 * Response message wrapping one PlayerSyncInfo bean, encoded whole through WriteBean and ReadBean.
 */
using System.IO;

public class ResRankPlayerInfoMessage:Message {
    /// <summary>
    /// Created up front so Serialize has a bean to write on a new instance. Deserialize replaces it
    /// with the decoded bean.
    /// </summary>
    private PlayerSyncInfo _playerSyncInfo = new PlayerSyncInfo();


    public ResRankPlayerInfoMessage() {
    }

    public override void  Serialize(System.IO.Stream stream){

                SerializeUtils.WriteBean(stream,_playerSyncInfo);
	}

    public override void  Deserialize(System.IO.Stream stream){
         
                _playerSyncInfo=SerializeUtils.ReadBean<PlayerSyncInfo>(stream);
				}
    	 
	public PlayerSyncInfo PlayerSyncInfo {
		get { return _playerSyncInfo; } 
		set { _playerSyncInfo = value; } 
	}
	 
    public override int GetId() {
        return 209110;
    }
}
