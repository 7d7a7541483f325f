/*
 * Pairs an effect id with a Transform and a use counter that the constructor starts at zero.
 */
using UnityEngine;
using System.Xml.Serialization;

public struct AttachFxInstance
{
    public int id;
    public Transform transform;
    public int usedCount;

    public AttachFxInstance(int id, Transform transform)
    {
        this.id = id;
        this.transform = transform;
        this.usedCount = 0;
    }
}
