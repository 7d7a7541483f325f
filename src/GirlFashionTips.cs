/*
 * Shows a fashion portrait in the item tips when they open for a fashion item, and hides the
 * portrait root for any other item type.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GirlFashionTips : MonoBehaviour
{
    public PortraitController girlFashionSprite;
    public GameObject root;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake ()
    {
        if (girlFashionSprite == null || root == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStartEvent;
    }

    void OnDestory()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStartEvent;
        }
    }

    void OnOpenStartEvent(object param)
    {
        int itemID = 0;
        // A null argument looks up item id 0. When no config is found, nothing changes, including
        // the root's visibility.
        if (param != null)
        {
            // A non-null argument must be an ItemTipsParam, or the cast throws.
            itemID = ((ItemTipsParam)param).itemId;
        }
        ItemConfig m_ItemConfig = ConfigManager.Instance.Item.GetConfigById(itemID);
        if (m_ItemConfig == null)
        {
            return;
        }

        bool isFashion = m_ItemConfig.ItemType == (int)ItemType.Fashion;
        if (!isFashion)
        {
            root.SetActive(false);
            return;
        }

        root.SetActive(true);
        ChangeFashion(itemID);
    }
    
    private void ChangeFashion(int  itemID)
    {
        // The portrait is resolved through the resource config by the item id.
        girlFashionSprite.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig, ResourceConfig.ResourceType.None, itemID);
    }
}
