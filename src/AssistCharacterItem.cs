/*
 * Shows one assist-character entry in the selection list and turns clicks on it into adding or
 * removing that character as a fighter. AssistCharacterPanel calls UpdateAssistCharacter for each
 * visible row. That call fills the name, level, scaled fight power and soul-ability text, then
 * SetFightState picks which of the selected, selectable, gold-cost and forbidden markers are
 * visible. OnClickGoFight acts on the state stored there: a selectable character goes to the
 * panel's GoFight only when the manager reports enough gold, and a selected one is sent back to be
 * removed.
 */
using UnityEngine;
using System.Text;

public class AssistCharacterItem : MonoBehaviour
{
    public AssistCharacterPanel assistCharacterPanel;
    public CharacterHeadIcon headIcon;
    public UILabel nameLabel;
    public UILabel lvLabel;
    public UILabel fightPowerLabel;
    public UILabel assistDescLabel;
    public UISprite selectedSpr;
    public UISprite canSelectSpr;
    public UISprite forbidSelectSpr;
    public UISprite assistGoldSpr;
    public UILabel assistGoldLabel;


    /// <summary>
    /// Set by UpdateAssistCharacter before SetFightState runs, since SetFightState reads this
    /// character's gold cost.
    /// </summary>
    private AssistCharacter _assistCharacter;
    private AssistFightState _curFightState;

    private void Awake()
    {
        if (headIcon == null || nameLabel == null || fightPowerLabel == null ||
            assistDescLabel == null || selectedSpr == null || canSelectSpr == null ||
            forbidSelectSpr == null || lvLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistCharacterItem bind error");
            }
            return;
        }
    }

    public void UpdateAssistCharacter(AssistCharacter character)
    {
        _assistCharacter = character;

        headIcon.UpdateHead(character.CharacterId, character.GetStage(), character.GetGrowthLevel(), true);

        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.CharacterId);

        // One builder is shared, so it is cleared before each use; otherwise each label would
        // trail after the earlier contents.
        StringBuilder sb = Global.defaultStringBuilder;
        nameLabel.text = LanUtil.GetLanStr(characterConfig.Name);

        sb.Clear();
        lvLabel.text = sb.AppendFormat(LanUtil.GetLanStr(5402), character.GetLv()).ToString();

        sb.Clear();
        // Displayed power is the raw power times the support scale, rounded up: with a scale of
        // 0.5, a power of 1001 gives 500.5 and shows 501.
        int realPower = Mathf.CeilToInt(character.GetFightPower() * AssistCharacterMgr.SupportScale);
        fightPowerLabel.text = sb.AppendFormat(LanUtil.GetLanStr(5403), realPower).ToString();

        SoulAbilityInfo info = character.GetAssistSoulAbilityInfo();
        assistDescLabel.text = SoulAbilityMgr.GetSoulAbilityDesc(character.CharacterId,
            info.Id, info.SoulAbilityLevel);

        SetFightState(character.AssistState);
    }

    public AssistCharacter AssistCharacter
    {
        get { return _assistCharacter; }
    }

    /// <summary>
    /// ForbidSelect and any other state do nothing here, and a lack of gold opens the gold exchange
    /// notice instead of selecting the character.
    /// </summary>
    public void OnClickGoFight()
    {
        if (_curFightState == AssistFightState.CanSelect)
        {
            bool enough = Singleton<GameManager>.Instance.AssistCharacterMgr.
                CheckAssistCharacterCostGold(_assistCharacter);

            if (enough)
            {
                assistCharacterPanel.GoFight(_assistCharacter, true);
            }
            else
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (_curFightState == AssistFightState.Selected)
        {
            assistCharacterPanel.GoFight(_assistCharacter, false);
        }
    }

    private void SetFightState(AssistFightState state)
    {
        _curFightState = state;

        selectedSpr.gameObject.SetActive(state == AssistFightState.Selected);

        if (state == AssistFightState.CanSelect)
        {
            int goldCost = _assistCharacter.GetAssistGold();
            // A zero cost shows the plain selectable marker. A nonzero cost replaces it with the
            // price, drawn in red while the player's gold is below it, for example a cost of 200
            // with 150 gold.
            if (goldCost != 0)
            {
                canSelectSpr.gameObject.SetActive(false);

                assistGoldSpr.gameObject.SetActive(true);
                assistGoldLabel.text = string.Format(LanUtil.GetLanStr(5409), goldCost);

                assistGoldLabel.color = (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold < goldCost) ? Color.red : Color.white;
            }
            else
            {
                canSelectSpr.gameObject.SetActive(true);
                assistGoldSpr.gameObject.SetActive(false);
            }
        }
        else
        {
            assistGoldSpr.gameObject.SetActive(false);
            canSelectSpr.gameObject.SetActive(false);
        }

        forbidSelectSpr.gameObject.SetActive(state == AssistFightState.ForbidSelect);
    }

    public AssistFightState state
    {
        get { return _curFightState; }
    }
}
