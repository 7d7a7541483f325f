/*
 * Puts a character or monster portrait onto a UISprite or, when no sprite is assigned, onto a
 * UITexture, and can write the localized name into labName. SetPortraitById and
 * SetPortraitByCharacterId both resolve to SetPortrait. The character-id path first maps a
 * character or monster id to its resource and name ids. SetPortrait picks the sprite source from
 * the config type and portraitType. The texture path applies per-portrait offset and scale,
 * selected by portraitOffsetType and portraitSizeType. Desaturation swaps in UIManager's
 * desaturate material.
 */
using UnityEngine;
using System;

public class PortraitController : MonoBehaviour
{
    public enum PortraitType
    {
        Big, Half, Strip
    }

    public enum ResourceConfigType
    {
        CharacterResourceConfig,
        ResourceConfig,
    }

    public enum PortraitOffsetType
    {
        normal,
        hexagon
    }

    public enum PortraitSizeType
    {
        normal,
        two,
    }

    public UISprite portrait;
    public UITexture normalTexture;
    public UILabel labName;
    public PortraitOffsetType portraitOffsetType = PortraitOffsetType.normal;
    public PortraitSizeType portraitSizeType = PortraitSizeType.normal;
    public PortraitType portraitType = PortraitType.Big;
    public bool isMakePixelPerfect = true;

    void Start()
    {
    }

    public void SetPortraitById(int id, bool isDesaturate = false)
    {
        // The id is used directly as a character resource id. nameId 0 means labName is not
        // touched.
        SetPortrait(ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, id, 0, 0, isDesaturate);
    }

    public void SetPortraitByCharacterId(int id, int stage = 0, bool isDesaturate = false)
    {
        int resourceId = 0;
        int nameId = 0;

        //used in ActivityTopBar
        CharacterConfig character = Singleton<ConfigManager>.Instance.Character.FindConfigById(id);
        if (character != null)
        {
            resourceId = character.ResourceId;
            nameId = character.Name;
        }
        else
        {
            MonsterConfig monster = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(id);
            if (monster != null)
            {
                resourceId = monster.ResourceId;
                nameId = monster.Name;
            }
            else
            {
                return;
            }
        }
        // Half type takes the strip icon keyed by character.Id rather than resourceId, so a
        // monster id uses the regular portrait path instead.
        if (portraitType != PortraitType.Half || character == null)
        {
            SetPortrait(ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, resourceId, stage, nameId, isDesaturate);
        }
        else
        {
            // This branch sets only the atlas and sprite, with no pixel-perfect sizing, no
            // desaturation and no name label.
            ResourceConfig resourceConfig = null;
            ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitStrip, character.Id, out resourceConfig);
            if (resource != null)
            {
                portrait.atlas = resourceConfig.IconAtlas;
                portrait.spriteName = resource.iconSprite;
            }
        }

    }

    /// <summary>
    /// stage selects the portrait variant in the character resource and portrait texture configs.
    /// It is ignored for ResourceConfig and Strip lookups.
    /// </summary>
    public void SetPortrait(ResourceConfigType type, ResourceConfig.ResourceType resourceType, int resourceId, int stage = 0, int nameId = 0, bool isDesaturate = false)
    {
        if (portrait != null)
        {
            UIAtlas atlas = null;
            string spriteName = null;
            // Explicit ResourceConfig lookups use the caller's resourceType; character lookups
            // ignore it.
            if (type == ResourceConfigType.ResourceConfig)
            {
                ResourceConfig config = null;
                ResourceConfig.Resource r = ResourceConfig.GetResource(resourceType, resourceId, out config);
                if (r != null)
                {
                    atlas = config.IconAtlas;
                    spriteName = r.iconSprite;
                }
            }
            else
            {
                //獲取portrait
                if (portraitType != PortraitType.Strip)
                {
                    CharacterResourceConfig config = null;
                    // Big and Half read the stage-specific portrait from CharacterResourceConfig.
                    CharacterResourceConfig.CharacterResource r = CharacterResourceConfig.GetResource(resourceId, stage, out config);
                    if (r != null)
                    {
                        atlas = config.PortraitAtlas;
                        spriteName = r.portrait;
                    }
                }
                else
                {
                    //used in ActivityTopeBar ->AttackMsg , AttackTime
                    //temporary using iconSprite, but maybe new sprite for  power, strenth .. under CharacterPortraitStrip
                    ResourceConfig config = null;
                    // Strip reads the CharacterPortraitStrip icon keyed by resourceId.
                    ResourceConfig.Resource r = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitStrip, resourceId, out config);
                    if (r != null)
                    {
                        atlas = config.IconAtlas;
                        spriteName = r.iconSprite;
                    }
                }
            }
            // These are assigned even when nothing was found. A failed lookup therefore leaves the
            // sprite with a null atlas and name rather than the previous portrait.
            portrait.atlas = atlas;
            portrait.spriteName = spriteName;
            if (isMakePixelPerfect)
            {
                portrait.MakePixelPerfect();
            }
            portrait.CustomMaterial = isDesaturate ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
        }
        else if (normalTexture != null)
        {
            CharacterPortraitConfigs cpc = null;
            CharacterPortraitConfigs.PortraitConfig ppc = CharacterPortraitConfigs.GetConfig(resourceId, stage, out cpc);
            // A portrait config that is not valid leaves the texture untouched. A valid config
            // with a null texture clears mainTexture but skips offset and scale.
            if (ppc.IsValid)
            {
                normalTexture.mainTexture = ppc.portraitTexture;
                if (ppc.portraitTexture != null)
                {
                    Vector2 offset = Vector2.zero;
                    switch (portraitOffsetType)
                    {
                        case PortraitOffsetType.normal:
                            offset = ppc.offset;
                            break;
                        case PortraitOffsetType.hexagon:
                            offset = ppc.offsetHexagon;
                            break;
                    }
                    normalTexture.Offset = offset;
                    Vector2 scale = Vector2.one;
                    switch (portraitSizeType)
                    {
                        case PortraitSizeType.normal:
                            scale = ppc.scale;
                            break;
                        case PortraitSizeType.two:
                            scale = ppc.scaleHexagon;
                            break;
                    }
                    // Native size is applied first, and the configured scale is set on the
                    // transform afterwards. A zero scale in the config falls back to one.
                    normalTexture.MakePixelPerfect();
                    if (scale == Vector2.zero)
                    {
                        normalTexture.transform.localScale = Vector2.one;
                    }
                    else
                    {
                        normalTexture.transform.localScale = scale;
                    }

                    normalTexture.CustomMaterial = isDesaturate ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
                }
            }
        }
        // This runs for both the sprite and the texture paths, and also when neither target is
        // assigned.
        if (labName != null && nameId != 0)
        {
            labName.text = LanUtil.GetLanStr(nameId);
        }
    }
}
