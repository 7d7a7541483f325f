/*
 * Fills the sprites and label of one head widget from config data. SetCharacter resolves an id
 * through the character table, then the monster table, and hands the found resource id and type to
 * SetCharacterManually, which sets each assigned widget. Unassigned widget fields are skipped, so
 * a prefab may carry any subset. The greyed look set through IsEnabled lives on the sprites'
 * CustomMaterial, which SetCharacterManually never touches, so it stays across later calls.
 */
using UnityEngine;

/// <summary>
/// A character's (or monster's) head in a bar or list: portrait by resource id and stage, stage
/// border, growth badge (hidden at 0), type icon and level (hidden at 0). IsEnabled false greys
/// the sprites with the desaturate material.
/// </summary>
public class CharacterInfoController : MonoBehaviour
{
    public UISprite portraitSprite;
    public UISprite border;
    public UISprite growthLevelIco;
    public UISprite typeSprite;
    public UILabel levelLabel;

    int _characterId;
    bool _isEnabled = true;

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            // Setting the same value again returns early and leaves the sprites' materials as they
            // are.
            if (_isEnabled == value)
            {
                return;
            }
            _isEnabled = value;
            // A null custom material lets each sprite draw with its default material again.
            Material toMaterial = _isEnabled ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
            UISprite[] sprites = { portraitSprite, border, growthLevelIco, typeSprite };
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                {
                    sprites[i].CustomMaterial = toMaterial;
                }
            }
        }
    }

    public int CharacterId
    {
        get { return _characterId; }
    }

    /// <summary>
    /// The id is looked up as a character first, then as a monster.
    /// </summary>
    public void SetCharacter(int id, int stage, int growthLevel, int level)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        CharacterConfig charConfig = configMgr.Character.FindConfigById(id);
        if (charConfig != null)
        {
            SetCharacterManually(charConfig.ResourceId, id, stage, charConfig.RoleGrade, charConfig.CharacterType, growthLevel, level);
            return;
        }
        MonsterConfig monsterConfig = configMgr.MonsterConfig.FindConfigById(id);
        // If neither table knows the id, resource 0 is passed and the portrait is emptied. The
        // monster path always passes type 0, which hides the type icon.
        SetCharacterManually(monsterConfig != null ? monsterConfig.ResourceId : 0, id, stage, 0, 0, growthLevel, level);
    }

    /// <summary>
    /// Resource id 0 empties the portrait. roleGrade and the last value draw nothing here.
    /// </summary>
    public void SetCharacterManually(int resourceId, int characterId = 0, int stage = 0, int roleGrade = 0,
        int characterType = 0, int growthLevel = 0, int level = 0, int unused = 0)
    {
        // The id is kept even when no portrait resource is found, so CharacterId returns whatever
        // id was last passed, monster ids included.
        _characterId = characterId;

        if (portraitSprite != null)
        {
            CharacterResourceConfig resConfig = null;
            CharacterResourceConfig.CharacterResource res = resourceId == 0 ? null
                : CharacterResourceConfig.GetResource(resourceId, stage, out resConfig);
            // When the resource lookup fails, atlas and sprite name are both set to null, clearing
            // the portrait rather than keeping the last one.
            portraitSprite.atlas = res != null ? resConfig.HeadPortraitAtlas : null;
            portraitSprite.spriteName = res != null ? res.headPortrait : null;
        }

        if (border != null)
        {
            // The border is set for every stage, 0 included.
            SetIcon(border, ResourceConfig.ResourceType.CharacterStageBorder, stage);
        }

        if (growthLevelIco != null)
        {
            growthLevelIco.gameObject.SetActive(growthLevel != 0);
            if (growthLevel != 0)
            {
                SetIcon(growthLevelIco, ResourceConfig.ResourceType.CharacterGrowthLevel, growthLevel);
            }
        }

        if (typeSprite != null)
        {
            typeSprite.gameObject.SetActive(characterType != 0);
            if (characterType != 0)
            {
                int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.BigCharacterType, characterType);
                SetIcon(typeSprite, ResourceConfig.ResourceType.Icon, iconId);
            }
        }

        if (levelLabel != null)
        {
            // Level 12 fills the localized format with 12. A level of 0 or below empties the
            // label, but the label stays active.
            levelLabel.text = level > 0 ? string.Format(LanUtil.GetLanStr(3814), level) : string.Empty;
        }
    }

    /// <summary>
    /// Changes the sprite only when a resource is found; otherwise the sprite keeps its previous
    /// atlas and sprite name.
    /// </summary>
    static void SetIcon(UISprite sprite, ResourceConfig.ResourceType type, int id)
    {
        ResourceConfig config;
        ResourceConfig.Resource res = ResourceConfig.GetResource(type, id, out config);
        if (res != null)
        {
            sprite.atlas = config.IconAtlas;
            sprite.spriteName = res.iconSprite;
        }
    }
}
