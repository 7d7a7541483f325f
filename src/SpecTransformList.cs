/*
 * Holds a serialized list of named Transforms so code can fetch one by name, replace one by index,
 * or toggle all their GameObjects together.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecTransformList : MonoBehaviour
{
    [System.Serializable]
    public struct SpecTransform
    {
        public string Name;
        public Transform SpecObjTran;
    }
    public List<SpecTransform> specTransformList;

    /// <summary>
    /// Linear scan that returns the first entry whose Name matches exactly, or null for an empty
    /// list or no match.
    /// </summary>
    public Transform GetTransform(string name)
    {
        if (specTransformList == null || specTransformList.Count == 0)
        {
            return null;
        }

        for (int i = 0, count = specTransformList.Count; i < count; ++i)
        {
            if (specTransformList[i].Name == name)
            {
                return specTransformList[i].SpecObjTran;
            }
        }
        if(Global.DEBUG)
            Debug.LogWarning("Failed to find spec transform for: " + name);
        return null;
    }

    public void SetTransform(Transform transform, int index)
    {
        if (transform == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Set Null Transform!");
            return;
        }
        if (specTransformList == null || index >= specTransformList.Count)
        {
            return;
        }

        // Entries are structs, so the list returns a copy. The copy is changed and written back,
        // because editing the copy alone would leave the list unchanged.
        var value = specTransformList[index];
        value.SpecObjTran = transform;
        specTransformList[index] = value;
    }

    public void SetTransformEnable(bool isEnable)
    {
        if (specTransformList == null || specTransformList.Count == 0)
        {
            return;
        }
        
        // Every entry must have a Transform assigned, since each one is dereferenced.
        for (int i = 0, count = specTransformList.Count; i < count; ++i)
        {
            specTransformList[i].SpecObjTran.gameObject.SetActive(isEnable);
        }
    }
}
