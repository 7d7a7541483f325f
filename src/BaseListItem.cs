using UnityEngine;

/// <summary>
/// A row of an AdvancedListContent; subclasses draw the data they are given.
/// </summary>
public class BaseListItem : MonoBehaviour
{
    public int Index { get; private set; }
    public object Data { get; private set; }

    public virtual void OnSetItemData(int index, object obj)
    {
        Index = index;
        Data = obj;
    }
}
