/*
 * Serializable records pairing a cook level with a fashion name, and a character id with a level.
 */
using System;
using UnityEngine;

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
