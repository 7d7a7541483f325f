/*
 * One selectable opponent card. It shows team type and fight ability, plus win and lose markers
 * for opponent data. Clicking its button raises SelectEvent with the card's rarity.
 */
using UnityEngine;

public class WarriorsOpponent : MonoBehaviour
{
    public UILabel labelType;
    public UILabel labelFightAbility;
    public UISprite win;
    public UISprite lose;
    public UIButton btnSelect;

    /// <summary>
    /// Stays Common until data is set, so a click before that reports Common.
    /// </summary>
    private CharacterRarity _characterType = CharacterRarity.Common;

    private void Awake()
    {
        if (labelType == null || labelFightAbility == null || win == null || lose == null || btnSelect == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsOpponent component not bind!");
            }
        }
        EventDelegate.Add(btnSelect.onClick,OnSelect);
    }

    public void SetOpponentData(TopArenaOpponentCharacterInfo info)
    {
        // The numeric Type is cast to CharacterRarity and also shown as a number in the label.
        _characterType = (CharacterRarity)info.Type;
        labelType.text = string.Format(LanUtil.GetLanStr(104501),info.Type);

        int fightAbility = WarriorsMgr.GetFightAbility(info.GetOppoCharacters());
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(2504), fightAbility);

        WarriorsMgr.FightResult result = (WarriorsMgr.FightResult)info.FightResult;
        // A marker shows only for a matching FightResult; any other value hides both.
        win.gameObject.SetActive((result == WarriorsMgr.FightResult.Win));
        lose.gameObject.SetActive((result == WarriorsMgr.FightResult.Lose));
    }

    /// <summary>
    /// Ranking data leaves the win and lose markers as they were.
    /// </summary>
    public void SetOpponentData(TopArenaRankingFightTeamInfo info)
    {
        _characterType = (CharacterRarity)info.Type;
        labelType.text = string.Format(LanUtil.GetLanStr(104501), info.Type);

        int fightAbility = info.Fighting;
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(2504), fightAbility);
    }

    private void OnSelect()
    {
        // A null event means there are no subscribers, so the click does nothing.
        if(SelectEvent != null)
        {
            SelectEvent(_characterType);
        }
    }

    public event Callback<CharacterRarity> SelectEvent;
}
