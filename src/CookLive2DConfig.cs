/*
 * Serializable config holding a delay time, a model id, a string id and aniName.
 */
using System;

[Serializable]
public struct CookLive2DConfig
{
    public float delayTime;
    public int modelId;
    public int stringId;
    public string aniName;
}
