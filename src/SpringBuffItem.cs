/*
 * Shows one hot spring buff's icon. SetBuff looks up the AssistSkill resource for the buff id and,
 * if it is found, sets the sprite's atlas and name; an unknown id leaves the previous icon in
 * place.
 */
using UnityEngine;

public class SpringBuffItem : MonoBehaviour
{
    public UISprite imgBuff;

    private void Awake()
    {
        if (imgBuff == null && Global.DEBUG)
        {
            Debug.LogError("SpringBuffItem component not bind!");
        }
    }

    public void SetBuff(BuffInfo buffInfo)
    {
        ResourceConfig config = null;
        var resource = ResourceConfig.GetResource(
            ResourceConfig.ResourceType.AssistSkill,
            buffInfo.Id, out config);
        if (resource != null)
        {
            imgBuff.atlas = config.IconAtlas;
            imgBuff.spriteName = resource.iconSprite;
        }
    }
}
