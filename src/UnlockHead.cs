/*
 * Fills a detailed character head from resource configs: the portrait from the head portrait id
 * and stage level, and the role grade back, type icon and stage frame from the character config
 * and stage. Each sprite is replaced only when its lookup returns a resource, so a failed lookup
 * leaves the previous sprite in place. UpdateUseState tints the portrait for the use state, and a
 * red warning marks unused characters with low HP.
 */
using UnityEngine;

public class UnlockHead : MonoBehaviour {

    public UISprite headSpr;
    public UISprite roleGradeSpr;
    public UISprite typeSpr;
    public UISprite stageSpr;
    public GrowthLevelStars growthLevelStars;
    public Color usedColor;
    public Color limitColor;
    public UISprite redWarn;


    /// <summary>
    /// HP fraction at or below which the red warning appears.
    /// </summary>
    const float LOW_HP_THRESHOLD = 0.3f;

	void Awake () {
	
	}

    public void UpdateHeadInfo(SelectCharacter selectCharacter) {
        // The warning is hidden first and set again at the end, once all other visuals have been
        // updated.
        redWarn.gameObject.SetActive(false);

        // update head sprites
        CharacterResourceConfig headAtlasResource;
        CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(
            selectCharacter.HeadPotrait, selectCharacter.StageLevel, out headAtlasResource);
        if (resource != null) {
            headSpr.atlas = headAtlasResource.HeadPortraitAtlas;
            headSpr.spriteName = resource.headPortrait;
        }
      
        // update roleGrade typeSpr stageSpr
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(selectCharacter.CharId);

        ResourceConfig config = null;
        ResourceConfig.Resource iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeSmallBack,
                                                                    characterConfig.RoleGrade, out config);
        if (iconResource != null) {
            roleGradeSpr.atlas = config.IconAtlas;
            roleGradeSpr.spriteName = iconResource.iconSprite;
        }

        config = null;
        iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterTypeIco,
                                                characterConfig.CharacterType, out config);
        if (iconResource != null) {
            typeSpr.atlas = config.IconAtlas;
            typeSpr.spriteName = iconResource.iconSprite;
        }

        config = null;
        iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageSmallFrame,
                                                    selectCharacter.StageLevel, out config);
        if (iconResource != null) {
            stageSpr.atlas = config.IconAtlas;
            stageSpr.spriteName = iconResource.iconSprite;
        }

        // update color in show limit
        UpdateUseState(CharacterUseState.None, selectCharacter.Extra.state);


        // growth level star
        growthLevelStars.SetGrowthLevelStar(selectCharacter.GrowthLevel);

        // Shown only for unused characters with hp <= 0.3: hp 0.3 shows it, 0.31 does not.
        redWarn.gameObject.SetActive(!selectCharacter.Extra.isUsed && selectCharacter.Extra.hp <= LOW_HP_THRESHOLD);
    }


    /// <summary>
    /// None gives usedColor unless the character is in escort, which gets limitColor; Limit gives
    /// limitColor; any other state gives white.
    /// </summary>
    public void UpdateUseState(CharacterUseState useState, CharacterExtraState extraState) {
        //设置不同状态用色
        if (useState == CharacterUseState.None) {
            if (extraState == CharacterExtraState.InEscort) {
                headSpr.color = limitColor;
            }
            else {
                headSpr.color = usedColor;//select逻辑用这个颜色
            }
        }
        else if (useState == CharacterUseState.Limit) {
            headSpr.color = limitColor;//颜色深,不可选
        }
        else {
            headSpr.color = Color.white;//颜色浅,已选
        }
    }

}
