/*
 * One clickable opponent slot in the fight panel. It shows the player's level, a server-prefixed
 * name, a fight ability computed from the opponent's characters, and the gang name. It keeps the
 * last info it was given so that SelectOpponent can raise OnSelectOpponent with that player's id;
 * GangBattleFightingPanel listens to this event.
 */
using System;
using UnityEngine;

public class GangBattleOpponent : MonoBehaviour
{
    public UILabel labelPlayerLevel = null;
    public UILabel labelPlayerName = null;
    public UILabel labelAbility = null;
    public UILabel labelGangName = null;

    public delegate void OnSelect(Int64 id);
    public event OnSelect OnSelectOpponent;

    ArenaOpponentInfo _opponentInfo;

    void Start()
    {
        if (labelPlayerLevel == null ||
            labelPlayerName == null ||
            labelAbility == null ||
            labelGangName == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("GameObject " + this.gameObject.name + " GangBattleOpponent not bind properly!");
            return;
        }
    }

    public void RefreshOpponentInfo(ArenaOpponentInfo opponentInfo, string serverName)
    {
        // A null info leaves both the labels and the stored info from the previous refresh in
        // place.
        if (opponentInfo == null)
            return;

        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(4885), opponentInfo.PlayerLevel);
        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4543), serverName, opponentInfo.PlayerName);
        // Ability is not read from a field; GangBattleMgr computes it from the opponent's
        // character infos.
        int fightAbility = GangBattleMgr.GetFightAbility(opponentInfo.GetOppoCharacterInfos());
        labelAbility.text = string.Format(LanUtil.GetLanStr(4886), fightAbility);
        labelGangName.text = string.Format(LanUtil.GetLanStr(4887), opponentInfo.GangName);

        _opponentInfo = opponentInfo;
    }

    public void SelectOpponent()
    {
        // Raising the event does nothing when there are no subscribers. The id comes from the info
        // stored by the last RefreshOpponentInfo.
        if (OnSelectOpponent != null)
            OnSelectOpponent(_opponentInfo.PlayerId);
    }
}
