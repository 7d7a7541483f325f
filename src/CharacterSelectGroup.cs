/*
 * Fills one row of a paged character-selection list, where each row shows up to maxRow entries
 * from a shared data list. Init picks the slice of data for row realIndex, reuses or clones
 * CharacterSelectItem objects through GetItem, names each one by its data index, and hides any
 * leftover items. The bound selectItem is the first pooled item, and clones are added after it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterSelectGroup : MonoBehaviour
{
    public UIGrid grid;
    public CharacterSelectItem selectItem;

    private List<CharacterSelectItem> _itemCacheList = new List<CharacterSelectItem>();
    private List<SelectCharacter> _itemDataList = new List<SelectCharacter>();

    public List<CharacterSelectItem> ItemList
    {
        get
        {
            return _itemCacheList;
        }
    }

    void Awake()
    {
        if (grid == null || selectItem == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterSelectGroup bind error");
            }
        }

        // The scene item itself is slot 0 of the pool, so clones only appear for slots 1 and up.
        _itemCacheList.Add(selectItem);
    }

    public void Init(List<SelectCharacter> dataList, int realIndex, int maxRow)
    {
        _itemDataList = dataList;

        // numLoop caps at the data count, and obj_length is how many entries this row holds. With
        // 10 entries and maxRow 4: row 0 gives min(10,4)=4 and (3%4)+1=4 items; row 2 gives
        // min(10,12)=10 and (9%4)+1=2 items, for indices 8 and 9.
        int numLoop = Mathf.Min(_itemDataList.Count, (realIndex+1)*maxRow);
        int obj_length = Mathf.Min(maxRow, (numLoop-1) % maxRow + 1);
        int ii = 0;
        for(ii = 0; ii < obj_length; ++ii)
        {
            int index = realIndex * maxRow + ii;
            SelectCharacter single = _itemDataList[index];
            CharacterSelectItem item = GetItem(ii);
            item.gameObject.name = index.ToString();
            item.RefreshUI(single.CharId);
        }

        // ii continues from the number filled, so only the pooled items past this row's entries
        // are hidden.
        obj_length = _itemCacheList.Count;
        for(; ii < obj_length; ++ii)
        {
            _itemCacheList[ii].gameObject.SetActive(false);
        }
        grid.sorting = UIGrid.Sorting.Custom;
        grid.Reposition();
    }

    /// <summary>
    /// Returns the pooled item at index, or clones selectItem under the same parent with the same
    /// scale when the pool is too short. The item is activated in both cases.
    /// </summary>
    private CharacterSelectItem GetItem(int index)
    {
        CharacterSelectItem item = null;
        if (index < _itemCacheList.Count)
        {
            item = _itemCacheList[index];
        }
        else
        {
            var trans = selectItem.transform;
            item = GameObject.Instantiate(selectItem, trans.position, trans.rotation) as CharacterSelectItem;
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            _itemCacheList.Add(item);
        }
        item.gameObject.SetActive(true);

        return item;
    }
}
