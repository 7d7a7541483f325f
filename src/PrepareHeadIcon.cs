/*
 * Shows a character's portrait strip sprite by id, and hides the sprite when no resource is found
 * for that id.
 */
using UnityEngine;

public class PrepareHeadIcon : MonoBehaviour
{
    public UISprite portraitStripSp;

    private void Awake()
    {
        if (portraitStripSp == null && Global.DEBUG)
        {
            Debug.LogWarning("PrepareHeadIcon bind error");
        }
    }
    public void UpdateHead(int charId)
    {
        ResourceConfig atlasConfig = null;
        // The lookup returns the atlas through out. The atlas is set before the sprite name so the
        // name resolves in that atlas.
        ResourceConfig.Resource data = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitStrip, charId, out atlasConfig);
        if (data != null)
        {
            portraitStripSp.atlas = atlasConfig.IconAtlas;
            portraitStripSp.spriteName = data.iconSprite;
            portraitStripSp.gameObject.SetActive(true);
        }
        else
        {
            SetUnknowState();
        }
    }

    /// <summary>
    /// Hides only the sprite's object; this component stays active.
    /// </summary>
    public void SetUnknowState()
    {
        portraitStripSp.gameObject.SetActive(false);
    }
}
