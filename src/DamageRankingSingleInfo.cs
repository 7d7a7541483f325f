/*
 * Popup for one player's damage entry. It shows the character's head, the character's configured
 * name with the player's guild level, and the entry's damage figure. DamageRankingInfo opens it
 * with the player id as the open parameter.
 */
using UnityEngine;

public class DamageRankingSingleInfo : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel characterNameAndLevel;
    public UILabel damageLabel;
    public UIEventTrigger closeTrigger;

    OpenClosePanel _selfOpenClosePanel;

    #region Built-In

    void Awake()
    {
        // Here a missing binding is only logged, and setup carries on.
        if (headIcon == null || characterNameAndLevel == null || damageLabel == null || closeTrigger == null)
        {
            if (Global.DEBUG) Debug.LogError("DamageRankingSingleInfo component not bind!");
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(closeTrigger.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion

    #region Events Handling

    void OnPanelStartOpen(object param)
    {
        // The parameter must be a boxed long; any other type throws an InvalidCastException.
        long playerId = (long)param;
        GameManager gameMgr = GameManager.Instance;
        GangManager gangMgr = GameManager.Instance.GangMgr;
        GangInstanceDamageInfo info = gameMgr.GangActivityMgr.GetDamageInfoByPlayerId(playerId);
        headIcon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.CharacterGrowthLevel);
        CharacterConfig charconfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(info.CharacterId);
        // The level is read from the guild member list, so the player must still be a member.
        // DamageRankingInfo opens this popup only for members.
        int playerLevel = gangMgr.GetGangMemberInfoByPlayerID(info.PlayerId).Level;
         
        // The name shown is the character's configured name, not the player's name.
        characterNameAndLevel.text = string.Format(LanUtil.GetLanStr(4856), LanUtil.GetLanStr(charconfig.Name), playerLevel);
        damageLabel.text = string.Format(LanUtil.GetLanStr(4683), info.CharacterHp);
    }

    void OnCloseClick()
    {
       _selfOpenClosePanel.ClosePanel();
    }
    #endregion
}
