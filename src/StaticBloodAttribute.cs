/*
 * Shows the attribute values of a blood level. Unless it is the last level, it also shows the next
 * level's values beside it, with an arrow between them.
 */
using UnityEngine;

public class StaticBloodAttribute : MonoBehaviour {

    public StaticBloodAttributeItem attributeItem;
    public StaticBloodAttributeItem nextAttributeItem;

    public GameObject arrow;

    public UIGrid attributeGrid;

    private void Awake()
    {
        if (attributeItem == null || nextAttributeItem == null || arrow == null || attributeGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("StaticBloodAttribute component not bind!");
            }
        }
    }

    public void SetData(int bloodId)
    {
        bool isMaxLevel = Singleton<ConfigManager>.Instance.StaticBloodConfig.IsLast(bloodId);
        if (isMaxLevel)
        {
            nextAttributeItem.gameObject.SetActive(false);
            attributeItem.gameObject.SetActive(true);
            
            attributeItem.SetData(bloodId);
        }
        else
        {
            nextAttributeItem.gameObject.SetActive(true);
            attributeItem.gameObject.SetActive(true);

            attributeItem.SetData(bloodId);
            // Queried only below the last level, since the last level has no successor.
            int nextBloodId = Singleton<GameManager>.Instance.StaticBloodMgr.GetNextStaticBloodId(bloodId);
            nextAttributeItem.SetData(nextBloodId);
        }

        // The grid is repositioned after the items are toggled, so a hidden next item leaves no
        // gap.
        attributeGrid.Reposition();
        arrow.SetActive(!isMaxLevel);
    }
}
