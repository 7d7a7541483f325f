/*
 * Fills a head tile from a character id, stage and growth level: UpdateHead and SetUnknowState
 * both run the same three private setters for portrait, border and badge, and differ only in the
 * unknownObj toggle and the tint. Each setter and the tint return quietly when their sprite is not
 * assigned, so a prefab may leave any of them out.
 */
using UnityEngine;

/// <summary>
/// A character's head tile: the portrait of the character at its stage, the stage border and the
/// growth badge (hidden at growth level 0). Id 0 empties the tile; the unknown state hides the
/// character and shows unknownObj instead.
/// </summary>
public class CharacterHeadIcon : MonoBehaviour
{
    public UISprite headSprite;
    public UISprite borderSprite;
    public UISprite growthLevelSprite;
    public GameObject unknownObj;

    /// <summary>
    /// isLight false greys the portrait, e.g. for a partner whose requirement is not met.
    /// </summary>
    public void UpdateHead(int charId, int stage, int growthLevel, bool isLight = true)
    {
        // Hidden first so that a tile put in the unknown state earlier shows the character again.
        if (unknownObj != null)
        {
            unknownObj.SetActive(false);
        }
        SetPortrait(charId, stage);
        SetBorder(stage);
        SetGrowthLevel(growthLevel);
        // The tint is set on every call, so a tile greyed before turns white again when isLight is
        // true.
        SetHeadColor(isLight ? Color.white : Color.gray);
    }

    public void SetUnknowState()
    {
        SetPortrait(0, 0);
        SetBorder(0);
        SetGrowthLevel(0);
        if (unknownObj != null)
        {
            unknownObj.SetActive(true);
        }
    }

    public void SetHeadColor(Color color)
    {
        if (headSprite != null)
        {
            headSprite.color = color;
        }
    }

    private void SetPortrait(int charId, int stage)
    {
        if (headSprite == null)
        {
            return;
        }
        // Id 0 skips the config lookup, which leaves res null and the portrait cleared.
        CharacterConfig charConfig = charId == 0 ? null : Singleton<ConfigManager>.Instance.Character.FindConfigById(charId);
        CharacterResourceConfig resConfig = null;
        CharacterResourceConfig.CharacterResource res = charConfig == null ? null
            : CharacterResourceConfig.GetResource(charConfig.ResourceId, stage, out resConfig);
        if (res != null)
        {
            headSprite.atlas = resConfig.HeadPortraitAtlas;
            headSprite.spriteName = res.headPortrait;
        }
        else
        {
            // Only the sprite name is cleared; the atlas keeps its last value.
            headSprite.spriteName = null;
        }
    }

    private void SetBorder(int stage)
    {
        if (borderSprite == null)
        {
            return;
        }
        ResourceConfig config;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, stage, out config);
        // Unlike the portrait, a missing border resource leaves the previous border shown.
        if (res != null)
        {
            borderSprite.atlas = config.IconAtlas;
            borderSprite.spriteName = res.iconSprite;
        }
    }

    private void SetGrowthLevel(int growthLevel)
    {
        if (growthLevelSprite == null)
        {
            return;
        }
        growthLevelSprite.gameObject.SetActive(growthLevel != 0);
        // Returns before the lookup, since the hidden badge needs no sprite.
        if (growthLevel == 0)
        {
            return;
        }
        ResourceConfig config;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, growthLevel, out config);
        if (res != null)
        {
            growthLevelSprite.atlas = config.IconAtlas;
            growthLevelSprite.spriteName = res.iconSprite;
        }
    }
}
