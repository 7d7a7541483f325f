/*
 * A clickable wish item: SetItem stores an item id and shows how many the player owns, and a click
 * raises SelectEvent with the id held by itemInfo.
 */
using UnityEngine;

public class SelectWishItem : MonoBehaviour
{
    public event Callback<int> SelectEvent;

    public ItemIconInfo itemInfo;
    public UIButton btnSelect;

    private int _itemId;

    public int ItemId
    {
        get { return _itemId; }
    }

    void Awake()
    {
        // A missing button is only logged, and only in debug builds.
        if (btnSelect == null && Global.DEBUG)
        {
            Debug.LogError("SelectWishItem component not bind!");
        }

        EventDelegate.Add(btnSelect.onClick, OnSelectItem);
    }

    public void SetItem(int itemId)
    {
        _itemId = itemId;
        // The owned count is read once, when the item is set, and is not refreshed afterwards.
        int count = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId);
        itemInfo.SetItem(itemId, count);
    }

    private void OnSelectItem()
    {
        if (SelectEvent != null)
        {
            // Raises the event with the id held by itemInfo, not the _itemId field.
            SelectEvent(itemInfo.ItemId);
        }
    }
}
