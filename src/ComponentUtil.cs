/*
 * Searches only the direct children of a Transform, not deeper descendants, for a tag or a
 * component type. The list variants clear the caller's list first and then fill it in child order,
 * so one list can be reused across calls. cachedChildList is a shared static list available for
 * that reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentUtil
{
    public static List<Transform> cachedChildList = new List<Transform>();

    /// <summary>
    /// Returns the first direct child, in sibling order, whose tag matches, or null when none does.
    /// </summary>
    public static Transform FindChildWithTag(string tag, Transform parent)
    {
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.CompareTag(tag))
            {
                return child;
            }
        }
        return null;
    }

    public static void FindChildsWithTag(string tag, Transform parent, ref List<Transform> childs)
    {
        childs.Clear();
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.CompareTag(tag))
            {
                childs.Add(child);
            }
        }
    }

    public static void FindComponentInChildren<T>(Transform parent, ref List<T> components) where T : Component
    {
        components.Clear();
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            T cur = child.GetComponent<T>();
            if (cur != null)
            {
                components.Add(cur);
            }
        }
    }
}
