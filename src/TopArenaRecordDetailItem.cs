/*
 * Shows one fight record: the player's own team card or a give-up marker, the opponent's team
 * card, a win or lose mark, and the opponent's team type. A null selfInfo is shown through the
 * give-up marker and always counts as a loss.
 */
using UnityEngine;

public class TopArenaRecordDetailItem : MonoBehaviour
{
    public TopArenaCharactersItem selfCharacter;
    public TopArenaCharactersItem opponentCharacter;
    public UISprite lose;
    public UISprite win;
    public GameObject giveUpRoot;
    public UILabel labelTeamDescription;

    void Awake()
    {
        if (selfCharacter == null || opponentCharacter == null || lose == null || win == null || giveUpRoot == null || labelTeamDescription == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRecordDetailItem component not bind!");
            }
        }
    }

    public void UpdateRecordDetailInfo(TopArenaOpponentCharacterInfo selfInfo, TopArenaOpponentCharacterInfo opponentInfo) {
        // isGiveUp is true when selfInfo is non-null; that branch shows the player's own team and
        // hides the give-up root.
        bool isGiveUp = selfInfo != null;
        if (isGiveUp)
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

        // opponentInfo is used in both branches, for the card and the type label, so it must be
        // non-null.
        opponentCharacter.SetCharactersInfo(opponentInfo);

        // With no selfInfo the result is fixed to Lose; otherwise the record's FightResult picks
        // the mark.
        TopArenaMgr.FightResult result = isGiveUp ? (TopArenaMgr.FightResult)selfInfo.FightResult : TopArenaMgr.FightResult.Lose;

        lose.gameObject.SetActive(result == TopArenaMgr.FightResult.Lose);
        win.gameObject.SetActive(result == TopArenaMgr.FightResult.Win);


        labelTeamDescription.text = string.Format(LanUtil.GetLanStr(104501), opponentInfo.Type);
    }
}
