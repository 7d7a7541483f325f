using UnityEngine;

/// <summary>
/// One instance for the whole game, kept across scene loads. Instance finds the object of type T or
/// creates one on demand; once the application is quitting it returns null, so callers in
/// OnDestroy must null-check it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static object _lock = new object();

    /// <summary>
    /// The registered instance, without creation on demand.
    /// </summary>
    public static T _instance;

    static bool _applicationIsQuit;

    public static bool ApplicationIsQuit
    {
        get { return _applicationIsQuit; }
    }

    public static T Instance
    {
        get
        {
            if (_applicationIsQuit)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    if (_instance == null)
                    {
                        // AddComponent runs Awake, which registers the component and keeps its object
                        // across scene loads.
                        GameObject go = new GameObject("(singleton) " + typeof(T).Name);
                        _instance = go.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        DontDestroyOnLoad(gameObject);
    }

    protected virtual void OnDestroy()
    {
        if ((object)_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// From here on nothing may create the singleton again while the objects are torn down. A
    /// subclass with its own OnApplicationQuit replaces this one.
    /// </summary>
    private void OnApplicationQuit()
    {
        _applicationIsQuit = true;
    }
}
