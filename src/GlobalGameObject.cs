/*
 * Static registry of every object carrying this component, filled in Awake and cleared in
 * OnDestroy, searched linearly by name. Objects whose Awake never ran because they were never
 * active are not registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalGameObject : MonoBehaviour
{
    private static List<GameObject> _goList = new List<GameObject>();

    public bool initialDeactive = true;

    void Awake()
    {
        _goList.Add(gameObject);

        if (initialDeactive)
        {
            // Registration happens before deactivation, so hidden objects can still be looked up
            // by name.
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        _goList.Remove(gameObject);
    }

    /// <summary>
    /// Returns the first registered object with an exactly matching name, or null after a debug
    /// warning.
    /// </summary>
    public static GameObject FindGameObject(string name)
    {
        for (int i = 0, length = _goList.Count; i < length; ++ i)
        {
            GameObject go = _goList[i];
            if (go.name == name) return go;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find global GameObject by name: " + name);
        }

        return null;
    }
}
