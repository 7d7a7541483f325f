/*
 * Draws the world boss header. Name and level text always come from the world boss manager's Info;
 * portrait, stage border and growth badge come from resource configs. SetCharacter looks up a
 * resource id in the character config and falls back to the monster config, while
 * SetCharacterManually takes the resource id directly. IsEnabled greys out the portrait, border
 * and growth icon with a desaturate material and restores them with a null material.
 */
using UnityEngine;

public class WorldBossBossInfoController : MonoBehaviour
{
    public UILabel nameLabel;

    public UILabel characterLevel;

    public UISprite portraitSprite;

    public UISprite border;

    public UISprite growthLevelIco;

    /// <summary>
    /// Last id passed to either setter. SetCharacter stores it before lookups, so it changes even
    /// when nothing is redrawn.
    /// </summary>
    int _characterId;

    bool _isEnabled = true;

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            // Setting the same value again returns early and leaves the materials as they are.
            if (_isEnabled == value)
            {
                return;
            }
            _isEnabled = value;
            // Null clears the custom material so the sprites draw normally; false switches to the
            // shared desaturate material from UIManager.
            Material toMaterial = (_isEnabled) ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
            portraitSprite.CustomMaterial = toMaterial;
            if (border != null)
            {
                border.CustomMaterial = toMaterial;
            }
            if (growthLevelIco != null)
            {
                growthLevelIco.CustomMaterial = toMaterial;
            }
        }
    }

    public int CharacterId
    {
        get
        {
            return _characterId;
        }
    }

    void Awake()
    {
        if (portraitSprite == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("{0}: Portrait sprite not bind!", name));
        }
    }

    /// <summary>
    /// Records characterId for CharacterId and draws from resourceId without any config lookup.
    /// </summary>
    public void SetCharacterManually(int resourceId, int characterId = 0, int stage = 0, int growthLevel = 0, int level = 0)
    {
        _characterId = characterId;
        SetPortrait(resourceId, stage, stage);
    }

    public void SetCharacter(int id)
    {
        _characterId = id;

        int resourceId = 0;
        // Character config first, then monster config. If neither has the id, the method returns
        // before drawing, so the old visuals stay while CharacterId already holds the new id.
        CharacterConfig charStatic = ConfigManager.Instance.Character.FindConfigById(id);
        if (charStatic != null)
        {
            resourceId = charStatic.ResourceId;
        }
        else
        {
            MonsterConfig mo = ConfigManager.Instance.MonsterConfig.GetConfigById(id);
            if (mo == null) return;
            resourceId = mo.ResourceId;
        }

        // Only the resource id is passed, so growth and stage default to 0: the growth badge is
        // hidden and the stage-0 border is used.
        SetPortrait(resourceId);

    }

    void SetPortrait(int resourceId, int growthLevel = 0, int stage = 0)
    {
        // Name and level ignore resourceId and always show the current boss info.
        if (nameLabel != null) 
        {
            nameLabel.text = GameManager.Instance.WorlBossMgr.Info.boosName;
        }

        if (characterLevel != null)
        {
            // The localized string for that id is used as a format template, with the boss level
            // inserted.
            characterLevel.text = string.Format(LanUtil.GetLanStr(3814), GameManager.Instance.WorlBossMgr.Info.boosLevel);
        }

        if (portraitSprite!= null)
        {
            CharacterResourceConfig staticConfig;
            CharacterResourceConfig.CharacterResource charResource = CharacterResourceConfig.GetResource(resourceId, growthLevel, out staticConfig);

            if (staticConfig != null)
            {
                portraitSprite.atlas = staticConfig.HeadPortraitAtlas;
                portraitSprite.spriteName = charResource.headPortrait;
                portraitSprite.MakePixelPerfect();
            }
        }

        if (border != null)
        {
            ResourceConfig staticConfig;
            ResourceConfig.Resource charResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, stage, out staticConfig);

            if (staticConfig != null)
            {
                border.atlas = staticConfig.IconAtlas;
                border.spriteName = charResource.iconSprite;
            }
        }

        if (growthLevelIco != null)
        {
            // Growth level 0 hides the badge; otherwise it is shown and given the growth icon.
            if (growthLevel == 0)
            {
                growthLevelIco.gameObject.SetActive(false);
            }
            else
            {
                growthLevelIco.gameObject.SetActive(true);

                ResourceConfig staticConfig;
                ResourceConfig.Resource charResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, growthLevel, out staticConfig);
                if (staticConfig != null)
                {
                    growthLevelIco.atlas = staticConfig.IconAtlas;
                    growthLevelIco.spriteName = charResource.iconSprite;
                }
            }
        }
    }
}
