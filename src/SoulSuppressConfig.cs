using System;
using UnityEngine;

/// <summary>
/// 魂压 One soul press stage: what it costs and the attributes it adds.
/// </summary>
[Serializable]
public class SoulSuppressConfig
{
    [SerializeField] int _id;
    [SerializeField] int _texture;
    [SerializeField] ItemNeed[] _needItem;
    [SerializeField] int _costCommodityId;
    [SerializeField] int _upLevelNum;
    [SerializeField] CharacterAttributesMin _attributes;

    public int Id { get { return _id; } }
    public int Texture { get { return _texture; } }
    public ItemNeed[] NeedItem { get { return _needItem; } }
    public int CostCommodityId { get { return _costCommodityId; } }
    public int UpLevelNum { get { return _upLevelNum; } }
    public CharacterAttributesMin Attributes { get { return _attributes; } }
}
