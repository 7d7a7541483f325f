/*
 * Shows one entry of the received or sent list: sender name and head, TotalGold as the amount, and
 * SendTime formatted by GetTimeFormat3. It keeps the Id so that OnUseBtnClick can request opening
 * that packet.
 */
using UnityEngine;

public class HongBaoReciveAndSendItem : MonoBehaviour {
    public UILabel senderName;
    public UILabel soulNumber;
    public UILabel timeLabel;
    public UIButton boxbtn;
    public CharacterHeadIcon headIco;
  
    private int hongBaoId;
    void Start () {

    }
    void Awake() {
        if (senderName == null || soulNumber == null || timeLabel == null || headIco == null || boxbtn == null || headIco == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HongBaoReciveAndSendItem bind error");
            }
        }
    }
    public void UpdateRankInfo(MainRedPacketInfo mainInfo) {
        hongBaoId = mainInfo.Id;
        senderName.text = mainInfo.SenderName;
        headIco.UpdateHead(mainInfo.SenderCharacterId, mainInfo.SenderStageLevel, mainInfo.SenderGrowthLv,true);
        soulNumber.text = mainInfo.TotalGold.ToString();
        timeLabel.text = StringBuilderExtension.GetTimeFormat3(mainInfo.SendTime);
    }
    /// <summary>
    /// hongBaoId stays 0 until UpdateRankInfo has run once.
    /// </summary>
    public void OnUseBtnClick() {   
        HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        hongBaoMgr.ReqOpenRedPacket(hongBaoId);
    }
}
