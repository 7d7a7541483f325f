/*
 * Sets a sprite to the icon for a character's type. The icon is found by mapping the character
 * config's type through the icon config to a resource entry.
 */
using UnityEngine;

public class CharacterTypeIcon : MonoBehaviour {

    /// <summary>
    /// 角色类型定位Sprite
    /// </summary>
    public UISprite characterType;

    void Awake()
    {
        if (characterType == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterTypeIcon bind error");
            }
            return;
        }      
    }

    /// <summary>
    /// 更新角色类型图标
    /// </summary>
    /// <param name="charId">Char identifier.</param>
    public void UpdateCharacterTypeInfo(int charId)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        CharacterConfig config = configMgr.Character.GetConfigById(charId);
        if (config == null)
        {
            return;
        }
        // The config's CharacterType is mapped to an icon id within the BigCharacterType icon
        // system before the resource lookup.
        int typeIconId = configMgr.IconConfig.GetIconId(IconSystemId.BigCharacterType, config.CharacterType);
        ResourceConfig iconAltas;
        ResourceConfig.Resource data = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, typeIconId, out iconAltas);

        // If the config or the resource is missing, the sprite keeps its previous image.
        if (data != null)
        {
            characterType.atlas = iconAltas.IconAtlas;
            characterType.spriteName = data.iconSprite;
        }  
    }
}
