using UnityEngine;

/// <summary>
/// The character's info tip on a tile: setting CharacterId shows that character's Infotip icon, or
/// hides the tip when the character has none.
/// </summary>
public class CharacterInfotip : MonoBehaviour
{
    public UISprite tipSprite;

    int _characterId;

    public int CharacterId
    {
        get { return _characterId; }
        set
        {
            _characterId = value;
            if (tipSprite == null)
            {
                return;
            }
            ResourceConfig config;
            ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Infotip, value, out config);
            tipSprite.gameObject.SetActive(res != null);
            if (res != null)
            {
                tipSprite.atlas = config.IconAtlas;
                tipSprite.spriteName = res.iconSprite;
            }
        }
    }
}
