/*
 * Shows one opponent's team type, computed fight ability and win or lose mark. When OnSelect is
 * called, it raises SelectEvent with the stored team rarity.
 */
using UnityEngine;

public class TopArenaOpponent : MonoBehaviour
{
    public UILabel labelType;
    public UILabel labelFightAbility;
    public UISprite win;
    public UISprite lose;

    /// <summary>
    /// Kept for OnSelect; until SetOpponentData runs, OnSelect reports Common.
    /// </summary>
    CharacterRarity _characterType = CharacterRarity.Common;

    public event Callback<CharacterRarity> SelectEvent;

    void Awake()
    {

        if (labelType == null || labelFightAbility == null || win == null || lose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaOpponent component not bind!");
            }
        }

    }

    public void SetOpponentData(TopArenaOpponentCharacterInfo info)
    {
        // The numeric Type is cast to CharacterRarity for the event and also shown as a number in
        // the label.
        _characterType = (CharacterRarity)info.Type;
        labelType.text = string.Format(LanUtil.GetLanStr(104501), info.Type);

        int fightAbility = TopArenaMgr.GetFightAbility(info.GetOppoCharacters());
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(2504), fightAbility);

        TopArenaMgr.FightResult result = (TopArenaMgr.FightResult)info.FightResult;

        // Each mark is shown only for its own result, so any other FightResult value hides both
        // marks.
        win.gameObject.SetActive(result == TopArenaMgr.FightResult.Win);
        lose.gameObject.SetActive(result == TopArenaMgr.FightResult.Lose);
    }

    public void OnSelect()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_characterType);
        }
    }

}
