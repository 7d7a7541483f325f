/*
 * One row of the settlement list, showing a character's name, damage dealt and share of the total
 * damage, plus its portrait, stage border and growth badge. SetFightSourceInfo stores the entry
 * and redraws at once. The name comes from the character config. The icons come from the main
 * player's own character with that id, so a character the player does not own shows text only.
 */
using UnityEngine;

public class WorldBossBattleSettlmentIcon : MonoBehaviour
{
    public UISprite headIconSprite;
    public UISprite LevelSprite;
    public UISprite bloder;
    public UILabel nameLabel;
    public UILabel damageLabel;
    public UILabel damagePctLabel;
    private WorldBossFightData _data;

    private void Awake()
    {
        // Awake only logs missing bindings; the return skips nothing because nothing follows.
        if (headIconSprite == null || LevelSprite == null || bloder == null || nameLabel == null || damageLabel == null || damagePctLabel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("WorldBossBattleSettlmentIcon bind err!");
            return;
        }
    }

    public void SetFightSourceInfo(WorldBossFightData data)
    {
        _data = data;
        ShowDetail();
    }

    void ShowDetail()
    {
        // This total from the manager is the denominator for the percentage label.
        int dmgSum = GameManager.Instance.WorlBossMgr.FightDataSumDamage;    //有效伤害之和
        // With no data or an id of 0, every label and sprite keeps its previous content.
        if (_data == null || _data.CharactorId == 0)
        {
            if (Global.DEBUG)
                Debug.LogWarning("worldboss myfightData is null!");
            return;
        }

        CharacterConfig charStaticInfo = ConfigManager.Instance.Character.FindConfigById(_data.CharactorId);
        // If there is no config for the id, the name label keeps its old text while damage is
        // still updated.
        if (charStaticInfo != null)
        {
            this.nameLabel.text = LanUtil.GetLanStr(charStaticInfo.Name);
        }
        this.damageLabel.text = _data.Damage.ToString();
        // Guards the division. The cast to float keeps the quotient from truncating, e.g. damage
        // 250 of a total 1000 gives 0.25 * 100, shown as "25.00%".
        if (dmgSum == 0)
        {
            this.damagePctLabel.text = "0.00%";
        }
        else
        {
            this.damagePctLabel.text = string.Format("{0:f2}%", (float)_data.Damage / dmgSum * 100);
        }

        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        Character character = mainPlayer.GetCharacterById(_data.CharactorId);
        // When the player has no such character, the text is already set but the sprites keep
        // their previous images.
        if (character == null)
        {
            if (Global.DEBUG)
                Debug.Log(string.Format("characterid -> {0} is not exists!", _data.CharactorId));
            return;
        }
        this.SetCharacterIcon(character.Info.CharId, character.Info.StageLevel, character.Info.GrowthLevel);
    }

    /// <summary>
    /// Each sprite is changed only when it is bound and its config lookup returns a config;
    /// otherwise it keeps its old look.
    /// </summary>
    void SetCharacterIcon(int characterId, int stageLv, int growthLv)
    {
        if (this.headIconSprite != null)
        {
            CharacterResourceConfig staticConfig;
            CharacterResourceConfig.CharacterResource charResource = CharacterResourceConfig.GetResource(characterId, stageLv, out staticConfig);
            if (staticConfig != null)
            {
                this.headIconSprite.atlas = staticConfig.HeadPortraitAtlas;
                this.headIconSprite.spriteName = charResource.headPortrait;
            }
        }

        if (this.bloder != null)
        {
            ResourceConfig staticConfig;
            ResourceConfig.Resource charResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, stageLv, out staticConfig);
            if (staticConfig != null)
            {
                this.bloder.atlas = staticConfig.IconAtlas;
                this.bloder.spriteName = charResource.iconSprite;
            }
        }

        if (this.LevelSprite != null)
        {
            // Growth level 0 hides the badge; any other level shows it and loads the matching
            // icon.
            if (growthLv == 0)
            {
                this.LevelSprite.gameObject.SetActive(false);
            }
            else
            {
                this.LevelSprite.gameObject.SetActive(true);
                ResourceConfig staticConfig;
                ResourceConfig.Resource charResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, growthLv, out staticConfig);
                if (staticConfig != null)
                {
                    this.LevelSprite.atlas = staticConfig.IconAtlas;
                    this.LevelSprite.spriteName = charResource.iconSprite;
                }
            }
        }
    }
}
