/*
 * Shows one gang flag icon and reports its id when selected. Init stores the id and looks up the
 * GangIcon resource, setting the flag sprite's atlas and sprite name. SelectFlag raises
 * SelectFlagEvent with the stored id, if anything has subscribed.
 */
using UnityEngine;

public class GangFlagInfo : MonoBehaviour
{
    public UISprite flag;
    public UISprite frame;

    private int _flagId;

    public event Callback<int> SelectFlagEvent;

    private void Awake()
    {
        if (flag == null || frame == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangFlagInfo component not bind!");
            }
        }
    }

    public void Init(int flagID)
    {
        _flagId = flagID;
        ResourceConfig resourceConfig;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.GangIcon, _flagId, out resourceConfig);
        // If no resource matches, the sprite keeps its previous image while _flagId still takes
        // the new value.
        if (resource != null)
        {
            this.flag.atlas = resourceConfig.IconAtlas;
            this.flag.spriteName = resource.iconSprite;
        }
    }

    public void SelectFlag()
    {
        if (this.SelectFlagEvent != null)
        {
            SelectFlagEvent(_flagId);
        }
    }
}
