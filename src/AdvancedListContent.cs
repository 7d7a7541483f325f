using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list whose rows are copies of the template, one per data item, itemHeight apart downwards;
/// rows beyond the data are hidden.
/// </summary>
public class AdvancedListContent : MonoBehaviour
{
    public BaseListItem template;
    public float itemHeight = 100f;

    readonly List<BaseListItem> _items = new List<BaseListItem>();

    public void SetData(List<object> list)
    {
        int count = list != null ? list.Count : 0;
        for (int i = 0; i < count; i++)
        {
            SetData(i, list[i]);
        }
        for (int i = count; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws (or adds) the row at index.
    /// </summary>
    public void SetData(int index, object data)
    {
        if (_items.Count == 0 && template != null)
        {
            _items.Add(template);
        }
        while (_items.Count <= index)
        {
            BaseListItem copy = Instantiate(template, template.transform.parent);
            copy.transform.localScale = template.transform.localScale;
            _items.Add(copy);
        }
        BaseListItem item = _items[index];
        item.gameObject.SetActive(true);
        item.transform.localPosition = template.transform.localPosition + new Vector3(0f, -itemHeight * index, 0f);
        item.OnSetItemData(index, data);
    }
}
