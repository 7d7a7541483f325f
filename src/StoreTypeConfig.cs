using System;
using UnityEngine;

/// <summary>
/// One shop type: its refresh item and price, and the notes shown when sold out.
/// </summary>
[Serializable]
public class StoreTypeConfig
{
    [SerializeField] int _id;
    [SerializeField] int _refreshItem;
    [SerializeField] int _refreshSoul;
    [SerializeField] int[] _note;

    public int Id { get { return _id; } }
    public int RefreshItem { get { return _refreshItem; } }
    public int RefreshSoul { get { return _refreshSoul; } }
    public int[] Note { get { return _note; } }
}
