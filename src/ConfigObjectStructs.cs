using System;
using UnityEngine;
using Table;

[Serializable]
public class CookLevelFashionConfig {
    public int cookLevel;
    public string fashionName;
}

[Serializable]
public class FriendshipRankNeed {
    public int charId;
    public int level;
}
