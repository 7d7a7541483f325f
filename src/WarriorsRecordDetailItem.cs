/*
 * Shows one matchup of a fight record: the opponent's team always, and the player's team of the
 * same kind when there is one. When the player's info is null, the give-up marker replaces the
 * player's character and the row counts as a loss. Otherwise the win or lose sprite follows the
 * player's stored result. The description label formats the opponent team's Type into a localized
 * string.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 战斗详情 - Item //////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
public class WarriorsRecordDetailItem : MonoBehaviour
{
    #region Public properties
    public WarriorsCharactersItem selfCharacter;
    public WarriorsCharactersItem opponentCharacter;
    public UISprite lose;
    public UISprite win;
    public GameObject giveUpRoot;
    public UILabel labelTeamDescription;
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (selfCharacter == null || opponentCharacter == null || lose == null || win == null || giveUpRoot == null
            || labelTeamDescription == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRecordDetailItem component not bind!");
        }
    }
    #endregion

    #region Public methods
    public void UpdateRecordDetailInfo(TopArenaOpponentCharacterInfo selfInfo, TopArenaOpponentCharacterInfo opponentInfo)
    {
        // selfInfo is null when the caller found no matching team for the player.
        bool isHaveSelfInfo = selfInfo != null;
        if (isHaveSelfInfo)
        {
            giveUpRoot.SetActive(false);
            selfCharacter.gameObject.SetActive(true);
            selfCharacter.SetCharactersInfo(selfInfo);
        }
        else
        {
            giveUpRoot.SetActive(true);
            selfCharacter.gameObject.SetActive(false);
        }
        opponentCharacter.SetCharactersInfo(opponentInfo);
        // Only Win and Lose show a sprite; any other result value leaves both sprites hidden.
        WarriorsMgr.FightResult result = isHaveSelfInfo ? (WarriorsMgr.FightResult)selfInfo.FightResult : WarriorsMgr.FightResult.Lose;
        lose.gameObject.SetActive(result == WarriorsMgr.FightResult.Lose);
        win.gameObject.SetActive(result == WarriorsMgr.FightResult.Win);
        // opponentInfo must not be null, since it is dereferenced here and passed on above.
        labelTeamDescription.text = string.Format(LanUtil.GetLanStr(104501), opponentInfo.Type);
    }
    #endregion
}
