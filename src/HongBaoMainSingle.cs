/*
 * Shows one packet entry from a MainRedPacketInfo. UpdateRankInfo chooses which of the kai, get,
 * haveRecived and detailLabel objects are visible, fills in the sender name and head, and keeps
 * the packet Id. OnUseBtnClick then sends the open request for that Id, so UpdateRankInfo must run
 * first; until then hongBaoId holds its default 0.
 */
using UnityEngine;

public class HongBaoMainSingle : MonoBehaviour {

    public UILabel senderName;
    public UIButton openBtn;
    public GameObject get;
    public GameObject haveRecived;
    public CharacterHeadIcon headIco;
    public GameObject kai;
    public UILabel detailLabel;

    private int hongBaoId;
    void Start () {

    }
    void Awake() {
        // A missing binding is only reported, and only in debug builds; execution goes on either
        // way.
        if(senderName == null || openBtn == null || headIco == null || get == null || haveRecived==null || kai==null || detailLabel==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HongBaoMainSingle bind error");
            }
        }
    }
    public void UpdateRankInfo(MainRedPacketInfo mainInfo) {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // States other than 0 and 1 keep the visibility from the previous call. The id, name and
        // head below are still refreshed for them.
        switch(mainInfo.State) {
            case 0:
                // A result of 0 from IsSelfInList shows detailLabel and haveRecived. Any other
                // result shows only kai.
                if(gameMgr.HongBaoMgr.IsSelfInList(mainInfo)==0) {
                    kai.SetActive(false);
                    detailLabel.gameObject.SetActive(true);
                    get.SetActive(false);
                    haveRecived.SetActive(true);
                } else {
                    kai.SetActive(true);
                    detailLabel.gameObject.SetActive(false);
                    get.SetActive(false);
                    haveRecived.SetActive(false);
                }
                break;
            case 1:
                kai.SetActive(false);
                detailLabel.gameObject.SetActive(true);
                get.SetActive(true);
                haveRecived.SetActive(false);
                break;
        }
        hongBaoId = mainInfo.Id;
        senderName.text = mainInfo.SenderName;
        headIco.UpdateHead(mainInfo.SenderCharacterId, mainInfo.SenderStageLevel, mainInfo.SenderGrowthLv,true);   
    }
    public void OnUseBtnClick() {
        HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
        hongBaoMgr.ReqOpenRedPacket(hongBaoId);
    }
}
