/*
 * Confirmation dialog for kicking a gang member. Opening it with a PlayerSyncSimpleInfo fills in
 * the name and fighting power from that info, the job and activity from the gang manager's member
 * record, and the hero head. Confirming asks the gang manager to kick that player and closes the
 * dialog. A tip is shown whenever the gang manager reports a member removal.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class RemoveGangConfirmPanel : MonoBehaviour {
    public UILabel playerNameLab;                   //玩家名称
    public UILabel fightingLab;                     //玩家战力
    public UILabel jobLab;                          //玩家职位
    public UILabel activeLab;                       //玩家活跃

    public UIButton confirmBtn;                     //确定按钮
    public CharacterHeadIcon fightHead;             //英魂

    private OpenClosePanel _openClosePanel;
    private PlayerSyncSimpleInfo _curPlayer;

    void Awake() {
        if (playerNameLab == null || fightingLab == null || jobLab == null || activeLab == null || confirmBtn == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("RemoveGangConfirmPanel bind error");
            }
            // On a missing binding the button, open and member events are never hooked up.
            return;
        }

        EventDelegate.Add(confirmBtn.onClick, OnClickConfirmRemoveGang);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStartPanel;
        var gm = GameManager.Instance;
        gm.GangMgr.OnGangMemberInfoChangeEvent += UpdateMemberInfo;
    }

	void OnDestroy() {
		var gm = GameManager.Instance;
		if (gm != null) {
			gm.GangMgr.OnGangMemberInfoChangeEvent -= UpdateMemberInfo;
		}
	}

    void OnOpenStartPanel(object param){
       // Kept so that the confirm button kicks the player who is shown.
       _curPlayer = param as PlayerSyncSimpleInfo;
       UpdateGangMemberInfo(_curPlayer);
    }

    public void UpdateGangMemberInfo(PlayerSyncSimpleInfo player) {
        playerNameLab.text = player.PlayerName;
        fightingLab.text = player.Fighting.ToString();
        var gangMgr = GameManager.Instance.GangMgr;
        // Job and activity come from the gang's member record, looked up by player id.
        var member = gangMgr.GetGangMemberInfoByPlayerID(player.PlayerId);
        activeLab.text = member.TotalActive.ToString();

        jobLab.text = GangManager.GetTitleText(member.Job);
        var character = player.CharacterSyncSimpleInfo;
        fightHead.UpdateHead(character.CharacterId, character.StageLevel, character.GrowthLevel, true);
    }


    void OnClickConfirmRemoveGang() {
        // The kick is requested and the panel closes without waiting for a result.
        GameManager.Instance.GangMgr.KickOutMember(_curPlayer.PlayerId);
        _openClosePanel.Close(false);
    }

    void UpdateMemberInfo(long playerId, GangMenberChangeType type) {
        // Only Remove changes show the tip; it is not filtered by player.
        if (type != GangMenberChangeType.Remove) {
            return;
        }
        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
    }
}
