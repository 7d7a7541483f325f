/*
 * Read-only row filled by Unity serialization; GoodsPreview hands out the stored array itself, so
 * writing into it changes the row.
 */
using System;
using UnityEngine;

/// <summary>
/// 特惠礼包 The special store setting row.
/// </summary>
[Serializable]
public class SpecialStoreSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _refreshPrice;
    [SerializeField] int[] _goodsPreview;

    public int ConfigID { get { return _configID; } }
    public int RefreshPrice { get { return _refreshPrice; } }
    public int[] GoodsPreview { get { return _goodsPreview; } }
}
