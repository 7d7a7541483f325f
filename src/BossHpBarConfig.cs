/*
 * Holds a scene-wide list of left and right gradient colors for the boss bar layers, where entry
 * n-1 colors layer n. Awake also runs after deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossHpBarConfig : SceneSingleton<BossHpBarConfig>, ISerializationCallbackReceiver
{
    [Serializable]
    public class HpBarDesc
    {
        public Color HpColorLeft;
        public Color HpColorRight;
    }
    public List<HpBarDesc> hpBarDesc;

    #region Serialize
    public void OnAfterDeserialize() { Awake(); }
    public void OnBeforeSerialize() { }
    #endregion
}
