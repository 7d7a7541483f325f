using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One star of a static blood stage. Its Id folds stage and star, see StaticBloodConfigs.GetBloodId.
/// </summary>
[Serializable]
public class StaticBloodConfig
{
    [SerializeField] int _id;
    [SerializeField] List<ItemNeed> _needItem;
    [SerializeField] int _upLevelNum;
    [SerializeField] int _attributes;

    public int Id { get { return _id; } }
    public List<ItemNeed> NeedItem { get { return _needItem; } }
    public int UpLevelNum { get { return _upLevelNum; } }
    public int Attributes { get { return _attributes; } }
}
